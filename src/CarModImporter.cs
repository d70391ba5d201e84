/*
 * Loads a user-supplied car model from an OBJ file on external storage, gathers its parts under
 * one parent object placed at a marker, and provides menu handlers that toggle mod use, set power,
 * torque and weight, and cycle the body colour. Start reads the saved settings from Level and
 * positions the checkbox. Only when mods are on does it convert the file and swap the four corner
 * wheel parts for copies of one "wheel" template. The slider and colour handlers write straight
 * back to Level, and the colour handlers also recolour body_material, which Start assigns only
 * when a "body" part is loaded.
 */
using UnityEngine;

public class CarModImporter : MonoBehaviour
{
    public MainMenu mainMenu;

    private GameObject[] gameObjects;

    public GameObject car_mod;
    public Transform car_mod_pos;
    
    public Material body_material;
    
    private GameObject wheel_model;
    private GameObject wheel_fl;
    private GameObject wheel_fr;
    private GameObject wheel_rl;
    private GameObject wheel_rr;

    public Material mat_diffuse;
    public Material mat_glass;
    public Material mat_body;

    public UISlider slider_hp;
    public UISlider slider_torque;
    public UISlider slider_weight;

    public GameObject checkbox_foreground;
    public UISprite color_sprite;
    /// <summary>
    /// Index into the ColorCode palette, kept in 0..10 by the wrap-around in NextColor and
    /// PrevColor.
    /// </summary>
    private int current_color;

