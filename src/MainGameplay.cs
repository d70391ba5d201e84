/*
 * Sets up and runs one driving level from the static Level settings. Awake loads the map prefab
 * and spawns the vehicle, and a trailer for truck 2, at the SpawnPoint object. OnEnable then wires
 * the camera, traffic, sky, weather and the HUD panels for the mode. Each frame LateUpdate feeds
 * the speed and gear readouts, applies deferred setup and runs the screen fades. Negative popups
 * through PopupXP, the XP floor, an empty tank and explicit calls can end the level in WinFail,
 * which latches the first result and then holds the brake.
 */
using UnityEngine;
using System.Collections;

public class MainGameplay : MonoBehaviour {

    /// <summary>
    /// Static, so it survives scene loads; Awake resets it to false each time the level starts.
    /// </summary>
    public static bool paused = false;

    public CameraControl main_camera;
    public VehicleController vController;
    public Vehicle vehicle;
    GameObject tempVehicle;
    bool set_initial_gear = false;
    public Light sun_light;
    GameObject tempMap;
    /// <summary>
    /// Latch so LateUpdate copies the modded power, torque and mass onto the drivetrain only once.
    /// </summary>
    bool mods_done = false;
    City cityScript;
    /// <summary>
    /// Copied from the map's City in OnEnable.
    /// </summary>
    public bool park_with_reverse = false;
    public Popup popup;
    /// <summary>
    /// Seatbelt fastened; set by PuneCentura or, in freeride mode 1, at start.
    /// </summary>
    public bool pus_centura = false;
    public GameObject btn_centura;

    // xp
    public UILabel xp_label;
    /// <summary>
    /// XP for this level only; popups add or subtract, and a win adds its bonus before this joins
    /// the saved total.
    /// </summary>
    public int xp_points;

    //panele
    public GameObject Panel_Dashboard;
    public GameObject Panel_Left;
    public GameObject Panel_Right;
    public GameObject Panel_Pause;
    public GameObject Panel_WinFail;
    public GameObject Panel_Tutorial;
    public GameObject Panel_Exam;
    public GameObject Panel_Challange0;
    public GameObject Panel_Challange1;
    public GameObject Panel_Challange2;
    public GameObject Panel_Challange3;
    public GameObject Panel_Challange4;

    /// <summary>
    /// Index of the tutorial panel currently shown in tuts_panels; NextTutorial advances it.
    /// </summary>
    int tut_number = 0;
    public GameObject[] tuts_panels;

    // mistakes
    public UILabel mistakes;
    public UISlider fuelTank;
    /// <summary>
    /// Counted only for zero or negative XP popups in the exam and some challenges; reaching that
    /// mode's limit fails the level.
    /// </summary>
    int mistakesNumber = 0;

    /// <summary>
    /// Latched by WinFail; once true the result is fixed and LateUpdate keeps the brake on.
    /// </summary>
    bool win_or_fail = false;
    public UILabel wf_title;
    public UILabel wf_xp_label;
    public GameObject with_next;
    public GameObject without_next;

    //steering gui
    public GameObject btn_steer_left;
    public GameObject btn_steer_right;
    public TouchSteeringWheel steering_wheel;
    public GameObject automatic_gearbox;
    public GameObject manual_gearbox;
    public UILabel value_gear;
    /// <summary>
    /// Request flag: SetGUISteering sets it for manual gearboxes, and LateUpdate switches the
    /// drivetrain to manual once and clears it.
    /// </summary>
    bool manual_transmission = false;
    Drivetrain carSpec;
    public GameObject HShifter;
    public GameObject HShifter_Gear_Indicator;
    public UILabel hshifter_gear;
    public Camera cam_hshifter;

    //speedo
    public UILabel vehSpeedLabel;
    public Transform analogSpeedo;


    //lights sprites on gui
    public UISprite sprite_low_beam;
    public UISprite sprite_high_beam;
    public UISprite sprite_blink_left;
    public UISprite sprite_blink_right;
    public UISprite sprite_blinker_left_button;
    public UISprite sprite_blinker_right_button;
    public UISprite sprite_no_seatbelt;
    public UILabel metrics;

    //transition
    public UISprite transition;
    /// <summary>
    /// One-shot requests that LateUpdate consumes by starting the matching fade coroutine on the
    /// transition sprite.
    /// </summary>
    bool fade_to_transparent = false;
    bool fade_to_black = false;

