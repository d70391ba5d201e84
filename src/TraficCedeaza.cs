/*
 * Holds one public integer, ocupat, with no behaviour.
 */
using UnityEngine;

public class TraficCedeaza : MonoBehaviour {
	public int ocupat;
}