    private void Start()
    {
        // The checkbox x position shows the mods flag: 0.086625 for off, 0.236625 for on. Any
        // other stored value leaves it where it was placed.
        if(Level.GetMods() == 0)
        {
            checkbox_foreground.transform.position = new Vector3(0.086625f, checkbox_foreground.transform.position.y, 0); 
        }
        else if(Level.GetMods() == 1)
        {
            checkbox_foreground.transform.position = new Vector3(0.236625f, checkbox_foreground.transform.position.y, 0); 
        }

        if(Level.GetMods() == 1)
        {
            // Each slider shows the stored value divided by its scale minus 0.1, the inverse of
            // ChangeHP and the other handlers. For example, a stored hp of 500 gives 0.4, and
            // ChangeHP maps 0.4 back to (0.4 + 0.1) * 1000 = 500. Weight uses a scale of 2100.
            slider_hp.value = (Level.GetHp() / 1000f) - 0.1f;
            slider_torque.value = (Level.GetTorque() / 1000f) - 0.1f;
            slider_weight.value = (Level.GetWeight() / 2100f) - 0.1f;

            current_color = Level.GetModColor();
            color_sprite.color = ColorCode.GetColor(current_color);

            string path = "sdcard/school_driving_mod/car_mod.obj";

            // A null result counts as a failed load: mods are switched off, the checkbox is reset,
            // and the menu moves to panel 16.
            gameObjects = ObjReader.use.ConvertFile(path, true, mat_diffuse, mat_diffuse);
            if (gameObjects == null)
            {
                Level.SetMods(0);
                checkbox_foreground.transform.position = new Vector3(0.086625f, checkbox_foreground.transform.position.y, 0);

                mainMenu.SetPanel(16);
            }
            else
            {
                car_mod = new GameObject("Car_Mod");
                
                // Each converted part is reparented under car_mod and then matched by exact name.
                // Light and camera parts are destroyed, and glass and body receive their
                // materials.
                for (int i = 0; i < gameObjects.Length; i++)
                {
                    gameObjects[i].transform.parent = car_mod.transform;

                    if (gameObjects[i].name == "wheel")
                    {
                        wheel_model = gameObjects[i];
                    }
                    if (gameObjects[i].name == "wheel_fl")
                    {
                        wheel_fl = gameObjects[i];
                    }
                    if (gameObjects[i].name == "wheel_fr")
                    {
                        wheel_fr = gameObjects[i];
                    }
                    if (gameObjects[i].name == "wheel_rl")
                    {
                        wheel_rl = gameObjects[i];
                    }
                    if (gameObjects[i].name == "wheel_rr")
                    {
                        wheel_rr = gameObjects[i];
                    }

                    if (gameObjects[i].name == "blink_fl")
                    {
                        // Destroy takes effect at the end of the frame, so the remaining name
                        // checks in this iteration still see the object.
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "blink_fr")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "blink_rl")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "blink_rr")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "stop0")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "stop1")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "rear_light0")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "rear_light1")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "low_beam0")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "low_beam1")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "high_beam0")
                    {
                        Destroy(gameObjects[i]);
                    }
                    if (gameObjects[i].name == "high_beam1")
                    {
                        Destroy(gameObjects[i]);
                    }

                    if (gameObjects[i].name == "interior_cam")
                    {
                        Destroy(gameObjects[i]);
                    }

                    if (gameObjects[i].name == "glass")
                    {
                        gameObjects[i].GetComponent<Renderer>().material = mat_glass;
                    }
                    if (gameObjects[i].name == "body")
                    {
                        gameObjects[i].GetComponent<Renderer>().material = mat_body;
                        // Reading Renderer.material gives this renderer its own material instance,
                        // so the colour change affects only this body and not the shared mat_body
                        // asset. NextColor and PrevColor later recolour the same instance through
                        // body_material.
                        gameObjects[i].GetComponent<Renderer>().material.color = ColorCode.GetColor(Level.GetModColor());
                        body_material = gameObjects[i].GetComponent<Renderer>().material;
                    }
                }
                // Each corner part is used only for its world-space bounds centre. It is destroyed
                // and replaced by a copy of the wheel template at that point. The right-side
                // copies are turned 180 degrees about Y relative to the left ones.
                Vector3 pos = wheel_fl.GetComponent<Renderer>().bounds.center;
                Destroy(wheel_fl);
                wheel_fl = (GameObject)Instantiate(wheel_model, pos, Quaternion.identity);
                wheel_fl.transform.parent = car_mod.transform;

                pos = wheel_fr.GetComponent<Renderer>().bounds.center;
                Destroy(wheel_fr);
                wheel_fr = (GameObject)Instantiate(wheel_model, pos, Quaternion.Euler(0, 180, 0));
                wheel_fr.transform.parent = car_mod.transform;

                pos = wheel_rl.GetComponent<Renderer>().bounds.center;
                Destroy(wheel_rl);
                wheel_rl = (GameObject)Instantiate(wheel_model, pos, Quaternion.identity);
                wheel_rl.transform.parent = car_mod.transform;

                pos = wheel_rr.GetComponent<Renderer>().bounds.center;
                Destroy(wheel_rr);
                wheel_rr = (GameObject)Instantiate(wheel_model, pos, Quaternion.Euler(0, 180, 0));
                wheel_rr.transform.parent = car_mod.transform;

                // The template is removed after the four copies are made, so only the placed
                // wheels remain.
                Destroy(wheel_model);

                // car_mod was created at the origin, and reparenting keeps world positions, so
                // moving the parent last carries every part, wheels included, to the marker.
                car_mod.transform.position = car_mod_pos.position;
                car_mod.transform.rotation = car_mod_pos.rotation;
            }
        }
    }
    /// <summary>
    /// Only flips the stored flag between 0 and 1 and moves the checkbox. The model itself is
    /// loaded only in Start.
    /// </summary>
    public void ActivateMods()
    {
        if(Level.GetMods() == 0)
        {
            Level.SetMods(1);
            checkbox_foreground.transform.position = new Vector3(0.236625f, checkbox_foreground.transform.position.y, 0);
        }
        else if(Level.GetMods() == 1)
        {
            Level.SetMods(0);
            checkbox_foreground.transform.position = new Vector3(0.086625f, checkbox_foreground.transform.position.y, 0);
        }
    }
    public void ChangeHP()
    {
        // current is the progress bar whose change callback is running, so these handlers do
        // nothing when called from anywhere else.
        if(UIProgressBar.current != null)
        {
            // A slider range of 0..1 maps to 100..1100 here. Torque uses the same mapping, and
            // weight maps to 210..2310.
            Level.SetHp((UIProgressBar.current.value + 0.1f) * 1000f);
        }
    }
    public void ChangeTorque()
    {
        if(UIProgressBar.current != null)
        {
            Level.SetTorque((UIProgressBar.current.value + 0.1f) * 1000f);
        }
    }
    public void ChangeWeight()
    {
        if(UIProgressBar.current != null)
        {
            Level.SetWeight((UIProgressBar.current.value + 0.1f) * 2100f);
        }
    }
    public void NextColor()
    {
        // Wraps from 10 back to 0.
        current_color = (current_color + 1) % 11;
        Level.SetModColor(current_color);
        color_sprite.color = ColorCode.GetColor(current_color);

        body_material.color = ColorCode.GetColor(Level.GetModColor());
    }
    public void PrevColor()
    {
        // In C#, % keeps the sign of the dividend, so -1 % 11 is -1. The helper mod turns this
        // into 10.
        current_color = mod(current_color - 1, 11);
        Level.SetModColor(current_color);
        color_sprite.color = ColorCode.GetColor(current_color);

        body_material.color = ColorCode.GetColor(Level.GetModColor());
    }
    /// <summary>
    /// For positive m, returns a value in 0..m-1. For example, x = -1 and m = 11 give r = -1, which
    /// becomes 10.
    /// </summary>
    private int mod(int x, int m)
    {
        int r = x % m;
        return r < 0 ? r + m : r;
    }
}
