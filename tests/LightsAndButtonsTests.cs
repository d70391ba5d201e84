/*
 * Checks the dashboard buttons and vehicle lamps: blinkers, the headlight switch, VehicleLight
 * material modes, pause and scene changes, and the tutorial, exam, challenge and share panels.
 * Buttons are driven with Tap and Press from Build, and time advances frame by frame. Lamp state
 * is read through DrivingTests.Lit, which compares the renderer's shared material with the lamp's
 * on material.
 */
using UnityEngine;
using Xunit;
using static Build;

public class LightsAndButtonsTests
{
    /// <summary>
    /// Runs frames until Time.time reaches the given value, so each check lands at a fixed time
    /// rather than after a fixed frame count.
    /// </summary>
    static void RunTo(float time) { while (Time.time < time) Engine.Frame(); }

    [Fact]
    public void BlinkerFlashesItsLampsAndSpritesWithSound()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        Tap(Play.Button("blink_left"));
        // The blink sound must start with the tap itself, before any frame.
        Assert.True(main.vehicle.sound_blink.isPlaying);

        // At 0.8 s the left lamps and both left sprites are on and the right lamp is off. By 1.3 s
        // the left lamp and sprite are off again.
        RunTo(0.8f);
        Assert.True(DrivingTests.Lit(main.vehicle.blinkers_left[0]) && DrivingTests.Lit(main.vehicle.blinkers_left[1]));
        Assert.False(DrivingTests.Lit(main.vehicle.blinkers_right[0]));
        Assert.Equal(Color.green, main.sprite_blink_left.color);
        Assert.Equal(Color.green, main.sprite_blinker_left_button.color);
        RunTo(1.3f);
        Assert.False(DrivingTests.Lit(main.vehicle.blinkers_left[0]));
        Assert.Equal(Color.white, main.sprite_blink_left.color);

