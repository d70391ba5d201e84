/*
 * Turns this object to face the knob on every physics step.
 */
using UnityEngine;

public class GearLookAt : MonoBehaviour {
	public Transform knob;
	void FixedUpdate () 
	{
		transform.LookAt(knob);
	}
}
