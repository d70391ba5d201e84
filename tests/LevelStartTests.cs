/*
 * Checks what a level start builds from the static Level fields and the stored settings. Each test
 * resets with Play.Fresh, sets its choices, calls Play.Gameplay and inspects the resulting scene.
 * The cases cover the default car and map, a mod car built from stored stats, panels and fuel per
 * mode, the control scheme per setting, and the free-ride and night-map variants.
 */
using UnityEngine;
using Xunit;

public class LevelStartTests
{
    [Fact]
    public void LevelStartsWithMapCarCameraAndTraffic()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();

        City city = Program.Find<City>();
        Assert.Equal("level1(Clone)", city.name);
        Assert.Equal("car0(Clone)", main.vController.name);
        Assert.Equal(main.vController.transform, main.main_camera.Target);
        // Exactly one AI_Traffic is expected under the gameplay object. For the default car, the
        // car finish point is on and the truck one is off.
        Assert.Single(main.GetComponentsInChildren<AI_Traffic>());
        Assert.True(city.finish_point_car.activeSelf);
        Assert.False(city.finish_point_truck.activeSelf);
        // A red no-seatbelt sprite means the belt starts unfastened; free ride expects white
        // instead.
        Assert.Equal(Color.red, main.sprite_no_seatbelt.color);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ModCarIsBuiltFromTheObjFileWithTheStoredStats()
    {
        Play.Fresh();
        // The mod and its stats are stored before Play.Gameplay, which must read them while
        // building the car.
        Program.InstallMod();
        Level.SetMods(1);
        Level.SetHp(700);
        Level.SetTorque(450);
        Level.SetWeight(900);
        Level.SetModColor(2);
        MainGameplay main = Play.Gameplay();

        VehicleController car = main.vController;
        Vehicle vehicle = car.GetComponent<Vehicle>();
        Assert.Equal("car_mod(Clone)", car.name);
        Assert.Equal("halo1(Clone)", vehicle.blinkers_left[0].flares[0].name);
        Assert.Equal("halo2(Clone)", vehicle.stops[1].flares[0].name);
        Assert.NotNull(vehicle.high_beam[1]);
        Assert.Equal(new Vector3(-0.9f, 0.75f, -2.2f), vehicle.blinkers_left[1].transform.position);
        foreach (Wheel wheel in car.GetComponentsInChildren<Wheel>())
        {
            // Every wheel must carry the 0.32 radius instead of the Wheel default of 0.35, and
            // must have a wheel model child.
            Assert.Equal(0.32f, wheel.radius, 3);
            Assert.Equal("wheel(Clone)", wheel.model.transform.GetChild(0).name);
        }
        Assert.Equal("Interior Cam", car.GetComponent<CarCameras>().interiorCamera.name);
        GameObject body = GameObject.Find("body");
        // The body colour must match ColorCode's colour for index 2, the same index that was
        // passed to SetModColor.
        Assert.Equal(ColorCode.GetColor(2), body.GetComponent<Renderer>().material.color);
        Assert.Equal("Car", body.GetComponent<BoxCollider>().tag);
        Assert.Null(GameObject.Find("speedo"));
        Assert.Equal(700, car.drivetrain.maxPower);
        Assert.Equal(450, car.drivetrain.maxTorque);
        // The stored hp, torque and weight must reach the drivetrain and the rigidbody unchanged.
        Assert.Equal(900, car.GetComponent<Rigidbody>().mass);
        Assert.Empty(Engine.errors);
    }

