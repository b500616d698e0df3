/*
 * Tests MovingPlatform in built levels. A switched platform moves one leg per turn, waits for a
 * moving rider and returns to its first node on a section restart. Another platform moves as soon
 * as its event arrives, and a third test samples the speed curve of one leg. Platform builds a
 * platform with a child cube, an EventListener for one event and a LaserPathMonitor, plus a
 * PathRoot with a node at each x given. Ripples counts the water material's impact slots that are
 * in use.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
    static MovingPlatform Platform(MovingPlatform.ActionType action, string evt, params float[] nodeXs)
    {
        var go = LevelScene.Obj("Platform" + evt);
        LevelScene.Cube(0, 0, 0, go.transform);
        LevelScene.Add<EventListener>(go, "m_EventsToListen", new List<string> { evt });
        LevelScene.Add<LaserPathMonitor>(go);
        PathRoot path = null;
        // With no xs given, m_MovingPath stays null: the pathless case, which the switched test
        // expects never to move.
        if (nodeXs.Length > 0)
        {
            path = LevelScene.Add<PathRoot>(LevelScene.Obj("Path" + evt));
            foreach (float x in nodeXs) LevelScene.Obj("Node", path.transform, new Vector3(x, 0, 0));
        }
        return LevelScene.Add<MovingPlatform>(go, "m_MovingPath", path, "m_ActionOnEvent", action);
    }

    static int Ripples()
    {
        int n = 0;
        Material water = Object.FindObjectOfType<WaterEffect>().GetComponent<Renderer>().material;
        // Reads the eight slots _ImpactData0 to _ImpactData7; a slot whose w is zero or more
        // counts as a ripple.
        for (int i = 0; i < 8; ++i) n += water.GetVector("_ImpactData" + i).w >= 0 ? 1 : 0;
        return n;
    }

    [Fact]
    public void ASwitchedPlatformMovesOneLegPerTurnWaitsForItsRiderAndRestartsOnItsFirstNode()
    {
        MovingPlatform platform = null, pathless = null;
        PlayerController player = null;
        LevelScene.Load(() =>
        {
            platform = Platform(MovingPlatform.ActionType.SWITCH_ON_OFF, "Switch", 0, 4);
            pathless = Platform(MovingPlatform.ActionType.SWITCH_ON_OFF, "Switch");
            // Both platforms listen to Switch; this one is placed at z 6, away from the other.
            pathless.transform.position = new Vector3(0, 0, 6);
            LevelScene.Cube(0, 0, -1);
            player = LevelScene.Add<PlayerController>(LevelScene.Entity("Player", 0, 0, -1));
            LevelScene.Add<MovingEntityMonitor>(player.gameObject);
            var water = LevelScene.Obj("Water", null, new Vector3(0, -1, 0));
            var material = new Material("Water");
            material.SetFloat("_ImpactWaveFadingSpeed", 0.25f);
            LevelScene.Add<MeshRenderer>(water, "sharedMaterial", material);
            LevelScene.Add<WaterEffect>(water);
        });
        NavigationCube cube = platform.GetComponentInChildren<NavigationCube>();
        Assert.Equal(Vector3.zero, platform.transform.position);

        // The rider is still moving when it lands on the platform: the turn starts, the platform thinks, then waits.
        player.GetComponent<MovingEntityMonitor>().LogicalMovingState = true;
        Assert.True(player.CommandBigJump(new NavigationCube.Face(cube, NavigationCube.Direction.UP)));
        Host.Step();
        // As soon as the turn starts, the cube's grid position already reads 2 on x, between the
        // nodes at 0 and 4, while the transform is still at the origin.
        Assert.Equal(new Vector3(2, 0, 0), cube.GridPosition);
        Assert.True(TurnManager.Instance.IsActionPhase && TurnManager.Instance.CurrentFaction == TurnManager.Faction.FACTION_NPC);
        // 30 frames later the platform has not moved, because its rider is still marked moving;
        // clearing the flag lets the leg run.
        Host.Run(30);
        Assert.Equal(Vector3.zero, platform.transform.position);
        player.GetComponent<MovingEntityMonitor>().LogicalMovingState = false;
        RunUntil(() => !TurnManager.Instance.IsActionPhase);
        Assert.Equal(new Vector3(4, 0, 0), platform.transform.position);
        // The move leaves three ripples on the water.
        Assert.Equal(3, Ripples());
        // The rider is carried and stays on the platform's cube.
        Assert.Equal(new Vector3(4, 1, 0), player.transform.position);
        Assert.Equal(cube, NavigationCube.GetCubeFaceOwningEntity(player.gameObject).Cube);

        // The first Switch turns the platform off, so a 150-frame turn moves neither platform. The
        // second turns it back on, and the next leg returns it to the origin.
        EventManager.Instance.SendEvent("Switch");
        TurnManager.Instance.StartTurn();
        Host.Run(150);
        Assert.Equal(new Vector3(4, 0, 0), platform.transform.position);
        Assert.Equal(new Vector3(0, 0, 6), pathless.transform.position);
        EventManager.Instance.SendEvent("Switch");
        TurnManager.Instance.StartTurn();
        RunUntil(() => !TurnManager.Instance.IsActionPhase);
        Assert.Equal(Vector3.zero, platform.transform.position);

        TurnManager.Instance.StartTurn();
        Host.Run(60);
        // Restarting the section mid-turn puts the platform and its cube back on the first node.
        // The player goes to its start, off the platform's cube, and the next turn moves the
        // platform to 4 again.
        LevelController.Instance.RestartSection();
        Assert.Equal(Vector3.zero, platform.transform.position);
        Assert.Equal(Vector3.zero, cube.GridPosition);
        Assert.Equal(new Vector3(0, 1, -2), player.transform.position);
        Assert.NotEqual(cube, NavigationCube.GetCubeFaceOwningEntity(player.gameObject).Cube);
        TurnManager.Instance.StartTurn();
        RunUntil(() => !TurnManager.Instance.IsActionPhase);
        Assert.Equal(new Vector3(4, 0, 0), platform.transform.position);
    }

    [Fact]
    public void AMoveImmediatelyPlatformMovesAtOnceOnItsEventThenStops()
    {
        MovingPlatform platform = null;
        EventSender lever = null;
        LevelScene.Load(() =>
        {
            platform = Platform(MovingPlatform.ActionType.MOVE_IMMEDIATELY, "Go", 0, 4);
            lever = LevelScene.Add<EventSender>(LevelScene.Obj("Lever"), "m_EventsToSend", new List<string> { "Go" });
        });
        TurnManager.Instance.StartTurn();
        Host.Run(150);
        Assert.Equal(Vector3.zero, platform.transform.position);
        // SendEvents moves the platform with no turn started, and the cube's grid x is 2 straight
        // away. The platform reaches 4 within 130 frames, and no turn phase is left running.
        lever.SendEvents();
        Assert.Equal(new Vector3(2, 0, 0), platform.GetComponentInChildren<NavigationCube>().GridPosition);
        RunUntil(() => platform.transform.position == new Vector3(4, 0, 0), 130);
        Host.Run(150);
        Assert.Equal(new Vector3(4, 0, 0), platform.transform.position);
        Assert.False(TurnManager.Instance.IsActionPhase || TurnManager.Instance.IsInnerPhase);
    }

    [Fact]
    public void ALegLastsItsLengthOverTheSpeedSpeedingUpOverItsFirstQuarterAndSlowingDownOverItsLast()
    {
        MovingPlatform platform = null;
        LevelScene.Load(() => platform = Platform(MovingPlatform.ActionType.SWITCH_ON_OFF, "Switch", 0, 8));
        TurnManager.Instance.StartTurn();
        var x = new List<float> { 0 };
        // Positions are recorded every step until the action phase ends, with 400 samples as a
        // stop in case it never does.
        while (TurnManager.Instance.IsActionPhase && x.Count < 400)
        {
            Host.Step();
            x.Add(platform.transform.position.x);
        }
        // 8 m at 2 m/s: 4 s (240 frames), accelerating over the first 2 m and braking over the last 2 m, 3 m/s between.
        Assert.InRange(x.Count - 1, 240, 241);
        Assert.Equal(8, x[x.Count - 1]);
        // At frame 80 the platform has about covered the 2 m speed-up and at frame 160 it is near
        // 6. At 3 m/s one 1/60 s frame moves 0.05 m, and a frame early in the speed-up moves only
        // about 0.012 m.
        Assert.InRange(x[80], 1.95f, 2.1f);
        Assert.InRange(x[120] - x[119], 0.049f, 0.051f);
        Assert.InRange(x[160], 5.95f, 6.1f);
        Assert.InRange(x[20] - x[19], 0.011f, 0.014f);
    }
}