    //fx
    Transform fx_rain;
    Transform fx_snow;

    private void Awake () {
        // Reset the static flag, since it carries over from the previous scene.
        paused = false;

        // Freeride modes 0 and 2 load Maps/Map{map}/level{level}, so map 1 level 3 loads
        // Maps/Map1/level3; mode 1 loads the freeride prefab for the map.
        if (Level.freeride == 0) { //normal
            //incarcam harta
            tempMap = (GameObject)Instantiate(Resources.Load("Maps/Map" + Level.map + "/level" + Level.level), Vector3.zero, Quaternion.identity);
        } else if (Level.freeride == 1) { //car crash
            tempMap = (GameObject)Instantiate(Resources.Load("Maps/freeride/freeride" + Level.map), Vector3.zero, Quaternion.identity);
        } else if (Level.freeride == 2) { //free roam
			tempMap = (GameObject)Instantiate(Resources.Load("Maps/Map" + Level.map + "/level" + Level.level), Vector3.zero, Quaternion.identity);
        }
        
        // The map prefab must carry a City component; OnEnable reads traffic, sky, fog, weather
        // and parking settings from it.
        cityScript = tempMap.GetComponent<City>();

        //instantiem masina la spawnpoint
        Transform spawn= GameObject.Find("SpawnPoint").transform;

        string vehicle_type= "Vehicles/";

        // Resource folder by vehicle type: 0 car, 1 bus, 2 truck, so type 2 with vehicle 1 loads
        // Vehicles/truck1.
        if(Level.vehicle_type == 0){
            vehicle_type += "car";
        }else if(Level.vehicle_type == 1){
            vehicle_type += "bus";
        }else if(Level.vehicle_type == 2){
            vehicle_type += "truck";
        }


        // With mods selected, the shared car_mod prefab is built at the origin, configured by
        // CarMod.Initiate, and only then moved onto the spawn point.
        if(Level.mods_selected == 0){
				tempVehicle = (GameObject)Instantiate(Resources.Load(vehicle_type+Level.vehicle), spawn.position, spawn.rotation);
        }else{
				tempVehicle = (GameObject)Instantiate(Resources.Load("Vehicles/car_mod"), Vector3.zero, Quaternion.identity);
            tempVehicle.GetComponent<CarMod>().Initiate();
            tempVehicle.transform.position = spawn.position;
            tempVehicle.transform.rotation = spawn.rotation;
        }

        // Truck number 2 gets a trailer, hitched through the CharacterJoint on the truck prefab.
        if(Level.vehicle_type == 2 && Level.vehicle == 2){
            GameObject temptr = (GameObject)GameObject.Instantiate(Resources.Load("Vehicles/trailer0"), spawn.position, spawn.rotation);
            tempVehicle.GetComponent<CharacterJoint>().connectedBody = temptr.GetComponent<Rigidbody>();
        }

        //show transition
        transition.gameObject.SetActive(true);

        carSpec = tempVehicle.GetComponent<Drivetrain>();
    }

