/*
 * Checks driving rules of the player's car. Each test resets the game with Play.Fresh or
 * DrivingTests.Start, then drives the inputs the controls read: the throttle slider, touches, tilt
 * and gear calls. It advances the engine frame by frame and compares controller, drivetrain and
 * dashboard state. Gear indices follow the drivetrain's ratio table, so 0 is reverse, 1 is neutral
 * and 2 upward are the forward gears.
 */
using UnityEngine;
using Xunit;
using static Build;

public class DrivingRuleTests
{
    /// <summary>
    /// Sets the velocity along the car's own forward axis (km/h over 3.6 gives m/s, so 36 km/h is
    /// 10 m/s) and runs one frame; a negative value rolls it backward.
    /// </summary>
    static void Roll(MainGameplay main, float kmh)
    {
        Rigidbody rb = main.vController.GetComponent<Rigidbody>();
        rb.velocity = rb.transform.forward * (kmh / 3.6f);
        Engine.Frame();
    }

    [Theory]
    [InlineData(false, 0, 0.8f, 0.7f, 0, 2)]     // stopped, pushed forward: first gear, gas
    [InlineData(false, 0, 0.1f, 0.7f, 0, 0)]     // stopped, pushed back: reverse, gas
    [InlineData(false, 20, 0.3f, 0.3f, 0, 2)]    // moving forward, light push: gas as pushed
    [InlineData(false, 40, 0.8f, 0, 0, 2)]       // at the cap of sliderValue * 50 km/h: no gas
    [InlineData(false, 20, 0.1f, 0, 1, 2)]       // moving forward, pulled back: brake
    [InlineData(true, 20, 0.8f, 0, 1, 0)]        // reversing, pushed forward: brake
    [InlineData(true, 20, 0.1f, 0.7f, 0, 0)]     // reversing, pulled back: gas
    public void ThrottleSliderBranches(bool reversing, float kmh, float value, float gas, float brake, int gear)
    {
        MainGameplay main = DrivingTests.Start();
        if (reversing) { main.vController.GearReverse(); Engine.Frame(); }
        if (kmh > 0) Roll(main, reversing ? -kmh : kmh);
        Gameplay.throttle.value = value;
        Press(Gameplay.throttle.gameObject, true);
        Engine.Frame();
        Assert.Equal(gas, VehicleController.gas, 3);
        Assert.Equal(brake, main.vController.brakeValue);
        // Gear is compared only by category, reverse or any forward gear, because the automatic
        // gearbox may choose a forward gear from the speed.
        Assert.Equal(gear == 0, main.vController.drivetrain.gear == 0);
        Assert.Equal(gear >= 2, main.vController.drivetrain.gear >= 2);

        // No frame runs between the release and the checks, so the release itself must return the
        // slider to 0.25 and clear gas and brake.
        Press(Gameplay.throttle.gameObject, false);
        Assert.Equal(0.25f, Gameplay.throttle.value);
        Assert.Equal(0, VehicleController.gas);
        Assert.Equal(0, main.vController.brakeValue);
    }

    [Fact]
    public void SliderHeldForwardWhileReversingBrakesThenDrivesOffWithoutTheBrake()
    {
        MainGameplay main = DrivingTests.Start();
        main.vController.GearReverse();
        Engine.Frame();
        Roll(main, -20);
        Gameplay.throttle.value = 0.8f;
        Press(Gameplay.throttle.gameObject, true);
        Assert.Equal(1, main.vController.brakeValue);
        // With the default brakeDeceleration of 8, the 20 km/h backward roll (about 5.6 m/s) stops
        // in roughly 0.7 s. After that, the held forward push must drop the brake, engage a
        // forward gear and build speed.
        for (int i = 0; i < 150; i++) { Gameplay.throttle.gameObject.SendMessage("OnDrag"); Engine.Frame(); }
        Assert.Equal(0, main.vController.brakeValue);
        Assert.True(main.vController.drivetrain.gear >= 2);
        Assert.True(main.vController.vehicleSpeed > 10);
    }

