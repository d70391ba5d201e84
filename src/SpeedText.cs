/*
 * Picks a speed unit label once at start from Level.GetSpeed.
 */
using UnityEngine;

public class SpeedText : MonoBehaviour {

	public UILabel t;

    private string measureUnit = "Km/H";


	// Use this for initialization
	void Start () {
	
	
		// A result of 0 selects "KmH", and any other value selects "MPH".
		if(Level.GetSpeed() == 0){
			measureUnit = "KmH";
		}
		else{
			measureUnit = "MPH";
		}


	}
	
	void FixedUpdate () {
	}
}
