/*
 * Runs the world systems: the chase and interior camera, AI traffic spawning, despawning and
 * following waypoints, and cars stopping for lights, crossings, obstacles and give-way zones. It
 * also runs the traffic-light cycle, the railway crossing sequence and the pedestrian crossing.
 * Route builds its own scene through Engine.AddScene with one player and one waypoint container.
 * Other tests use the Gameplay scene or build small scenes in place. Cars, FirstCar and Speed find
 * and measure the AI cars by scanning every engine object on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

public class WorldTests
{
    /// <summary>
    /// Assigned inside the scene builder, so it refers to the current player only after Route has
    /// loaded the scene.
    /// </summary>
    static GameObject player;

    /// <summary>
    /// A scene with a player object and one route: open, north along x = 0 from z = 0 to 400 with
    /// the player at z = -50; closed, a ring of radius 50 round the player.
    /// </summary>
    static AI_Traffic Route(bool closed = false, int cap = 1, float min = 40, float max = 80, bool highway = false)
    {
        // Open routes get 42 waypoints, from z 400 down to −10 every 10 units. Closed routes get
        // 24, one every 15° on the circle. cap, min, max and highway go straight to AI_Traffic.Go.
        Play.Fresh();
        Engine.AddScene("World", () =>
        {
            Assets.Register();
            player = Obj("Player", null, 0, 0, closed ? 0 : -50);
            GameObject route = Obj("Route");
            if (closed)
                for (int a = 0; a < 360; a += 15) Obj("wp" + a, route, 50 * (float)System.Math.Sin(a * Mathf.Deg2Rad), 0, 50 * (float)System.Math.Cos(a * Mathf.Deg2Rad));
            else
                for (int z = 400; z >= -10; z -= 10) Obj("wp" + z, route, 0, 0, z);
            player.AddComponent<AI_Traffic>().Go(route, player, min, max, closed, highway, cap, false, false);
        });
        Engine.LoadScene("World");
        return player.GetComponent<AI_Traffic>();
    }

    static List<AI_Car> Cars()
    {
        var cars = new List<AI_Car>();
        foreach (GameObject go in Engine.Objects())
            if (go.GetComponent<AI_Car>() != null) cars.Add(go.GetComponent<AI_Car>());
        return cars;
    }

    static AI_Car FirstCar()
    {
        // Waits up to 500 frames for the first spawn; with none, the index throws and the test
        // fails.
        for (int i = 0; i < 500 && Cars().Count == 0; i++) Engine.Frame();
        return Cars()[0];
    }

    static float Speed(AI_Car car) { return car.GetComponent<Rigidbody>().velocity.magnitude; }

    [Fact]
    public void CameraFollowsTheCarAndGoesInsideAndBack()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        Transform car = main.vController.transform, cam = main.main_camera.transform;
        car.position = new Vector3(0, 0, -500);
        Engine.Run(3);
        // After 3 s the chase camera sits 3.5 up and 10 behind the car and looks at the point 1
        // above it.
        Assert.True(Vector3.Distance(car.position + new Vector3(0, 3.5f, -10), cam.position) < 0.1f);
        Assert.Equal(0, Vector3.Angle(cam.forward, car.position + Vector3.up - cam.position), 1);

        CarCameras cams = car.GetComponent<CarCameras>();
        // The camera button switches to the interior view: CamInterior is enabled on
        // interiorCamera, the interior mesh replaces the exterior and driver meshes, and the view
        // settles there at pitch 5.
        Tap(Play.Button("camera"));
        CamInterior inside = cam.GetComponent<CamInterior>();
        Assert.True(inside.enabled);
        Assert.Equal(cams.interiorCamera, inside.Pos);
        Assert.True(cams.interiorMesh.activeSelf);
        Assert.False(cams.exteriorMesh.activeSelf || cams.human_mesh.activeSelf);
        Engine.Run(1);
        Assert.Equal(cams.interiorCamera.position, cam.position);
        Assert.Equal(5, cam.eulerAngles.x, 1);

        // A 120-pixel horizontal drag turns the view to 30° yaw. After release it returns to 0,
        // read in −180..180 through Repeat so that 359.9 counts as −0.1.
        Touch(0, TouchPhase.Moved, 600, 300, 120, 0);
        Engine.Frame();
        Touch(0, TouchPhase.Stationary, 600, 300);
        Engine.Run(1);
        Assert.Equal(30, cam.eulerAngles.y, 1);
        Touch(0, TouchPhase.Ended, 600, 300);
        Engine.Frame();
        NoTouch();
        Engine.Run(1);
        Assert.Equal(0, Mathf.Repeat(cam.eulerAngles.y + 180, 360) - 180, 1);

        // The button switches back, restoring the meshes and the chase position within 3 s.
        Tap(Play.Button("camera"));
        Assert.False(inside.enabled);
        Assert.True(cams.exteriorMesh.activeSelf && cams.human_mesh.activeSelf);
        Assert.False(cams.interiorMesh.activeSelf);
        Engine.Run(3);
        Assert.True(Vector3.Distance(car.position + new Vector3(0, 3.5f, -10), cam.position) < 0.1f);
    }

    [Fact]
    public void TrafficSpawnsOnTheExampleRouteAndDrivesIt()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        // With the car at x −20, one second is enough for the example route to spawn 1–3 cars, all
        // at x 6 facing +z. Each covers over 15 units in the next 3 s.
        main.vController.transform.position = new Vector3(-20, 0, 0);
        Engine.Run(1);
        List<AI_Car> cars = Cars();
        Assert.NotEmpty(cars);
        Assert.InRange(cars.Count, 1, 3);
        var start = new Dictionary<AI_Car, float>();
        foreach (AI_Car c in cars)
        {
            Assert.Equal(6, c.transform.position.x, 1);
            Assert.Equal(0, c.transform.eulerAngles.y, 1);
            start[c] = c.transform.position.z;
        }
        Engine.Run(3);
        foreach (AI_Car c in cars) Assert.True(c.transform.position.z - start[c] > 15);
    }

    [Fact]
    public void SpawnerKeepsItsCapAndRefillsAfterADespawn()
    {
        // Cap 2 with spawn distances 40–500: after 20 s there are exactly 2 cars, none behind z
        // −0.5.
        AI_Traffic traffic = Route(false, 2, 40, 500);
        Engine.Run(20);
        Assert.Equal(2, Cars().Count);
        foreach (AI_Car c in Cars()) Assert.True(c.transform.position.z >= -0.5f);

        // a car over 250 units from the player goes, freeing its place
        AI_Car far = Cars()[0];
        // z 1000 is 1050 from the player at z −50, past the 250 limit, and a new car takes its
        // place.
        far.transform.position = new Vector3(0, 0, 1000);
        Engine.Run(6);
        Assert.True(far == null);
        Assert.Equal(2, Cars().Count);
    }

    [Fact]
    public void HighwayRouteSpawnsOnlyInItsOwnRing()
    {
        // On a highway route, every new car is first seen 200 to 350 units from the player, though
        // min and max are 30 and 170.
        Route(false, 3, 30, 170, true);
        var seen = new HashSet<AI_Car>();
        for (int i = 0; i < 1000; i++)
        {
            Engine.Frame();
            foreach (AI_Car c in Cars())
                if (seen.Add(c)) Assert.InRange(Vector3.Distance(player.transform.position, c.transform.position), 200, 350);
        }
        Assert.NotEmpty(seen);
    }

    [Fact]
    public void CarsLeaveAtAnOpenRouteEndAndLoopAClosedOne()
    {
        // every waypoint of the container, reversed: from wp-10 up to wp400, the last one driven
        AI_Traffic traffic = Route(false);
        // The waypoints come in reverse child order, so the list starts at wp-10 and ends at
        // wp400.
        Assert.Equal(42, traffic.waypoints.Length);
        Assert.Equal("wp-10", traffic.waypoints[0].name);
        Assert.Equal("wp400", traffic.waypoints[41].name);
        AI_Car car = FirstCar();
        // With the player at z 200, the whole route stays within 210 units, under the 250 despawn
        // distance, so the car can only vanish by leaving the route's end.
        player.transform.position = new Vector3(0, 0, 200);
        float reached = 0;
        // reached keeps the last z seen before the car was destroyed; car != null uses Unity's
        // destroyed-object check.
        for (int i = 0; i < 3000 && car != null; i++) { reached = car.transform.position.z; Engine.Frame(); }
        Assert.True(car == null);
        Assert.True(reached > 395);

        Route(true);
        car = FirstCar();
        // On the ring, summing each frame's change of bearing around the origin, wrapped to
        // −180..180, counts laps. Over 400° means more than a full turn, and the car still exists.
        float turned = 0, last = (float)System.Math.Atan2(car.transform.position.x, car.transform.position.z) * Mathf.Rad2Deg;
        for (int i = 0; i < 4000; i++)
        {
            Engine.Frame();
            float now = (float)System.Math.Atan2(car.transform.position.x, car.transform.position.z) * Mathf.Rad2Deg;
            turned += Mathf.Repeat(now - last + 180, 360) - 180;
            last = now;
        }
        Assert.True(car != null);
        Assert.True(Mathf.Abs(turned) > 400);
    }

    [Fact]
    public void CarsStopForRedForAClosedCrossingAndForAnObstacle()
    {
        Route();
        AI_Car car = FirstCar();
        float z = car.transform.position.z;

        // red light ahead: stops inside, goes on green
        SemaforPart light = Zone(null, "semaforOff", z + 40, 12).AddComponent<SemaforPart>();
        light.isOn = false;
        Engine.Run(12);
        Assert.True(Speed(car) < 0.5f);
        Assert.True(light.GetComponent<Collider>().bounds.Contains(car.transform.position));
        light.isOn = true;
        Engine.Run(2);
        Assert.True(Speed(car) > 5);

        // closed railway crossing: waits until traffic may go
        GameObject crossing = Obj("Crossing");
        CaleFerata railway = crossing.AddComponent<CaleFerata>();
        // With traffic_go false, the crossing's stop zone 40 ahead halts the car inside it until
        // traffic_go turns true.
        railway.traffic_go = false;
        GameObject stop = Zone(crossing, "caleferata_stop", car.transform.position.z + 40, 12);
        Engine.Run(12);
        Assert.True(Speed(car) < 0.5f);
        Assert.True(stop.GetComponent<Collider>().bounds.Contains(car.transform.position));
        railway.traffic_go = true;
        Engine.Run(2);
        Assert.True(Speed(car) > 5);

        // an obstacle on the cars' layer in front: stops short of it
        GameObject wall = Obj("Wall", null, 0, 0, car.transform.position.z + 30);
        // The car stops with 2.5 to 9 units of the wall's z still ahead.
        wall.layer = 9;
        Box(wall, "Untagged", new Vector3(4, 4, 1), false);
        Engine.Run(10);
        Assert.True(Speed(car) < 0.5f);
        Assert.InRange(wall.transform.position.z - car.transform.position.z, 2.5f, 9);
    }

    [Fact]
    public void CarInsideAGiveWayZoneMakesItNotFree()
    {
        Route();
        AI_Car car = FirstCar();
        // A give-way zone 15 ahead: while its bounds overlap the car, liber must turn false at
        // least once, and it is true again after the car has left.
        Cedeaza giveWay = Zone(null, "cedeaza", car.transform.position.z + 15, 6).AddComponent<Cedeaza>();
        bool occupied = false;
        for (int i = 0; i < 200; i++)
        {
            Engine.Frame();
            if (giveWay.GetComponent<Collider>().bounds.Intersects(car.GetComponent<Collider>().bounds)) occupied |= !giveWay.liber;
        }
        Assert.True(occupied);
        Assert.True(giveWay.liber);
    }

    [Fact]
    public void TrafficLightsCycleGreenYellowRed()
    {
        Play.Fresh();
        Play.Gameplay();
        Semafor lights = Program.Find<Semafor>();
        // From the asserts: a starts green (semaforOn, intensity 8) and b red. By 9.5 s a is
        // yellow but still on; by 11.5 s a is red and off while b is green; by 22.5 s a is on
        // again.
        SemaforPart a = lights.semafoare[0], b = lights.semafoare[1];
        Assert.Equal("semaforOn", a.tag);
        Assert.Equal("semaforOff", b.tag);
        Assert.Equal(8, a.green1.intensity);
        Assert.Equal(0, a.yellow_1.intensity);
        Assert.Equal(8, b.red1.intensity);
        while (Time.time < 9.5f) Engine.Frame();
        Assert.Equal(8, a.yellow_1.intensity);
        Assert.Equal(0, a.green1.intensity);
        Assert.True(a.isOn);
        while (Time.time < 11.5f) Engine.Frame();
        Assert.False(a.isOn);
        Assert.Equal("semaforOff", a.tag);
        Assert.Equal(8, a.red1.intensity);
        Assert.Equal("semaforOn", b.tag);
        Assert.Equal(8, b.green2.intensity);
        while (Time.time < 22.5f) Engine.Frame();
        Assert.Equal("semaforOn", a.tag);
    }

    [Fact]
    public void RailwayCrossingClosesRunsTheTrainAndOpens()
    {
        Play.Fresh();
        Engine.AddScene("Railway", () =>
        {
            GameObject crossing = Obj("Crossing");
            Box(crossing, "Untagged", new Vector3(10, 10, 10));
            CaleFerata railway = crossing.AddComponent<CaleFerata>();
            railway.dont_cross0 = Zone(crossing, "caleferata_go", -8).GetComponent<Collider>();
            railway.dont_cross1 = Zone(crossing, "caleferata_go", 8).GetComponent<Collider>();
            railway.bariera0 = Obj("Barrier0", crossing).transform;
            railway.bariera1 = Obj("Barrier1", crossing).transform;
            railway.bariera0.localEulerAngles = railway.bariera1.localEulerAngles = new Vector3(0, 0, 90);
            railway.train = Obj("Train", null, -100, 0, 0);
            railway.train.transform.eulerAngles = new Vector3(0, 0, -90);
            railway.train.AddComponent<Rigidbody>();
            Box(railway.train, "train", new Vector3(3, 20, 3));
        });
        Engine.LoadScene("Railway");
        CaleFerata cf = Program.Find<CaleFerata>();
        GameObject train = cf.train;
        // Initiate closes the crossing: the stop tag is set and traffic_go is false. The loop runs
        // until the train passes x −10, recording a top speed that must be about 15, while the
        // barriers come down from 90° to within 5–6°.
        cf.Initiate();
        Assert.Equal("caleferata_stop", cf.dont_cross0.tag);
        Assert.False(cf.traffic_go);

        float top = 0;
        for (int i = 0; i < 1000 && train.transform.position.x < -10; i++)
        {
            Engine.Frame();
            top = Mathf.Max(top, train.GetComponent<Rigidbody>().velocity.magnitude);
        }
        Assert.InRange(top, 14.5f, 15.01f);
        Assert.True(cf.bariera1.localEulerAngles.z <= 5);
        Assert.True(cf.bariera0.localEulerAngles.z <= 6);

        // Two seconds later the crossing reopens and a barrier lifts; three more and the train is
        // destroyed. A second Initiate leaves traffic_go true.
        Engine.Run(2);
        Assert.Equal("caleferata_go", cf.dont_cross1.tag);
        Assert.True(cf.traffic_go);
        Assert.True(cf.bariera1.localEulerAngles.z >= 85);
        Engine.Run(3);
        Assert.True(train == null);

        cf.Initiate();
        Assert.True(cf.traffic_go);
    }

    [Fact]
    public void PedestrianWalksTagsTheCrossingAndFallsWhenHit()
    {
        Play.Fresh();
        Engine.AddScene("Street", () =>
        {
            // The pedestrian is a kinematic body that walks its iMove path from A to B. The kerb
            // at x −5 holds an ActivareTrecere pointing back at the walker.
            GameObject human = Obj("Pedestrian", null, -6, 0, 0);
            Box(human, "pedestrian", new Vector3(0.6f, 1.8f, 0.6f));
            human.AddComponent<Rigidbody>().isKinematic = true;
            Obj("Arm", human).AddComponent<Rigidbody>();
            WalkHuman walk = human.AddComponent<WalkHuman>();
            walk.anim = human.AddComponent<Animation>();
            walk.iMoveScript = human.AddComponent<iMove>();
            walk.iMoveScript.path = new[] { Obj("A", null, -6, 0, 0).transform, Obj("B", null, 6, 0, 0).transform };
            walk.trigger_masini = Zone(null, "Untagged", 0, 4);
            walk.trigger_masini.transform.localScale = new Vector3(1, 1, 1);
            Obj("Kerb", null, -5, 0, 0).AddComponent<ActivareTrecere>().wh = walk;
            Box(GameObject.Find("Kerb"), "Untagged", new Vector3(1, 4, 4));
        });
        Engine.LoadScene("Street");
        WalkHuman human = Program.Find<WalkHuman>();
        GameObject cars = human.trigger_masini;
        // On the first frame the animation plays, and the car trigger is untagged and active.
        Engine.Frame();
        Assert.True(human.anim.isPlaying);
        Assert.Equal("Untagged", cars.tag);
        Assert.True(cars.activeSelf);

        while (human.transform.position.x < -3.9f) Engine.Frame();
        Engine.Frame();
        // Past the kerb the trigger becomes trecere_pietoni and inactive. Near the far end it is
        // untagged again, and walking back past −5.2 reactivates it.
        Assert.Equal("trecere_pietoni", cars.tag);
        Assert.False(cars.activeSelf);
        while (human.transform.position.x < 4.5f) Engine.Frame();
        Assert.Equal("Untagged", cars.tag);
        while (human.transform.position.x > -5.2f) Engine.Frame();
        Assert.True(cars.activeSelf);

        // A car moving at 10 toward the pedestrian knocks it down: the animation stops, iMove is
        // removed and every body turns non-kinematic. A second later the root no longer moves.
        GameObject car = Obj("Car", null, 0, 0, 30);
        car.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
        Box(car, "Car", new Vector3(2, 1.5f, 4.5f), false);
        car.transform.position = human.transform.position + new Vector3(0, 0, 10);
        Engine.Run(1);
        Assert.False(human.anim.isPlaying);
        Assert.True(human.GetComponent<iMove>() == null);
        Assert.All(human.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
        Vector3 at = human.transform.position;
        Engine.Run(1);
        Assert.Equal(at, human.transform.position);
    }
}
