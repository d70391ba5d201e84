/*
 * Checks how the gameplay scene scores driving. It covers each rule trigger, speed limits in km/h
 * and miles mode, traffic-light exits, crashes, finishing with or without reverse parking, mistake
 * limits, rewards and unlocks, failing, and the popup queue. Most tests build the scene with
 * Scene, put a trigger on the car with Enter and set its speed with Hold, so one frame shows one
 * rule's XP and popup. xp_points, the popup text and the win/fail panel are read from
 * MainGameplay, while banked XP and unlocked levels are read back from Level.
 */
using UnityEngine;
using Xunit;
using static Build;

public class ScoreTests
{
    /// <summary>
    /// Sets the speed unit preference before loading so signs and limits use it. Drag 0 keeps a
    /// velocity set by Hold from decaying. The car moves to z −300 and runs one frame before a test
    /// adds its own trigger.
    /// </summary>
    static MainGameplay Scene(int freeride = 0, int level = 1, int type = 0, int unit = 0)
    {
        Play.Fresh();
        PlayerPrefs.SetInt("speed", unit);
        Level.freeride = freeride;
        Level.level = level;
        Level.vehicle_type = type;
        MainGameplay main = Play.Gameplay();
        main.vController.drag = 0;
        main.vController.transform.position = new Vector3(0, 0, -300);
        Engine.Frame();
        return main;
    }

    /// <summary>A trigger put where the car is: the next physics step enters it.</summary>
    static GameObject Enter(MainGameplay main, string tag)
    {
        GameObject zone = Zone(null, tag, 0);
        zone.transform.position = main.vController.transform.position;
        return zone;
    }

    static void Hold(MainGameplay main, float kmh)
    {
        Rigidbody rb = main.vController.GetComponent<Rigidbody>();
        // Converts km/h to units per second: 36 km/h gives 10 along the car's forward axis.
        rb.velocity = rb.transform.forward * (kmh / 3.6f);
    }

    [Fact]
    public void DriveAlongTheRoadScoresTheRulesAndWins()
    {
        Play.Fresh();
        Level.level = 1;
        MainGameplay main = Play.Gameplay();
        // Counts interstitials before the drive so exactly one more must be shown at the end.
        int ads = HZInterstitialAd.shown;
        // Drives level 1 to the finish. The route scores 750 XP, and winning unlocks level 3
        // (level + 2 on slot (0, 0)) and holds the car with brake 1.
        Program.Drive();

        Assert.Equal("LEVEL COMPLETE!", main.wf_title.text);
        Assert.Equal(Color.green, main.wf_title.color);
        Assert.Equal(750, main.xp_points);
        Assert.Equal("750 XP", main.wf_xp_label.text);
        Assert.Equal(750, Level.GetTotalXp());
        Assert.Equal(3, Level.GetUnlockedLevels(0, 0));
        Assert.True(main.with_next.activeSelf);
        Assert.Equal(ads + 1, HZInterstitialAd.shown);
        Assert.Equal(1, main.vController.brake);
        Assert.Empty(Engine.errors);
    }

    [Theory]
    [InlineData(0, "limit30", 40, true)]
    [InlineData(0, "limit70", 60, false)]
    [InlineData(0, "limit50", 55, true)]
    [InlineData(0, "limit50", 53, false)]
    [InlineData(1, "us_20", 40, true)]
    [InlineData(1, "us_55", 80, false)]
    [InlineData(1, "us_30", 53, true)]
    [InlineData(1, "us_30", 50, false)]
    public void SpeedLimitsAndSpeedingEveryThreeSeconds(int unit, string sign, float kmh, bool fined)
    {
        // Each case holds a speed for just over 3 s and expects −10 if over the limit, then −20
        // after the next 3 s. The limit50 pair (55 fined, 53 not) and the us_30 pair (53 fined, 50
        // not) bracket where the fine starts.
        MainGameplay main = Scene(0, 1, 0, unit);
        Enter(main, sign);
        Hold(main, kmh);
        Engine.Run(3.1f);
        Assert.Equal(fined ? -10 : 0, main.xp_points);
        // Takes the number from the tag: "limit30" is cut after its 't', giving "30", and "us_20"
        // after '_', giving "20". The popup must start with Speed Limit and that number.
        if (fined) Assert.StartsWith("Speed Limit " + sign.Substring(sign.IndexOf(sign[0] == 'l' ? 't' : '_') + 1), main.popup.popup.text);
        Engine.Run(3.1f);
        Assert.Equal(fined ? -20 : 0, main.xp_points);
    }