    /// <summary>
    /// Uses tempVehicle created in Awake; Unity calls Awake before OnEnable on the same object.
    /// Re-enabling this component runs all of this again, including adding another AI_Traffic per
    /// waypoint.
    /// </summary>
    private void OnEnable () {
        // find vehicle controller
        vController = tempVehicle.GetComponent<VehicleController>();
        vehicle = tempVehicle.GetComponent<Vehicle>();
        vehicle.main = this;

        //setam cameraControl target ca fiind masina
        main_camera.Target = tempVehicle.transform;

        // Gear setting 2 is the H-shifter, which starts through HShifter(1); settings 0 and 1
        // start with GearForward.
        if(Level.GetGear() != 2){
            vController.GearForward();
        }else{
            vController.HShifter(1);
        }

        //spawnam traficul ambient
        for (int i = 0; i < cityScript.waypoints.Length; i++)
        {
            gameObject.AddComponent<AI_Traffic>().Go(cityScript.waypoints[i].gameObject, tempVehicle.gameObject, cityScript.spawn_minDist, cityScript.spawn_maxDist, cityScript.waypoints[i].closed, cityScript.waypoints[i].Highway, cityScript.waypoints[i].max_cars,false, cityScript.headlights_on);
        }

        //setam skyboxul
        if(cityScript.sky_id != 0) {
            RenderSettings.skybox = (Material)Resources.Load("Skyboxes/sky"+cityScript.sky_id+"/sky"+cityScript.sky_id);
        }

        //setam fog
        if(cityScript.fog_enabled) {
            RenderSettings.fog = true;
            RenderSettings.fogDensity = cityScript.fog_density;
            RenderSettings.fogColor = cityScript.fog_color;
        }

        //setam ambienta
        if(cityScript.ambient_enabled) {
            RenderSettings.ambientLight = cityScript.ambient_light;
        }

        //setam lumina soarelui
        sun_light.intensity = cityScript.light_intensity;

        //instantiem fxuri
        if(cityScript.rain) {
            GameObject temp = (GameObject) Instantiate(Resources.Load("FX_Rain"), Vector3.zero, Quaternion.identity);
            fx_rain = temp.transform;
        }

        if(cityScript.snow) {
            GameObject temp = (GameObject) Instantiate(Resources.Load("FX_Snow"), Vector3.zero, Quaternion.identity);
            fx_snow = temp.transform;
        }

        park_with_reverse = cityScript.finish_point_reverse;

        // Restores time and sound, which Pause sets to zero; both are global and outlive a scene
        // change.
        Time.timeScale = 1;


        AudioListener.volume = 1;

        // Freeride 1 fastens the belt and hides the fuel gauge.
        if(Level.freeride == 1) {
            pus_centura = true;
            sprite_no_seatbelt.color = Color.white;
            btn_centura.SetActive(false);

            //set fuel tank hide
            fuelTank.gameObject.SetActive(false);
        }

        // Picks the HUD by mode, first match wins: map 0 level 0 is the tutorial, level 7 the
        // exam, then the challenge flags in order. Only the final else sets up steering and
        // gearbox now; the other modes do it when their panel is closed.
        if (Level.map == 0 && Level.level == 0)
        {
            Panel_Tutorial.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            mistakes.gameObject.SetActive(false);
			fuelTank.gameObject.SetActive( false );
            // Clears every challenge flag, so the tutorial never runs with challenge rules.
            closeChallengePanels();

            cam_hshifter.enabled = false;
        }
        else if(Level.level == 7)
        {
            Panel_Exam.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            mistakes.gameObject.SetActive(true);
            fuelTank.gameObject.SetActive(false);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge0)
        {
            Panel_Challange0.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            mistakes.gameObject.SetActive(true);
            fuelTank.gameObject.SetActive(false);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge1)
        {
            Panel_Challange1.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(true);
            mistakes.gameObject.SetActive(false);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge2)
        {
            Panel_Challange2.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            mistakes.gameObject.SetActive(true);
            fuelTank.gameObject.SetActive(false);
            cam_hshifter.enabled = false;
        }
        else if(Level.challenge3)
        {
            // Challenges 3 and 6 reuse panel 1, and challenges 5 and 7 reuse panel 4, with the
            // same gauge setup as those.
            Panel_Challange1.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(true);
            mistakes.gameObject.SetActive(false);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge4)
        {
            Panel_Challange4.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(false);
            mistakes.gameObject.SetActive(true);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge5)
        {
            Panel_Challange4.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(false);
            mistakes.gameObject.SetActive(true);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge6)
        {
            Panel_Challange1.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(true);
            mistakes.gameObject.SetActive(false);

            cam_hshifter.enabled = false;
        }
        else if(Level.challenge7)
        {
            Panel_Challange4.SetActive(true);
            Panel_Left.SetActive(false);
            Panel_Right.SetActive(false);
            Panel_Dashboard.SetActive(false);

            fuelTank.gameObject.SetActive(false);
            mistakes.gameObject.SetActive(true);

            cam_hshifter.enabled = false;
        }
		else
        {
            mistakes.gameObject.SetActive(false);
			fuelTank.gameObject.SetActive( false );
            //setam steering-ul
            SetGUISteering();
        }



        //reset
        InputController.RestartPressed();

        //set seatbelt not on
        if(!pus_centura)
        sprite_no_seatbelt.color = Color.red;

        //set MH/KH
        if(Level.GetSpeed() == 0) {
            metrics.text = "KM/H";
        }else{
            metrics.text = "MPH";
        }

        fade_to_transparent = true;
    }

