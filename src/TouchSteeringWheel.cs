/*
 * Draws an on-screen steering wheel, turns touch drags into a clamped wheel angle, and writes a
 * steer value scaled by speed to main.vController every frame. Start picks the texture and size
 * and fixes the wheel rectangle. Update either follows the finger that grabbed the wheel or, after
 * release, eases the angle back to zero. OnGUI draws the texture rotated by that same angle, and
 * InputController.sWheelPressed mirrors whether the wheel is held.
 */
using UnityEngine;

public class TouchSteeringWheel : MonoBehaviour
{
	void Start()
	{
		int veh_index = 0;
		// Chooses the number used in the "Steering_Wheels/s_wheel" resource name: vehicle values 3
		// to 6 map to 5 to 8, and unlisted vehicle values fall back to 0.
		if (Level.vehicle_type == 0) //masina
		{
			if (Level.vehicle == 0)
				veh_index = 0;
			else if (Level.vehicle == 1)
				veh_index = 1;
			else if (Level.vehicle == 2)
				veh_index = 2;
			else if (Level.vehicle == 3)
				veh_index = 5;
			else if (Level.vehicle == 4)
				veh_index = 6;
			else if (Level.vehicle == 5)
				veh_index = 7;
			else if (Level.vehicle == 6)
				veh_index = 8;
			else
				veh_index = 0;
		}
		else if (Level.vehicle_type == 1) //moto
			veh_index = 3;
		else if (Level.vehicle_type == 2) //truck
			veh_index = 4;
		
			
		wheelTexture = (Texture2D)Resources.Load("Steering_Wheels/s_wheel" + veh_index.ToString());
		// Widths from 801 to 1279 match no branch, so they keep the field's default size of 256.
		if (Screen.width <= 800)
		{
			wheelSize = 230;
		}
		else if (Screen.width >= 1280 && Screen.width < 1920)
		{
			wheelSize = 280;
		}
		else if (Screen.width >= 1920)
		{
			wheelSize = 350;
		}

		wheelBeingHeld = false;
		// The rectangle is in GUI coordinates with the origin at the top left, so the wheel sits
		// 40 pixels from the left edge and 10 pixels above the bottom.
		wheelPosition = new Rect( 40, Screen.height-wheelSize-10, wheelSize, wheelSize );
		
		// The center is flipped against Screen.height into touch coordinates, where y grows
		// upward, because Update compares it with raw touch positions.
		wheelCenter = new Vector2(wheelPosition.x + wheelPosition.width * 0.5f, Screen.height - wheelPosition.y - wheelPosition.height * 0.5f);
		
		wheelAngle = 0;
	}
	
	public Texture2D wheelTexture;
	
	public MainGameplay main;
	
	public bool visible = true;

	public float maximumAngle = 500.0f;
	private float wheelAngle;
	float wheelSize = 256;

	private bool wheelBeingHeld;

	private Rect wheelPosition;

	private Vector2 wheelCenter;
	private float wheelTempAngle;

	public Vector2 deltaPivot = Vector2.zero;
	
	// When the wheel is free it will move towards zero degrees
	// you can set the speed for that here
	public float wheelFreeSpeed = 200.0f;

	
	int touchId = -1;
	
	public float GetAngle()
	{
		return wheelAngle;
	}
	
	void Update ()
	{
		if (wheelBeingHeld)
		{
			InputController.sWheelPressed = true;
			Vector2 wheelHoldPosition = new Vector2();
			foreach(Touch touch in Input.touches)
			{
				if(touch.fingerId == touchId)
				{
					wheelHoldPosition = touch.position;
					if (touch.phase == TouchPhase.Ended ||	touch.phase == TouchPhase.Canceled )
						wheelBeingHeld = false;
				}
			}
				
				
				// Vector2.Angle is unsigned (0 to 180 degrees from straight up), so the finger's
				// side of the center picks the sign, and only the change since last frame is
				// applied. A finger right of center moving from 30 to 40 degrees lowers the angle
				// by 10. Within 20 pixels of the center no change is applied.
				float newWheelAngle = Vector2.Angle( Vector2.up, wheelHoldPosition - wheelCenter );			
				if (Vector2.Distance(wheelHoldPosition, wheelCenter) > 20)
				{
					// Clockwise or counter?
					if (wheelHoldPosition.x > wheelCenter.x)
						wheelAngle -= (newWheelAngle-wheelTempAngle);
					else
						wheelAngle += (newWheelAngle-wheelTempAngle);
				}
				
				// The clamp allows more than one turn: the default of 500 is about 1.4 turns
				// either way.
				if( wheelAngle > maximumAngle )
					wheelAngle = maximumAngle;
				else if( wheelAngle < -maximumAngle )
					wheelAngle = -maximumAngle;
				
				wheelTempAngle = newWheelAngle;
		}
		else
		{
			InputController.sWheelPressed = false;
			
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began)
				{
					// Touch y is flipped into GUI coordinates before it is tested against the
					// wheel rectangle.
					if ( wheelPosition.Contains( new Vector2( touch.position.x, Screen.height - touch.position.y ) ) )
					{
						wheelBeingHeld = true;
						wheelTempAngle = Vector2.Angle( Vector2.up, touch.position - wheelCenter );
						touchId = touch.fingerId;
					}
				}
			}
			if ( !Mathf.Approximately( 0.0f, wheelAngle ) )
			{
				// At 200 degrees per second and a 0.02 second frame, the angle moves 4 degrees
				// toward zero. A step that would overshoot sets it to exactly zero, and that early
				// return also skips the steer assignment below for that frame.
				float offset = wheelFreeSpeed * Time.deltaTime;
				if ( Mathf.Abs(offset) > Mathf.Abs(wheelAngle) )
				{
					wheelAngle = 0.0f;
					return;
				}
				else
				{
					if ( wheelAngle > 0.0f ) {
						wheelAngle -= offset;
					}
					else {
						wheelAngle += offset;
					}
				}
			}
		}
		
		// Dividing by half the maximum maps full lock to ±2, then a factor shrinks it as speed
		// rises. At an angle of 500, steer is -1.4 below 25 and -0.2 at 80 or more. A clockwise
		// drag lowers the angle, so the minus sign gives positive steer.
		if (main.vController.vehicleSpeed >= 0 && main.vController.vehicleSpeed < 25)
			main.vController.steer = (-(wheelAngle * 1) / (maximumAngle / 2)) * 0.7f;
		else if (main.vController.vehicleSpeed >= 25 && main.vController.vehicleSpeed < 50)
			main.vController.steer = (-(wheelAngle * 1 / (maximumAngle / 2))) * 0.5f;
		else if (main.vController.vehicleSpeed >= 50 && main.vController.vehicleSpeed < 80)
			main.vController.steer = (-(wheelAngle * 1 / (maximumAngle / 2))) * 0.3f;
		else if (main.vController.vehicleSpeed >= 80)
			main.vController.steer = (-(wheelAngle * 1 / (maximumAngle / 2))) * 0.1f;
	}

	void OnGUI()
	{
		if ( visible )
		{
			Matrix4x4 matrixBackup = GUI.matrix;
			// The GUI matrix is saved and restored so the rotation affects only the wheel texture.
			// The angle is negated so a clockwise drag, which lowers wheelAngle, is drawn turning
			// clockwise.
			GUIUtility.RotateAroundPivot(-wheelAngle, wheelPosition.center + deltaPivot );
			GUI.DrawTexture( wheelPosition, wheelTexture );
			
			GUI.matrix = matrixBackup;
		}
	}
}
