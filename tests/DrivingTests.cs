using UnityEngine;
using Xunit;
using static Build;

public class DrivingTests
{
    internal static MainGameplay Start(int drive = 1, int gear = 0, int type = 0)
    {
        Play.Fresh();
        Level.vehicle_type = type;
        PlayerPrefs.SetInt("driving_mode", drive);
        PlayerPrefs.SetInt("gear", gear);
        return Play.Gameplay();
    }

    internal static bool Lit(VehicleLight lamp) { return lamp.GetComponent<MeshRenderer>().sharedMaterial == lamp.matOn; }

    /// <summary>Moves the car forward at the given km/h, as if it had driven up to it.</summary>
    static void Roll(MainGameplay main, float kmh)
    {
        Rigidbody rb = main.vController.GetComponent<Rigidbody>();
        rb.velocity = rb.transform.forward * (kmh / 3.6f);
    }

    [Fact]
    public void GasSpeedsTheCarUpAndTheBrakeStopsItWithStopLights()
    {
        MainGameplay main = Start();
        Press(Play.Button("seatbelt"), false);
        Press(Play.Button("accelerate"), true);
        Engine.Run(3);
        Assert.True(main.vController.vehicleSpeed > 30);
        Assert.False(Lit(main.vehicle.stops[0]));

        Press(Play.Button("accelerate"), false);
        Press(Play.Button("brake"), true);
        Engine.Frame();
        Assert.True(Lit(main.vehicle.stops[0]) && Lit(main.vehicle.stops[1]));
        Engine.Run(3);
        Assert.Equal("0", main.vehSpeedLabel.text);

        Press(Play.Button("brake"), false);
        Assert.False(Lit(main.vehicle.stops[0]));
    }

    [Theory]
    [InlineData(1, false, -200)]
    [InlineData(3, false, -300)]
    [InlineData(3, true, -200)]
    public void GasWithoutBeltAndAtNightWithoutHeadlightsCostsXp(int level, bool headlights, int xp)
    {
        Play.Fresh();
        Level.level = level;
        MainGameplay main = Play.Gameplay();
        if (headlights) Press(Play.Button("lights_switch"), true);
        Press(Play.Button("accelerate"), true);
        Assert.Equal(xp, main.xp_points);
        Assert.StartsWith("NO SEATBELT ON!", main.popup.popup.text);
    }

    [Fact]
    public void SteeringByButtonsWheelTiltAndTheWheelModel()
    {
        // buttons: held by the finger that pressed them
        MainGameplay main = Start(1);
        Press(Play.Button("steer_left"), true, 1);
        Engine.Frame();
        Assert.Equal(-1, main.vController.steer);
        Press(Play.Button("steer_left"), false, 2);
        Engine.Frame();
        Assert.Equal(-1, main.vController.steer);
        Press(Play.Button("steer_left"), false, 1);
        Engine.Frame();
        Assert.Equal(0, main.vController.steer);

        // the touch wheel: grabbed above its centre, turned a quarter to the right
        main = Start(2);
        Touch(3, TouchPhase.Began, 180, 250);
        Engine.Frame();
        Touch(3, TouchPhase.Moved, 280, 150);
        Engine.Frame();
        Assert.Equal(-90, main.steering_wheel.GetAngle(), 2);
        Assert.Equal(90f / 250 * 0.7f, main.vController.steer, 3);
        GUIRecord drawn = GUI.drawn.Find(r => r.texture != null);
        Assert.Equal("s_wheel0", drawn.texture.name);
        Assert.Equal(90, drawn.angle, 2);
        Touch(3, TouchPhase.Ended, 280, 150);
        Engine.Frame();
        NoTouch();
        Engine.Run(1);
        Assert.Equal(0, main.steering_wheel.GetAngle());
        Assert.Equal(0, main.vController.steer);

        // tilt: the car yaws right while moving
        main = Start(0);
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Roll(main, 36);
        Engine.Frame();
        Assert.InRange(main.vController.transform.eulerAngles.y, 0.5f, 0.7f);

        // the 3D wheel: a drag over its layer-8 collider from its top to its right turns it
        UICamera.currentTouch.pos = new Vector2(640, 460);
        Gameplay.wheel3D.SendMessage("OnPress", true);
        UICamera.currentTouch.pos = new Vector2(740, 360);
        Gameplay.wheel3D.SendMessage("OnDrag");
        Assert.Equal(270, Gameplay.wheel3D.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void GearsByToggleManualAndHShifter()
    {
        // forward/reverse toggle, on a bus, which beeps in reverse
        MainGameplay main = Start(1, 0, 1);
        Press(Play.Button("gear"), true);
        Engine.Run(1);
        Assert.Equal(0, main.vController.drivetrain.gear);
        Assert.True(Lit(main.vehicle.rear_lights[0]));
        Assert.True(main.vehicle.sound_reverse.isPlaying);
        Assert.True(Play.Button("gear").GetComponent<InputController>().gear_knob.position.y < 0.2f);
        Press(Play.Button("gear"), true);
        Engine.Run(1);
        Assert.Equal(2, main.vController.drivetrain.gear);
        Assert.False(Lit(main.vehicle.rear_lights[0]));

        // manual: up and down with the gear label
        main = Start(1, 1);
        Assert.Equal("1", main.value_gear.text);
        Press(Play.Button("gear_up"), true);
        Engine.Frame();
        Assert.Equal("2", main.value_gear.text);
        for (int i = 0; i < 3; i++) { Press(Play.Button("gear_down"), true); Engine.Frame(); }
        Assert.Equal("R", main.value_gear.text);

        // H-shifter: the knob dragged into the first gear's slot and released there
        main = Start(1, 2);
        Assert.Equal("N", main.hshifter_gear.text);
        Drag(640, 360, 496, 504);
        Engine.Frame();
        Assert.Equal("1", main.hshifter_gear.text);
        Assert.Equal(new Vector3(999.6f, 0.4f, 0), Gameplay.knob.transform.position);

        // dragged out of the slot and let go between slots: back to neutral
        Drag(496, 504, 568, 360);
        Engine.Frame();
        Assert.Equal("N", main.hshifter_gear.text);
        Assert.Equal(new Vector3(1000, 0, 0), Gameplay.knob.transform.position);

        // a second finger mid-drag ends it there: the knob back at rest, nothing held
        Touch(0, TouchPhase.Began, 640, 360);
        Engine.Frame();
        Touch(0, TouchPhase.Moved, 496, 504);
        Engine.Frame();
        Input.touches = new[] { Input.touches[0], new UnityEngine.Touch { fingerId = 1, phase = TouchPhase.Began } };
        Engine.Frame();
        NoTouch();
        Engine.Frame();
        Assert.False(InputController.CheckSomethingPressed());
        Assert.Equal(new Vector3(1000, 0, 0), Gameplay.knob.transform.position);
        Assert.Equal("N", main.hshifter_gear.text);
    }
}
