/*
 * Holds a wheel collider reference and a rotation value, with no behaviour.
 */
using UnityEngine;

public class AI_Wheel : MonoBehaviour
{
	
	// Public
	public WheelCollider CorrespondingCollider;
	public float RotationValue = 0.0f;
}
