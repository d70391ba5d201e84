// Stand-in for the vehicle-physics package (CarController, Drivetrain, Wheel, FuelTank): a small
// working replacement that moves the car's rigidbody along its forward axis, no tyre model.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public int gear = 1;
    /// <summary>R, N, 1st…5th.</summary>
    public float[] gearRatios = { -3.5f, 0, 3.5f, 2.5f, 1.8f, 1.3f, 1.0f };
    public bool automatic = true;
    public float maxPower = 150;
    public float maxTorque = 300;
    /// <summary>Speed in m/s at which the automatic gearbox leaves each forward gear.</summary>
    public float shiftSpeed = 8;
}

public class FuelTank : MonoBehaviour
{
    public float tankCapacity = 50;
    public float currentFuel = 50;
    /// <summary>Fuel burnt per second at full throttle.</summary>
    public float consumption = 0.2f;
}

/// <summary>Spins its model with the speed of the vehicle that it belongs to.</summary>
public class Wheel : MonoBehaviour
{
    public GameObject model;
    public float radius = 0.35f;

    void Update()
    {
        Rigidbody rb = null;
        for (Transform t = transform; t != null && rb == null; t = t.parent) rb = t.gameObject.GetComponent<Rigidbody>();
        if (model == null || rb == null || radius <= 0) return;
        float speed = Vector3.Dot(rb.velocity, rb.transform.forward);
        model.transform.Rotate(speed / radius * Mathf.Rad2Deg * Time.deltaTime, 0, 0);
    }
}

public abstract class CarController : MonoBehaviour
{
    public Drivetrain drivetrain;
    /// <summary>Held brake that others set, beside the brake input.</summary>
    public float brake;
    public float brakeDeceleration = 8;
    /// <summary>Degrees of yaw per second for full steer at 1 m/s.</summary>
    public float steerRate = 6;
    public float drag = 0.05f;

    protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

    void Start()
    {
        if (drivetrain == null) drivetrain = GetComponent<Drivetrain>();
    }

    void FixedUpdate()
    {
        float throttle, brakeInput, steer, handbrake, clutch;
        bool startEngine;
        int targetGear;
        GetInput(out throttle, out brakeInput, out steer, out handbrake, out clutch, out startEngine, out targetGear);
        if (targetGear >= 0 && targetGear < drivetrain.gearRatios.Length) drivetrain.gear = targetGear;

        Rigidbody rb = GetComponent<Rigidbody>();
        float dt = Time.deltaTime;
        float speed = Vector3.Dot(rb.velocity, transform.forward);
        if (drivetrain.automatic && drivetrain.gear >= 2)
            drivetrain.gear = (int)Mathf.Clamp(2 + (int)(Mathf.Abs(speed) / drivetrain.shiftSpeed), 2, drivetrain.gearRatios.Length - 1);

        FuelTank tank = GetComponent<FuelTank>();
        if (tank != null)
        {
            if (tank.currentFuel <= 0) throttle = 0;
            else tank.currentFuel = Mathf.Max(0, tank.currentFuel - throttle * tank.consumption * dt);
        }

        float direction = drivetrain.gear == 0 ? -1 : drivetrain.gear == 1 ? 0 : 1;
        float push = direction * throttle * drivetrain.maxTorque * Mathf.Abs(drivetrain.gearRatios[drivetrain.gear]) * 10 / rb.mass;
        speed += (push - drag * speed) * dt;
        float stop = Mathf.Max(brakeInput, brake) * brakeDeceleration * dt;
        speed = Mathf.Abs(speed) <= stop ? 0 : speed - Mathf.Sign(speed) * stop;

        transform.Rotate(0, steer * steerRate * speed * dt, 0);
        rb.velocity = transform.forward * speed;
    }
}
