/*
 * Scores driving rules for the player vehicle and drives its lamps, signals and sounds. Trigger
 * and collision callbacks turn tagged colliders into main.PopupXP awards or penalties, speed-limit
 * changes and win or fail calls, but only when Level.freeride is 0 or 2. LateUpdate checks speed
 * every three seconds and runs the blink cycle plus the air-sound and smoke effects. The public
 * light methods switch the VehicleLight arrays together with the matching HUD sprites on main.
 * Signal state lives in leftBlinkers and rightBlinkers, which TurnSignals sets and Blinkers(0,
 * ...) clears.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {

    public MainGameplay main;

    /// <summary>
    /// Stored as a plain number. LateUpdate reads it as km/h when Level.GetSpeed() is 0 and as mph
    /// otherwise.
    /// </summary>
    private float speed_limit = 50.0f; 
    
    /// <summary>
    /// Time of the last speed check. Starting at 0 means the first check happens once Time.time
    /// passes three seconds.
    /// </summary>
    private float last_update;
    /// <summary>
    /// Start of the current one-second blink cycle, restarted in LateUpdate.
    /// </summary>
    private float last_update_blinkers = 0;
    public bool leftBlinkers;
    public bool rightBlinkers;
    public GameObject projection_light;
    public int headlight_phase = 0;

    public VehicleLight[] stops;
    public VehicleLight[] blinkers_left;
    public VehicleLight[] blinkers_right;
    public VehicleLight[] low_beam;
    public VehicleLight[] high_beam;
    public VehicleLight[] rear_lights;
    public AudioSource air_sound_source;
    public AudioClip[] air_clips;
    /// <summary>
    /// Armed once speed passes 15, so the air sound plays only on a stop that follows real
    /// movement, and only once per stop.
    /// </summary>
    private bool air_trigger_speed = false;
    public AudioSource sound_blink;
    public AudioSource sound_reverse;
    public int past_mid_steer = 0;
    public ParticleSystem smoke_system;
    public FuelTank fuelTank;


    //**************************************
    void Start()
    {
        // Default limit before any limit trigger is reached: 50 in km/h mode, 30 in mph mode.
        if (Level.GetSpeed() == 0)
            speed_limit = 50.0f;
        else
            speed_limit = 30.0f;

        // Puts every lamp and HUD sprite into a known off state at spawn and clears both signal
        // flags.
        Blinkers(0, false);
        Headlights(0);
        RearLights(false);
        StopLights(false);

        // Same condition LateUpdate uses to drive the smoke, so the system starts stopped until
        // speed enters its band.
        if (Level.vehicle_type > 0 && Level.mods_selected == 0)
            smoke_system.Stop();
    }

    //*************************************
    void OnCollisionEnter(Collision col)
    {
        if (Level.freeride == 0 || Level.freeride == 2)
        {
            // Every collision costs 50 points in the scoring modes, whatever was hit.
            main.PopupXP("Crash!", 0, -50);
        }
    }

    //**************************************
    void OnTriggerEnter(Collider col)
    {
        if (Level.freeride == 0 || Level.freeride == 2)
        {
            // The tags are tested one after another rather than as an else chain. A collider
            // carries one tag, so at most one branch acts per call.
            if (col.tag == "limit30") 
            {
                speed_limit = 30.0f;
            }
            if (col.tag == "limit50") 
            {
                speed_limit = 50.0f;
            }
            if (col.tag == "limit70") 
            {
                speed_limit = 70.0f;
            }
            if (col.tag == "limit90") 
            {
                speed_limit = 90.0f;
            }
            if (col.tag == "limit130") 
            {
                speed_limit = 130.0f;
            }
            // The us_ tags store their number as is. The unit comes from Level.GetSpeed() in
            // LateUpdate, not from the tag.
            if (col.tag == "us_20")
            {
                speed_limit = 20.0f;
            }
            if (col.tag == "us_30")
            {
                speed_limit = 30.0f;
            }
            if (col.tag == "us_45")
            {
                speed_limit = 45.0f;
            }
            if (col.tag == "us_55")
            {
                speed_limit = 55.0f;
            }
            if (col.tag == "us_80")
            {
                speed_limit = 80.0f;
            }
            if (col.tag == "tunnel_lights")
            {
                // The phase is read through main.vehicle rather than this instance; phase 0 means
                // headlights off.
                if (main.vehicle.headlight_phase == 0)
                {
                    main.PopupXP("Headlights Off in Tunnel!", 0, -30);
                }
                else
                {
                    main.PopupXP("Headlights On in Tunnel!", 1, 100);
                }
            }
            if (col.tag == "cedeaza") 
            {
                // Entering above 20 always fails. At 20 or below, the result depends on the liber
                // flag of the trigger's Cedeaza component.
                if (main.vController.vehicleSpeed > 20)
                {
                    main.PopupXP("Give Way Fail!", 0, -10);
                }
                else
                {
                    if (col.gameObject.GetComponent<Cedeaza>().liber == false)
                    {
                        main.PopupXP("Give Way Fail!", 0, -10);
                    }
                    else
                    {
                        main.PopupXP("Good Give Way!", 1, 100);
                    }
                    
                }
            }
            if (col.tag == "deleter")
            {
                // Deactivates the object held in Deleter.to_delete; it is hidden, not destroyed.
                col.gameObject.GetComponent<Deleter>().to_delete.SetActive(false);
            }
            if (col.tag == "interzis")
            {
                main.PopupXP("Wrong Way!", 0, -100);
            }
            if (col.tag == "sens_unic")
            {
                col.gameObject.GetComponent<SensUnic>().DisableIntersiz();
            }
            // The blinker tags check the side's flag at the moment of entry, not whether the lamp
            // is lit in that part of the blink cycle.
            if (col.tag == "blinkerLeft") 
            {
                if (leftBlinkers == false)
                {
                    main.PopupXP("Wrong Blinker Usage!", 0, -10);
                }
                else
                {
                    main.PopupXP("Blinker Usage!", 1, 100);
                }
            }
            if (col.tag == "blinkerRight") 
            {
                if (rightBlinkers == false)
                {
                    main.PopupXP("Wrong Blinker Usage!", 0, -10);
                }
                else
                {
                    main.PopupXP("Blinker Usage!", 1, 100);
                }
            }
            if (col.tag == "finish_point")
            {
                // With main.park_with_reverse set, a car (vehicle_type 0) finishes only while
                // gear_to_change is 0, the value GearReverse requests; otherwise it gets a
                // 10-point popup and can retry. Other vehicle types finish on entry. A finish adds
                // 250 to xp_points before WinFail(true).
                if (main.park_with_reverse == true && Level.vehicle_type == 0)
                {
                    if (main.vController.gear_to_change == 0)
                    {
                        main.xp_points += 250;
                        main.WinFail(true);
                    }
                    else
                    {
                        main.PopupXP("Park In Reverse!", 0, -10);
                    }
                }
                else
                {
                    main.xp_points += 250;
                    main.WinFail(true);
                }
            }
            if (col.tag == "reverse_park" && Level.vehicle_type == 0)
            {
                main.popup.Go("Park in Reverse!", 2);
            }
            if (col.tag == "initiate_caleferata") 
            {
                // Initiate is called on the CaleFerata component of the trigger's parent, not on
                // the trigger object.
                col.transform.parent.gameObject.GetComponent<CaleFerata>().Initiate();
            }
            if (col.tag == "caleferata_passed")
            {
                main.PopupXP("Railway Crossing", 1, 100);
            }
            if (col.tag == "pedestrian") 
            {
                // Touching a pedestrian ends the run as failed without a popup.
                main.WinFail(false);
            }
            if (col.tag == "trecere_pietoni")
            {
                // WalkHuman gives its crossing collider this tag only while the pedestrian stands
                // inside it, so entering the crossing then costs 100 points.
                main.PopupXP("Pedestrian Crossing!", 0, -100);
            }
        }
    }

    //*************************************
    void OnTriggerExit(Collider col)
    {
        if (Level.freeride == 0 || Level.freeride == 2)
        {
            // Traffic lights are judged on exit, so the tag the trigger has when the vehicle
            // leaves decides the result.
            if (col.tag == "semaforOff")
            {
                main.PopupXP("Red Light Crossing!", 0, -50);
            }
            if (col.tag == "semaforOn")
            {
                main.PopupXP("Green Light Crossing!", 1, 100);
            }
        }
    }

    //************************************
    void LateUpdate()
    {
        if (Level.freeride == 0 || Level.freeride == 2)
        {
            // Checking every three seconds means a sustained violation costs 10 points per
            // interval rather than per frame.
            if (Time.time > last_update + 3.0f) 
            {
                // In km/h mode the tolerance is 4: with limit 50, 54.5 triggers the popup and 54
                // does not. Otherwise km/h is converted to mph with a 2 mph tolerance: with limit
                // 30, 52 km/h is about 32.3 mph, which exceeds 32.
                if (Level.GetSpeed() == 0)
                {
                    if (main.vController.vehicleSpeed > speed_limit+4.0f)
                    {
                        main.PopupXP("Speed Limit " + speed_limit.ToString(), 0, -10);
                    }
                }
                else
                    if (main.vController.vehicleSpeed * 0.621371f > speed_limit + 2.0f)
                {
                    main.PopupXP("Speed Limit " + speed_limit.ToString(), 0, -10);
                }
                last_update = Time.time; 
            }
        }

        // Within each one-second cycle the active side is dark for the first 0.65 seconds and lit
        // for the rest. Left is checked first; TurnSignals never sets both flags.
        if (leftBlinkers)
        { 
            if (Time.time - last_update_blinkers >= 0.65f)
                Blinkers(-1, true);
            else
                Blinkers(-1, false);
        }
        else if (rightBlinkers)
        {
            if (Time.time - last_update_blinkers >= 0.65f)
                Blinkers(1, true);
            else
                Blinkers(1, false);
        }

        // The cycle restarts only after the blink check, so the frame that reaches one second
        // still shows the lamp lit and the next frame turns it dark. The timer runs even with no
        // signal on, so a new signal may start partway through a cycle.
        if (Time.time - last_update_blinkers >= 1.0f)
            last_update_blinkers = Time.time;

        // Air and smoke effects run only for vehicle_type above 0 with mods_selected 0, the same
        // condition Start uses.
        if (Level.vehicle_type > 0 && Level.mods_selected == 0)
        {
            if (main.vController.vehicleSpeed > 15)
                air_trigger_speed = true;

            if (air_trigger_speed && main.vController.vehicleSpeed < 1)
            {
                // Random.Range with int bounds excludes the upper bound, so index 0, 1 or 2 is
                // chosen; air_clips needs at least three clips.
                int nr = Random.Range(0, 3);
                air_sound_source.PlayOneShot(air_clips[nr]);
                air_trigger_speed = false;
            }

            // Smoke plays only while speed is strictly between 8 and 13 and is stopped outside
            // that band.
            if (main.vController.vehicleSpeed > 8 && main.vController.vehicleSpeed < 13)
            {
                if (smoke_system.isPlaying == false)
                {
                    smoke_system.Play();
                }
            }
            else if(smoke_system.isPlaying)
            {
                smoke_system.Stop();
            }
        }
    }

    //*************************************
    public void StopLights(bool on)
    {   
        for(int i=0; i<stops.Length; i++)
        {
            stops[i].TurnLight(on);
        }
    }

    //*************************************
    public void TurnSignals(int dir)
    {
        // The other side's lamps and sprites are switched off first, because LateUpdate only
        // updates the active side and would leave them as they were. Values other than -1, 0 and 1
        // change no flags but still set the sound from the current flags.
        if (dir == -1)
        {
            Blinkers(1, false);
            leftBlinkers = true;
            rightBlinkers = false;
        }
        else if (dir == 0)
        {
            Blinkers(0, false);
            leftBlinkers = false;
            rightBlinkers = false;
        }
        else if (dir == 1)
        {
            Blinkers(-1, false);
            rightBlinkers = true;
            leftBlinkers = false;
        }

        // The blink sound follows the flags: it plays while either signal is on and stops
        // otherwise.
        if (leftBlinkers || rightBlinkers)
            sound_blink.Play();
        else
            sound_blink.Stop();
    }

    //**************************************
    public void Blinkers(int dir, bool b)
    {
        // For -1 or 1, one side's lamps are set to b and that side's HUD sprites turn green only
        // while lit; the other side's sprites are reset to white in every case. For 0, both sides
        // go dark and both flags are cleared, so it cancels the signal, unlike the per-side calls.
        if (dir == -1)
        {
            for (int i = 0; i < blinkers_left.Length; i++)
            {
                blinkers_left[i].TurnLight(b);
            }
            if (b == true)
            {
                main.sprite_blink_left.color = Color.green;
                main.sprite_blink_right.color = Color.white;
                main.sprite_blinker_left_button.color = Color.green;
                main.sprite_blinker_right_button.color = Color.white;
            }
            else
            {

                main.sprite_blink_left.color = Color.white;
                main.sprite_blink_right.color = Color.white;
                main.sprite_blinker_left_button.color = Color.white;
                main.sprite_blinker_right_button.color = Color.white;
            }
            

        }
        else if (dir == 1)
        {
            for (int i = 0; i < blinkers_right.Length; i++)
            {
                blinkers_right[i].TurnLight(b);
            }
            if (b == true)
            {

                main.sprite_blink_left.color = Color.white;
                main.sprite_blink_right.color = Color.green;
                main.sprite_blinker_left_button.color = Color.white;
                main.sprite_blinker_right_button.color = Color.green;
            }
            else
            {
                main.sprite_blink_left.color = Color.white;
                main.sprite_blink_right.color = Color.white;
                main.sprite_blinker_left_button.color = Color.white;
                main.sprite_blinker_right_button.color = Color.white;
            }

        }
        else if (dir == 0)
        {
            for (int i = 0; i < blinkers_right.Length; i++)
            {
                blinkers_right[i].TurnLight(false);
            }
            for (int i = 0; i < blinkers_left.Length; i++)
            {
                blinkers_left[i].TurnLight(false);
            }


            main.sprite_blink_left.color = Color.white;
            main.sprite_blink_right.color = Color.white;
            main.sprite_blinker_left_button.color = Color.white;
            main.sprite_blinker_right_button.color = Color.white;
            leftBlinkers = false; rightBlinkers = false;
        }

    }

    //***************************************
    public int HeadlightSwitch()
    {
        // Cycles off, low beam, high beam and back to off, then returns the new phase. A phase
        // outside 0 to 2 is left unchanged.
        if (headlight_phase == 0)
            Headlights(1);
        else if (headlight_phase == 1)
            Headlights(2);
        else if (headlight_phase == 2)
            Headlights(0);

        return headlight_phase;
    }

    //***************************************
    void Headlights(int phase)
    {
        // Phase 0 is the only phase that switches the high beam lamps off, which is why the cycle
        // goes through it after phase 2.
        if (phase == 0) //off
        {
            projection_light.SetActive(false);

            for (int i = 0; i < low_beam.Length; i++)
            {
                low_beam[i].TurnLight(false);
            }
            for (int i = 0; i < high_beam.Length; i++)
            {
                high_beam[i].TurnLight(false);
            }

            main.sprite_low_beam.color = Color.white;
            main.sprite_high_beam.color = Color.white;
        }
        else if (phase == 1) //low beam
        {
            projection_light.SetActive(true);
            // Only the x rotation is set (24 here, 3 for high beam); y and z keep their current
            // values.
            projection_light.transform.eulerAngles = new Vector3( 24, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);

            for (int i = 0; i < low_beam.Length; i++)
            {
                low_beam[i].TurnLight(true);
            }

            main.sprite_low_beam.color = Color.green;
            main.sprite_high_beam.color = Color.white;
        }
        else if (phase == 2) //high beam
        {
            projection_light.SetActive(true);
            projection_light.transform.eulerAngles = new Vector3(3, projection_light.transform.eulerAngles.y, projection_light.transform.eulerAngles.z);
            // High beam adds its lamps without touching low_beam, so the low beam lamps keep their
            // state and the low beam sprite stays green.
            for (int i = 0; i < high_beam.Length; i++)
            {
                high_beam[i].TurnLight(true);
            }

            main.sprite_low_beam.color = Color.green;
            main.sprite_high_beam.color = Color.cyan;
        }

        headlight_phase = phase;
    }

    //************************************
    public void RearLights(bool on)
    {
        for (int i = 0; i < rear_lights.Length; i++)
        {
            rear_lights[i].TurnLight(on);
        }

        // For vehicle_type above 0, the reverse sound is tied to the rear lights.
        if(Level.vehicle_type > 0)
        {
            if(on)
                sound_reverse.Play();
            else
                sound_reverse.Stop();
        }

    }


}
