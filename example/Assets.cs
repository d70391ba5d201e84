// What the game loads through Resources in Unity: the maps, vehicles, traffic, effects and art,
// built here as plain objects with blank placeholders for the art.
using UnityEngine;
using static Build;

/// <summary>
/// Builds every prefab the game asks Resources for and registers it under that path. Map, Road,
/// Vehicle, ModCar and Traffic each return a parent GameObject whose children and components fill
/// the fields the game's scripts read.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Map puts the car's finish zone here, 4 long, and the truck's 10 further on, at 310 and 6
    /// long.
    /// </summary>
    public const float FinishZ = 300;

    /// <summary>Once for the run, as Unity's assets are there from the start.</summary>
    public static void Register()
    {
        // FX_Rain is registered near the end, so finding it means an earlier call already went
        // through this list. Both Gameplay.Scene and Menu.Scene call Register, and this return
        // keeps a second scene load from registering every path again.
        if (Resources.Load("FX_Rain") != null) return;
        for (int i = 0; i < 8; i++)
        {
            // Each of the eight levels is registered under all six map folders. For example, i = 2
            // gives Maps/Map0/level2 through Maps/Map5/level2, all built from the name level2, so
            // only the level index changes weather and rules. That makes 48 level entries plus 8
            // free rides.
            for (int m = 0; m < 6; m++) Resources.Register("Maps/Map" + m + "/level" + i, Map("level" + i));
            Resources.Register("Maps/freeride/freeride" + i, Map("freeride" + i));
        }
        // Vehicle's second argument picks the kind: 0 for the seven cars, 1 for buses and 2 for
        // trucks. The kind sets mass, box length, torque and whether there is an interior camera.
        for (int i = 0; i < 7; i++) Resources.Register("Vehicles/car" + i, Vehicle("car" + i, 0, i));
        for (int i = 0; i < 3; i++)
        {
            Resources.Register("Vehicles/bus" + i, Vehicle("bus" + i, 1, i));
            Resources.Register("Vehicles/truck" + i, Vehicle("truck" + i, 2, i));
        }
        Resources.Register("Vehicles/car_mod", ModCar());
        // The trailer gets only a body of mass 4000, with no collider, lamps or scripts.
        GameObject trailer = Obj("trailer0");
        trailer.AddComponent<Rigidbody>().mass = 4000;
        Resources.Register("Vehicles/trailer0", trailer);
        for (int i = 0; i < 6; i++) Resources.Register("Vehicles/traffic/traffic" + i, Traffic("traffic" + i));
        for (int i = 0; i < 3; i++) Resources.Register("halo" + i, Obj("halo" + i));
        Resources.Register("FX_Rain", Obj("FX_Rain"));
        Resources.Register("FX_Snow", Obj("FX_Snow"));
        // Skybox numbers start at 1, each under its own folder, for example Skyboxes/sky1/sky1;
        // Map asks for sky 1 on the rainy map.
        for (int i = 1; i < 4; i++) Resources.Register("Skyboxes/sky" + i + "/sky" + i, Mat("sky" + i));
        // Steering wheel pictures are blank 256 by 256 textures named s_wheel0 to s_wheel8.
        for (int i = 0; i < 9; i++) Resources.Register("Steering_Wheels/s_wheel" + i, new Texture2D(256, 256) { name = "s_wheel" + i });
    }

    /// <summary>
    /// A straight road north from the spawn point, its traffic lane beside it and the finish.
    /// Free ride 1 is a rainy night with fog, free ride 2 snows, level 2 wants reverse parking and
    /// level 3 is driven at night.
    /// </summary>
    static GameObject Map(string name)
    {
        GameObject map = Obj(name);
        City city = map.AddComponent<City>();
        // The chained assignment sets rain, fog and ambient together, so all three are true only
        // for freeride1.
        city.rain = city.fog_enabled = city.ambient_enabled = name == "freeride1";
        city.headlights_on = name == "freeride1" || name == "level3";
        // A rainy map also switches to sky 1 and dims the light to 0.2; since only freeride1
        // rains, no other map changes either.
        if (city.rain) { city.sky_id = 1; city.light_intensity = 0.2f; }
        city.snow = name == "freeride2";
        city.finish_point_reverse = name == "level2";
        Obj("SpawnPoint", map);
        // Both finish zones carry the tag finish_point, and City keeps each in its own field.
        city.finish_point_car = Zone(map, "finish_point", FinishZ, 4);
        city.finish_point_truck = Zone(map, "finish_point", FinishZ + 10, 6);
        city.spawn_minDist = 40;
        city.spawn_maxDist = 120;
        // Road is a child at the map's origin, where the spawn point also sits, so the z of each
        // rule zone is its distance along the road from the spawn.
        Road(Obj("Road", map));

        // waypoints listed from the far end: AI_Traffic drives them in reverse order, northwards
        GameObject route = Obj("Route", map);
        DrawWaypoints lane = route.AddComponent<DrawWaypoints>();
        lane.max_cars = 3;
        // This makes 36 waypoints, from z 600 down to -100 every 20, at x 6. That is outside the
        // 8-wide zone boxes, which span x from -4 to 4.
        for (int z = 600; z >= -100; z -= 20) Obj("wp" + z, route, 6, 0, z);
        city.waypoints = new[] { lane };
        return map;
    }

    /// <summary>The mod car gets no collider here: CarMod gives its body one.</summary>
    public const float LimitZ = 20, BlinkerZ = 45, LightsZ = 70, GiveWayZ = 100, TunnelZ = 130, ReverseParkZ = 260;

    /// <summary>The rules along the road: a speed limit, a right turn, traffic lights, a give-way line and a tunnel.</summary>
    static void Road(GameObject road)
    {
        // Every rule is a trigger box 8 wide and 4 high, tagged with its rule name: the limit at z
        // 20, the blinker at 45, the lights at 70 and 80, give-way at 100, the tunnel at 130 and
        // reverse parking at 260.
        GameObject limit = Zone(road, "limit50", LimitZ);
        LimitSpeedCountry sign = limit.AddComponent<LimitSpeedCountry>();
        sign.eu_obj = Obj("EU", limit);
        sign.us_obj = Obj("US", limit);
        // Besides the 50 in the zone's tag, the sign carries a separate US limit of 30 and one
        // child object each for the EU and US versions.
        sign.us_limit = 30;
        Zone(road, "blinkerRight", BlinkerZ);

        Semafor lights = Obj("Semafor", road).AddComponent<Semafor>();
        // There are two signal heads, one at x 0 and z 70 and one 20 to the side at z 80, both
        // held in the one Semafor's array.
        lights.semafoare = new[] { Lights(road, 0, LightsZ), Lights(road, 20, LightsZ + 10) };
        Zone(road, "cedeaza", GiveWayZ).AddComponent<Cedeaza>();
        Zone(road, "tunnel_lights", TunnelZ);
        Zone(road, "reverse_park", ReverseParkZ);
    }

    static SemaforPart Lights(GameObject road, float x, float z)
    {
        // Zone places the box at x 0 and 4 long, so the next line moves it sideways to the wanted
        // x while keeping z.
        SemaforPart part = Zone(road, "semaforOff", z, 4).AddComponent<SemaforPart>();
        part.transform.localPosition = new Vector3(x, 0, z);
        part.green1 = Add<Light>(part.gameObject, "green1");
        part.green2 = Add<Light>(part.gameObject, "green2");
        part.yellow_1 = Add<Light>(part.gameObject, "yellow1");
        part.yellow_2 = Add<Light>(part.gameObject, "yellow2");
        part.red1 = Add<Light>(part.gameObject, "red1");
        part.red2 = Add<Light>(part.gameObject, "red2");
        // All six lamps start dark at intensity 0.
        foreach (Light lamp in part.GetComponentsInChildren<Light>()) lamp.intensity = 0;
        return part;
    }

    /// <summary>
    /// Type 0 is a car and anything above 0 a heavy vehicle. The number only matters for truck 2,
    /// and collider false leaves the body without its box.
    /// </summary>
    static GameObject Vehicle(string name, int type, int number, bool collider = true)
    {
        GameObject car = Obj(name);
        car.layer = 9;
        car.tag = "Car";
        car.AddComponent<Rigidbody>().mass = type == 0 ? 1500 : 6000;
        // The box is 2 wide, 1.5 high and 4.5 long for cars or 9 for buses and trucks; raising its
        // centre by 0.75 puts its bottom at the vehicle's origin. Box sets the tag again, to the
        // same Car.
        if (collider) Box(car, "Car", new Vector3(2, 1.5f, type == 0 ? 4.5f : 9), false).center = new Vector3(0, 0.75f, 0);
        Drivetrain drivetrain = car.AddComponent<Drivetrain>();
        // Only buses and trucks change the drivetrain's torque, while cars keep its default.
        if (type > 0) drivetrain.maxTorque = 1200;
        car.AddComponent<VehicleController>().drivetrain = drivetrain;
        Vehicle v = car.AddComponent<Vehicle>();
        v.fuelTank = car.AddComponent<FuelTank>();
        car.AddComponent<LinieContinua>().vehicle = v;
        // Each lamp pair sits left and right at the front (z 2.2) or back (z -2.2), 0.6 up, and
        // Lamp gives each lamp its own on and off materials.
        v.stops = new[] { Lamp(car, "stop0", -0.7f, -2.2f), Lamp(car, "stop1", 0.7f, -2.2f) };
        v.rear_lights = new[] { Lamp(car, "rear0", -0.5f, -2.2f), Lamp(car, "rear1", 0.5f, -2.2f) };
        v.blinkers_left = new[] { Lamp(car, "blink_fl", -0.9f, 2.2f), Lamp(car, "blink_rl", -0.9f, -2.2f) };
        v.blinkers_right = new[] { Lamp(car, "blink_fr", 0.9f, 2.2f), Lamp(car, "blink_rr", 0.9f, -2.2f) };
        v.low_beam = new[] { Lamp(car, "low0", -0.6f, 2.2f), Lamp(car, "low1", 0.6f, 2.2f) };
        v.high_beam = new[] { Lamp(car, "high0", -0.6f, 2.2f), Lamp(car, "high1", 0.6f, 2.2f) };
        v.projection_light = Add<Light>(car, "Projector", 0, 0.8f, 2.3f).gameObject;
        v.sound_blink = Add<AudioSource>(car, "BlinkSound");
        v.sound_reverse = Add<AudioSource>(car, "ReverseSound");
        v.air_sound_source = Add<AudioSource>(car, "AirSound");
        v.air_clips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        v.smoke_system = Add<ParticleSystem>(car, "Smoke", 0, 0.5f, -2.5f);

        CarCameras cams = car.AddComponent<CarCameras>();
        cams.CameraLookAtPoint = Obj("LookAt", car, 0, 1, 0).transform;
        cams.exteriorMesh = Obj("Exterior", car);
        cams.interiorMesh = Obj("Interior", car);
        // The interior model starts hidden and the exterior one shown.
        cams.interiorMesh.SetActive(false);
        cams.human_mesh = Obj("Driver", car);
        // Only cars get an interior camera and the flags to swap the interior and hide the driver.
        if (type == 0)
        {
            cams.interiorCamera = Obj("InteriorCam", car, -0.4f, 1.2f, 0.2f).transform;
            cams.needs_interior_change = true;
            cams.needs_human_hide = true;
        }
        // Wheels are made front left, front right, rear left, rear right, 0.9 to each side and 1.4
        // ahead or behind; ModCar reads them back by index in this order.
        float[] wx = { -0.9f, 0.9f, -0.9f, 0.9f }, wz = { 1.4f, 1.4f, -1.4f, -1.4f };
        for (int i = 0; i < 4; i++)
        {
            Wheel wheel = Add<Wheel>(car, "Wheel" + i, wx[i], 0.35f, wz[i]);
            wheel.model = Obj("WheelModel", wheel.gameObject);
        }
        // Only truck2 gets a CharacterJoint, and Program's Describe reports such a vehicle as
        // pulling the joint's connected body, which is not set here.
        if (type == 2 && number == 2) car.AddComponent<CharacterJoint>();
        return car;
    }

    /// <summary>The mod car: a vehicle whose body, lights and wheels CarMod builds from the OBJ file.</summary>
    static GameObject ModCar()
    {
        // Built as a type-0 car with collider false, so it has every lamp, wheel and camera part
        // but no box.
        GameObject car = Vehicle("car_mod", 0, 0, false);
        CarCameras cams = car.GetComponent<CarCameras>();
        // The interior camera that Vehicle made for type 0 is unhooked, so CarCameras starts with
        // none here.
        cams.interiorCamera = null;
        CarMod mod = car.AddComponent<CarMod>();
        mod.Body_parent = Obj("Body", car);
        mod.components_parent = Obj("Components", car);
        mod.SteeringWheel_parent = Obj("SteeringWheel", car);
        mod.tacho_parent = Obj("Tacho", car);
        mod.speedo_parent = Obj("Speedo", car);
        mod.vehicle_component = car.GetComponent<Vehicle>();
        mod.lights_projector = mod.vehicle_component.projection_light;
        mod.car_cameras = cams;
        // wheels[0] to wheels[3] are front left, front right, rear left and rear right, in the
        // order Vehicle added them.
        Wheel[] wheels = car.GetComponentsInChildren<Wheel>();
        mod.wheelFL_script = wheels[0];
        mod.wheelFR_script = wheels[1];
        mod.wheelRL_script = wheels[2];
        mod.wheelRR_script = wheels[3];
        mod.mat_diffuse = Mat("diffuse");
        mod.mat_glass = Mat("glass");
        mod.mat_body = Mat("body");
        return car;
    }

    /// <summary>
    /// Traffic cars share layer 9 with the player's vehicles, are tagged Traffic by Box and weigh
    /// 100000, far above the player's 1500 or 6000.
    /// </summary>
    static GameObject Traffic(string name)
    {
        GameObject car = Obj(name);
        car.layer = 9;
        car.AddComponent<Rigidbody>().mass = 100000;
        Box(car, "Traffic", new Vector3(2, 1.5f, 4.5f), false).center = new Vector3(0, 0.75f, 0);
        AI_Car ai = car.AddComponent<AI_Car>();
        // 1 << 9 is 512, the mask for layer 9, which holds both traffic and player vehicles.
        ai.myLayerMask = 1 << 9;
        // The ray origins sit at z 2.4, just past the box's front face at 2.25, so rays cast from
        // them start outside the car's own collider. The left one at x -1.1 is likewise past the
        // box's side at -1.
        ai.ray_FL = Obj("RayFL", car, -0.8f, 0.7f, 2.4f).transform;
        ai.ray_FR = Obj("RayFR", car, 0.8f, 0.7f, 2.4f).transform;
        ai.ray_leftAvoid = Obj("RayLeft", car, -1.1f, 0.7f, 2.4f).transform;
        ai.wheel_fl = Obj("wfl", car, -0.9f, 0.35f, 1.4f).transform;
        ai.wheel_fr = Obj("wfr", car, 0.9f, 0.35f, 1.4f).transform;
        ai.wheel_rl = Obj("wrl", car, -0.9f, 0.35f, -1.4f).transform;
        ai.wheel_rr = Obj("wrr", car, 0.9f, 0.35f, -1.4f).transform;
        ai.farL = Obj("farL", car);
        ai.farR = Obj("farR", car);
        ai.stop0 = Obj("stop0", car);
        ai.stop1 = Obj("stop1", car);
        return car;
    }
}
