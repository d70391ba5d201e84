// The start: plays the engine's part. It loads the scenes that Unity would load, plays one
// player's session with the input a player gives and prints what the HUD shows as it changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Program
{
    /// <summary>
    /// Holds the last text recorded for each watched label; Show compares against it so that only
    /// changes are printed.
    /// </summary>
    static readonly Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();

    public static void Register()
    {
        // Each scene name maps to the builder that Engine calls when that scene loads;
        // LoadGameplay only builds the loader object.
        Engine.AddScene("Gameplay", Gameplay.Scene);
        Engine.AddScene("MainMenu", Menu.Scene);
        Engine.AddScene("LoadGameplay", Menu.Loading);
    }

    /// <summary>
    /// Without arguments: the main menu, the first level played to its end, and back. Arguments
    /// start the gameplay straight away in the mode they choose, as the menus would: freeride=,
    /// map=, level=, type=, vehicle=, challenge=N, mods=1 and the settings speed=, drive=, gear=.
    /// </summary>
    public static void Main(string[] args)
    {
        Register();
        // The returned server is not kept. When http_proxy is already set nothing starts;
        // otherwise the listener keeps serving from its background task for the whole run.
        AdServer.Proxy();
        // With no arguments the run plays through the menu; any argument skips the menu and loads
        // Gameplay directly.
        if (args.Length == 0)
        {
            Engine.LoadScene("MainMenu");
            Wait(0.1f);
            ShowLevels();
            // Waits for the ad picture: each try sleeps 20 ms of real time and steps a frame,
            // giving up after 100 tries, about 2 s, so a run without a picture still goes on.
            for (int i = 0; i < 100 && Menu.ad.textura == null; i++) { System.Threading.Thread.Sleep(20); Engine.Frame(); }
            Say("ad: " + Menu.ad.variabila + " " + Menu.ad.link_app + (Menu.ad.textura != null ? ", picture " + Menu.ad.textura.width + "x" + Menu.ad.textura.height : ", no picture"));
            Say("click on Level1");
            Click(Menu.main.level_buttons[0].gameObject);
            Wait(0.1f);
        }
        else
        {
            // Level 1 is the default, set before the arguments so that a level= argument can
            // replace it.
            Level.level = 1;
            foreach (string arg in args) Choose(arg);
            Engine.LoadScene("Gameplay");
            // One frame lets the new scene's objects start before they are described.
            Engine.Frame();
        }
        Say("scene " + Engine.loadedScene);
        Describe(Gameplay.main);
        // Next is tapped once and then skip; an active tuts_panels[1] shows that the tap reached
        // the second page.
        if (Gameplay.main.Panel_Tutorial.activeSelf)
        {
            Tap(Gameplay.buttons["tut_next"]);
            Say("tutorial panel " + (Gameplay.main.tuts_panels[1].activeSelf ? 2 : 1) + ", skip");
            Tap(Gameplay.buttons["tut_skip"]);
        }
        MainGameplay m = Gameplay.main;
        // Each of these panels has one InputController, its close button, so the first one found
        // is the one tapped.
        foreach (GameObject panel in new[] { m.Panel_Exam, m.Panel_Challange0, m.Panel_Challange1, m.Panel_Challange2, m.Panel_Challange4 })
            if (panel.activeSelf)
            {
                Say(panel.name + ", close");
                Tap(panel.GetComponentsInChildren<InputController>()[0].gameObject);
            }
        // With the knob at the screen's middle, (640, 360), the view is 720 pixels tall and
        // orthographic size 1 maps 360 pixels to a unit. The drag of 144 pixels left and up is
        // therefore 0.4 units each way, landing on first gear's slot at (-0.4, 0.4).
        if (m.cam_hshifter.enabled)
        {
            // the knob stands in the middle of its camera's view, first gear's slot up and to the left
            Drag(640, 360, 496, 504);
            Wait(Time.fixedDeltaTime);
            Say("H-shifter in gear " + m.hshifter_gear.text);
        }
        Drive();
        string traffic = "";
        // Each object with an AI_Car is listed by name and world position after the drive.
        foreach (GameObject go in Engine.Objects())
            if (go.GetComponent<AI_Car>() != null) traffic += " " + go.name + " at " + go.transform.position;
        Say("traffic on the route:" + traffic);
        Say("result: " + Gameplay.main.wf_title.text + " " + Gameplay.main.wf_xp_label.text + ", total XP " + Level.GetTotalXp());
        // If the drive stopped at the 60 s limit without a result panel, the pause panel is opened
        // to reach its main-menu button; otherwise the result panel's own button is used.
        if (!Gameplay.main.Panel_WinFail.activeSelf) Tap(Gameplay.buttons["pause"]);
        Tap(Gameplay.buttons[Gameplay.main.Panel_WinFail.activeSelf ? "wf_btn_mainmenu" : "pause_btn_mainmenu"]);
        Wait(0.1f);
        Say("scene " + Engine.loadedScene);
        // The level buttons are listed again only back in the menu, to compare with the list
        // printed at the start.
        if (Engine.loadedScene == "MainMenu") ShowLevels();
    }

    static void ShowLevels()
    {
        string line = "";
        foreach (LevelButton b in Menu.main.level_buttons) line += b.name + (b.canplay ? " playable, " : " locked, ");
        Say(line);
    }

    /// <summary>
    /// A player's drive: belt on, headlights on, about 40 km/h, the right blinker before the
    /// turn, slow over the give-way line, on to the finish.
    /// </summary>
    public static void Drive()
    {
        MainGameplay m = Gameplay.main;
        // The belt is tapped only when its button is shown.
        if (m.btn_centura.activeInHierarchy) Tap(Gameplay.buttons["seatbelt"]);
        Tap(Gameplay.buttons["lights_switch"]);
        bool gas = false, brake = false;
        // The loop ends when the result panel shows or the game clock reaches 60 s, and each pass
        // advances one fixed step.
        while (!m.Panel_WinFail.activeSelf && Time.time < 60)
        {
            float z = m.vController.transform.position.z, kmh = m.vController.vehicleSpeed;
            // The target is 15 km/h in the 30 before the give-way line, z 70 to 100, and 40
            // elsewhere.
            float target = z > Assets.GiveWayZ - 30 && z < Assets.GiveWayZ ? 15 : 40;
            // The right blinker is tapped on between z 30 and 50 if it is off, then tapped off
            // once past 50.
            if (z > Assets.BlinkerZ - 15 && z < Assets.BlinkerZ + 5 && !m.vehicle.rightBlinkers) Tap(Gameplay.buttons["blink_right"]);
            if (z > Assets.BlinkerZ + 5 && m.vehicle.rightBlinkers) Tap(Gameplay.buttons["blink_right"]);
            // Gas and brake are held, not tapped: a Press is sent only when the wanted state
            // differs, flipping the stored flag in the same call. Gas is held below the target and
            // brake above target plus 5, so with target 40 neither is pressed at 42 km/h and the
            // brake is pressed at 46.
            if (gas != kmh < target) Press(Gameplay.buttons["accelerate"], gas = !gas);
            if (brake != kmh > target + 5) Press(Gameplay.buttons["brake"], brake = !brake);
            Wait(Time.fixedDeltaTime);
        }
        // The accelerator is released after the loop, and half a second more lets the result
        // settle while label changes are printed.
        Press(Gameplay.buttons["accelerate"], false);
        Wait(0.5f);
    }

    static void Choose(string arg)
    {
        // Each argument is name=number; int.Parse throws on a missing or non-numeric value, and
        // unknown names are ignored.
        string[] kv = arg.Split('=');
        int n = int.Parse(kv[1]);
        switch (kv[0])
        {
            case "freeride": Level.freeride = n; break;
            case "map": Level.map = n; break;
            case "level": Level.level = n; break;
            case "type": Level.vehicle_type = n; break;
            case "vehicle": Level.vehicle = n; break;
            // For example, challenge=3 sets Level's static bool field challenge3 to true by
            // reflection.
            case "challenge": typeof(Level).GetField("challenge" + n).SetValue(null, true); break;
            // mods=1 also copies the mod car file into place.
            case "mods": Level.SetMods(n); if (n == 1) InstallMod(); break;
            case "speed": PlayerPrefs.SetInt("speed", n); break;
            case "drive": PlayerPrefs.SetInt("driving_mode", n); break;
            case "gear": PlayerPrefs.SetInt("gear", n); break;
        }
    }

    /// <summary>Puts the example's mod car where the game looks for it, as a player installs a mod.</summary>
    public static void InstallMod()
    {
        // The target folder is relative to the working directory while the source sits next to the
        // program, and an existing copy is overwritten.
        System.IO.Directory.CreateDirectory("sdcard/school_driving_mod");
        System.IO.File.Copy(System.IO.Path.Combine(AppContext.BaseDirectory, "car_mod.obj"), "sdcard/school_driving_mod/car_mod.obj", true);
    }

    /// <summary>Prints what the level start set up.</summary>
    static void Describe(MainGameplay m)
    {
        // Find returns the first City among the scene's objects.
        City city = Find<City>();
        VehicleController car = m.vController;
        CharacterJoint joint = car.GetComponent<CharacterJoint>();
        // The pulling part is printed only for a vehicle with a CharacterJoint, which in Assets is
        // truck2.
        Say("map " + city.name + ", vehicle " + car.name + " at " + car.transform.position + (joint != null ? " pulling " + joint.connectedBody.name : "") + ", camera on " + m.main_camera.Target.name);
        Say("traffic spawners: " + m.GetComponentsInChildren<AI_Traffic>().Length + ", finish for car " + city.finish_point_car.activeSelf + ", for truck " + city.finish_point_truck.activeSelf);
        // Rain and snow are detected by the names Instantiate gives copies of FX_Rain and FX_Snow.
        Say("sky " + (RenderSettings.skybox == null ? "default" : RenderSettings.skybox.name) + ", fog " + RenderSettings.fog + ", sun " + m.sun_light.intensity + ", rain " + (GameObject.Find("FX_Rain(Clone)") != null) + ", snow " + (GameObject.Find("FX_Snow(Clone)") != null));
        string panels = "";
        foreach (GameObject p in new[] { m.Panel_Dashboard, m.Panel_Tutorial, m.Panel_Exam, m.Panel_Challange0, m.Panel_Challange1, m.Panel_Challange2, m.Panel_Challange4, m.mistakes.gameObject, m.fuelTank.gameObject })
            if (p.activeSelf) panels += p.name + " ";
        Say("panels: " + panels + "| steer buttons " + m.btn_steer_left.activeSelf + ", wheel " + m.steering_wheel.visible + ", automatic " + m.automatic_gearbox.activeSelf + ", manual " + m.manual_gearbox.activeSelf + ", H-shifter camera " + m.cam_hshifter.enabled);
        Say("fuel " + car.GetComponent<FuelTank>().currentFuel + ", unit " + m.metrics.text + ", belt " + m.pus_centura + " (no-belt sprite " + (m.sprite_no_seatbelt.color == Color.red ? "red" : "white") + ")");
        // Printed only when the mod car was chosen; it reads the first Wheel's radius and the
        // interior camera's name.
        if (Level.mods_selected == 1)
            Say("mod car: hp " + car.drivetrain.maxPower + ", torque " + car.drivetrain.maxTorque + ", mass " + car.GetComponent<Rigidbody>().mass + ", wheel radius " + car.GetComponentsInChildren<Wheel>()[0].radius + ", interior camera " + car.GetComponent<CarCameras>().interiorCamera.name);
    }

    public static T Find<T>() where T : Component
    {
        // Walks Engine.Objects in order and returns the first matching component, or null when no
        // object has one.
        foreach (GameObject go in Engine.Objects())
            if (go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    /// <summary>Frames for the given seconds, printing each HUD label that changed.</summary>
    public static void Wait(float seconds)
    {
        // Steps frames of fixedDeltaTime until the seconds are used up, running Show after each.
        // With a step of 0.02, Wait(0.1f) runs about five frames, and any time shorter than one
        // step still runs one frame.
        for (float t = 0; t < seconds; t += Time.fixedDeltaTime)
        {
            Engine.Frame();
            Show();
        }
    }

    static void Show()
    {
        MainGameplay m = Gameplay.main;
        // main is null before the Gameplay scene is first built, so nothing is printed in the menu
        // until then.
        if (m == null) return;
        foreach (UILabel label in new[] { m.popup.popup, m.xp_label, m.vehSpeedLabel, m.wf_title })
        {
            // A label not active in the hierarchy counts as empty, and line breaks are flattened
            // so each print stays on one line.
            string text = label.gameObject.activeInHierarchy ? label.text.Replace("\n", " ") : "";
            string before;
            shown.TryGetValue(label, out before);
            // The speed label is sampled only on every 50th frame, the others on every frame.
            bool speedStep = label != m.vehSpeedLabel || Time.frameCount % 50 == 0;
            // A label is printed only when its text changed and is not empty. Because an empty
            // text is still recorded, a popup that hides and then shows the same text prints
            // again.
            if (text != (before ?? "") && text != "" && speedStep)
                Say(label.name.ToLower() + ": " + text + (label == m.vehSpeedLabel ? " " + m.metrics.text : ""));
            // Off the 50th frame the speed label's record is left alone, so a change is noticed
            // only on a sampled frame.
            if (speedStep) shown[label] = text;
        }
    }

    static void Say(string line)
    {
        // Each line starts with the game time in seconds, to two decimals.
        Console.WriteLine("[" + Time.time.ToString("F2") + "s] " + line);
    }
}
