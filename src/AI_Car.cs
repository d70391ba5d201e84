/*
 * Drives a rigidbody car along a waypoint array by turning its transform toward the next waypoint
 * and pushing it with relative force; the wheel colliders play no part in the driving. Trigger
 * callbacks record the traffic-light zone (SemaforPart) or railway-crossing zone (CaleFerata) the
 * car is inside, and mark yield zones (Cedeaza) as taken. NavigateTowardsWaypoint reads those
 * zones and the front-ray obstacle flags from CheckInFront to choose steering and torque, and
 * FixedUpdate applies them. An AI_Traffic spawner sets waypoints, truck, closed and trafficScript,
 * then calls SetCurrentWaypoint, and the car does not move until that call. The car destroys
 * itself and calls DecreaseCars when it runs off an open route or stays over 250 units from the
 * truck.
 */
using UnityEngine;

public class AI_Car : MonoBehaviour
{
	//Engine stuff
	public float EngineTorque = 600.0f;
	public float MaxEngineRPM = 3000.0f;
	public float MinEngineRPM = 1000.0f;
	private float EngineRPM;
	//Wheel colliders
	public WheelCollider FrontLeftWheel ;
	public WheelCollider FrontRightWheel ;
	public Transform wheel_fl, wheel_fr, wheel_rl, wheel_rr;
	//Vehicle stuff
	public float[] GearRatio;
	public int CurrentGear = 0;
	/// <summary>
	/// Speed cap in units per second, enforced in FixedUpdate; it is raised to 10 when highway is
	/// set.
	/// </summary>
	private int maxSpeed = 8;
	/// <summary>
	/// When true, passing the last waypoint wraps back to index 0; when false, the car removes
	/// itself instead.
	/// </summary>
	public bool closed = true;

	//---------Variables for the racing AI
	public Transform[] waypoints;
	private int currentWaypoint = 0;
	private float inputSteer;
	private float inputTorque;
	private bool obstacleL;
	private bool obstacleR;
	/// <summary>
	/// Stays false until SetCurrentWaypoint, so FixedUpdate does nothing before a spawner assigns a
	/// start waypoint.
	/// </summary>
	private bool go;
	/// <summary>
	/// Start of the current 5-second distance-check window; 0 means the window has not started yet.
	/// </summary>
	private float lastTime;
	public Transform truck;
	public AI_Traffic trafficScript;


	void Start()
	{
		// Lowers the center of mass by 0.4 along y, which makes the body harder to tip in turns.
		GetComponent<Rigidbody>().centerOfMass = new Vector3 (GetComponent<Rigidbody>().centerOfMass.x, GetComponent<Rigidbody>().centerOfMass.y - 0.4f, GetComponent<Rigidbody>().centerOfMass.z);
	}

