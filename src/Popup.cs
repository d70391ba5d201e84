/*
 * Shows one message label at a time. Go sets its text and colour (1 green, 0 red, anything else
 * blue) and starts the animation; a call made during an animation is held as the next message,
 * replacing any already waiting. LateUpdate grows the label towards scale 2, then eases it upward,
 * and at height 1.3 resets position and scale, hides it and starts the pending message.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

    public UILabel popup;

    string next_msg;
    int next_col;
    bool isNext = false;


    bool go = false;
    bool go_up = false;

    float target_scale = 2;
    float scale_speed = .6f;

    public void Go(string m, int c) {
        if(!go) {
            popup.text = m;
            if(c== 1) {
                popup.color = Color.green;
            }else if(c == 0) {
                popup.color = Color.red;
            }else{
                popup.color = Color.blue;
            }
            popup.gameObject.SetActive(true);

            go = true;
        }else{
            next_msg = m;
            next_col = c;
            isNext = true;
        }
    }

    void LateUpdate() {
        if( go ) {
            popup.gameObject.transform.localScale = new Vector3( Mathf.Lerp( popup.gameObject.transform.localScale.x, target_scale, Time.deltaTime * scale_speed), Mathf.Lerp( popup.gameObject.transform.localScale.y, target_scale, Time.deltaTime * scale_speed), popup.gameObject.transform.localScale.z);

            // The scale lerp only approaches 2, so the rise starts once it passes 1.5.
            if(popup.gameObject.transform.localScale.x > target_scale-.5f) {
                go_up = true;
            }
        }

        if(go_up) {
            // Eases towards y 2, which lets it cross the 1.3 cut-off.
            popup.transform.position = new Vector3(0,Mathf.Lerp(popup.transform.position.y,2f,Time.deltaTime*1f),0);

            if(popup.transform.position.y>=1.3f) {
                popup.transform.position = new Vector3(0,0,0);
                popup.gameObject.transform.localScale = new Vector3(1.2f,1.2f,0);
                go = false;
                go_up = false;
                popup.gameObject.SetActive(false);
            }
        }

        if(isNext && !go) {
            isNext = false;

            popup.text = next_msg;
            if(next_col== 1) {
                popup.color = Color.green;
            }else if(next_col == 0) {
                popup.color = Color.red;
            }else{
                popup.color = Color.blue;
            }
            popup.gameObject.SetActive(true);

            go = true;

        }



    }
}
