// Test helper: a fresh engine and game state, then the example's scenes.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Every WWW of the tests goes to this server on the loopback, through the proxy setting.</summary>
    public static readonly AdServer ads = AdServer.Proxy() ?? new AdServer();
    static Play() { }

    public static void Fresh()
    {
        Engine.Reset();
        Level.freeride = 0; Level.map = 0; Level.level = 1; Level.vehicle_type = 0; Level.vehicle = 0; Level.loadGame = 1;
        Level.challenge0 = Level.challenge1 = Level.challenge2 = Level.challenge3 = false;
        Level.challenge4 = Level.challenge5 = Level.challenge6 = Level.challenge7 = false;
        VehicleController.gas = 0;
        InputController.RestartPressed();
        MainGameplay.paused = false;
        Random.InitState(1);
        Program.Register();
    }

    /// <summary>The gameplay scene for the level that Level holds, after its first frame.</summary>
    public static MainGameplay Gameplay()
    {
        Engine.LoadScene("Gameplay");
        Engine.Frame();
        return global::Gameplay.main;
    }

    public static GameObject Button(string role) { return global::Gameplay.buttons[role]; }
}
