using UnityEngine;

/// <summary>
/// Only settings live here. CarMod turns both needs_ flags off and sets interiorCamera when the
/// model has an interior_cam part.
/// </summary>
public class CarCameras : MonoBehaviour
{
	public float viewDistance = 10.0f;		// default distance of the camera
	public float viewHeight = 3.5f;			// default camera height
	public float viewDamping = 3.0f;		// X value of the damping formula used to smooth camera movements
	public float viewMinDistance = 3.8f;	// distance at which the fade of the body is at its max
	
	public float viewMinHeight;
	
	public bool needs_interior_change = false;	// bool to activate the script if the car model has an interior camera
	public bool needs_human_hide = false;		// bool to activate the script if the car model has a driver
	
	public GameObject interiorMesh;	// reference to the default car interior GO, for mods compatibility
	public GameObject exteriorMesh;	// reference to the default car exterior GO, for mods compatibility
	public GameObject human_mesh;	// reference to the default car driver GO, for mods compatibility
	
	public Transform interiorCamera;		// reference to the camera object
	private int m_currentFixedCam = 0;		// current view number / index (boot view, moving views...)
	
	public Transform CameraLookAtPoint;		// point the camera looks at
}
