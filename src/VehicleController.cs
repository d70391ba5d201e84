/*
 * Feeds driver input to the CarController base through the GetInput override each time the base
 * calls it. Steering comes from tilt or from the steer field that TouchSteeringWheel writes;
 * throttle comes from the static gas and braking from brakeValue. It also passes at most one
 * pending gear request per call and publishes vehicleSpeed in km/h from the rigidbody velocity.
 */
using UnityEngine;

public class VehicleController : CarController
{
	/// <summary>
	/// Static, so every VehicleController shares one throttle value.
	/// </summary>
	public static float gas = 0;
    public float vehicleSpeed;
    public float brakeValue;

    public float steer;

    private float steerSensitivity;
    private  int drivingMode;
    private bool changed_gear = true;

    public int gear_to_change = 1;

    private void Awake()
	{
        drivingMode = Level.GetDrivingMode();
        steerSensitivity = Level.GetSensitivity();
	}

    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        clutchInput = 0;
        startEngineInput = false;

        #region temp gyroskope
        // In driving mode 0, steering is accelerometer x times the Level sensitivity; other modes
        // use steer.
        if (drivingMode == 0)
        {
            steerInput = Input.acceleration.x * steerSensitivity;
        }
        
        else
        {
            steerInput = steer;
        }

        // Per-type multipliers: moto ×1.2; truck ×0.6 when Level.vehicle is 2, otherwise ×1.5.
        if (Level.vehicle_type == 1) //moto
        {
            steerInput = steerInput*1.2f;
        }
        else if (Level.vehicle_type == 2) //truck
        {
            if (Level.vehicle == 2)
                steerInput = steerInput * 0.6f;
            else
                steerInput = steerInput * 1.5f;
        }
        #endregion
        throttleInput = gas;
        brakeInput = brakeValue;
        handbrakeInput = 0;
        
        // The gear methods clear changed_gear to queue a request. This call sends gear_to_change
        // once and sets the flag back, so later calls repeat the current drivetrain gear.
        if (!changed_gear)
        {
            targetGear = gear_to_change;
            changed_gear = true;
        }
        else
            targetGear = drivetrain.gear;

        // Velocity in m/s times 3.6 gives km/h: 10 m/s becomes 36.
        vehicleSpeed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;

    }

    public void GearForward()
    {
        changed_gear = false;
        gear_to_change = 2;
    }

    public void GearReverse()
    {
        changed_gear = false;
        gear_to_change = 0;
    }

    //new gear shifter
    public void HShifter(int g)
    {
        changed_gear = false;
        gear_to_change = g;
    }

    public void ManualUp()
    {
        // Moves up only while a higher index exists in gearRatios: with 6 ratios, gear 5 stays
        // put.
        if (drivetrain.gearRatios.Length > drivetrain.gear + 1)
        {
            changed_gear = false;
            gear_to_change = drivetrain.gear + 1;
        }
    }

    public void ManualDown()
    {
        // Stops at index 0, so a call while in gear 0 does nothing.
        if (drivetrain.gear - 1 >= 0)
        {
            changed_gear = false;
            gear_to_change = drivetrain.gear - 1;
        }
    }
}