    /// <summary>
    /// Level 0 opens the tutorial, level 7 the exam, and level 2 with a challenge flag its
    /// challenge panel. Challenges 1, 3 and 6 share Panel_Challange1 and start with 10 or 12 fuel;
    /// the other rows keep the FuelTank default of 50. Map 1 shows the dashboard.
    /// </summary>
    [Theory]
    [InlineData(0, 0, -1, "Panel_Tutorial", false, false, 50)]
    [InlineData(0, 7, -1, "Panel_Exam", true, false, 50)]
    [InlineData(0, 2, 0, "Panel_Challange0", true, false, 50)]
    [InlineData(0, 2, 1, "Panel_Challange1", false, true, 10)]
    [InlineData(0, 2, 3, "Panel_Challange1", false, true, 12)]
    [InlineData(0, 2, 5, "Panel_Challange4", true, false, 50)]
    [InlineData(0, 2, 6, "Panel_Challange1", false, true, 10)]
    [InlineData(1, 2, -1, "Panel_Dashboard", false, false, 50)]
    public void PanelsAndFuelFollowTheMode(int map, int level, int challenge, string panel, bool mistakes, bool fuel, float tank)
    {
        Play.Fresh();
        Level.map = map;
        Level.level = level;
        // Sets the static Level field named challenge plus the number by reflection; a name with
        // no matching field makes GetField return null, and SetValue then throws.
        if (challenge >= 0) typeof(Level).GetField("challenge" + challenge).SetValue(null, true);
        MainGameplay main = Play.Gameplay();

        Assert.True(GameObject.Find(panel) != null);
        Assert.Equal(panel == "Panel_Dashboard", main.Panel_Dashboard.activeSelf);
        Assert.Equal(mistakes, main.mistakes.gameObject.activeSelf);
        Assert.Equal(fuel, main.fuelTank.gameObject.activeSelf);
        // The FuelTank object must exist only in the fuel rows, the same rows that show the fuel
        // gauge.
        Assert.Equal(fuel, GameObject.Find("FuelTank") != null);
        Assert.Equal(tank, main.vehicle.fuelTank.currentFuel, 1);
    }

    /// <summary>
    /// Drive modes 0, 1 and 2 are tilt, buttons and touch wheel. Gears 0, 1 and 2 are automatic,
    /// manual and H-shifter.
    /// </summary>
    [Theory]
    [InlineData(0, 0, false, false, true, false, false)]
    [InlineData(1, 1, true, false, false, true, false)]
    [InlineData(2, 2, false, true, false, false, true)]
    public void SteeringAndGearboxFollowTheSettings(int drive, int gear, bool buttons, bool wheel, bool automatic, bool manual, bool shifter)
    {
        Play.Fresh();
        PlayerPrefs.SetInt("driving_mode", drive);
        PlayerPrefs.SetInt("gear", gear);
        MainGameplay main = Play.Gameplay();

        Assert.Equal(buttons, main.btn_steer_left.activeSelf && main.btn_steer_right.activeSelf);
        Assert.Equal(wheel, main.steering_wheel.visible);
        Assert.Equal(automatic, main.automatic_gearbox.activeSelf);
        Assert.Equal(manual, main.manual_gearbox.activeSelf);
        // The H-shifter row needs both its camera enabled and the HShifter object present.
        Assert.Equal(shifter, main.cam_hshifter.enabled);
        Assert.Equal(shifter, main.HShifter != null);
        Assert.Equal(gear == 0, main.vController.drivetrain.automatic);
    }

    [Fact]
    public void FreeRideCrashModeFastensTheBeltAndShowsNoWarning()
    {
        Play.Fresh();
        Level.freeride = 1;
        MainGameplay main = Play.Gameplay();

        // Free ride starts with the belt fastened, hides the belt button and shows no fuel gauge.
        Assert.True(main.pus_centura);
        Assert.Equal(Color.white, main.sprite_no_seatbelt.color);
        Assert.False(main.btn_centura.activeSelf);
        Assert.False(main.fuelTank.gameObject.activeSelf);
    }

    [Fact]
    public void RainyNightMapTruckWithTrailerAndMilesPerHour()
    {
        Play.Fresh();
        Level.freeride = 1;
        Level.map = 1;
        Level.vehicle_type = 2;
        Level.vehicle = 2;
        PlayerPrefs.SetInt("speed", 1);
        MainGameplay main = Play.Gameplay();
        Engine.Frames(5);

        Assert.Equal("truck2(Clone)", main.vController.name);
        // The trailer is attached through a CharacterJoint whose connected body is the trailer.
        Assert.Equal("trailer0(Clone)", main.vController.GetComponent<CharacterJoint>().connectedBody.name);
        Assert.Equal("sky1", RenderSettings.skybox.name);
        Assert.True(RenderSettings.fog);
        Assert.Equal(0.2f, main.sun_light.intensity);
        // The rain effect is expected exactly 10 units above the car after the five frames.
        Assert.Equal(main.vController.transform.position + new Vector3(0, 10, 0), GameObject.Find("FX_Rain(Clone)").transform.position);
        Assert.Equal("MPH", main.metrics.text);
    }
}
