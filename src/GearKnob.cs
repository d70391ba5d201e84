/*
 * Lets one finger drag a gear knob and shifts gear when it is let go. A drag starts only when the
 * touch begins on a gearZone collider. The trigger callbacks record which slot the knob overlaps.
 * On release, Update calls HShifter with that slot's gear and snaps the knob to the slot, or sends
 * 1 and returns the knob to rest.
 */
using UnityEngine;

public class GearKnob : MonoBehaviour
{

	public MainGameplay main;
	public Camera cam;

	/// <summary>
	/// Rest position, restored whenever the knob is dropped outside a slot.
	/// </summary>
	Vector3 init_pos;
	
	float dist;
	
	bool dragging = false; //y/n
	
	Vector3 offset; //space offset
	
	Transform toDrag;

	/// <summary>
	/// 2 to 6 for first to fifth gear, 0 for reverse.
	/// </summary>
	int gear_to_set;

	bool set_center;
	
	Vector3 pos_to_center_to;

	void Start()
	{
		init_pos = this.GetComponent<Rigidbody>().position;
	}

	void OnTriggerEnter(Collider col)
	{
		pos_to_center_to = col.transform.position;

		if(col.tag=="gear1st")
		{
			gear_to_set = 2;
		}
		else if(col.tag=="gear2nd")
		{
			gear_to_set = 3;
		}
		else if(col.tag=="gear3rd")
		{
			gear_to_set = 4;
		}
		else if(col.tag=="gear4th")
		{
			gear_to_set = 5;
		}
		else if(col.tag=="gear5th")
		{
			gear_to_set = 6;
		}
		else if(col.tag=="gearR")
		{
			gear_to_set = 0;
		}

		set_center = true;
	}

	void OnTriggerExit(Collider col)
	{
		if(col.tag=="gearZone")
		{
			dragging = false;
		}
		set_center = false;
	}


	void Update ()
	{
		// A second finger or no touch ends the drag as a release outside every slot: the knob goes
		// back to rest and the gear to neutral.
		if(Input.touchCount!=1)
		{
			if(dragging)
			{
				InputController.gearPressed = false;
				main.vController.HShifter(1);
				GetComponent<Rigidbody>().position = init_pos;
			}
			dragging = false;
			return;
		}

		Vector3 v3;
		Touch touch = Input.touches[0];
		Vector3 pos1 = touch.position;

		//Drag code
		if (touch.phase == TouchPhase.Began) {
			RaycastHit hit;
			Ray ray = cam.ScreenPointToRay(pos1);
			if (Physics.Raycast (ray, out hit)) {
				if(hit.collider.tag == "gearZone")
				{
					// For example, knob z 5 and camera z -5 give 10, so the touch is unprojected
					// onto the knob's own depth.
					dist = transform.position.z - cam.transform.position.z;
					v3 = new Vector3 (pos1.x, pos1.y, dist);
					v3 = cam.ScreenToWorldPoint (v3);
					// Keeps the gap between the grab point and the knob, so the knob does not jump
					// to the finger.
					offset = transform.position - v3;
					dragging = true;
					InputController.gearPressed = true;
				}

			}
		}
		
		if (touch.phase == TouchPhase.Moved) {
			if (dragging) {
				v3 = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, dist);
				v3 = cam.ScreenToWorldPoint (v3);
				transform.position = v3 + offset;
			}
		}
		
		if (dragging) {
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				dragging = false;
				InputController.gearPressed = false;
				
				if(set_center)
				{
					main.vController.HShifter(gear_to_set);
					GetComponent<Rigidbody>().position = pos_to_center_to;
				}
				else
				{
					main.vController.HShifter(1);
					GetComponent<Rigidbody>().position = init_pos;
				}
			}
		}

	}
}
