/*
 * Runs a speech sequence, started either by a Talk event or by a body entering the handler's
 * trigger, and checks the whole round trip. Gameplay input locks at once and the level intro runs
 * its camera animation. The player and companion move to the in-tile spots beside the handler. The
 * speechbox shows one line per tap while the camera settles on the speech anchor. After the last
 * tap, the characters and camera return before input unlocks, and a second start no longer locks
 * input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LevelScene;

public class SpeechTests : GameTest
{
    /// <summary>
    /// The failure message shows both vectors. Camera checks widen the tolerance to 0.06.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float epsilon = 0.001f) =>
        Assert.True(MathHelper.AreAlmostEqual(expected, actual, epsilon), expected + " != " + actual);

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpeechSequenceMovesCharactersPlaysLinesAndGivesInputBack(bool viaTrigger)
    {
        GameObject handler = null, player = null, companion = null, anchor = null, home = null;
        LevelIntro intro = null;
        Load(() =>
        {
            Cube(0, 0, 0);
            Cube(3, 0, 0);
            // The asserts read these InTilePositioning cubes as world spots (2,1,2) and (6,1,2),
            // the same doubling of grid x and z, with y 1, that puts the player entity at grid
            // (0,0,0) at (0,1,0).
            Cube(1, 0, 1).gameObject.AddComponent<InTilePositioning>();
            Cube(3, 0, 1).gameObject.AddComponent<InTilePositioning>();
            intro = Add<LevelIntro>(Obj("Intro"), "m_Duration", 0.5f);
            anchor = Obj("SpeechAnchor", null, new Vector3(2, 5, -3));
            anchor.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));
            home = Obj("SectionAnchor", null, new Vector3(0, 10, -10));
            home.transform.rotation = Quaternion.Euler(new Vector3(45, 0, 0));
            player = Entity("Player", 0, 0, 0);
            // The player starts facing +x. It must face forward while speaking and face right
            // again afterwards.
            player.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
            player.AddComponent<DialogCharacter>();
            companion = Entity("Companion", 3, 0, 0);
            companion.AddComponent<DialogCharacter>();
            handler = Entity("Speech", 1, 0, 1);
            handler.AddComponent<BoxCollider>().isTrigger = true;
            Add<EventListener>(handler, "m_EventsToListen", new List<string> { "Talk" });
            handler.AddComponent<TriggerController>();
            // The sequence holds two keys, which the asserts expect to show as Seashell and then
            // Kite.
            Add<SpeechSequenceHandler>(handler, "m_SpeechCameraAnchor", anchor.transform, "m_SpeechSequence", new List<string> { "MEMORY_Shell", "MEMORY_Kite" });
        });
        // The section anchor is set after loading so the camera has a place to return to once the
        // speech ends.
        Host.SetField(GameCamera.Instance, "m_SectionAnchors", new[] { home.transform });
        InputManager input = InputManager.Instance;
        Assert.False(input.IsGameplayInputLocked);
        // The walker starts 5 units above the handler, outside the trigger. In the trigger case it
        // is moved onto the handler with a collider and a gravity-free rigid body, and one step
        // lets physics report the overlap.
        var walker = Obj("Walker", null, handler.transform.position + Vector3.up * 5);
        if (viaTrigger)
        {
            walker.transform.position = handler.transform.position;
            walker.AddComponent<BoxCollider>();
            walker.AddComponent<Rigidbody>().useGravity = false;
            Host.Step();
        }
        else EventManager.Instance.SendEvent("Talk");
        // Input must be locked right after the start, before any frame runs the intro.
        Assert.True(input.IsGameplayInputLocked);
        Host.Step();
        Assert.Equal(LevelIntro.State.RUNNING_CAM_ANIM, intro.CurrentState);
        Near(new Vector3(0, 1, 0), player.transform.position);

        CinematicSpeechbox box = HUD.Instance.CinematicSpeechbox;
        Text line = HUD.Instance.GetHUDElement("Line").GetComponent<Text>();
        RunUntil(() => box.gameObject.activeSelf);
        Near(new Vector3(2, 1, 2), player.transform.position);
        Near(Vector3.forward, player.transform.forward);
        Near(new Vector3(6, 1, 2), companion.transform.position);
        Assert.Equal("Seashell", line.text);
        Host.Run(60);
        Transform cam = Camera.main.transform;
        Near(anchor.transform.position, cam.position, 0.06f);
        Near(anchor.transform.forward, cam.forward);
        // A tap anywhere moves on to the next line. The tap after the last line closes the box,
        // but input stays locked until the characters and camera have gone back.
        ExplorationTests.Tap(Vector3.zero);
        Assert.Equal("Kite", line.text);
        ExplorationTests.Tap(Vector3.zero);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(input.IsGameplayInputLocked);

        RunUntil(() => !input.IsGameplayInputLocked);
        Near(new Vector3(0, 1, 0), player.transform.position);
        Near(Vector3.right, player.transform.forward);
        Near(new Vector3(6, 1, 0), companion.transform.position);
        Host.Run(60);
        Near(home.transform.position, cam.position, 0.06f);
        // Leaving and re-entering the trigger, or sending Talk again, must leave input unlocked.
        if (viaTrigger)
        {
            walker.transform.position = Vector3.zero;
            Host.Step();
            walker.transform.position = handler.transform.position;
            Host.Step();
        }
        else EventManager.Instance.SendEvent("Talk");
        Assert.False(input.IsGameplayInputLocked);
    }
}
