/*
 * Cycles an intersection's lights: one SemaforPart at a time is green for 11 whole seconds, turns
 * yellow at second 9, while all others are red; then the next part in array order turns green,
 * wrapping around. Time is truncated to whole seconds.
 */
using UnityEngine;

public class Semafor : MonoBehaviour {

	public SemaforPart[] semafoare;
	private int semOn;
	private int startTime;
	private int passedSeconds;
	private int greenTime = 11;


	public void Start()
	{
		semOn = 0;
		ChangeLights ();
		startTime = (int)Time.time;
	}

	public void LateUpdate()
	{
		passedSeconds = (int)Time.time - startTime;
		if (passedSeconds == greenTime - 2) {
			semafoare [semOn].SetYellow ();
		}else if(passedSeconds == greenTime){
			startTime = (int)Time.time;
			semOn = (semOn + 1) % semafoare.Length;
			ChangeLights();
		}
	}

	public void ChangeLights()
	{
		for(int i = 0; i < semafoare.Length; i++){
			if(semOn == i){
				semafoare[i].SetGreen();
			}else{
				semafoare[i].SetRed();
			}
		}
	}


}
