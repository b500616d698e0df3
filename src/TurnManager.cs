using System.Collections.Generic;

/// <summary>
/// Runs the turns: the factions in enum order each think, then act. Every callback of a phase is
/// called, and the phase ends when each has reported back with the same delegate. An inner turn
/// runs the inner factions' callbacks the same way, when no turn is running.
/// </summary>
public class TurnManager : MonoSingleton<TurnManager>
{
    public delegate void TurnDelegate();

    public enum Faction
    {
        FACTION_PLAYER,
        FACTION_NPC,
        FACTION_TRAP
    }

    public enum InnerFaction
    {
        FACTION_USE_ICON_BEFORE_MOVE,
        FACTION_PLATFORM,
        FACTION_USE_ICON_AFTER_MOVE
    }

    public bool IsThinkPhase { get { return m_Step >= 0 && !m_IsInnerTurn && m_Step % 2 == 0; } }
    public bool IsActionPhase { get { return m_Step >= 0 && !m_IsInnerTurn && m_Step % 2 == 1; } }
    public bool IsInnerPhase { get { return m_Step >= 0 && m_IsInnerTurn; } }
    public Faction CurrentFaction { get { return m_CurrentFaction; } }

    // Turn phase 2f is the think phase of faction f and 2f + 1 its action phase.
    private List<TurnDelegate>[] m_TurnPhases = NewPhases(2 * System.Enum.GetValues(typeof(Faction)).Length);
    private List<TurnDelegate>[] m_InnerPhases = NewPhases(System.Enum.GetValues(typeof(InnerFaction)).Length);
    private List<TurnDelegate> m_Pending = new List<TurnDelegate>();
    private Faction m_CurrentFaction = Faction.FACTION_PLAYER;
    private bool m_IsInnerTurn = false;
    private bool m_IsInnerTurnRequested = false;
    private bool m_IsCalling = false;
    // Index of the running phase, -1 when idle.
    private int m_Step = -1;

    private static List<TurnDelegate>[] NewPhases(int count)
    {
        List<TurnDelegate>[] phases = new List<TurnDelegate>[count];
        for (int i = 0; i < count; ++i)
        {
            phases[i] = new List<TurnDelegate>();
        }
        return phases;
    }

    private static void AddOnce(List<TurnDelegate> phase, TurnDelegate callback)
    {
        if (callback != null && !phase.Contains(callback))
        {
            phase.Add(callback);
        }
    }

    /// <summary>
    /// With joinCurrentPhase, a callback of the phase this faction is running is also called now,
    /// and that phase waits for it too.
    /// </summary>
    public void Register(Faction faction, TurnDelegate think, TurnDelegate action = null, bool joinCurrentPhase = false)
    {
        AddOnce(m_TurnPhases[2 * (int)faction], think);
        AddOnce(m_TurnPhases[2 * (int)faction + 1], action);

        if (joinCurrentPhase && m_Step >= 0 && !m_IsInnerTurn && m_Step / 2 == (int)faction)
        {
            TurnDelegate joined = m_Step % 2 == 0 ? think : action;
            if (joined != null && !m_Pending.Contains(joined))
            {
                m_Pending.Add(joined);
                joined();
            }
        }
    }

    /// <summary>
    /// A callback already called in the running phase is still awaited.
    /// </summary>
    public void UnRegister(Faction faction, TurnDelegate think, TurnDelegate action)
    {
        m_TurnPhases[2 * (int)faction].Remove(think);
        m_TurnPhases[2 * (int)faction + 1].Remove(action);
    }

    public void RegisterInnerTurn(InnerFaction innerFaction, TurnDelegate callback)
    {
        AddOnce(m_InnerPhases[(int)innerFaction], callback);
    }

    public void NotifyFinishedThink(Faction faction, TurnDelegate think)
    {
        NotifyFinished(!m_IsInnerTurn && m_Step == 2 * (int)faction, think);
    }

    public void NotifyFinishedAction(Faction faction, TurnDelegate action)
    {
        NotifyFinished(!m_IsInnerTurn && m_Step == 2 * (int)faction + 1, action);
    }

    public void NotifyFinishedInnerTurn(TurnDelegate callback)
    {
        NotifyFinished(IsInnerPhase, callback);
    }

    /// <summary>
    /// Starts a turn; ignored while a turn or an inner turn is running.
    /// </summary>
    public void StartTurn()
    {
        if (m_Step < 0)
        {
            Begin(false);
        }
    }

    /// <summary>
    /// Runs an inner turn now, or as soon as the running turn or inner turn is over.
    /// </summary>
    public void RequestInnerTurn()
    {
        if (m_Step < 0)
        {
            Begin(true);
        }
        else
        {
            m_IsInnerTurnRequested = true;
        }
    }

    /// <summary>
    /// Drops the running turn or inner turn and any request, so a section restart starts idle.
    /// </summary>
    public void StopTurn()
    {
        m_Step = -1;
        m_IsInnerTurn = false;
        m_IsInnerTurnRequested = false;
        m_Pending.Clear();
    }

    private void NotifyFinished(bool isItsPhase, TurnDelegate callback)
    {
        // A callback that is not awaited changes nothing; callbacks may report inside their call.
        if (isItsPhase && m_Pending.Remove(callback) && m_Pending.Count == 0 && !m_IsCalling)
        {
            NextPhase();
        }
    }

    private void Begin(bool isInnerTurn)
    {
        m_IsInnerTurn = isInnerTurn;
        m_Step = -1;
        NextPhase();
    }

    private void NextPhase()
    {
        // A phase whose callbacks all reported back during their call, or that has none, passes.
        do
        {
            List<TurnDelegate>[] phases = m_IsInnerTurn ? m_InnerPhases : m_TurnPhases;
            if (++m_Step == phases.Length)
            {
                EndTurn();
                return;
            }

            if (!m_IsInnerTurn)
            {
                m_CurrentFaction = (Faction)(m_Step / 2);
            }

            List<TurnDelegate> callbacks = new List<TurnDelegate>(phases[m_Step]);
            m_Pending.AddRange(callbacks);
            m_IsCalling = true;
            foreach (TurnDelegate callback in callbacks)
            {
                callback();
            }
            m_IsCalling = false;
        }
        while (m_Pending.Count == 0);
    }

    private void EndTurn()
    {
        bool wasInnerTurn = m_IsInnerTurn;
        m_Step = -1;
        m_IsInnerTurn = false;

        // Icons that depend on where the others ended up are refreshed once the whole turn is over.
        if (!wasInnerTurn)
        {
            UseIconButton.UpdateVisibilityOutsideTurn();
        }

        if (m_IsInnerTurnRequested)
        {
            m_IsInnerTurnRequested = false;
            Begin(true);
        }
    }
}