    void Start() {
		
        // Runs after OnEnable, so these checks see flags the tutorial branch may have cleared.
        // Fuel challenges 1 and 6 start with a full 10-unit tank and challenge 3 with 12 units;
        // other modes hide the object named FuelTank.
        if(Level.challenge1) {
            Debug.Log("fuel economy challenge");
            tempVehicle.GetComponent<Vehicle>().fuelTank.tankCapacity = 10;
            tempVehicle.GetComponent<Vehicle>().fuelTank.currentFuel = 10;
            GameObject.Find("FuelTank").SetActive(true);
        }else
        if(Level.challenge3) {
            Debug.Log("fuel economy challenge");
            tempVehicle.GetComponent<Vehicle>().fuelTank.tankCapacity = 12;
            tempVehicle.GetComponent<Vehicle>().fuelTank.currentFuel = 12;
            GameObject.Find("FuelTank").SetActive(true);
        }else
        if(Level.challenge6) {
            Debug.Log("fuel economy challenge");
            tempVehicle.GetComponent<Vehicle>().fuelTank.tankCapacity = 10;
            tempVehicle.GetComponent<Vehicle>().fuelTank.currentFuel = 10;
            GameObject.Find("FuelTank").SetActive(true);
        }else{
            GameObject.Find("FuelTank").SetActive(false);
        }

    }

    /// <summary>
    /// Hides challenge panels 0 to 4 and clears all eight static challenge flags, so Start, WinFail
    /// and PopupXP then treat the level as a normal one.
    /// </summary>
    public void closeChallengePanels()
    {
        Panel_Challange0.SetActive(false);
        Panel_Challange1.SetActive(false);
        Panel_Challange2.SetActive(false);
        Panel_Challange3.SetActive(false);
        Panel_Challange4.SetActive(false);

        Level.challenge0 = false;
        Level.challenge1 = false;
        Level.challenge2 = false;
        Level.challenge3 = false;
        Level.challenge4 = false;
        Level.challenge5 = false;
        Level.challenge6 = false;
        Level.challenge7 = false;
    }

    /// <summary>
    /// The gauge divides by 10 whatever the capacity, so a 12-unit tank reads 1.2 when full; the
    /// widget's own range handles that. An empty tank fails the level.
    /// </summary>
    void Update(){
        if(fuelTank.gameObject.activeInHierarchy) {
            // Example: 4 units left in a 10-unit tank gives 0.4.
            fuelTank.value = tempVehicle.GetComponent<Vehicle>().fuelTank.currentFuel / 10;
            if(fuelTank.value == 0) {
                // WinFail ignores repeat calls, so this can fire on every frame while the tank is
                // empty.
                WinFail(false);
            }
        }
    }