    [Theory]
    [InlineData(10, 0.7f)]
    [InlineData(35, 0.5f)]
    [InlineData(65, 0.3f)]
    [InlineData(100, 0.1f)]
    public void WheelSteerIsDampedBySpeedBand(float kmh, float factor)
    {
        MainGameplay main = DrivingTests.Start(2);
        Roll(main, kmh);
        // Moving from (180, 250) to (280, 150) turns the wheel a quarter to the right. The
        // expected steer is 90 / 250 times the band factor, for example 90 / 250 × 0.5 = 0.18 at
        // 35 km/h.
        Touch(1, TouchPhase.Began, 180, 250);
        Engine.Frame();
        Touch(1, TouchPhase.Moved, 280, 150);
        // The speed is set again before the reading frame, because each physics step has lowered
        // it by drag since Roll.
        main.vController.GetComponent<Rigidbody>().velocity = main.vController.transform.forward * (kmh / 3.6f);
        Engine.Frame();
        Assert.Equal(90f / 250 * factor, main.vController.steer, 2);
    }

    [Fact]
    public void WheelIsClampedToItsMaximumAngle()
    {
        MainGameplay main = DrivingTests.Start(2);
        Touch(1, TouchPhase.Began, 180, 250);
        Engine.Frame();
        // Four moves of about a quarter turn each circle the centre (180, 150) once, so two rounds
        // would add about 720 degrees. The angle must stop at -500, giving a steer of 500 / 250 ×
        // 0.7 = 1.4.
        for (int turn = 0; turn < 2; turn++)
            foreach (Vector2 p in new[] { new Vector2(280, 150), new Vector2(181, 50), new Vector2(80, 150), new Vector2(179, 250) })
            {
                Touch(1, TouchPhase.Moved, p.x, p.y);
                Engine.Frame();
            }
        Assert.Equal(-500, main.steering_wheel.GetAngle());
        Assert.Equal(2 * 0.7f, main.vController.steer, 3);
    }

    [Fact]
    public void ManualGearsStayWithinTheGearbox()
    {
        MainGameplay main = DrivingTests.Start(1, 1);
        for (int i = 0; i < 9; i++) { main.vController.ManualUp(); Engine.Frame(); }
        // Nine shifts overshoot both ends: up stops at the last index (6 with the default seven
        // ratios), shown as "5", and down stops at 0.
        Assert.Equal(main.vController.drivetrain.gearRatios.Length - 1, main.vController.drivetrain.gear);
        Assert.Equal("5", main.value_gear.text);
        for (int i = 0; i < 9; i++) { main.vController.ManualDown(); Engine.Frame(); }
        Assert.Equal(0, main.vController.drivetrain.gear);
    }

    [Theory]
    [InlineData(0, 0, 1f)]
    [InlineData(1, 0, 1.2f)]
    [InlineData(2, 0, 1.5f)]
    [InlineData(2, 2, 0.6f)]
    public void TiltSteersEachVehicleTypeByItsFactor(int type, int vehicle, float factor)
    {
        Play.Fresh();
        Level.vehicle_type = type;
        Level.vehicle = vehicle;
        PlayerPrefs.SetInt("driving_mode", 0);
        PlayerPrefs.SetFloat("sensitivity", 2);
        MainGameplay main = Play.Gameplay();
        Input.acceleration = new Vector3(0.25f, 0, 0);
        Rigidbody rb = main.vController.GetComponent<Rigidbody>();
        rb.velocity = Vector3.forward * 10;
        Engine.Frame();
        CarController car = main.vController;
        // Follows CarController.FixedUpdate: drag first lowers the speed, then the car yaws by
        // steer × steerRate × speed × dt. With factor 1 this is 0.5 × 6 × 9.99 × 0.02 ≈ 0.599
        // degrees.
        float speed = 10 - car.drag * 10 * 0.02f;
        Assert.Equal(0.5f * factor * car.steerRate * speed * 0.02f, main.vController.transform.eulerAngles.y, 3);
    }

    [Theory]
    [InlineData(0, 100, "100", "KM/H")]
    [InlineData(1, 100, "62", "MPH")]
    public void SpeedLabelAndNeedleInTheChosenUnit(int unit, float kmh, string label, string metrics)
    {
        Play.Fresh();
        PlayerPrefs.SetInt("speed", unit);
        MainGameplay main = Play.Gameplay();
        // The extra half km/h covers the frame's drag loss. 100.5 km/h is about 62.4 mph.
        Roll(main, kmh + 0.5f);
        Assert.Equal(label, main.vehSpeedLabel.text);
        Assert.Equal(metrics, main.metrics.text);
        // The needle uses integer division. 27000 / 160 truncates to 168, and Mathf.Repeat(-168,
        // 360) gives 192. For 62 mph the result is -104, which gives 256.
        Assert.Equal(Mathf.Repeat(-(270 * int.Parse(label)) / 160, 360), main.analogSpeedo.eulerAngles.z, 1);
    }
}
