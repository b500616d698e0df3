using UnityEngine;
using Xunit;

public class SmokeLevel : GameTest
{
    [Fact]
    public void LevelLoads()
    {
        LevelScene.Load(() => { LevelScene.Cube(0, 0, 0); LevelScene.Entity("Player", 0, 0, 0).AddComponent<PlayerController>(); });
        Host.Run(5);
        Assert.True(NavigationCube.GetCubeFaceOwningEntity(PlayerController.OptionnalInstance.gameObject).IsValid);
    }
}