	void OnTriggerEnter(Collider other)
	{

		// The light zone is kept until exit, so NavigateTowardsWaypoint reads the part's current
		// isOn each step and sees the light change while the car waits.
		if(other.tag == "semaforOn" || other.tag == "semaforOff")
			semafor = other.gameObject.GetComponent<SemaforPart>();

		if (other.tag == "cedeaza")
			other.gameObject.GetComponent<Cedeaza> ().liber = false;

		if (other.tag == "caleferata_stop") 
			caleferata = other.transform.parent.gameObject.GetComponent<CaleFerata> ();
	}

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "semaforOn" || other.tag == "semaforOff")
			semafor = null;

		if (other.tag == "cedeaza")
			other.gameObject.GetComponent<Cedeaza> ().liber = true;	

		// Exit clears the crossing for both tags, while entry stores it only for the stop tag.
		if (other.tag == "caleferata_stop" || other.tag == "caleferata_go") 
			caleferata = null;
	}

	/// <summary>
	/// Both are null outside any zone. NavigateTowardsWaypoint checks the light first, so a
	/// crossing is only consulted when no light is stored.
	/// </summary>
	SemaforPart semafor;
	CaleFerata caleferata;
	public LayerMask myLayerMask;
	public Transform ray_leftAvoid, ray_FL, ray_FR;
	public bool avoidObs = false;
	public LayerMask hover_mask;
	public bool lights = false;
	public GameObject farL, farR, stop0, stop1;
	public bool highway = false;
	/// <summary>
	/// Casts a 6-unit ray forward from each of ray_FL and ray_FR. A hit while moving sets that
	/// side's flag and eases velocity toward zero by deltaTime*2.5 (about 4% per ray at 60 fps), so
	/// two hits brake twice. A hit with zero speed clears the flag, letting torque resume.
	/// </summary>
	void CheckInFront()
	{
		Vector3 fwdL = ray_FL.TransformDirection (Vector3.forward);
		if(Physics.Raycast(ray_FL.position, fwdL, 6, myLayerMask))
		{
			if(GetComponent<Rigidbody>().velocity.magnitude > 0f){
				obstacleL = true;
				GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, GetComponent<Rigidbody>().velocity.normalized * 0f, Time.deltaTime*2.5f);
			}else{
				obstacleL = false;
			}
		}else{
			obstacleL = false;
		}

		Debug.DrawRay(ray_FL.position, fwdL * 6, Color.green);	

		Vector3 fwdR = ray_FR.TransformDirection (Vector3.forward);
		if(Physics.Raycast(ray_FR.position, fwdR, 6, myLayerMask))
		{
			if(GetComponent<Rigidbody>().velocity.magnitude > 0f){
				obstacleR = true;
				GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, GetComponent<Rigidbody>().velocity.normalized * 0f, Time.deltaTime*2.5f);
			}else{
				obstacleR = false;
			}
		}else{
			obstacleR = false;
		}
		Debug.DrawRay(ray_FR.position, fwdR * 6, Color.green);	
	}

	/// <summary>
	/// One 3-unit ray, turned -20 degrees about ray_leftAvoid's up axis; while it hits, avoidObs
	/// stops FixedUpdate from rotating the car.
	/// </summary>
	void CheckLeft()
	{
		if(Physics.Raycast(ray_leftAvoid.position, Quaternion.AngleAxis(-20,ray_leftAvoid.up) * ray_leftAvoid.forward, 3, myLayerMask))
		{
			avoidObs = true;
		}else{
			avoidObs = false;
		}
		Debug.DrawRay(ray_leftAvoid.position, Quaternion.AngleAxis(-20,ray_leftAvoid.up) * ray_leftAvoid.forward * 3, Color.green);	
	}

	/// <summary>
	/// Switches both headlights and both brake lights together; all four objects must be assigned.
	/// </summary>
	public void Lights(bool on)
	{
		lights = on;
		farL.SetActive (on);
		farR.SetActive (on);
		stop0.SetActive (on);
		stop1.SetActive (on);
	}

	/// <summary>
	/// Sets the index of the next waypoint to drive to and enables driving. An index at or past the
	/// array end makes NavigateTowardsWaypoint return without steering.
	/// </summary>
	public void SetCurrentWaypoint(int number)
	{
		currentWaypoint = number;
		go = true;
	}

	void LateUpdate()
	{
		if (MainGameplay.paused == false) 
		{
			// Runs every unpaused frame, even before go is set or a truck is assigned.
			CheckInFront ();
			if (truck == null)
				return;
			if (lastTime == 0)
				lastTime = Time.time;

			if (Time.time - lastTime > 5f) {
				lastTime = Time.time;
				// Count is decreased before Destroy so the spawner's totalCars matches the cars
				// alive; trafficScript must be set whenever truck is.
				if (Vector3.Distance (truck.transform.position, transform.position) > 250) {
					trafficScript.DecreaseCars();
					Destroy (this.gameObject);
				}
			}
		}
	}

    /// <summary>
    /// Order per step: cap speed, compute inputs, yaw, forward force, ground force, pitch reset,
    /// wheel spin.
    /// </summary>
    void FixedUpdate()
    {
        if (go && MainGameplay.paused==false)
        {
			if (highway)
				maxSpeed = 10;
			// At or above the cap, speed is reset to the cap. When inputSteer is 0.4 or more either
			// way, it is reset to 3 instead, to slow down for turns.
			if (GetComponent<Rigidbody>().velocity.magnitude >= maxSpeed) 
			{
				Vector3 v = GetComponent<Rigidbody>().velocity.normalized;
				if (Mathf.Abs(inputSteer) < 0.4f)
					v *= maxSpeed;
				else
					v *= 3f;
				GetComponent<Rigidbody>().velocity = v;
			}

			NavigateTowardsWaypoint();

			if (!avoidObs) {
				// Yaw per step is inputSteer*1.3 degrees; a waypoint straight to the side gives
				// inputSteer 5, so 6.5 degrees per step.
				transform.Rotate (0, inputSteer * 1.3f, 0); 
			}
		
			// Acceleration along local forward is 100*inputTorque: 100 at full torque, 50 at half,
			// none when stopped.
			Vector3 localForce = Vector3.forward * 50.0f * inputTorque * 2.0f;
			GetComponent<Rigidbody>().AddRelativeForce(localForce,ForceMode.Acceleration);

			// Only while driving: a 0.5-unit ray down from 0.5 above the car; a hit pushes up with
			// 17000, a miss pulls down with 100.
			if (inputTorque > 0) {
				Vector3 sphere = new Vector3 (transform.localPosition.x, transform.localPosition.y + 0.5f, transform.localPosition.z);
				if (Physics.Raycast (sphere, Vector3.down, 0.5f)) {
					GetComponent<Rigidbody> ().AddRelativeForce (new Vector3 (0, 17000, 0));
				} else {
					GetComponent<Rigidbody> ().AddRelativeForce ( new Vector3 (0, -100, 0));
				}
			}

			// eulerAngles.x reads 0–360, so a nose-up tilt of -5 reads 355. Only pitches from -15
			// to 15 are kept.
			if (transform.eulerAngles.x > 15 && transform.eulerAngles.x < 345)
				transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, transform.eulerAngles.z);
			// Wheel meshes turn 1.5 degrees per unit of speed each step; right-side wheels use the
			// opposite sign.
			wheel_fl.Rotate (new Vector3 (GetComponent<Rigidbody> ().velocity.magnitude * 1.5f, 0, 0));
			wheel_fr.Rotate (new Vector3 (-GetComponent<Rigidbody> ().velocity.magnitude * 1.5f, 0, 0));
			wheel_rl.Rotate (new Vector3 (GetComponent<Rigidbody> ().velocity.magnitude * 1.5f, 0, 0));
			wheel_rr.Rotate (new Vector3 (-GetComponent<Rigidbody> ().velocity.magnitude * 1.5f, 0, 0));
        }
    }

    /// <summary>
    /// Projects the waypoint to the car's height and makes it local, so x is the sideways offset.
    /// inputSteer is x/distance*5, from -5 to 5; a waypoint 3 right and 4 ahead gives 3/5*5 = 3.
    /// Without a valid waypoint it returns early and the last inputs stay.
    /// </summary>
    private void NavigateTowardsWaypoint()
    {
        //This is a vector 3 that stores the current waypoint position
		Vector3 targetWaypoint = new Vector3();

        if(waypoints != null && currentWaypoint < waypoints.Length)
        {
            targetWaypoint = transform.InverseTransformPoint(new Vector3(waypoints[currentWaypoint].position.x,transform.position.y,waypoints[currentWaypoint].position.z));
        }else{
        return;
		}

		inputSteer = (targetWaypoint.x/targetWaypoint.magnitude)*5f;

		// Priority: stored light, then stored crossing, then front obstacles, then plain steering.
		if (semafor != null) {
			// Yellow also sets isOn, so only red stops the car. While moving, inputs are zeroed
			// and velocity eases toward a tiny value in the same direction.
			if(!semafor.isOn){
				if(GetComponent<Rigidbody>().velocity.magnitude > 0){
					inputSteer = 0;
					inputTorque = 0;
					GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, GetComponent<Rigidbody>().velocity.normalized * 0.0001f, Time.deltaTime*2.5f);
				}
		}else{
				// Green or yellow gives full torque and keeps the computed steering.
				inputTorque = 1;
			}
		}else if(caleferata != null){
			if(!caleferata.traffic_go){
				if(GetComponent<Rigidbody>().velocity.magnitude > 0){
					inputSteer = 0;
					inputTorque = 0;
					GetComponent<Rigidbody>().velocity = Vector3.Lerp(GetComponent<Rigidbody>().velocity, GetComponent<Rigidbody>().velocity.normalized * 0.0001f, Time.deltaTime*2.5f);
				}
			}else{
				inputTorque = 1;
			}
		}else if(obstacleL == true || obstacleR == true){
			inputTorque = 0;
		}else if(Mathf.Abs(inputSteer) < 0.001f)
			inputTorque = 1;
		else
			inputTorque = 0.5f;

        //Should we switch waypoints?
		if( targetWaypoint.magnitude < 2.5f)
        {
            currentWaypoint++;
			// Destroy takes effect at the end of the frame, so this step still runs to the end.
			if (currentWaypoint >= waypoints.Length) {
				
				if (closed) {
					currentWaypoint = 0;
				} else {
					trafficScript.DecreaseCars();
					Destroy (this.gameObject);
				}
			}
        }

	}
}