    void LateUpdate()
    {

        int vehSpeed = (int)vController.vehicleSpeed;
        // vehicleSpeed is treated as km/h; setting 1 converts to mph, so 100 becomes 62.
        if(Level.GetSpeed() == 1) {
            vehSpeed = (int)(vController.vehicleSpeed*0.621371f);
        }

        vehSpeedLabel.text = vehSpeed.ToString();

        // The needle turns 270 degrees over 0 to 160 of the shown unit, clockwise as the z angle
        // goes negative: 80 gives -135.
        analogSpeedo.eulerAngles = new Vector3(0,0,-(270 * vehSpeed) / 160);

        // Drivetrain gear index 0 is reverse, 1 neutral and n above that is gear n-1, so index 3
        // shows 2. Setting 1 writes the manual gearbox label, setting 2 the H-shifter label;
        // automatic shows no gear.
        if(Level.GetGear() == 1) {
            if(vController.drivetrain.gear == 0) {
                value_gear.text = "R";
            }else if(vController.drivetrain.gear == 1) {
                value_gear.text = "N";
            }else{
                value_gear.text = ""+(vController.drivetrain.gear-1);
            }
        }else if (Level.GetGear() == 2) {
            if(vController.drivetrain.gear == 0) {
                hshifter_gear.text = "R";
            }else if(vController.drivetrain.gear == 1) {
                hshifter_gear.text = "N";
            }else{
                hshifter_gear.text = ""+(vController.drivetrain.gear-1);
            }
        }

        // After a result the brake stays fully on every frame.
        if(win_or_fail) {
            vController.brake = 1;
        }

        if(!mods_done) {
            mods_done = true;
            if(Level.mods_selected == 1) {
                vController.drivetrain.maxPower = Level.GetHp();
                vController.drivetrain.maxTorque = Level.GetTorque();
                vController.GetComponent<Rigidbody>().mass = Level.GetWeight();
            }
        }

        // Waits until the drivetrain exists, then clears the flag so the switch happens once per
        // request.
        if(manual_transmission && vController.drivetrain != null) {
            vController.drivetrain.automatic = false;
            manual_transmission = false;
        }

        // Falling below -500 XP fails every mode except free roam (freeride 2); exactly -500 does
        // not.
        if(xp_points < -500 && Level.freeride != 2) {
            WinFail(false);
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
			// Escape toggles the static flag and passes the new value to Pause.
			Pause( paused = !paused );
        }

        if(fade_to_transparent) {
            StartCoroutine(FadeOut(transition, .5f));
            fade_to_transparent = false;

            if (transition.color.a <=.1f ) {
                transition.gameObject.SetActive( false );
            }
        }

        if(fade_to_black){
            StartCoroutine(FadeIn(transition, .4f));
            fade_to_black = false;
        }

        if(vehicle != null) {
            // Weather effects follow the car, 10 units above it.
            if(fx_rain != null) {
                fx_rain.position = new Vector3(vehicle.transform.position.x, vehicle.transform.position.y+10, vehicle.transform.position.z);
            }

            if(fx_snow != null) {
                fx_snow.position = new Vector3(vehicle.transform.position.x, vehicle.transform.position.y+10, vehicle.transform.position.z);
            }
        }
    }

    //steering gui
    void SetGUISteering() {

        // Driving mode 0 shows no steering controls, 1 the left and right buttons, 2 the touch
        // wheel.
        if(Level.GetDrivingMode() == 0) {
            btn_steer_left.SetActive( false );
            btn_steer_right.SetActive( false );
            steering_wheel.visible = false;
        }else if (Level.GetDrivingMode() == 1) {
            btn_steer_left.SetActive( true );
            btn_steer_right.SetActive( true );
            steering_wheel.visible = false;
        }else if (Level.GetDrivingMode() == 2) {
            btn_steer_left.SetActive( false );
            btn_steer_right.SetActive( false );
            steering_wheel.visible = true;
        }

        // Gear setting 0 is automatic and 1 manual, both destroying the H-shifter object; any
        // other value shows the H-shifter, its camera and its gear indicator.
        if(Level.GetGear() == 0) {
            automatic_gearbox.SetActive(true);
            manual_gearbox.SetActive(false);
            cam_hshifter.enabled = false;
            Destroy(HShifter);
            HShifter_Gear_Indicator.SetActive(false);
            manual_transmission = false;
        }else if (Level.GetGear() == 1) {
            manual_gearbox.SetActive(true);
            automatic_gearbox.SetActive(false);
            cam_hshifter.enabled = false;
            Destroy(HShifter);
            HShifter_Gear_Indicator.SetActive(false);
            // Manual also requests the drivetrain switch that LateUpdate carries out.
            manual_transmission = true;
        }else{
            manual_gearbox.SetActive(false);
            automatic_gearbox.SetActive(false);
            cam_hshifter.enabled = true;
            HShifter_Gear_Indicator.SetActive(true);
            manual_transmission = true;
        }
    }

    public void Pause(bool on) {
        paused = on;
        // Pausing freezes time, mutes all audio through the global listener volume and hides the
        // HUD and steering controls; resuming restores the panels and reruns SetGUISteering to
        // bring the chosen controls back.
        if(on) {
            Time.timeScale = 0;
            AudioListener.volume = 0;
            Panel_Dashboard.SetActive( false );
            Panel_Left.SetActive( false );
            Panel_Right.SetActive( false );
            Panel_Pause.SetActive( true );

            btn_steer_left.SetActive( false );
            btn_steer_right.SetActive( false );
            steering_wheel.visible = false;

            //shifter if any
            if (Level.GetGear() == 2) {
                // Disabled on pause; SetGUISteering turns it back on when resuming.
                cam_hshifter.enabled = false;
            }
        }else{
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Panel_Pause.SetActive( false );
            Panel_Dashboard.SetActive( true );
            Panel_Left.SetActive( true );
            Panel_Right.SetActive( true );

            SetGUISteering();
        }
			
    }