        // A second tap on the same side stops the blinker: flag, lamp and sound are all off by 1.8
        // s.
        Tap(Play.Button("blink_left"));
        RunTo(1.8f);
        Assert.False(main.vehicle.leftBlinkers);
        Assert.False(DrivingTests.Lit(main.vehicle.blinkers_left[0]));
        Assert.False(main.vehicle.sound_blink.isPlaying);
    }

    [Theory]
    [InlineData("L", true, false)]
    [InlineData("LL", false, false)]
    [InlineData("LR", false, true)]
    [InlineData("RL", true, false)]
    [InlineData("RR", false, false)]
    public void BlinkerSwitchingRules(string taps, bool left, bool right)
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        // Taps run in order. The same side twice cancels, and the other side replaces the first.
        // The sound plays whenever either side is on.
        foreach (char c in taps) Tap(Play.Button(c == 'L' ? "blink_left" : "blink_right"));
        Assert.Equal(left, main.vehicle.leftBlinkers);
        Assert.Equal(right, main.vehicle.rightBlinkers);
        Assert.Equal(left || right, main.vehicle.sound_blink.isPlaying);
    }

    [Fact]
    public void HeadlightSwitchCyclesOffLowHighOff()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        Vehicle v = main.vehicle;
        Transform switcher = Play.Button("lights_switch").GetComponent<InputController>().switcher;
        // The switch rests at 35 degrees, turns to 0 for low beam and to 325 (-35) for high beam,
        // then returns to 35.
        Assert.Equal(35, switcher.localEulerAngles.z, 2);

        Tap(Play.Button("lights_switch"));
        // Low beam is phase 1: the projection light is on and pitched to 24 degrees, the low lamp
        // is lit and the high lamp is dark.
        Assert.Equal(1, v.headlight_phase);
        Assert.True(v.projection_light.activeSelf);
        Assert.Equal(24, v.projection_light.transform.eulerAngles.x, 2);
        Assert.True(DrivingTests.Lit(v.low_beam[0]) && !DrivingTests.Lit(v.high_beam[0]));
        Assert.Equal(Color.green, main.sprite_low_beam.color);
        Assert.Equal(0, switcher.localEulerAngles.z, 2);

        Tap(Play.Button("lights_switch"));
        // High beam lowers the projection pitch to 3 degrees and lights both the low and high
        // lamps.
        Assert.Equal(3, v.projection_light.transform.eulerAngles.x, 2);
        Assert.True(DrivingTests.Lit(v.low_beam[1]) && DrivingTests.Lit(v.high_beam[1]));
        Assert.Equal(Color.cyan, main.sprite_high_beam.color);
        Assert.Equal(325, switcher.localEulerAngles.z, 2);

        Tap(Play.Button("lights_switch"));
        // The third tap switches everything off and turns the low-beam sprite white again.
        Assert.False(v.projection_light.activeSelf);
        Assert.False(DrivingTests.Lit(v.low_beam[0]) || DrivingTests.Lit(v.high_beam[0]));
        Assert.Equal(Color.white, main.sprite_low_beam.color);
        Assert.Equal(35, switcher.localEulerAngles.z, 2);
    }

    [Fact]
    public void VehicleLightModes()
    {
        Play.Fresh();
        Material on = Mat("on"), off = Mat("off");
        // Builds one lamp per mode. The plain lamp swaps its shared material, the doubleMat lamp
        // fills every material slot, and the halo lamp keeps its mesh material and toggles its
        // flares instead.
        VehicleLight plain = Lamp(null, "plain", 0, 0);
        VehicleLight twoSlots = Lamp(null, "double", 0, 0);
        twoSlots.doubleMat = true;
        VehicleLight halo = Lamp(null, "halo", 0, 0);
        halo.halo = true;
        halo.has_flares = true;
        halo.flares = new[] { Obj("flare") };
        Material haloMesh = halo.GetComponent<MeshRenderer>().sharedMaterial;

        foreach (VehicleLight l in new[] { plain, twoSlots, halo }) l.TurnLight(true);
        Assert.True(DrivingTests.Lit(plain));
        Assert.All(twoSlots.GetComponent<MeshRenderer>().materials, m => Assert.Equal(twoSlots.matOn, m));
        Assert.Equal(2, twoSlots.GetComponent<MeshRenderer>().materials.Length);
        Assert.Equal(haloMesh, halo.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(halo.flares[0].activeSelf);

        foreach (VehicleLight l in new[] { plain, twoSlots, halo }) l.TurnLight(false);
        Assert.Equal(plain.matOff, plain.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.All(twoSlots.GetComponent<MeshRenderer>().materials, m => Assert.Equal(twoSlots.matOff, m));
        Assert.False(halo.flares[0].activeSelf);
    }

    [Fact]
    public void PauseByButtonAndEscapeStopsTimeAndResumeRestoresTheControls()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        Tap(Play.Button("pause"));
        // Pause sets timeScale and listener volume to 0 and replaces the dashboard and steer
        // buttons with the pause panel.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(main.Panel_Pause.activeSelf);
        Assert.False(main.Panel_Dashboard.activeSelf || main.btn_steer_left.activeSelf);
        Vector3 at = main.vController.transform.position;
        // Forcing full gas for a second must not move the car while time is stopped.
        VehicleController.gas = 1;
        Engine.Run(1);
        Assert.Equal(at, main.vController.transform.position);

        Tap(Play.Button("pause_btn_resume"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.False(main.Panel_Pause.activeSelf);
        Assert.True(main.Panel_Dashboard.activeSelf && main.btn_steer_left.activeSelf);

        // Each Escape key-down toggles pause within one frame. Resuming this way must bring
        // Panel_Left back.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.True(MainGameplay.paused);
        Assert.Equal(0, Time.timeScale);
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.False(MainGameplay.paused);
        Assert.True(main.Panel_Left.activeSelf);
    }

    [Fact]
    public void RestartMainMenuAndNextLevelGoThroughTheLoadingScene()
    {
        Play.Fresh();
        Level.level = 3;
        Play.Gameplay();
        Tap(Play.Button("pause"));
        // Restart passes through the LoadGameplay scene, which hands over to Gameplay one frame
        // later with the same level and time running.
        Tap(Play.Button("pause_btn_restart"));
        Assert.Equal("LoadGameplay", Engine.loadedScene);
        Engine.Frame();
        Assert.Equal("Gameplay", Engine.loadedScene);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Level.level);

        Gameplay.main.WinFail(true);
        // Next level after a win loads level 4 along with the level4 city.
        Tap(Play.Button("wf_btn_nextlevel"));
        Engine.Frames(2);
        Assert.Equal("Gameplay", Engine.loadedScene);
        Assert.Equal(4, Level.level);
        Assert.Equal("level4(Clone)", Program.Find<City>().name);

        Level.challenge2 = true;
        Tap(Play.Button("pause"));
        // Main menu must clear loadGame and the challenge flag set just before.
        Tap(Play.Button("pause_btn_mainmenu"));
        Engine.Frames(2);
        Assert.Equal("MainMenu", Engine.loadedScene);
        Assert.Equal(0, Level.loadGame);
        Assert.False(Level.challenge2);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TutorialExamChallengeAndSharingButtons()
    {
        Play.Fresh();
        Level.level = 0;
        MainGameplay main = Play.Gameplay();
        // Next moves from the first tutorial panel to the second; skip closes the tutorial and
        // shows the dashboard and left panel.
        Tap(Play.Button("tut_next"));
        Assert.False(main.tuts_panels[0].activeSelf);
        Assert.True(main.tuts_panels[1].activeSelf);
        Tap(Play.Button("tut_skip"));
        Assert.False(main.Panel_Tutorial.activeSelf);
        Assert.True(main.Panel_Dashboard.activeSelf && main.Panel_Left.activeSelf);

        Play.Fresh();
        Level.level = 7;
        main = Play.Gameplay();
        Tap(Play.Button("close_exam"));
        Assert.False(main.Panel_Exam.activeSelf);
        Assert.True(main.Panel_Dashboard.activeSelf);

        // each challenge panel that the level start opens, closed by its own button, then driven
        foreach (int challenge in new[] { 0, 1, 2, 4 })
        {
            // Each round starts fresh, so exactly one challenge flag is set. The belt is fastened
            // before the gas is pressed, and the car must pass 5 within one second.
            Play.Fresh();
            typeof(Level).GetField("challenge" + challenge).SetValue(null, true);
            main = Play.Gameplay();
            GameObject panel = GameObject.Find("Panel_Challange" + challenge);
            Tap(Play.Button("close_challange" + challenge));
            Assert.False(panel.activeSelf);
            Tap(Play.Button("seatbelt"));
            Press(Play.Button("accelerate"), true);
            Engine.Run(1);
            Assert.True(main.vController.vehicleSpeed > 5);
        }

        main.WinFail(false);
        // Sharing is checked by counts: the share_fb button adds one post whose fourth field is
        // the message, and share_g opens one URL with the share prefix.
        int posts = FacebookSNS.Instance().posts.Count;
        Tap(Play.Button("share_fb"));
        Assert.Equal(posts + 1, FacebookSNS.Instance().posts.Count);
        Assert.Equal("Beat my score on School Driving 3D", FacebookSNS.Instance().posts[posts][3]);
        Tap(Play.Button("share_g"));
        Assert.Single(Application.openedURLs);
        Assert.StartsWith("https://plus.google.com/share?url=", Application.openedURLs[0]);
    }
}
