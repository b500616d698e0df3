/*
 * Checks the turn manager and a bog. Factions register think callbacks, optionally paired with
 * action callbacks. A think or action phase ends only when every expected callback has reported
 * for its own faction and phase, and then play passes to the action phase or the next faction.
 * Inner turns wait for the current phase to finish and then run one callback at a time in faction
 * order. The bog test shows an active bog holding the player for a turn and a restart letting it
 * go.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelScene;
using Faction = TurnManager.Faction;

public class TurnTests : GameTest
{
    /// <summary>A turn callback that reports back only when told, with a new delegate of the same method as the game does.</summary>
    class Actor
    {
        readonly string m_Name;
        readonly List<string> m_Log;
        public Actor(string name, List<string> log) { m_Name = name; m_Log = log; }
        /// <summary>
        /// Each use of a.Act creates a new delegate that is equal to the others by target and
        /// method. The asserts rely on the manager matching such equal delegates when reports come
        /// in.
        /// </summary>
        public void Act() => m_Log.Add(m_Name);
    }

    [Fact]
    public void AnActiveBogHoldsWhoeverWalksInForItsTurnsAndARestartFreesIt()
    {
        PlayerController player = null;
        Load(() =>
        {
            for (int x = 0; x < 3; ++x) Cube(x, 0, 0);
            player = Entity("Player", 0, 0, 0).AddComponent<PlayerController>();
            player.gameObject.AddComponent<MovementModifier>();
            Add<Bog>(Entity("Bog", 1, 0, 0));
            // DryBog is inactive, so stepping onto x 2 must not restrain the player.
            Add<Bog>(Entity("DryBog", 2, 0, 0), "m_IsActive", false);
        });
        MovementModifier modifier = player.GetComponent<MovementModifier>();
        // Builds the upward face of the cube at grid (x,0,0), the target of every command here.
        NavigationCube.Face Up(int x) => new NavigationCube.Face(NavigationCube.GetCubeByGridPosition(new Vector3(x, 0, 0)), NavigationCube.Direction.UP);
        // The big jump lands on the active bog at x 1. After one step the player is restrained and
        // flagged for this turn, so a move to x 2 is refused.
        Assert.True(player.CommandBigJump(Up(1)));
        Host.Step();
        Assert.True(modifier.IsEntityRestrained() && modifier.WasRestrainedThisTurn);
        Assert.False(player.CommandUse(null, Up(2)));
        // A new turn releases the player, the move to x 2 succeeds, and leaving the bog clears
        // both flags.
        TurnManager.Instance.StartTurn();
        Assert.False(modifier.IsEntityRestrained());
        Assert.True(player.CommandUse(null, Up(2)));
        Host.Step();
        Assert.Equal(2, NavigationCube.GetCubeFaceOwningEntity(player.gameObject).Cube.GridPosition.x);
        Assert.False(modifier.IsEntityRestrained() || modifier.WasRestrainedThisTurn);

        // The player walks back onto the bog and the section restarts, which must clear the
        // restraint.
        Assert.True(player.CommandUse(null, Up(1)));
        Host.Step();
        LevelController.Instance.RestartSection();
        Assert.False(modifier.IsEntityRestrained());
    }

    [Fact]
    public void PhaseEndsWhenEveryCallbackReported()
    {
        Load(() => { });
        TurnManager turns = TurnManager.Instance;
        var log = new List<string>();
        Actor a = new Actor("a", log), b = new Actor("b", log), act = new Actor("act", log), npc = new Actor("npc", log), late = new Actor("late", log);
        // Player a has the action callback act. Player b has none, so only act runs in the player
        // action phase.
        turns.Register(Faction.FACTION_PLAYER, a.Act, act.Act);
        turns.Register(Faction.FACTION_PLAYER, b.Act);
        turns.Register(Faction.FACTION_NPC, npc.Act);
        turns.StartTurn();
        // The second StartTurn must not call the think callbacks again while the phase is running.
        turns.StartTurn();
        Assert.Equal(new[] { "a", "b" }, log);
        // The late callback registers mid-phase with the last argument true. The log shows it runs
        // in this phase, and the phase then also waits for its report.
        turns.Register(Faction.FACTION_PLAYER, late.Act, null, true);
        // A repeated report from a, a report for b under the wrong faction, and an action report
        // from b during thinking do not count. After b's proper report, the phase is still think
        // and waits only for late.
        turns.NotifyFinishedThink(Faction.FACTION_PLAYER, a.Act);
        turns.NotifyFinishedThink(Faction.FACTION_PLAYER, a.Act);
        turns.NotifyFinishedThink(Faction.FACTION_NPC, b.Act);
        turns.NotifyFinishedAction(Faction.FACTION_PLAYER, b.Act);
        turns.NotifyFinishedThink(Faction.FACTION_PLAYER, b.Act);
        Assert.True(turns.IsThinkPhase);
        turns.NotifyFinishedThink(Faction.FACTION_PLAYER, late.Act);
        // Once every think report is in, the player action phase runs act alone. Its report hands
        // over to the NPC think phase, which runs npc.
        Assert.True(turns.IsActionPhase && turns.CurrentFaction == Faction.FACTION_PLAYER);
        turns.NotifyFinishedAction(Faction.FACTION_PLAYER, act.Act);
        Assert.True(turns.IsThinkPhase && turns.CurrentFaction == Faction.FACTION_NPC);
        Assert.Equal(new[] { "a", "b", "late", "act", "npc" }, log);
    }

    [Fact]
    public void InnerTurnWaitsForTheTurnThenRunsInOrder()
    {
        Load(() => { });
        TurnManager turns = TurnManager.Instance;
        var log = new List<string>();
        Actor player = new Actor("player", log), platform = new Actor("platform", log), icon = new Actor("icon", log);
        turns.Register(Faction.FACTION_PLAYER, player.Act);
        turns.RegisterInnerTurn(TurnManager.InnerFaction.FACTION_PLATFORM, platform.Act);
        turns.RegisterInnerTurn(TurnManager.InnerFaction.FACTION_USE_ICON_BEFORE_MOVE, icon.Act);
        turns.StartTurn();
        // An inner turn requested while the player is thinking must not run until the player
        // reports.
        turns.RequestInnerTurn();
        Assert.Equal(new[] { "player" }, log);
        turns.NotifyFinishedThink(Faction.FACTION_PLAYER, player.Act);
        Assert.True(turns.IsInnerPhase);
        // StartTurn during the inner phase must not run the player again.
        turns.StartTurn();
        turns.NotifyFinishedInnerTurn(platform.Act);
        turns.NotifyFinishedInnerTurn(icon.Act);
        // Although platform registered first, icon-before-move runs first, and platform runs only
        // after icon reports.
        Assert.Equal(new[] { "player", "icon", "platform" }, log);
        turns.NotifyFinishedInnerTurn(platform.Act);
        // After platform's report, no phase is active.
        Assert.False(turns.IsInnerPhase || turns.IsThinkPhase || turns.IsActionPhase);
    }
}