    /// <summary>
    /// Gas is static on VehicleController, so this zeroes it for every controller. Only the first
    /// result of a level counts; later calls return at once.
    /// </summary>
    public void WinFail(bool win) {

        if(win_or_fail) return;
        VehicleController.gas = 0;

        win_or_fail = true;
        Panel_Dashboard.SetActive(false);
        Panel_Left.SetActive(false);
        Panel_Right.SetActive(false);

        Panel_WinFail.SetActive(true);

        steering_wheel.visible = false;

        if (Level.GetGear() == 2) {
            cam_hshifter.enabled = false;
        }

        if (win) {
            // An interstitial ad is shown on both results, with an empty placement string.
            HZInterstitialAd.show( string.Empty );
            wf_title.color = Color.green;
            wf_title.text = "LEVEL COMPLETE!";


            // Challenge wins add a fixed bonus, from 1500 for challenge 0 up to 7000 for challenge
            // 7, offer no next level and clear the challenge flags.
            if (Level.challenge0) {
            xp_points += 1500;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge1) {
            xp_points += 3000;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge2) {
            xp_points += 4000;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge3) {
            xp_points += 5000;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge4) {
            xp_points += 5500;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge5) {
            xp_points += 6000;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge6) {
            xp_points += 6500;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.challenge7) {
            xp_points += 7000;
            with_next.SetActive(false);
            without_next.SetActive(true);

            closeChallengePanels();
        }else if (Level.level < 7){

                // A normal level below 7 unlocks the next by passing level+2, so winning level 3
                // passes 5.
                with_next.SetActive(true);
                without_next.SetActive(false);
                Level.SetUnlockedLevels(Level.map, Level.vehicle_type,(Level.level+2) );
            } else if (Level.level == 7) {
                // The exam, level 7, adds 5000 XP and has no next level.
                xp_points += 5000;
                with_next.SetActive(false);
                without_next.SetActive(true);
            }

            // The level's XP, penalties included, is added to the saved total only on a win.
            wf_xp_label.text = xp_points + " XP";
            Level.SetTotalXp(Level.GetTotalXp() + xp_points);
        } else {
            HZInterstitialAd.show(string.Empty);
            wf_title.color = Color.red;
            wf_title.text = "LEVEL FAIL!";

            // A fail leaves the saved XP unchanged and offers no next level.
            with_next.SetActive(false);
            without_next.SetActive(true);
        }
    }

    //call popup xp
    public void CheckLightsIfNight() {
        //low beam check
        if(cityScript.headlights_on && vehicle.headlight_phase == 0 && Level.freeride == 0) {
            // Only in normal levels on maps with headlights on; headlight phase 0 costs 100 XP per
            // call and, as a negative popup, also counts a mistake in the exam.
            PopupXP("Turn On The Headlights!", 0, -100);
        }
    }

    public void NextTutorial() {
        // tut_number starts at 0, so the first call hides panel 0 and shows panel 1; past the last
        // panel the index keeps counting but nothing changes.
        tut_number++;
        if(tut_number<tuts_panels.Length) {
            tuts_panels[tut_number-1].SetActive(false);
            tuts_panels[tut_number].SetActive(true);
        }
    }

    public void CloseTutorial() {
        // Restores the driving HUD and sets up steering, which OnEnable skipped for the tutorial.
        Panel_Tutorial.SetActive(false);
        Panel_Left.SetActive(true);
        Panel_Right.SetActive(true);
        Panel_Dashboard.SetActive(true);
        SetGUISteering();
    }

    public void CloseExam() {
        Panel_Exam.SetActive(false);
        Panel_Left.SetActive(true);
        Panel_Right.SetActive(true);
        Panel_Dashboard.SetActive(true);
        SetGUISteering();
    }