    [Fact]
    public void MilesModeTagsTheSignsUsAndHidesTheEuSign()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("speed", 1);
        Play.Gameplay();
        // In miles mode the level's sign is tagged us_30 and shows only its US object.
        LimitSpeedCountry sign = Program.Find<LimitSpeedCountry>();
        Assert.Equal("us_30", sign.tag);
        Assert.False(sign.eu_obj.activeSelf);
        Assert.True(sign.us_obj.activeSelf);
    }

    [Theory]
    [InlineData("cedeaza", 25, true, -10, "Give Way Fail!")]
    [InlineData("cedeaza", 15, false, -10, "Give Way Fail!")]
    [InlineData("cedeaza", 15, true, 100, "Good Give Way!")]
    [InlineData("blinkerLeft", 30, false, -10, "Wrong Blinker Usage!")]
    [InlineData("blinkerLeft", 30, true, 100, "Blinker Usage!")]
    [InlineData("blinkerRight", 30, false, -10, "Wrong Blinker Usage!")]
    [InlineData("tunnel_lights", 30, false, -30, "Headlights Off in Tunnel!")]
    [InlineData("tunnel_lights", 30, true, 100, "Headlights On in Tunnel!")]
    [InlineData("interzis", 30, false, -100, "Wrong Way!")]
    [InlineData("trecere_pietoni", 30, false, -100, "Pedestrian Crossing!")]
    [InlineData("caleferata_passed", 30, false, 100, "Railway Crossing")]
    [InlineData("linie_continua", 30, false, -100, "Solid Line Crossing!")]
    [InlineData("no_blinker_hw", 30, false, -10, "No Blinker Usage!")]
    [InlineData("no_blinker_hw", 30, true, 10, "Good Blinker Usage!")]
    [InlineData("reverse_park", 30, false, 0, "Park in Reverse!")]
    public void RulesScoredOnEnteringTheirTrigger(string tag, float kmh, bool good, int xp, string popup)
    {
        // Speed, blinker and headlights are set before the trigger exists, so they are in place
        // when the car enters. TurnSignals(−1) is the good case for every blinker tag here.
        MainGameplay main = Scene();
        Hold(main, kmh);
        Engine.Frame();
        if (tag.StartsWith("blinker") || tag == "no_blinker_hw") { if (good) main.TurnSignals(-1); }
        if (tag == "tunnel_lights" && good) main.vehicle.HeadlightSwitch();
        GameObject zone = Enter(main, tag);
        // For give-way, liber marks the junction free. Passing at 25 km/h fails even when free,
        // while 15 km/h scores only when free.
        if (tag == "cedeaza") zone.AddComponent<Cedeaza>().liber = good;
        Engine.Frame();
        Assert.Equal(xp, main.xp_points);
        // Only the first line of the popup is compared.
        Assert.Equal(popup, main.popup.popup.text.Split('\n')[0]);
    }

    [Fact]
    public void TrafficLightsAreScoredOnLeaving()
    {
        MainGameplay main = Scene();
        // A traffic-light zone scores when the car leaves it, done here by moving the zone 50
        // units away. Green (semaforOn) gives +100 and red (semaforOff) gives −50, so 100 drops to
        // 50.
        GameObject zone = Enter(main, "semaforOn");
        Engine.Frame();
        Assert.Equal(0, main.xp_points);
        zone.transform.position += new Vector3(0, 0, 50);
        Engine.Frame();
        Assert.Equal(100, main.xp_points);
        zone.tag = "semaforOff";
        zone.transform.position = main.vController.transform.position;
        Engine.Frame();
        zone.transform.position += new Vector3(0, 0, 50);
        Engine.Frame();
        Assert.Equal(50, main.xp_points);
    }

    [Fact]
    public void OtherTriggersActOnTheMap()
    {
        MainGameplay main = Scene();
        // In one frame, the one-way trigger disables its no-entry object and the deleter disables
        // its target. The initiate_caleferata trigger parented under the crossing starts it,
        // setting already_done and retagging the first stop collider.
        GameObject oneWay = Enter(main, "sens_unic");
        GameObject noEntry = Obj("no entry");
        oneWay.AddComponent<SensUnic>().interzi_to_disable = noEntry;
        GameObject deleter = Enter(main, "deleter");
        GameObject barrier = Obj("barrier");
        deleter.AddComponent<Deleter>().to_delete = barrier;
        GameObject crossing = Obj("crossing");
        CaleFerata railway = crossing.AddComponent<CaleFerata>();
        railway.dont_cross0 = Zone(crossing, "caleferata_go", 5).GetComponent<Collider>();
        railway.dont_cross1 = Zone(crossing, "caleferata_go", 9).GetComponent<Collider>();
        railway.bariera0 = Obj("b0", crossing).transform;
        railway.bariera1 = Obj("b1", crossing).transform;
        railway.train = Obj("train");
        railway.train.AddComponent<Rigidbody>();
        Enter(main, "initiate_caleferata").transform.parent = crossing.transform;
        Engine.Frame();

        Assert.False(noEntry.activeSelf);
        Assert.False(barrier.activeSelf);
        Assert.True(railway.already_done);
        Assert.Equal("caleferata_stop", railway.dont_cross0.tag);
    }

    [Fact]
    public void CrashOnCollisionAndRulesOnlyInScoringModes()
    {
        // A solid box placed on the car counts as a crash: −50 and a Crash! popup.
        MainGameplay main = Scene();
        GameObject wall = Obj("wall");
        Box(wall, "Untagged", new Vector3(4, 4, 1), false);
        wall.transform.position = main.vController.transform.position;
        Engine.Frame();
        Assert.Equal(-50, main.xp_points);
        Assert.StartsWith("Crash!", main.popup.popup.text);

        // In freeride 2, two rules worth −100 each give only −100, so not both are scored there.
        // In freeride 1 nothing is scored, and a pedestrian does not fail the level.
        main = Scene(2);
        Enter(main, "interzis");
        Enter(main, "linie_continua");
        Engine.Frame();
        Assert.Equal(-100, main.xp_points);

        main = Scene(1);
        Enter(main, "interzis");
        Enter(main, "linie_continua");
        Enter(main, "pedestrian");
        Engine.Frame();
        Assert.Equal(0, main.xp_points);
        Assert.False(main.Panel_WinFail.activeSelf);
    }

    [Theory]
    [InlineData(0, 0, true, 250, "LEVEL COMPLETE!")]
    [InlineData(0, 2, true, 250, "LEVEL COMPLETE!")]
    [InlineData(0, 2, false, -10, "")]
    [InlineData(2, 2, false, 250, "LEVEL COMPLETE!")]
    public void FinishWithOrWithoutReverseParking(int type, int level, bool reverse, int xp, string title)
    {
        MainGameplay main = Scene(0, level, type);
        // The gear button puts the car in reverse before the finish. Type 0 on level 2 without
        // reverse gets −10, no title and the popup; type 2 completes without it.
        if (reverse) { Tap(Play.Button("gear")); }
        Enter(main, "finish_point");
        Engine.Frame();
        Assert.Equal(xp, main.xp_points);
        Assert.Equal(title, main.wf_title.text);
        if (xp < 0) Assert.StartsWith("Park In Reverse!", main.popup.popup.text);
    }

    [Theory]
    [InlineData(7, -1, 3)]
    [InlineData(2, 0, 5)]
    [InlineData(2, 2, 2)]
    [InlineData(2, 4, 1)]
    [InlineData(2, 5, 1)]
    [InlineData(2, 7, 1)]
    public void MistakeLimitsOfExamAndChallenges(int level, int challenge, int limit)
    {
        Play.Fresh();
        Level.level = level;
        // Sets the public static challenge flag by name through reflection.
        if (challenge >= 0) typeof(Level).GetField("challenge" + challenge).SetValue(null, true);
        MainGameplay main = Play.Gameplay();
        // Limits from the cases: plain level 7 allows 3 mistakes, challenge 0 allows 5, challenge
        // 2 allows 2, and challenges 4, 5 and 7 allow 1. limit − 1 mistakes keep the level going
        // and show "N Mistakes"; the next one fails it.
        for (int i = 1; i < limit; i++) main.PopupXP("Wrong Way!", 0, -100);
        Assert.False(main.Panel_WinFail.activeSelf);
        Assert.Equal(limit > 1 ? (limit - 1) + " Mistakes" : "", main.mistakes.text);
        main.PopupXP("Wrong Way!", 0, -100);
        Assert.Equal(limit + " Mistakes", main.mistakes.text);
        Assert.Equal("LEVEL FAIL!", main.wf_title.text);

        // reaching the finish after the fail changes nothing
        int xp = main.xp_points;
        // Once failed, WinFail(true) changes neither title nor XP, and nothing was banked.
        main.WinFail(true);
        Assert.Equal("LEVEL FAIL!", main.wf_title.text);
        Assert.Equal(xp, main.xp_points);
        Assert.Equal(0, Level.GetTotalXp());
    }

    [Theory]
    [InlineData(7, -1, 5000, false, 1)]
    [InlineData(2, 0, 1500, false, 1)]
    [InlineData(2, 1, 3000, false, 1)]
    [InlineData(2, 6, 6500, false, 1)]
    [InlineData(2, 7, 7000, false, 1)]
    [InlineData(5, -1, 0, true, 7)]
    public void WinRewardsAndUnlocks(int level, int challenge, int reward, bool next, int unlocked)
    {
        Play.Fresh();
        Level.level = level;
        if (challenge >= 0) typeof(Level).GetField("challenge" + challenge).SetValue(null, true);
        MainGameplay main = Play.Gameplay();
        // A win banks the reward. Level 7 without a challenge gives 5000 and no next button, and
        // each challenge gives its own sum while unlocking nothing. Level 5 gives 0 but unlocks 7
        // and shows next. The checked challenge flags are all false afterwards.
        main.WinFail(true);
        Assert.Equal(reward, main.xp_points);
        Assert.Equal(reward, Level.GetTotalXp());
        Assert.Equal(next, main.with_next.activeSelf);
        Assert.Equal(!next, main.without_next.activeSelf);
        Assert.Equal(unlocked, Level.GetUnlockedLevels(0, 0));
        Assert.False(Level.challenge0 || Level.challenge1 || Level.challenge6 || Level.challenge7);
    }

    [Fact]
    public void FailByXpFuelOrPedestrianHoldsTheCar()
    {
        MainGameplay main = Scene();
        // A total below −500 fails the level in red, holds the car and hides next. In freeride 2
        // the same drop does not fail.
        main.PopupXP("Wrong Way!", 0, -501);
        Engine.Frames(2);
        Assert.Equal("LEVEL FAIL!", main.wf_title.text);
        Assert.Equal(Color.red, main.wf_title.color);
        Assert.Equal(1, main.vController.brake);
        Assert.False(main.with_next.activeSelf);

        main = Scene(2);
        main.PopupXP("Wrong Way!", 0, -501);
        Engine.Frame();
        Assert.False(main.Panel_WinFail.activeSelf);

        main = Scene();
        // Entering a pedestrian trigger fails a scoring level outright.
        Enter(main, "pedestrian");
        Engine.Frame();
        Assert.Equal("LEVEL FAIL!", main.wf_title.text);

        Play.Fresh();
        Level.challenge1 = true;
        main = Play.Gameplay();
        // Fuel case: challenge 1, full gas and the car far off. The run length assumes the tank
        // empties within 10 ÷ consumption seconds, plus one. After that the level fails and one
        // interstitial is shown.
        main.vController.transform.position = new Vector3(0, 0, -5000);
        int ads = HZInterstitialAd.shown;
        VehicleController.gas = 1;
        Engine.Run(10f / main.vehicle.fuelTank.consumption + 1);
        Assert.Equal(0, main.vehicle.fuelTank.currentFuel);
        Assert.Equal("LEVEL FAIL!", main.wf_title.text);
        Assert.Equal(ads + 1, HZInterstitialAd.shown);
    }

    [Fact]
    public void PopupShowsOneMessageAtATimeAndKeepsOneWaiting()
    {
        MainGameplay main = Scene();
        // The popup shows one message and keeps one waiting, so "second" is replaced by "third"
        // before it shows. Over 500 frames only first and third appear; code 1 shows green and
        // code 2 blue.
        main.popup.Go("first", 1);
        main.popup.Go("second", 0);
        main.popup.Go("third", 2);
        Assert.Equal("first", main.popup.popup.text);
        Assert.Equal(Color.green, main.popup.popup.color);
        string seen = "";
        for (int i = 0; i < 500; i++)
        {
            Engine.Frame();
            // Adds a text to seen only when it differs from the last one recorded, so each change
            // is listed once.
            if (!seen.EndsWith(main.popup.popup.text)) seen += "," + main.popup.popup.text;
        }
        Assert.Equal(",first,third", seen);
        Assert.Equal(Color.blue, main.popup.popup.color);
        Assert.False(main.popup.popup.gameObject.activeSelf);
    }
}
