// The "MainMenu" and "LoadGameplay" scenes as the Unity editor would hold them: the level
// buttons, the sliding panels, the mod garage, the cloud buttons' owner, the links, the
// cross-promotion ad and the menu camera with its traffic.
using UnityEngine;
using static Build;

public static class Menu
{
    public const int Panels = 17, GaragePanel = 5, NoModPanel = 16;
    public static MainMenu main;
    public static CarModImporter garage;
    public static GameObject privacy, tutorialClose, tutorial;
    public static FutureAd ad;
    public static GameObject camera;

    public static void Loading()
    {
        Obj("Loader").AddComponent<LoadGameplay>();
    }

    public static void Scene()
    {
        Assets.Register();
        GameObject root = Obj("UI Root");
        main = Obj("MainMenu", root).AddComponent<MainMenu>();
        main.panels = new CustomPanel[Panels];
        for (int i = 0; i < Panels; i++)
        {
            // closed panels wait off screen: to the right, or above for those flying from the top
            main.panels[i] = Obj("Panel" + i, root, i == 0 ? 0 : i % 2 == 1 ? 0 : 4, i % 2 == 1 ? 2 : 0, 0).AddComponent<CustomPanel>();
            main.panels[i].flying_top = i % 2 == 1;
            main.panels[i].gameObject.SetActive(i == 0);
        }

        main.level_buttons = new LevelButton[8];
        for (int i = 0; i < 8; i++)
        {
            LevelButton b = Add<LevelButton>(main.panels[0].gameObject, "Level" + (i + 1));
            b.id = i;
            b.locked = Obj("Locked", b.gameObject);
            b.text = Obj("Text", b.gameObject);
            main.level_buttons[i] = b;
        }

        // the garage, in its own panel: its Start runs when the panel first opens
        garage = Obj("Garage", main.panels[GaragePanel].gameObject).AddComponent<CarModImporter>();
        garage.mainMenu = main;
        garage.car_mod_pos = Obj("CarModPos", null, 0, 0, 5).transform;
        garage.mat_diffuse = Mat("diffuse");
        garage.mat_glass = Mat("glass");
        garage.mat_body = Mat("body");
        garage.slider_hp = Add<UISlider>(garage.gameObject, "HP");
        garage.slider_torque = Add<UISlider>(garage.gameObject, "Torque");
        garage.slider_weight = Add<UISlider>(garage.gameObject, "Weight");
        garage.checkbox_foreground = Obj("Checkbox", garage.gameObject, 0.086625f, 0.1f, 0);
        garage.color_sprite = Add<UISprite>(garage.gameObject, "Colour");

        privacy = Obj("PrivacyPolicy", main.panels[0].gameObject);
        privacy.AddComponent<PrivacyPolicy>();
        ad = Obj("FutureAd", root).AddComponent<FutureAd>();
        Obj("SampleInfo", root).AddComponent<SampleInfo>();
        tutorial = Obj("Tutorial", root);
        tutorialClose = Obj("TutorialClose", tutorial);
        tutorialClose.AddComponent<Tutorial>().tut = tutorial;

        // the menu camera flies over a road with traffic around it
        camera = Obj("MenuCamera", null, 0, 20, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<FlyCamera>();
        GameObject route = Obj("MenuRoute");
        route.AddComponent<DrawWaypoints>().closed = true;
        for (int z = 400; z >= -400; z -= 20) Obj("wp" + z, route, 6, 0, z);
        camera.AddComponent<TraficProba>().waypoints = new[] { route };
    }
}