    public void CloseChallenge() {
        // Hides every challenge panel but leaves the challenge flags set, so WinFail and PopupXP
        // still apply challenge rules.
        Panel_Challange0.SetActive(false);
        Panel_Challange1.SetActive(false);
        Panel_Challange2.SetActive(false);
        Panel_Challange3.SetActive(false);
        Panel_Challange4.SetActive(false);
        Panel_Left.SetActive(true);
        Panel_Right.SetActive(true);
        Panel_Dashboard.SetActive(true);
        SetGUISteering();
    }

    public void PuneCentura() {
        // The seatbelt button is hidden, so the +100 XP can be earned once through it.
        pus_centura = true;
        sprite_no_seatbelt.color = Color.white;
        btn_centura.SetActive(false);
        PopupXP("Seatbelt On!", 1, 100);
    }

    public void PopupXP(string msg, int col,int xps) {
        // Positive XP gets a plus sign, so 100 shows "+100 XP!" and -100 shows "-100 XP!". Zero or
        // negative XP counts a mistake in the exam (fails at 3), challenge 0 (at 5), challenge 2
        // (at 2) and challenges 4, 5 and 7 (at 1); challenges 1, 3, 6 and the free modes count
        // none.
        if(xps>0) {
            popup.Go(msg+"\n+"+xps+" XP!",col);
        }else{
            popup.Go(msg+"\n"+xps+" XP!",col);

            if(Level.level == 7) {
                mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";
                if(mistakesNumber == 3) {
                    WinFail(false);
                }
            }else if(Level.challenge0){
                mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";

                Debug.Log("challenge0");

                if(mistakesNumber == 5) {
                    WinFail(false);
                }

            }else if(Level.challenge1){
            

            }else if(Level.challenge2){
            mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";

                if(mistakesNumber == 2) {
                    WinFail(false);
                }

            }else if(Level.challenge4){
            mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";

                if(mistakesNumber == 1) {
                    WinFail(false);
                }
            }else if(Level.challenge5){
            mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";

                if(mistakesNumber == 1) {
                    WinFail(false);
                }
            }else if(Level.challenge7){
            mistakesNumber++;
                mistakes.text = mistakesNumber + " Mistakes";

                if(mistakesNumber == 1) {
                    WinFail(false);
                }
            }
        }

        // The level's XP and its label change on every call, whatever the mode.
        xp_points += xps;
        xp_label.text = xp_points + " XP";

    }

    /// <summary>
    /// Pressing the side already blinking turns the signals off, pressing the other side switches
    /// straight to it, and with none on dir is passed through. With both sides on, dir 0 matches no
    /// case and changes nothing.
    /// </summary>
    public void TurnSignals(int dir) {
        //-1 left
        //1 right
        //0 off

        if( vehicle.leftBlinkers && dir ==-1) {
            vehicle.TurnSignals(0);
            return;
        }

        if(vehicle.rightBlinkers && dir==1) {
            vehicle.TurnSignals(0);
            return;
        }

        if(vehicle.leftBlinkers && dir==1) {
            vehicle.TurnSignals(1);
            return;
        }

        if(vehicle.rightBlinkers && dir==-1) {
            vehicle.TurnSignals(-1);
            return;
        }

        if(!vehicle.rightBlinkers && !vehicle.leftBlinkers) {
            vehicle.TurnSignals(dir);
        }
    }
	/// <summary>
	/// Raises the widget alpha linearly from 0 to 1, one step per frame, and ends exactly at 1.
	/// Time.deltaTime is zero while time is frozen, so a fade then stalls until time resumes.
	/// </summary>
	IEnumerator FadeIn(UIWidget w ,float durationInSeconds) {
        float currentTime = 0;
        while (currentTime < durationInSeconds)
        {
            w.alpha = Mathf.Lerp(0, 1, (currentTime / durationInSeconds));
            currentTime += Time.deltaTime;
            yield return null;
        }
        w.alpha = 1;
    }

    /// <summary>
    /// Starts from the widget's current alpha, so a partly faded sprite still takes the full
    /// duration to reach 0; 0.5 s at 60 fps is about 30 frames.
    /// </summary>
    IEnumerator FadeOut(UIWidget w, float durationInSeconds) {
        float startA = w.alpha;
        float currentTime = 0;
        while (currentTime < durationInSeconds)
        {
            w.alpha = Mathf.Lerp(startA, 0, (currentTime / durationInSeconds));
            currentTime += Time.deltaTime;
            yield return null;
        }
        w.alpha = 0;
    }

}
