/*
 * Exercises the main menu scene: level selection through the loading scene, sliding panels, the
 * garage that previews the mod car and stores its settings, cloud save slots, the downloaded ad,
 * the menu's links, camera drag and background traffic. Each test starts from Play.Fresh, usually
 * through Menu, so the static game state and PlayerPrefs begin the same way. The assembly
 * attribute in Play turns off parallel test runs, so these shared static resets do not overlap.
 * Clicks, taps and touches come from the Build helpers. Engine.Frame, Frames and Run advance the
 * scene so each asserted effect has had the frames it needs.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Build;

public class MenuTests
{
    /// <summary>
    /// Resets state, unlocks levels on slot (0, 0) only when more than one is asked for, loads
    /// MainMenu and runs one frame so the menu's setup has run before Menu.main is read.
    /// </summary>
    static MainMenu Menu(int unlocked = 1)
    {
        Play.Fresh();
        if (unlocked > 1) Level.SetUnlockedLevels(0, 0, unlocked);
        Engine.LoadScene("MainMenu");
        Engine.Frame();
        // global:: is needed here and below because this method's name Menu hides the type Menu.
        return global::Menu.main;
    }

    static void RunFor(float seconds) { Engine.Run(seconds); }

    [Fact]
    public void LevelSelectStartsAPlayableLevelThroughTheLoadingScene()
    {
        // Button index matches the level number: with three unlocked, index 2 can play and index 3
        // shows its lock.
        MainMenu menu = Menu(3);
        Assert.True(menu.level_buttons[2].canplay);
        Assert.False(menu.level_buttons[2].locked.activeSelf);
        Assert.False(menu.level_buttons[3].canplay);
        Assert.True(menu.level_buttons[3].locked.activeSelf);

        // A locked button (level 5) must start nothing: two frames later MainMenu is still the
        // loaded scene.
        Click(menu.level_buttons[5].gameObject);
        Engine.Frames(2);
        Assert.Equal("MainMenu", Engine.loadedScene);

        // An open button passes through LoadGameplay for one frame, then reaches Gameplay with
        // Level.level set and the level2 prefab instantiated.
        Click(menu.level_buttons[2].gameObject);
        Engine.Frame();
        Assert.Equal("LoadGameplay", Engine.loadedScene);
        Engine.Frame();
        Assert.Equal("Gameplay", Engine.loadedScene);
        Assert.Equal(2, Level.level);
        Assert.Equal("level2(Clone)", Program.Find<City>().name);

        // With loadGame at 0, the loading scene goes back to the menu instead of to gameplay.
        Level.loadGame = 0;
        Engine.LoadScene("LoadGameplay");
        Engine.Frame();
        Assert.Equal("MainMenu", Engine.loadedScene);
    }

    [Fact]
    public void SetPanelSlidesOneInAndTheOpenOneOut()
    {
        // back from a paused level through the pause panel's main-menu button
        Play.Fresh();
        // Leaves a running level through pause and then the pause panel's menu button; the audio
        // volume is back at 1 once the menu is loaded.
        Play.Gameplay();
        Tap(Play.Button("pause"));
        Tap(Play.Button("pause_btn_mainmenu"));
        Engine.Frames(2);
        MainMenu menu = global::Menu.main;
        Assert.Equal("MainMenu", Engine.loadedScene);
        Assert.Equal(1, AudioListener.volume);
        CustomPanel first = menu.panels[0], top = menu.panels[3], side = menu.panels[4];
        // SetPanel activates the new panel at once. After a second of animation, panel 0 is off
        // and panel 3 has slid to y near 0.
        menu.SetPanel(3);
        Assert.True(top.gameObject.activeSelf);
        RunFor(1);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(top.transform.position.y < 0.05f);

        // Switching to panel 4 slides panel 3 out. One frame in, panel 3 is still active above 0;
        // after a second it is off and panel 4 sits near x 0.
        menu.SetPanel(4);
        Engine.Frame();
        Assert.True(top.transform.position.y > 0 && top.gameObject.activeSelf);
        RunFor(1);
        Assert.False(top.gameObject.activeSelf);
        Assert.True(side.transform.position.x < 0.05f);
        Assert.Equal(4, menu.current_panel);
    }

    [Fact]
    public void GaragePreviewsTheModCarAndStoresItsSettings()
    {
        MainMenu menu = Menu();
        // The mod file, mods on, torque 700 and color 9 are all stored before the garage opens, so
        // the preview is built from them.
        Program.InstallMod();
        Level.SetMods(1);
        Level.SetTorque(700);
        Level.SetModColor(9);
        menu.SetPanel(global::Menu.GaragePanel);
        Engine.Frames(2);
        CarModImporter garage = global::Menu.garage;

        // The imported car is placed at car_mod_pos.
        Assert.Equal(garage.car_mod_pos.position, garage.car_mod.transform.position);
        int wheels = 0;
        foreach (Transform part in garage.car_mod.GetComponentsInChildren<Transform>())
        {
            if (part.name == "wheel(Clone)") wheels++;
            // None of the mod's placeholder part names may remain; the four wheels appear as
            // wheel(Clone) instances instead.
            Assert.DoesNotContain(part.name, new[] { "wheel", "blink_fl", "stop0", "low_beam1", "interior_cam" });
        }
        Assert.Equal(4, wheels);
        Assert.Equal(ColorCode.GetColor(9), garage.body_material.color);
        // Torque 700 shows as 0.6 on the slider. Together with the slider cases below (0.3 ↔ 400,
        // 0.5 ↔ 600 hp), this fits stored = 100 + 1000 × slider.
        Assert.Equal(0.6f, garage.slider_torque.value, 3);
        Assert.Equal(0.236625f, garage.checkbox_foreground.transform.position.x);

        // ActivateMods toggles: the first call turns mods off and moves the checkbox knob, and the
        // second turns them back on.
        garage.ActivateMods();
        Assert.Equal(0, Level.GetMods());
        Assert.Equal(0.086625f, garage.checkbox_foreground.transform.position.x);
        garage.ActivateMods();
        Assert.Equal(1, Level.mods_selected);

        // The handler runs with UIProgressBar.current on this slider, which is cleared afterwards
        // so it does not carry into later tests.
        UIProgressBar.current = garage.slider_hp;
        garage.slider_hp.value = 0.5f;
        garage.ChangeHP();
        UIProgressBar.current = null;
        Assert.Equal(600, Level.GetHp(), 1);

        // Colors wrap over 0–10. Two NextColor calls from 9 go to 10 and then 0, and PrevColor
        // from 0 wraps back to 10. The body material and the swatch both follow.
        garage.NextColor();
        garage.NextColor();
        Assert.Equal(0, Level.GetModColor());
        Assert.Equal(ColorCode.GetColor(0), garage.body_material.color);
        Assert.Equal(ColorCode.GetColor(0), garage.color_sprite.color);
        garage.PrevColor();
        Assert.Equal(10, Level.GetModColor());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void GarageWithoutTheModFileSwitchesModsOffAndOpensTheNotice()
    {
        MainMenu menu = Menu();
        // Without the mod file, opening the garage turns mods off and switches to the notice panel
        // instead.
        if (File.Exists("sdcard/school_driving_mod/car_mod.obj")) File.Delete("sdcard/school_driving_mod/car_mod.obj");
        Level.SetMods(1);
        menu.SetPanel(global::Menu.GaragePanel);
        Engine.Frames(2);
        Assert.Equal(0, Level.GetMods());
        Assert.Equal(global::Menu.NoModPanel, menu.current_panel);
        Assert.True(menu.panels[global::Menu.NoModPanel].gameObject.activeSelf);
    }

    [Theory]
    [InlineData("hp", 0.3f, 400)]
    [InlineData("torque", 0.3f, 400)]
    [InlineData("weight", 0.4f, 1050)]
    public void SlidersRoundTripThroughTheStoredValue(string slider, float value, float stored)
    {
        MainMenu menu = Menu();
        Program.InstallMod();
        Level.SetMods(1);
        menu.SetPanel(global::Menu.GaragePanel);
        Engine.Frames(2);
        CarModImporter garage = global::Menu.garage;
        // Picks the slider, and below its handler and getter, by the case's name.
        UISlider bar = slider == "hp" ? garage.slider_hp : slider == "torque" ? garage.slider_torque : garage.slider_weight;
        UIProgressBar.current = bar;
        bar.value = value;
        if (slider == "hp") garage.ChangeHP(); else if (slider == "torque") garage.ChangeTorque(); else garage.ChangeWeight();
        UIProgressBar.current = null;
        // Expected values: hp and torque at 0.3 store 400, and weight at 0.4 stores 1050, each
        // within one unit.
        Assert.Equal(stored, slider == "hp" ? Level.GetHp() : slider == "torque" ? Level.GetTorque() : Level.GetWeight(), 1);

        // Reloading MainMenu and reopening the garage rebuilds the slider from the stored value,
        // which must give back the same position to 3 decimals.
        Engine.LoadScene("MainMenu");
        global::Menu.main.SetPanel(global::Menu.GaragePanel);
        Engine.Frames(2);
        garage = global::Menu.garage;
        bar = slider == "hp" ? garage.slider_hp : slider == "torque" ? garage.slider_torque : garage.slider_weight;
        Assert.Equal(value, bar.value, 3);
    }

    [Fact]
    public void CloudSaveAndLoadRestoreTheUnlockedLevels()
    {
        MainMenu menu = Menu(4);
        // Slot index is the first argument plus 100 × the second: (0, 0) goes to slot 0 holding 4,
        // and (2, 1) goes to slot 102 holding 5, each stored as a 4-byte int.
        Level.SetUnlockedLevels(2, 1, 5);
        menu.SaveCloud();
        Assert.Equal(4, System.BitConverter.ToInt32(PlayGamesPlatform.Instance.slots[0], 0));
        Assert.Equal(5, System.BitConverter.ToInt32(PlayGamesPlatform.Instance.slots[102], 0));

        // Wiping PlayerPrefs and refreshing the buttons relocks level 3. LoadCloud brings back
        // both counts and makes the button playable without another RefreshState call.
        PlayerPrefs.DeleteAll();
        foreach (LevelButton b in menu.level_buttons) b.RefreshState();
        Assert.False(menu.level_buttons[3].canplay);
        menu.LoadCloud();
        Assert.Equal(4, Level.GetUnlockedLevels(0, 0));
        Assert.Equal(5, Level.GetUnlockedLevels(2, 1));
        Assert.True(menu.level_buttons[3].canplay);
    }

    [Fact]
    public void CloudSlotsMapBackAndShortDataCountsAsOneLevel()
    {
        Menu();
        CloudData cloud = new CloudData(global::Menu.main);
        // The same mapping in reverse: slots 3, 104 and 1005 land on (3, 0), (4, 1) and (5, 2).
        cloud.OnStateLoaded(true, 3, System.BitConverter.GetBytes(6));
        cloud.OnStateLoaded(true, 104, System.BitConverter.GetBytes(7));
        cloud.OnStateLoaded(true, 1005, System.BitConverter.GetBytes(8));
        Assert.Equal(6, Level.GetUnlockedLevels(3, 0));
        Assert.Equal(7, Level.GetUnlockedLevels(4, 1));
        Assert.Equal(8, Level.GetUnlockedLevels(5, 2));

        // Data shorter than four bytes, or null on success, stores 1. A failed load leaves slot
        // 1005's 8 untouched.
        cloud.OnStateLoaded(true, 3, new byte[] { 1, 0 });
        cloud.OnStateLoaded(true, 104, null);
        cloud.OnStateLoaded(false, 1005, null);
        Assert.Equal(1, Level.GetUnlockedLevels(3, 0));
        Assert.Equal(1, Level.GetUnlockedLevels(4, 1));
        Assert.Equal(8, Level.GetUnlockedLevels(5, 2));
    }

    [Fact]
    public void FutureAdDownloadsItsTextThenItsPictureAndKeepsThemOnFailure()
    {
        Menu();
        FutureAd ad = global::Menu.ad;
        // The ad's text and picture download from the loopback AdServer asynchronously, so the
        // test polls up to 200 frames, sleeping 10 ms each, until the texture arrives.
        for (int i = 0; i < 200 && ad.textura == null; i++) { System.Threading.Thread.Sleep(10); Engine.Frame(); }
        Assert.Equal("Drive School Pro", ad.variabila);
        Assert.Equal("http://market.example/details?id=drive.school.pro", ad.link_app);
        Assert.Equal(64, ad.textura.width);
        Assert.Equal(32, ad.textura.height);

        Texture2D picture = ad.textura;
        // With the picture removed from the server, a second Awake must keep the old texture and
        // text. Finally puts the bytes back because Play.ads is static and shared by later tests.
        byte[] png = Play.ads.files["adandroid.png"];
        Play.ads.files.Remove("adandroid.png");
        try
        {
            ad.Awake();
            for (int i = 0; i < 100; i++) { System.Threading.Thread.Sleep(5); Engine.Frame(); }
            Assert.Same(picture, ad.textura);
            Assert.Equal("Drive School Pro", ad.variabila);
        }
        finally { Play.ads.files["adandroid.png"] = png; }
    }

    [Fact]
    public void MenuLinksInfoTutorialCameraInputAndTraffic()
    {
        Menu();
        // The privacy button opens the policy page first. The next frame draws the iTween about
        // box, and a clicked link in it becomes the second opened URL.
        Click(global::Menu.privacy);
        Assert.Equal("http://www.gamestudio.example/privacy-policy/", Application.openedURLs[0]);

        Engine.Frame();
        Assert.StartsWith("iTween can spin", GUI.drawn[0].text);
        GUILayout.clicked = "http://itween.pixelplacement.com";
        Engine.Frame();
        Assert.Equal("http://itween.pixelplacement.com", Application.openedURLs[1]);

        // Closing the tutorial destroys it, so the Unity null check holds a frame later.
        Click(global::Menu.tutorialClose);
        Engine.Frame();
        Assert.True(global::Menu.tutorial == null);

        Vector3 from = global::Menu.camera.transform.position;
        // A moved touch with (40, −20) as its last two arguments shifts the camera by (20, 0,
        // −10): half the amount, with screen y on world z. A stationary touch and then no touch
        // leave it where it is.
        Touch(0, TouchPhase.Moved, 500, 300, 40, -20);
        Engine.Frame();
        Assert.Equal(from + new Vector3(20, 0, -10), global::Menu.camera.transform.position);
        Touch(0, TouchPhase.Stationary, 540, 280);
        Engine.Frame();
        NoTouch();
        Engine.Frame();
        Assert.Equal(from + new Vector3(20, 0, -10), global::Menu.camera.transform.position);

        // An axis that was never set reads 0; a fresh GUID name makes sure no earlier test set it.
        Assert.Equal(0, CustomInput.GetAxis("Unknown" + System.Guid.NewGuid()));
        CustomInput.SetAxis("Horizontal", 0.4f);
        Assert.Equal(0.4f, CustomInput.GetAxis("Horizontal"));

        // After five seconds the background traffic has 1–3 cars, each 20 to 300 units from the
        // menu camera.
        Engine.Run(5);
        int cars = 0;
        foreach (GameObject go in Engine.Objects())
            if (go.GetComponent<AI_Car>() != null)
            {
                cars++;
                Assert.InRange(Vector3.Distance(go.transform.position, global::Menu.camera.transform.position), 20, 300);
            }
        Assert.InRange(cars, 1, 3);
    }
}
