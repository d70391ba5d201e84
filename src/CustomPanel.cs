/*
 * Slides a panel in and out of view. Open activates the object, and Update then eases it toward
 * the origin each frame. Close eases it away and deactivates it once it is most of the way out:
 * upward toward y=2 when flying_top is set, otherwise rightward toward x=4.
 */
using UnityEngine;
 
public class CustomPanel : MonoBehaviour
{
    public bool flying_top;
    /// <summary>
    /// Open and Close always leave these two flags opposite, so the most recent call sets the
    /// direction.
    /// </summary>
    private bool animate_close;
    private bool animate_open;
	
	public void Close()
    {
        if (flying_top)
        {
            animate_open = false;
            animate_close = true;
        }
        else
        {
            animate_open = false;
            animate_close = true;
        }
    }
	
    public void Open()
    {
        if (flying_top)
        {
            gameObject.SetActive(true);
            animate_close = false;
            animate_open = true;
        }
        else
        {
            gameObject.SetActive(true);
            animate_close = false;
            animate_open = true;
        }
    }
	
    void Update()
    {
        if (flying_top)
        {
            if (animate_close)
            {
                // Each frame covers 5*deltaTime of the remaining distance and never quite reaches
                // y=2. The panel is therefore hidden at 1.6, which is 80% of the way from y=0.
                transform.position = Vector3.Lerp(transform.position, new Vector3(0f, 2f, 0f), Time.deltaTime * 5f);
                if (transform.position.y >= 1.6f)
                    gameObject.SetActive(false);
            }
            if (animate_open)
            {
                transform.position = Vector3.Lerp(transform.position, new Vector3(0f, 0f, 0f), Time.deltaTime * 5f);
            }
        }
        else
        {
            if (animate_close)
            {
                transform.position = Vector3.Lerp(transform.position, new Vector3(4f, 0f, 0f), Time.deltaTime * 5f);
                // The same 80% cutoff applies on the way to x=4.
                if (transform.position.x >= 3.2f)
                    gameObject.SetActive(false);

            }
            if (animate_open)
            {
                transform.position = Vector3.Lerp(transform.position, new Vector3(0f, 0f, 0f), Time.deltaTime * 5f);
            }
        }
    }
}
