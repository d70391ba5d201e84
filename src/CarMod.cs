using UnityEngine;

/// <summary>
/// Builds the player car from the parts of car_mod.obj; each part's name decides its role, and
/// unknown names stay as plain meshes under car_mod. Parts wheel, wheel_fl, wheel_fr, wheel_rl and
/// wheel_rr must all exist, or Initiate fails after the loop.
/// </summary>
public class CarMod : MonoBehaviour 
{
	public GameObject Body_parent;			// body GO referece
	public GameObject components_parent;	// blinkers, lights and other variable components GO reference
	public GameObject SteeringWheel_parent;	// interior camera steering wheel gameobject reference
	public GameObject tacho_parent;			// interior camera tachometer reference
	public GameObject speedo_parent;		// interior camera speedometer reference
	public GameObject lights_projector;		// precalculated GO that's acting as a headlights projector, used to change the Y axis to mirror the car model
	public Vehicle vehicle_component;		// reference to Vehicle script, to set up component specific scripts
	public CarCameras car_cameras;			// reference to the CarCameras script, to set if interior model is active or not
	
	GameObject[] gameObjects;
	public GameObject car_mod;				// reference to the car model GO
	
	public Wheel wheelFL_script;			// reference to each individual wheel
	public Wheel wheelFR_script;
	public Wheel wheelRL_script;
	public Wheel wheelRR_script;
	
	GameObject wheel_model;					// reference to detailed wheel model GO, to be instantiated separately for each wheel 
	GameObject wheel_fl, wheel_fr, wheel_rl, wheel_rr;
	
	public Material mat_diffuse;			// diffuse material, used for mesh files with no mtl
	public Material mat_glass;				// specific material for car windows, that uses alpha values for transparency
	public Material mat_body;				// car body material, used to select its color
	
