/*
 * Checks rotating tiles built at run time. Each tile gets a flat collider, an event listener, a
 * beam monitor with a child named Beam, and a RotatableEntity set up with a quarter-turn count and
 * a toggle flag. The tests turn tiles with taps and sent events, step the host until the turning
 * stops, and then read the yaw and whether the Beam child is active.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RotatableTests : GameTest
{
    /// <summary>
    /// Puts tile x at grid (x,0,0) over a cube. The 2 by 0.2 by 2 collider gives a tap at the
    /// tile's position something to hit, and events lists the names its listener reacts to.
    /// </summary>
    static RotatableEntity Tile(int x, int quarters, bool toggle, params string[] events)
    {
        var go = LevelScene.Entity("Tile" + x, x, 0, 0);
        LevelScene.Cube(x, 0, 0, go.transform);
        LevelScene.Add<BoxCollider>(go, "size", new Vector3(2, 0.2f, 2));
        LevelScene.Add<EventListener>(go, "m_EventsToListen", new List<string>(events));
        LevelScene.Add<LaserPathMonitor>(go, "m_Beam", LevelScene.Obj("Beam", go.transform));
        return LevelScene.Add<RotatableEntity>(go, "m_QuarterTurnCount", quarters, "m_ToggleRotationDirectionEveryTime", toggle);
    }

    /// <summary>
    /// Adding 360 before the modulo keeps the result in 0..359, so a reading of 359.8 rounds to 360
    /// and gives (720 % 360) = 0.
    /// </summary>
    static int Yaw(RotatableEntity t) => Mathf.RoundToInt(t.transform.eulerAngles.y + 360) % 360;

    static bool Beam(RotatableEntity t) => t.transform.Find("Beam").gameObject.activeSelf;

    static void Tap(RotatableEntity t) => ExplorationTests.Tap(t.transform.position);

    [Fact]
    public void TapsAndEventsTurnOneTileAtATimeAndARestartRestoresIt()
    {
        RotatableEntity a = null, b = null;
        // Tile a turns two quarters and listens to Turn. Tile b turns one quarter and listens to
        // nothing, so only taps turn it.
        LevelScene.Load(() => { a = Tile(-1, 2, true, "Turn"); b = Tile(1, 1, true); });
        Tap(a);
        Assert.True(a.IsRotating);
        Assert.False(Beam(a));
        // The tap on b comes while a is still turning, so b must not start and its beam stays on.
        Tap(b);
        Assert.False(b.IsRotating);
        Assert.True(Beam(b));
        RunUntil(() => !a.IsRotating && Beam(a));
        Assert.Equal(180, Yaw(a));

        // With the toggle set, this second two-quarter turn still ends at 360, which reads as 0.
        EventManager.Instance.SendEvent("Turn");
        RunUntil(() => !a.IsRotating);
        Assert.Equal(0, Yaw(a));

        Tap(b);
        RunUntil(() => !b.IsRotating);
        Assert.Equal(90, Yaw(b));
        // Tile b is tapped and then restarted 20 frames into its turn. The restart must put it
        // back at 0, not 90, and stop the turn.
        Tap(b);
        Host.Run(20);
        LevelController.Instance.RestartSection();
        Assert.Equal(0, Yaw(b));
        Assert.False(b.IsRotating);
        Tap(b);
        RunUntil(() => !b.IsRotating);
        Assert.Equal(90, Yaw(b));
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 180)]
    public void AnEventMidTurnReversesTheQuartersDoneOrStartsAgain(bool toggle, int yaw)
    {
        RotatableEntity t = null;
        LevelScene.Load(() => t = Tile(0, 3, toggle, "Turn"));
        EventManager.Instance.SendEvent("Turn");
        Host.Run(150);
        EventManager.Instance.SendEvent("Turn");
        RunUntil(() => !t.IsRotating);
        Assert.Equal(yaw, Yaw(t));
    }
}
