/*
 * Holds accelerate for three seconds on a fresh level and expects over 10 units of travel along z,
 * a speed label above 20 in KM/H and no logged errors.
 */
using UnityEngine;
using Xunit;
using static Build;

public class GameplayTests
{
    [Fact]
    public void GasButtonDrivesTheCarAndTheSpeedLabelShowsIt()
    {
        Play.Fresh();
        MainGameplay main = Play.Gameplay();
        Vector3 start = main.vController.transform.position;

        Press(Play.Button("accelerate"), true);
        Engine.Run(3);

        Assert.True(main.vController.transform.position.z - start.z > 10);
        Assert.True(int.Parse(main.vehSpeedLabel.text) > 20);
        Assert.Equal("KM/H", main.metrics.text);
        Assert.Empty(Engine.errors);
    }
}
