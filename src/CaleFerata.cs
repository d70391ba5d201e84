using UnityEngine;

public class CaleFerata : MonoBehaviour 
{
	public Collider dont_cross0, dont_cross1;
	public Transform bariera0, bariera1;
	public GameObject train;
	
	public bool already_done = false;
	private bool close_barriers = false, open_barriers = false, train_go =  false;	// state flags for the barriers and the train
	public bool traffic_go = true;				// bool to start or stop the traffic script as the train passes
	
	/// <summary>
	/// Only the first call acts, since already_done is never reset here.
	/// </summary>
	public void Initiate() 
	{
		if(already_done == false)
		{
			already_done = true;
			
			close_barriers = true;
			train_go = true;
			dont_cross0.tag = "caleferata_stop";
			dont_cross1.tag = "caleferata_stop";
			traffic_go = false;
		}
	}
	
	void OnTriggerEnter(Collider col) // when the train enters the trigger, open the barriers
	{
		if (col.tag == "train")
		{
			open_barriers = true;
		}
	}
	
	void OnTriggerExit(Collider col) // when the train leaves the trigger, stop and remove it
	{
		if (col.tag == "train")
		{
			// Clearing train_go stops LateUpdate from pushing the train once it is destroyed.
			train_go = false;
			Destroy(train);
		}
	}
	
	void LateUpdate() // move the barriers and push the train forward until it leaves the trigger
	{
		// close the barriers
		if (close_barriers)
		{
			// t = deltaTime covers about 1/60 of the remaining angle per frame at 60 fps, so
			// closing slows near 0.
			bariera0.localEulerAngles = new Vector3(bariera0.localEulerAngles.x, bariera0.localEulerAngles.y, Mathf.Lerp(bariera0.localEulerAngles.z, 0.0f, Time.deltaTime * 1));
			bariera1.localEulerAngles = new Vector3(bariera1.localEulerAngles.x, bariera1.localEulerAngles.y, Mathf.Lerp(bariera1.localEulerAngles.z, 0.0f, Time.deltaTime * 1));
			
			// Only bariera1's angle ends the closing. The 5 degree cut-off stops the slowing
			// approach to 0.
			if (bariera1.localEulerAngles.z <= 5)
				close_barriers = false;
		}
		
		// open the barriers
		if (open_barriers)
		{
			// Opening adds 2 degrees per frame, not scaled by time: going from 5 to 85 takes about
			// 40 frames.
			bariera0.localEulerAngles = new Vector3(bariera0.localEulerAngles.x, bariera0.localEulerAngles.y, bariera0.localEulerAngles.z + 2);
			bariera1.localEulerAngles = new Vector3(bariera1.localEulerAngles.x, bariera1.localEulerAngles.y, bariera1.localEulerAngles.z + 2);
			
			if (bariera1.localEulerAngles.z >= 85)
			{
				open_barriers = false;
				dont_cross0.tag = "caleferata_go";
				dont_cross1.tag = "caleferata_go";
				traffic_go = true;
			}
		}
		
		// move the train
		if (train_go)
		{
			train.GetComponent<Rigidbody>().AddRelativeForce (Vector3.up * 30, ForceMode.Acceleration);
			if (train.GetComponent<Rigidbody>().velocity.magnitude > 15)
			{
				Vector3 clampedVelocity = train.GetComponent<Rigidbody>().velocity.normalized;
				clampedVelocity *= 15;
				train.GetComponent<Rigidbody>().velocity = clampedVelocity;
			}
		}
	}
}
