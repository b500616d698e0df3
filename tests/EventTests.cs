/*
 * Checks events passed by name through EventManager to EventListener objects. One test has senders
 * reaching listeners, one of which requires all its events. A table then covers the listener's
 * option flags, with the count of successful triggers and whether the fail effect plays. Listeners
 * are configured through serialized fields set in Load, and their callbacks are added with
 * Register before any event is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelScene;

public class EventTests : GameTest
{
    /// <summary>
    /// Creates a particle system on a new object to serve as a success or fail effect whose
    /// isPlaying the tests check.
    /// </summary>
    static ParticleSystem FX(string name) => new GameObject(name).AddComponent<ParticleSystem>();

    [Fact]
    public void SendersReachListenersThroughTheManager()
    {
        EventSender a = null, both = null;
        EventListener group = null, single = null;
        ParticleSystem success = null, fail = null;
        Load(() =>
        {
            a = Add<EventSender>(Obj("SenderA"), "m_EventsToSend", new List<string> { "A" });
            both = Add<EventSender>(Obj("SenderAB"), "m_EventsToSend", new List<string> { "A", "B" });
            success = FX("Success");
            fail = FX("Fail");
            // The group needs both A and B, and the single listener needs only B, so both fire on
            // the second sender.
            group = Add<EventListener>(Obj("Group"), "m_AreAllEventsRequired", true, "m_EventsToListen", new List<string> { "A", "B" },
                "m_OnTriggerSuccessFX", success, "m_OnTriggerFailFX", fail);
            single = Add<EventListener>(Obj("Single"), "m_EventsToListen", new List<string> { "B" });
        });
        var log = new List<string>();
        group.Register(() => log.Add("group"), () => log.Add("pre"));
        single.Register(() => log.Add("single"));
        LevelController.Instance.RestartSection();
        a.SendEvents();
        // A alone leaves the group waiting, and nothing runs.
        Assert.Empty(log);
        Assert.False(success.isPlaying);
        both.SendEvents();
        // The second sender completes the group: its pre callback runs before its main one, then
        // single fires, and success plays while fail does not.
        Assert.Equal(new[] { "pre", "group", "single" }, log);
        Assert.True(success.isPlaying);
        Assert.False(fail.isPlaying);
    }

    /// <summary>
    /// Each row takes another branch of the listener's rules; A and B are listened in that order.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, false, "B", 1, false)]
    [InlineData(true, false, false, false, "AAB", 1, false)]
    [InlineData(true, false, true, false, "AAB", 0, false)]
    [InlineData(true, false, true, true, "ABA", 2, false)]
    [InlineData(true, true, false, false, "BAB", 1, true)]
    [InlineData(true, true, false, false, "AAB", 0, true)]
    [InlineData(true, true, true, false, "ABBB", 2, false)]
    [InlineData(true, true, true, true, "ABB", 2, false)]
    public void ListenerRules(bool all, bool ordered, bool cancel, bool succeedOnLoss, string events, int fired, bool failed)
    {
        EventListener listener = null;
        ParticleSystem fail = null;
        Load(() =>
        {
            fail = FX("Fail");
            listener = Add<EventListener>(Obj("Listener"), "m_AreAllEventsRequired", all, "m_IsReceivingOrderRequired", ordered,
                "m_ShouldCancelEventIfReceivedASecondTime", cancel, "m_ShouldSucceedWhenLoosingTheFirstEventAfterAllReceived", succeedOnLoss,
                "m_EventsToListen", new List<string> { "A", "B" }, "m_OnTriggerFailFX", fail);
        });
        int count = 0;
        listener.Register(() => ++count);
        // Each character is sent as one event name; in the first row neither order nor all events
        // are required, so the lone B fires once.
        foreach (char e in events) EventManager.Instance.SendEvent(e.ToString());
        Assert.Equal(fired, count);
        // In this table only the rows that require order without cancelling leave the fail effect
        // playing.
        Assert.Equal(failed, fail.isPlaying);
    }
}
