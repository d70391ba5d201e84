using UnityEngine;

public class Cedeaza : MonoBehaviour 
{
	/// <summary>
	/// Starts true: AI cars may pass until something sets it false.
	/// </summary>
	public bool liber = true;				// specifies if AI cars are allowed to pass or if some pedestrian is crossing, over passway GOs
}
