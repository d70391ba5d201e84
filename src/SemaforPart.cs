/*
 * One light head: SetRed, SetGreen and SetYellow set light intensities and isOn, and retag the
 * collider semaforOn or semaforOff. AI_Car stops only when isOn is false, so yellow still lets
 * cars pass.
 */
using UnityEngine;

public class SemaforPart : MonoBehaviour {
	public Light green1, green2;
	public Light yellow_1, yellow_2;
	public Light red1, red2;
	public bool isOn = false;

	public void SetRed () {
		isOn = false;
		green1.intensity = 0;
		green2.intensity = 0;
		red1.intensity = 8;
		red2.intensity = 8;
		yellow_1.intensity = 0;
		yellow_2.intensity = 0;
		this.GetComponent<Collider> ().tag = "semaforOff";
	}
		
	/// <summary>
	/// Leaves yellow intensity as it was; only SetRed turns yellow off.
	/// </summary>
	public void SetGreen () {
		isOn = true;
		green1.intensity = 8;
		green2.intensity = 8;
		red1.intensity = 0;
		red2.intensity = 0;
		this.GetComponent<Collider> ().tag = "semaforOn";
	}

	public void SetYellow () {
		isOn = true;
		green1.intensity = 0;
		green2.intensity = 0;
		yellow_1.intensity = 8;
		yellow_2.intensity = 8;
		this.GetComponent<Collider> ().tag = "semaforOn";
	}
	
}
