/*
 * Checks use icons. Each icon comes from a prefab made at run time: a 100 by 100 button whose
 * ButtonAction calls a named method, with four hidden leader lines. The tests place a player, a
 * companion and usables on cubes, then read each icon's state, outline, HUD placement and shown
 * line. They click icons and count the events sent and the turns started. Two theories map where a
 * usable wants its user, and what blocks the way, to usable, available or inactive, both for plain
 * uses and for big jumps over ground the companion cannot walk on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Line = UseIconButtonLine.Position;
using State = UseIconButton.IconState;
using Type = UseIconButton.IconType;
using Where = UsableEntity.CallerLocation;

public class UseIconTests : GameTest
{
    /// <summary>A use icon on the object, from a prefab whose button calls the named method and that has the four leader lines.</summary>
    static UseIconButton Icon(GameObject go, Type type, string method, params object[] fields)
    {
        // The leader lines start inactive, and the asserts expect the icon to turn on only the
        // line that fits its placement.
        var prefab = Host.MakePrefab(() =>
        {
            var icon = LevelScene.Obj("UseIcon");
            icon.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            LevelScene.Add<Animator>(icon);
            LevelScene.Add<Button>(icon);
            LevelScene.Add<Image>(icon);
            LevelScene.Add<ButtonAction>(icon, "m_MethodName", method);
            foreach (Line p in new[] { Line.TOP_RIGHT, Line.TOP_LEFT, Line.DOWN_RIGHT, Line.DOWN_LEFT })
            {
                var line = LevelScene.Obj(p.ToString(), icon.transform);
                line.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                LevelScene.Add<UseIconButtonLine>(line, "m_LinePosition", p);
                line.SetActive(false);
            }
            return icon;
        });
        // The prefab, the icon type and the object itself as anchor come first, followed by any
        // name and value pairs from the caller.
        return LevelScene.Add<UseIconButton>(go, new object[] { "m_UseIcon", prefab, "m_IconType", type, "m_UsableAnchor", go.transform }.Concat(fields).ToArray());
    }

    /// <summary>
    /// Puts a cube at grid (x,0,z) and an entity on it carrying component T.
    /// </summary>
    static GameObject Character<T>(string name, int x, int z) where T : Component
    {
        LevelScene.Cube(x, 0, z);
        var go = LevelScene.Entity(name, x, 0, z);
        LevelScene.Add<T>(go);
        return go;
    }

    /// <summary>
    /// Calls the spawned instance's button listeners directly, without any pointer event.
    /// </summary>
    static void Click(UseIconButton icon) => icon.UseIconInstance.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void IconsShowWhatTheCharactersCanUseAndAClickUsesItOrJumpsThenStartsATurn()
    {
        UseIconButton lever = null, crystal = null, jump = null;
        LevelScene.Load(() =>
        {
            Character<PlayerController>("Player", 0, 0);
            // The companion stands at x -1, next to the crystal at (-1,0,-1), which needs earth.
            // The player stands at x 0, next to the lever at x 1.
            Character<CompanionEntity>("Companion", -1, 0);
            LevelScene.Cube(-1, 0, 2);
            LevelScene.Cube(-1, 0, -1);
            LevelScene.Cube(1, 0, 0);
            var stone = LevelScene.Entity("Crystal", -1, 0, -1);
            LevelScene.Add<UsableEntity>(stone, "m_UserLocation", Where.ADJACENT_TILE, "m_AbilityNeededToUse", CompanionAbilityController.Ability.earth);
            crystal = Icon(stone, Type.COMPANION, "OnClickUse");
            var go = LevelScene.Entity("Lever", 1, 0, 0);
            LevelScene.Add<UsableEntity>(go, "m_UserLocation", Where.ADJACENT_TILE);
            LevelScene.Add<EventSender>(go, "m_EventsToSend", new List<string> { "LeverPulled" });
            LevelScene.Add<MeshRenderer>(go);
            LevelScene.Add<OutlineEffect>(go);
            lever = Icon(go, Type.MAIN_CHARACTER, "OnClickUse", "m_IsOutlinedWhenAvailable", true);
            // The pad's usable sits on the icon's object: the big-jump click reports its own success once.
            var pad = LevelScene.Obj("JumpPad");
            LevelScene.Add<UsableEntity>(pad, "m_AbilityNeededToUse", CompanionAbilityController.Ability.wind);
            jump = Icon(pad, Type.BIG_JUMP, "OnClickBigJump", "m_Direction", NavigationCube.Direction.FORWARD);
        });
        var events = new List<string>();
        // The asserts show the lever use reported as water, the crystal as earth and the jump as
        // wind, each as a _Clicked and a _Used event.
        foreach (string e in new[] { "LeverPulled", "water_Clicked", "water_Used", "earth_Clicked", "earth_Used", "wind_Used", "wind_Clicked" }) EventManager.Instance.StartListening(e, events.Add);
        int turns = 0;
        TurnManager.TurnDelegate think = null;
        // This trap callback counts every turn that starts and reports at once, so it never holds
        // up a phase.
        think = () => { ++turns; TurnManager.Instance.NotifyFinishedThink(TurnManager.Faction.FACTION_TRAP, think); };
        TurnManager.Instance.Register(TurnManager.Faction.FACTION_TRAP, think);

        Assert.Equal(State.USABLE, lever.State);
        Assert.Equal(State.USABLE, crystal.State);
        Assert.Equal(State.USABLE, jump.State);
        // The lever is outlined while usable because m_IsOutlinedWhenAvailable is set.
        Assert.True(lever.GetComponent<MeshRenderer>().material.IsKeywordEnabled("OUTLINE_ON"));
        var icon = lever.UseIconInstance;
        // The icon sits under the HUD's use-icon canvas with only its top-right line active. It is
        // offset from the lever's UI point by (50,50), half of its 100 by 100 size.
        Assert.Same(HUD.Instance.GetHUDElement("useIconCanvas").transform, icon.transform.parent);
        Assert.Equal(new[] { "TOP_RIGHT" }, icon.GetComponentsInChildren<UseIconButtonLine>().Select(l => l.name));
        Assert.Equal(HUD.Instance.WorldPositionToUIWorld(lever.transform.position) + new Vector3(50, 50, 0), icon.transform.position);
        Assert.True(icon.GetComponent<Button>().interactable && icon.GetComponent<Animator>().GetBool("IsInteractable"));

        // A double click uses the lever only once. The first click makes the icon inactive, so a
        // single water_Clicked is sent, and the lever's event, water_Used and one turn follow
        // after a step.
        Click(lever);
        Click(lever);
        Assert.Equal(State.INACTIVE, lever.State);
        Assert.Equal(new[] { "water_Clicked" }, events);
        Host.Step();
        Assert.Equal(new[] { "water_Clicked", "LeverPulled", "water_Used" }, events);
        Assert.Equal(1, turns);

        Host.Step();
        Assert.Equal(State.USABLE, crystal.State);
        // The companion at (-1,0,0) turns to face back (-z), toward the crystal at z -1.
        Click(crystal);
        Assert.True(CompanionEntity.OptionnalInstance.transform.forward == Vector3.back);
        Host.Step();
        Assert.Equal(new[] { "earth_Clicked", "earth_Used" }, events.Skip(3));
        Assert.Equal(2, turns);

        Host.Step();
        Assert.Equal(State.USABLE, jump.State);
        Click(jump);
        // Both wind events arrive with the click in no fixed order, which is why the list is
        // sorted.
        Assert.Equal(new[] { "wind_Clicked", "wind_Used" }, events.Skip(5).OrderBy(e => e));
        Host.Step();
        // After a step, the player stands on the cube at (-1,0,2) and a third turn has been
        // counted.
        Assert.True(NavigationCube.GetCubeFaceOwningEntity(PlayerController.OptionnalInstance.gameObject).Cube.GridPosition == new Vector3(-1, 0, 2));
        Assert.Equal(3, turns);
        Host.Step();
        // The used lever stays inactive. Once its usable is disabled, the next turn removes the
        // outline.
        Assert.Equal(State.INACTIVE, lever.State);
        lever.GetComponent<UsableEntity>().enabled = false;
        TurnManager.Instance.StartTurn();
        Assert.False(lever.GetComponent<MeshRenderer>().material.IsKeywordEnabled("OUTLINE_ON"));
    }

    /// <summary>
    /// The user stands at (userX,0,0) and the usable at (1,0,0). SAME_TILE wants userX 1 and
    /// ADJACENT_TILE wants 0. Any other spot gives AVAILABLE, or INACTIVE when a name ends in only.
    /// Fire on the usable's face stops the player but not the companion. A control panel leaves the
    /// companion's same-tile use only available. DISTANT_SHOOT is usable from x -2 but not from -4.
    /// </summary>
    [Theory]
    [InlineData(Type.MAIN_CHARACTER, Where.SAME_TILE, 1, "", State.USABLE)]
    [InlineData(Type.MAIN_CHARACTER, Where.SAME_TILE, 0, "", State.AVAILABLE)]
    [InlineData(Type.MAIN_CHARACTER, Where.ADJACENT_TILE, 0, "", State.USABLE)]
    [InlineData(Type.MAIN_CHARACTER, Where.ADJACENT_TILE, 1, "", State.AVAILABLE)]
    [InlineData(Type.MAIN_CHARACTER, Where.ADJACENT_TILE, 0, "fire", State.AVAILABLE)]
    [InlineData(Type.MAIN_CHARACTER, Where.ADJACENT_TILE, -1, "only", State.INACTIVE)]
    [InlineData(Type.COMPANION, Where.ADJACENT_TILE, 0, "fire", State.USABLE)]
    [InlineData(Type.COMPANION, Where.SAME_TILE, 0, "", State.AVAILABLE)]
    [InlineData(Type.COMPANION, Where.ADJACENT_TILE, 1, "", State.AVAILABLE)]
    [InlineData(Type.COMPANION, Where.SAME_TILE, 1, "panel", State.AVAILABLE)]
    [InlineData(Type.COMPANION, Where.SAME_TILE, 1, "panel only", State.INACTIVE)]
    [InlineData(Type.DISTANT_SHOOT, Where.SAME_TILE, -2, "", State.USABLE)]
    [InlineData(Type.DISTANT_SHOOT, Where.SAME_TILE, -4, "", State.AVAILABLE)]
    public void AnIconIsUsableFromWhereItsUsableWantsItsUser(Type type, Where where, int userX, string extra, State state)
    {
        UseIconButton icon = null;
        LevelScene.Load(() =>
        {
            if (type == Type.MAIN_CHARACTER) Character<PlayerController>("Player", userX, 0);
            else Character<CompanionEntity>("Companion", userX, 0);
            LevelScene.Cube(1, 0, 0);
            var go = LevelScene.Entity("Usable", 1, 0, 0);
            // The fire case sets the usable face's blocking to FIRE, and any case starting with
            // panel adds a ControlPanel.
            if (extra == "fire") Host.SetField(go.GetComponent<NavigationCubeConnector>(), "m_FaceBlocking", NavigationCube.PathLinksSearchMask.FIRE);
            if (extra.StartsWith("panel")) LevelScene.Add<ControlPanel>(go);
            LevelScene.Add<UsableEntity>(go, "m_UserLocation", where);
            icon = Icon(go, type, "OnClickUse", "m_OnlyShowWhenUsable", extra.EndsWith("only"));
        });
        Assert.Equal(state, icon.State);
    }

    /// <summary>
    /// The companion is at x 1 and jumps left to the cube at x -1. A cube at x 0 lets it walk, so
    /// the jump is inactive. A gap makes the jump usable unless a rock holds the landing. An active
    /// bog on x 0 makes it usable, and an inactive one does not.
    /// </summary>
    [Theory]
    [InlineData("", State.INACTIVE)]
    [InlineData("gap", State.USABLE)]
    [InlineData("gap, blocked landing", State.INACTIVE)]
    [InlineData("active bog", State.USABLE)]
    [InlineData("bog", State.INACTIVE)]
    public void ABigJumpIsUsableOverWhatTheCompanionCannotWalkOn(string pad, State state)
    {
        UseIconButton icon = null;
        LevelScene.Load(() =>
        {
            Character<CompanionEntity>("Companion", 1, 0);
            LevelScene.Cube(-1, 0, 0);
            if (!pad.StartsWith("gap")) LevelScene.Cube(0, 0, 0);
            if (pad.EndsWith("landing")) LevelScene.Entity("Rock", -1, 0, 0);
            if (pad.EndsWith("bog"))
            {
                var bog = LevelScene.Entity("Bog", 0, 0, 0);
                // The bog's own face blocking is cleared, so only the bog's active flag decides
                // the case.
                Host.SetField(bog.GetComponent<NavigationCubeConnector>(), "m_FaceBlocking", NavigationCube.PathLinksSearchMask.NONE);
                LevelScene.Add<Bog>(bog, "m_IsActive", pad == "active bog");
            }
            var go = LevelScene.Obj("JumpPad");
            LevelScene.Add<UsableEntity>(go);
            icon = Icon(go, Type.BIG_JUMP, "OnClickBigJump", "m_Direction", NavigationCube.Direction.LEFT);
        });
        Assert.Equal(state, icon.State);
    }
}
