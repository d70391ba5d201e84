using UnityEngine;

public class ActivareTrecere : MonoBehaviour 
{
	public WalkHuman wh;		// reference to the WalkHuman script, to activate the trigger
	
	void OnTriggerEnter(Collider col)
	{
		// Every pedestrian entry toggles the car trigger, so two entries restore its earlier
		// state.
		if (col.tag == "pedestrian")
		{
			if (wh.trigger_masini.activeInHierarchy == true)
			{
				wh.trigger_masini.SetActive(false);
			}
			else
			{
				wh.trigger_masini.SetActive(true);
			}
		}
	}
}
