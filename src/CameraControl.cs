using UnityEngine;

/// <summary>
/// Main camera: follows Target from behind and above by its CarCameras settings, or sits inside
/// the car through CamInterior after Next().
/// </summary>
public class CameraControl : MonoBehaviour
{
	public Transform Target;	// the player's vehicle
	bool inside = false;

	void Start()
	{
		GetComponent<CamInterior>().enabled = false;
	}

	void LateUpdate()
	{
		if (Target == null || inside)
			return;

		CarCameras cams = Target.GetComponent<CarCameras>();
		Vector3 wanted = Target.position - Target.forward * cams.viewDistance + Vector3.up * cams.viewHeight;
		transform.position = Vector3.Lerp(transform.position, wanted, Time.deltaTime * cams.viewDamping);
		transform.LookAt(cams.CameraLookAtPoint != null ? cams.CameraLookAtPoint : Target);
	}

	// chase view <-> inside view, where the car has an interior camera
	public void Next()
	{
		CarCameras cams = Target.GetComponent<CarCameras>();
		if (!inside && cams.interiorCamera == null)
			return;

		inside = !inside;
		CamInterior interior = GetComponent<CamInterior>();
		interior.Pos = cams.interiorCamera;
		interior.enabled = inside;

		if (cams.needs_interior_change)
		{
			cams.interiorMesh.SetActive(inside);
			cams.exteriorMesh.SetActive(!inside);
		}
		if (cams.needs_human_hide)
		{
			cams.human_mesh.SetActive(!inside);
		}
	}
}
