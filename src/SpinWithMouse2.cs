/*
 * Spins the object about its local z axis as the pointer drags across it, like a steering wheel.
 * OnPress records where the ray hits, and each OnDrag rotates by the angle between the old and new
 * hit points, then keeps a signed running total of degrees turned.
 */
using UnityEngine;

public class SpinWithMouse2 : MonoBehaviour
{
	public Camera Cam;

	Vector3 currentLoc;
	float dotUp, dotRight;
	Vector3 Right;
	Vector3 Up;
	float lastAngle;
	float newAngle;
	float totAngle;

	// Use this for initialization
	void Start ()
	{
		// Captured once, so the half-plane tests below use the starting orientation, not the
		// current one.
		Right = transform.right;
		Up = transform.up;
	}

	public void OnPress()
	{
		Ray ray = Cam.ScreenPointToRay (UICamera.currentTouch.pos);
		RaycastHit hit;
		
		// Only hits on layer mask 256 count; a miss leaves the previous state untouched.
		if (Physics.Raycast (ray, out hit, Mathf.Infinity,256)) {
			lastAngle = transform.eulerAngles.z;
			
			currentLoc = transform.InverseTransformPoint (hit.point);
			// Flattens the hit onto the object's local z=0 plane so that only in-plane motion
			// counts.
			currentLoc.z=0;
			currentLoc = transform.TransformPoint (currentLoc);
			dotUp = Vector3.Dot(Up.normalized,(currentLoc-transform.position).normalized);
			dotRight = Vector3.Dot (Right.normalized,(currentLoc-transform.position).normalized);
		
		}



	}

	public void OnDrag ()
	{

		Ray ray = Cam.ScreenPointToRay (UICamera.currentTouch.pos);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit, Mathf.Infinity,256)) {
			lastAngle = transform.eulerAngles.z;



			Vector3 trurot = transform.InverseTransformPoint (hit.point);

			trurot.z=0;

			trurot = transform.TransformPoint (trurot);





			float newdotUp = Vector3.Dot(Up.normalized,(trurot-transform.position).normalized);
			float newdotRight = Vector3.Dot (Right.normalized,(trurot-transform.position).normalized);
			// Vector3.Angle is unsigned, so the branches below choose the direction from which
			// half the point is in and whether its dot with Right grew.
			float total = Vector3.Angle(currentLoc-transform.position,trurot-transform.position);


			if(newdotUp>=0 && dotUp>=0){
				if(newdotRight>dotRight){
					transform.Rotate (0, 0, -total);
				}else{
					transform.Rotate (0, 0, total);
				}
			}
			else if(newdotUp>=0 && dotUp<0){
				if(newdotRight>dotRight){
					transform.Rotate (0, 0, total);
				}else{
					transform.Rotate (0, 0, -total);
				}
			}
			else if(newdotUp<0 && dotUp<0){
				if(newdotRight>dotRight){
					transform.Rotate (0, 0, total);
				}else{
					transform.Rotate (0, 0, -total);
				}
			}
			else if(newdotUp<0 && dotUp>=0){
				if(newdotRight>dotRight){
					transform.Rotate (0, 0, -total);
				}else{
					transform.Rotate (0, 0, total);
				}
			}


			newAngle = transform.eulerAngles.z;
			// DeltaAngle wraps across 0/360, so a turn from 350 to 10 adds +20; the value logged
			// counts half-turns.
			totAngle+=Mathf.DeltaAngle(lastAngle,newAngle);
			Debug.Log(totAngle/180);
			currentLoc = trurot;
			dotUp = newdotUp;
			dotRight = newdotRight;
		
		}
		

	}
}
