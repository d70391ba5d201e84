// The "Gameplay" scene as the Unity editor would hold it: the HUD that MainGameplay's fields point
// at, its buttons with their InputController roles, the cameras, the sun and the gear shifters.
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// Builds the Gameplay scene on each load and keeps static handles to what Program drives: the
/// MainGameplay, each button by key, the 3D wheel and shifter knob with their cameras, and the
/// throttle slider.
/// </summary>
public static class Gameplay
{
    public static MainGameplay main;
    /// <summary>
    /// Buttons are keyed by role, or by the key given to Button when several buttons share a role;
    /// Program looks them up here to tap them.
    /// </summary>
    public static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
    public static GameObject knob, wheel3D;
    public static Camera shifterCamera, wheelCamera;
    public static UISlider throttle;

    public static void Scene()
    {
        // Register returns at once after its first run, so a reload reuses the assets already
        // registered.
        Assets.Register();
        // The dictionary is static and outlives the scene, so the previous load's buttons are
        // dropped before new ones go in under the same keys.
        buttons.Clear();
        GameObject root = Obj("UI Root");
        main = Obj("Gameplay").AddComponent<MainGameplay>();
        MainGameplay m = main;

        GameObject cam = Obj("Main Camera", null, 0, 3, -10);
        cam.AddComponent<Camera>();
        m.main_camera = cam.AddComponent<CameraControl>();
        cam.AddComponent<CamInterior>();
        m.sun_light = Add<Light>(null, "Sun");
        Obj("FuelTank", root);

        m.Panel_Dashboard = Obj("Panel_Dashboard", root);
        m.Panel_Left = Obj("Panel_Left", root);
        m.Panel_Right = Obj("Panel_Right", root);
        // Panel makes each of these inactive, so the pause, result, tutorial, exam and challenge
        // panels all start hidden.
        m.Panel_Pause = Panel(root, "Panel_Pause");
        m.Panel_WinFail = Panel(root, "Panel_WinFail");
        m.Panel_Tutorial = Panel(root, "Panel_Tutorial");
        m.Panel_Exam = Panel(root, "Panel_Exam");
        m.Panel_Challange0 = Panel(root, "Panel_Challange0");
        m.Panel_Challange1 = Panel(root, "Panel_Challange1");
        m.Panel_Challange2 = Panel(root, "Panel_Challange2");
        m.Panel_Challange3 = Panel(root, "Panel_Challange3");
        m.Panel_Challange4 = Panel(root, "Panel_Challange4");
        m.tuts_panels = new GameObject[3];
        // The three tutorial pages are children of the tutorial panel. Page 0 is set active but
        // stays unseen until the panel itself is shown, and Program tells page 1 from page 2 by
        // whether tuts_panels[1] is active.
        for (int i = 0; i < 3; i++) m.tuts_panels[i] = Panel(m.Panel_Tutorial, "tut" + i);
        m.tuts_panels[0].SetActive(true);

        m.popup = Obj("PopupController", root).AddComponent<Popup>();
        m.popup.popup = Add<UILabel>(root, "Popup");
        // The popup label starts hidden, and Program's Show treats a label that is not active in
        // the hierarchy as empty.
        m.popup.popup.gameObject.SetActive(false);
        m.xp_label = Add<UILabel>(m.Panel_Dashboard, "XP");
        m.mistakes = Add<UILabel>(root, "Mistakes");
        m.fuelTank = Add<UISlider>(root, "FuelGauge");
        m.wf_title = Add<UILabel>(m.Panel_WinFail, "Title");
        m.wf_xp_label = Add<UILabel>(m.Panel_WinFail, "XP");
        m.with_next = Obj("WithNext", m.Panel_WinFail);
        m.without_next = Obj("WithoutNext", m.Panel_WinFail);
        m.vehSpeedLabel = Add<UILabel>(m.Panel_Dashboard, "Speed");
        m.analogSpeedo = Obj("Needle", m.Panel_Dashboard).transform;
        m.metrics = Add<UILabel>(m.Panel_Dashboard, "Unit");
        m.sprite_low_beam = Add<UISprite>(m.Panel_Dashboard, "LowBeam");
        m.sprite_high_beam = Add<UISprite>(m.Panel_Dashboard, "HighBeam");
        m.sprite_blink_left = Add<UISprite>(m.Panel_Dashboard, "BlinkLeft");
        m.sprite_blink_right = Add<UISprite>(m.Panel_Dashboard, "BlinkRight");
        m.sprite_no_seatbelt = Add<UISprite>(m.Panel_Dashboard, "NoSeatbelt");
        m.transition = Add<UISprite>(root, "Transition");
        m.transition.gameObject.SetActive(false);

        // the touch steering wheel, drawn with OnGUI; made before the buttons, so that their
        // Update, which steers while held, runs after the wheel's
        m.steering_wheel = Obj("SteeringWheel", root).AddComponent<TouchSteeringWheel>();
        // The wheel gets the MainGameplay reference directly, since it is not made through Button.
        m.steering_wheel.main = m;

        // buttons, each an InputController with its role
        m.btn_centura = Button(m.Panel_Dashboard, "seatbelt");
        // The steer buttons are kept in MainGameplay's fields as well as in buttons, and Program
        // reads btn_steer_left's activeSelf to report the steering mode.
        m.btn_steer_left = Button(m.Panel_Left, "steer_left");
        m.btn_steer_right = Button(m.Panel_Right, "steer_right");
        Button(m.Panel_Right, "accelerate");
        Button(m.Panel_Left, "brake");
        Button(m.Panel_Dashboard, "camera");
        Button(m.Panel_Dashboard, "pause");
        // Each blinker button carries a UISprite, held in MainGameplay beside the dashboard's
        // blink sprites.
        m.sprite_blinker_left_button = Button(m.Panel_Dashboard, "blink_left").AddComponent<UISprite>();
        m.sprite_blinker_right_button = Button(m.Panel_Dashboard, "blink_right").AddComponent<UISprite>();
        // the switch stands at the tilt that InputController gives the lights off
        Transform lightSwitch = Obj("LightSwitch", m.Panel_Dashboard).transform;
        lightSwitch.localEulerAngles = new Vector3(0, 0, 35);
        Button(m.Panel_Dashboard, "lights_switch").GetComponent<InputController>().switcher = lightSwitch;
        m.automatic_gearbox = Obj("AutomaticGearbox", m.Panel_Right);
        // The automatic gearbox has one gear button with its own knob 0.35 up, while the manual
        // gearbox's gear_up and gear_down share one knob 0.2 up.
        Button(m.automatic_gearbox, "gear").GetComponent<InputController>().gear_knob = Obj("GearKnob", m.automatic_gearbox, 0, 0.35f, 0).transform;
        m.manual_gearbox = Obj("ManualGearbox", m.Panel_Right);
        Transform stick = Obj("ManualKnob", m.manual_gearbox, 0, 0.2f, 0).transform;
        Button(m.manual_gearbox, "gear_up").GetComponent<InputController>().gear_knob = stick;
        Button(m.manual_gearbox, "gear_down").GetComponent<InputController>().gear_knob = stick;
        m.value_gear = Add<UILabel>(m.manual_gearbox, "Gear");
        throttle = Add<UISlider>(m.Panel_Right, "Throttle");
        // The throttle slider starts at a quarter.
        throttle.value = 0.25f;
        SliderController sc = throttle.gameObject.AddComponent<SliderController>();
        sc.main = m;
        sc.slider = throttle;
        Button(m.Panel_Pause, "pause_btn_resume");
        Button(m.Panel_Pause, "pause_btn_restart");
        Button(m.Panel_Pause, "pause_btn_mainmenu");
        Button(m.with_next, "wf_btn_nextlevel");
        // The result panel's main-menu button gets the pause_btn_mainmenu flag instead of one of
        // its own name, so it is made by hand: Button would name the object and key after the
        // role. It is stored under wf_btn_mainmenu so Program can tap it apart from the pause
        // panel's button.
        buttons["wf_btn_mainmenu"] = Flags(Obj("wf_btn_mainmenu", m.Panel_WinFail).AddComponent<InputController>(), "pause_btn_mainmenu").gameObject;
        buttons["wf_btn_mainmenu"].GetComponent<InputController>().main = m;
        Button(m.Panel_WinFail, "share_fb");
        Button(m.Panel_WinFail, "share_g");
        Button(m.Panel_Tutorial, "tut_next");
        Button(m.Panel_Tutorial, "tut_skip");
        Button(m.Panel_Exam, "close_exam");
        // The challenge close buttons share one role, so each gets its own key, from
        // close_challange0 to close_challange4.
        Button(m.Panel_Challange0, "close_challange", "close_challange0");
        Button(m.Panel_Challange1, "close_challange", "close_challange1");
        Button(m.Panel_Challange2, "close_challange", "close_challange2");
        Button(m.Panel_Challange4, "close_challange", "close_challange4");

        // the 3D steering wheel on layer 8, seen by its own camera
        wheel3D = Obj("Wheel3D", null, 2000, 0, 0);
        // The wheel sits at x 2000, away from the road and from the shifter at x 1000. Its camera
        // at z -10 has orthographic size 2, so 4 units of height around the 2 by 2 box collider
        // are in view.
        wheel3D.layer = 8;
        wheel3D.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
        wheelCamera = Add<Camera>(null, "WheelCamera", 2000, 0, -10);
        wheelCamera.orthographicSize = 2;
        wheel3D.AddComponent<SpinWithMouse2>().Cam = wheelCamera;

        // the H-shifter: a knob dragged over the gear zone into the slot triggers
        m.HShifter = Obj("HShifter", null, 1000, 0, 0);
        m.HShifter_Gear_Indicator = Obj("HShifterIndicator", root);
        m.hshifter_gear = Add<UILabel>(m.HShifter_Gear_Indicator, "Gear");
        m.cam_hshifter = shifterCamera = Add<Camera>(null, "ShifterCamera", 1000, 0, -10);
        shifterCamera.orthographicSize = 1;
        // The gear zone trigger is 1.2 square, spanning -0.6 to 0.6, so it covers every slot
        // below, whose centres reach 0.4 out.
        Box(Obj("GearZone", m.HShifter), "gearZone", new Vector3(1.2f, 1.2f, 0.5f));
        string[] slots = { "gear1st", "gear2nd", "gear3rd", "gear4th", "gear5th", "gearR" };
        // Integer division puts the slots two to a column, at x -0.4, 0 and 0.4, with even i at y
        // 0.4 and odd i at y -0.4. First gear is at (-0.4, 0.4), second below it, and reverse at
        // (0.4, -0.4).
        for (int i = 0; i < slots.Length; i++)
            Box(Obj(slots[i], m.HShifter, -0.4f + 0.4f * (i / 2), i % 2 == 0 ? 0.4f : -0.4f, 0), slots[i], new Vector3(0.2f, 0.2f, 0.2f));
        knob = Obj("Knob", m.HShifter);
        // The kinematic rigidbody gives the knob's sphere, of radius 0.05, trigger contacts with
        // the zone and slot boxes without gravity moving it.
        knob.AddComponent<Rigidbody>().isKinematic = true;
        knob.AddComponent<SphereCollider>().radius = 0.05f;
        GearKnob gk = knob.AddComponent<GearKnob>();
        gk.main = m;
        gk.cam = shifterCamera;
        // The lever stands 0.3 behind the knob in z and is given the knob's transform to look at.
        Obj("Lever", m.HShifter, 0, 0, 0.3f).AddComponent<GearLookAt>().knob = knob.transform;
    }

    static GameObject Panel(GameObject parent, string name)
    {
        GameObject panel = Obj(name, parent);
        panel.SetActive(false);
        return panel;
    }

    static GameObject Button(GameObject parent, string role, string key = null)
    {
        // Flags sets the InputController's public bool field named by the role to true. For a role
        // with no such field, GetField returns null and SetValue throws. The object is named after
        // the role.
        InputController ic = Flags(Obj(role, parent).AddComponent<InputController>(), role);
        ic.main = main;
        // A later button with the same key replaces the earlier one in the dictionary.
        buttons[key ?? role] = ic.gameObject;
        return ic.gameObject;
    }
}