	// Use this for initialization
	public void Initiate() 
	{
		// load the content of the "car_mod.obj" file from the mod folder on the sdcard,
		// and turn it into a GameObject with the name of every model found
		string path = "sdcard/school_driving_mod/car_mod.obj";
		
		// parse the content of the file created above, and store every results in an array
		gameObjects = ObjReader.use.ConvertFile(path, true, mat_diffuse, mat_diffuse);
		
		// create a master GO for the model, to be parented to the Body_parent
		car_mod = new GameObject("Car_Mod");
		
		// initiate blinkers and light components
		vehicle_component.blinkers_left = new VehicleLight[2];
		// Slot 0 takes the front part (blink_fl, blink_fr), slot 1 the rear one. A part missing
		// from the file leaves its slot null, and a repeated name overwrites the earlier entry.
		vehicle_component.blinkers_right = new VehicleLight[2];
		vehicle_component.low_beam = new VehicleLight[2];
		vehicle_component.high_beam = new VehicleLight[2];
		vehicle_component.stops = new VehicleLight[2];
		vehicle_component.rear_lights = new VehicleLight[2];
		
		// Layer 12 and car_mod parenting come before the name checks, so the replacement objects
		// made below keep the default layer and sit under components_parent.
		for(int i = 0; i < gameObjects.Length; i++)
		{
			// parent every gameobject to the car_mod
			gameObjects[i].transform.parent = car_mod.transform;
			
			// set the car model layer to #12
			gameObjects[i].layer = 12;
			
			if(gameObjects[i].name == "wheel")
			{
				// If several parts are named wheel, the last one becomes the template and the rest
				// stay as meshes under car_mod.
				wheel_model = gameObjects[i];
			}
			if(gameObjects[i].name == "wheel_fl")
			{
				wheel_fl = gameObjects[i];
			}
			if(gameObjects[i].name == "wheel_fr")
			{
				wheel_fr = gameObjects[i];
			}
			if(gameObjects[i].name == "wheel_rl")
			{
				wheel_rl = gameObjects[i];
			}
			if(gameObjects[i].name == "wheel_rr")
			{
				wheel_rr = gameObjects[i];
			}
			
			// create blinkers GO and add their respective components
			if(gameObjects[i].name == "blink_fl")
			{
				// Only the part's world bounds centre is kept: the mesh is destroyed and an empty
				// object carrying a VehicleLight takes its place in the array. Every light block
				// below follows this pattern.
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("blink_fl");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l  = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 1);
				vehicle_component.blinkers_left[0] = l;
			}
			if(gameObjects[i].name == "blink_fr")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("blink_fr");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 1);
				vehicle_component.blinkers_right[0] = l;
			}
			if(gameObjects[i].name == "blink_rl")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("blink_rl");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 1);
				vehicle_component.blinkers_left[1] = l;
			}
			if(gameObjects[i].name == "blink_rr")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("blink_rr");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 1);
				vehicle_component.blinkers_right[1] = l;
			}
			
			// create stops and rear lights
			if(gameObjects[i].name == "stop0")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("stop0");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 2);
				vehicle_component.stops[0] = l;
			}
			if(gameObjects[i].name == "stop1")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("stop1");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 2);
				vehicle_component.stops[1] = l;
			}
			if(gameObjects[i].name == "rear_light0")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("rear_light0");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.rear_lights[0] = l;
			}
			if(gameObjects[i].name == "rear_light1")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("rear_light1");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.rear_lights[1] = l;
			}
			
			// create low and high beams
			if(gameObjects[i].name == "low_beam0")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("low_beam0");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.low_beam[0] = l;
				
				// Only low_beam0 moves the projector: world Z becomes one unit less than this
				// light's centre, while X and Y stay.
				lights_projector.transform.position = new Vector3(lights_projector.transform.position.x, lights_projector.transform.position.y, gameObjects[i].transform.position.z - 1);
			}
			if(gameObjects[i].name == "low_beam1")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("low_beam1");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.low_beam[1] = l;
			}
			if(gameObjects[i].name == "high_beam0")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("high_beam0");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.high_beam[0] = l;
			}
			if(gameObjects[i].name == "high_beam1")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("high_beam1");
				gameObjects[i].transform.position = collPos;
				gameObjects[i].transform.parent = components_parent.transform;
				
				VehicleLight l = gameObjects[i].AddComponent<VehicleLight>();
				l.InitCarMod(collPos, 0);
				vehicle_component.high_beam[1] = l;
			}
			
			// if the model has an interior camera
			if(gameObjects[i].name == "interior_cam")
			{
				Vector3 collPos = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
				gameObjects[i] = new GameObject("Interior Cam");
				gameObjects[i].transform.position = collPos;
				// The 10 degree tilt is set in world space before parenting, so
				// components_parent's rotation does not change it.
				gameObjects[i].transform.eulerAngles = new Vector3(10, 0, 0);
				gameObjects[i].transform.parent = components_parent.transform;
				
				car_cameras.needs_interior_change = false;
				car_cameras.needs_human_hide = false;
				car_cameras.interiorCamera = gameObjects[i].transform;
			}
			
			// use the selected material for the window GO
			if(gameObjects[i].name == "glass")
			{
				gameObjects[i].GetComponent<Renderer>().material = mat_glass;
			}
			
			// use the selected material fot the model body
			if(gameObjects[i].name == "body")
			{
				gameObjects[i].GetComponent<Renderer>().material = mat_body;
				// Setting the collider's tag sets the body's tag; a BoxCollider added to a mesh
				// fits its bounds.
				gameObjects[i].AddComponent<BoxCollider>().tag = "Car";
				
				// select the color from the ColorCode script, Mod options
				gameObjects[i].GetComponent<Renderer>().material.color = ColorCode.GetColor(Level.GetModColor());
			}
			
			// create the pivot GO for the steering wheel, and parent accordingly
			if(gameObjects[i].name == "steering")
			{
				GameObject SW_Pivot = new GameObject("Swheel_Pivot");
				
				// Parent and pivot both move to the steering centre before reparenting, so the
				// mesh keeps its place and turns about its own centre. It leaves car_mod for
				// SteeringWheel_parent.
				SteeringWheel_parent.transform.position = gameObjects[i].GetComponent<Renderer>().bounds.center;
				SW_Pivot.transform.position = gameObjects[i].GetComponent<Renderer>().bounds.center;
				gameObjects[i].transform.parent = SW_Pivot.transform;
				SW_Pivot.transform.parent = SteeringWheel_parent.transform;
				// The 15 degree world tilt comes after parenting, so it swings the steering mesh
				// with the pivot.
				SW_Pivot.transform.eulerAngles = new Vector3(15, 0, 0);
			}
			
			// position the speedo and tacho parents and destroy the source item
			if(gameObjects[i].name == "speedo")
			{
				speedo_parent.transform.position = gameObjects[i].GetComponent<Renderer>().bounds.center;
				// Destroy waits until the end of the frame, so the name checks after this one
				// still read the object.
				Destroy(gameObjects[i]);
			}
			if(gameObjects[i].name == "tacho")
			{
				tacho_parent.transform.position = gameObjects[i].GetComponent<Renderer>().bounds.center;
				Destroy(gameObjects[i]);
			}
		}
		
		// store the position of the fl wheel and save the value
		Vector3 collPos2 = wheel_fl.GetComponent<Renderer>().bounds.center;
		
		// destroy the wheel temp mesh and instantiate the wheel model over its position
		Destroy (wheel_fl);
		// The placeholder only supplies a position; each wheel is a copy of the single wheel part
		// with identity rotation.
		wheel_fl = GameObject.Instantiate(wheel_model, collPos2, Quaternion.identity)as GameObject;
		
		// move the wheel script's model at the previous position
		wheelFL_script.gameObject.transform.position = collPos2;
		
		// create two wheelPivot parents, one for the script's model and one for the actual visual wheel
		GameObject wheelPivot = new GameObject("wheelPivot");
		wheelPivot.transform.parent = wheelFL_script.gameObject.transform;
		wheelPivot.transform.localPosition  = Vector3.zero;
		wheel_fl.transform.parent = wheelPivot.transform;
		wheel_fl.transform.localPosition = Vector3.zero;
		// Wheel gets the pivot as model, so any rotation it applies carries the visual copy along.
		wheelFL_script.model = wheelPivot;
		
		// repeat for the other wheels
		collPos2 = wheel_fr.GetComponent<Renderer>().bounds.center;
		Destroy (wheel_fr);
		wheel_fr = GameObject.Instantiate(wheel_model, collPos2, Quaternion.identity)as GameObject;
		wheelFR_script.gameObject.transform.position = collPos2;
		wheelPivot = new GameObject("wheelPivot");
		wheelPivot.transform.parent = wheelFR_script.gameObject.transform;
		wheelPivot.transform.localPosition  = Vector3.zero;
		wheel_fr.transform.parent = wheelPivot.transform;
		wheel_fr.transform.localPosition = Vector3.zero;
		// Right-side copies turn 180 degrees about world Y so one wheel model serves both sides.
		wheel_fr.transform.eulerAngles = new Vector3(0, 180, 0);
		wheelFR_script.model = wheelPivot;
		
		collPos2 = wheel_rl.GetComponent<Renderer>().bounds.center;
		Destroy (wheel_rl);
		wheel_rl = GameObject.Instantiate(wheel_model, collPos2, Quaternion.identity)as GameObject;
		wheelRL_script.gameObject.transform.position = collPos2;
		wheelPivot = new GameObject("wheelPivot");
		wheelPivot.transform.parent = wheelRL_script.gameObject.transform;
		wheelPivot.transform.localPosition  = Vector3.zero;
		wheel_rl.transform.parent = wheelPivot.transform;
		wheel_rl.transform.localPosition = Vector3.zero;
		wheelRL_script.model = wheelPivot;
		
		collPos2 = wheel_rr.GetComponent<Renderer>().bounds.center;
		Destroy (wheel_rr);
		wheel_rr = GameObject.Instantiate(wheel_model, collPos2, Quaternion.identity)as GameObject;
		wheelRR_script.gameObject.transform.position = collPos2;
		wheelPivot = new GameObject("wheelPivot");
		wheelPivot.transform.parent = wheelRR_script.gameObject.transform;
		wheelPivot.transform.localPosition  = Vector3.zero;
		wheel_rr.transform.parent = wheelPivot.transform;
		wheel_rr.transform.localPosition = Vector3.zero;
		wheel_rr.transform.eulerAngles = new Vector3(0, 180, 0);
		wheelRR_script.model = wheelPivot;
		
		// setup the wheel radiuses
		wheel_fl.AddComponent<SphereCollider>();
		// A newly added SphereCollider sizes itself to the mesh bounds, so its radius measures the
		// wheel. The front-left value serves all four identical copies, and the collider is
		// removed.
		float radius = wheel_fl.GetComponent<SphereCollider>().radius;
		Destroy(wheel_fl.GetComponent<SphereCollider>());
		wheelFL_script.radius = radius;
		wheelFR_script.radius = radius;
		wheelRL_script.radius = radius;
		wheelRR_script.radius = radius;
		
		// destroy unused gameobjects
		Destroy(wheel_model);
		
		// parent the car mod to the main body
		car_mod.transform.parent = Body_parent.transform;
		
	}
}
