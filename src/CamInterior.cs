using UnityEngine;

public class CamInterior : MonoBehaviour 
{
	public Transform Pos;	// reference to the car camera, so the script can move and rotate correctly
	
	private float rot;		// camgame rotation
	public float moga_hAxis; // mobile buttons rotation value
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.touchCount > 0 && !InputController.CheckSomethingPressed())  
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) 
			{
				rot += touch.deltaPosition.x / 4;	
			}
			else
			if(touch.phase == TouchPhase.Ended)
			{
				// Lifting the finger clears rot, so the view eases back to facing forward.
				rot = 0;	
			}
		}
		
		// rotate and position the camera accordingly
		transform.position = Pos.position;
		// Pitch is the car's plus 5 degrees. t = deltaTime * 15 is about 0.25 per frame at 60 fps.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Pos.transform.eulerAngles.x + 5, Pos.eulerAngles.y + rot, 0), Time.deltaTime * 15);
	}
}
