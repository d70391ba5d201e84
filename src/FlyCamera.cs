using UnityEngine;

public class FlyCamera : MonoBehaviour 
{
	private Vector2 pos;

	// Update is called once per frame
	void Update () 
	{
		pos = Vector2.zero;
		// read the touch drag
		if (Input.touchCount > 0) 
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) 
			{
				// Half the finger's pixel delta moves the camera. Screen Y drives world Z, and
				// height never changes.
				pos.x = touch.deltaPosition.x / 2;		
				pos.y = touch.deltaPosition.y / 2;	
			}
		}
		transform.position = new Vector3(pos.x + transform.position.x, transform.position.y, pos.y + transform.position.z);
	}
}
