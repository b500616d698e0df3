/*
 * Counts down the turns during which an entity is held in place. Each trap-faction think step
 * spends one turn and records whether the current turn was restrained. The count is saved and
 * restored with the level state, and the think callback is registered when that state is loaded.
 */
using UnityEngine;

public class MovementModifier : MonoBehaviour, LevelController.ILevelEntity
{
    public bool WasRestrainedThisTurn { get { return m_WasRestrainedThisTurn; } }

	//--- Private variables
	int m_NumberOfTurnRemaining = 0;
    bool m_WasRestrainedThisTurn = false;

    public void AddNumberOfTurn(int numberOfTurn)
    {
    	m_NumberOfTurnRemaining += numberOfTurn;
    }

    /// <summary>
    /// Runs on the trap faction's think step. For example, a count of 2 gives two restrained turns,
    /// and the third call sets the flag false. Finished-think is reported in every case so the
    /// phase can advance.
    /// </summary>
    private void OnTurnThink()
    {
        if(m_NumberOfTurnRemaining > 0)
        {
            m_WasRestrainedThisTurn = true;
            --m_NumberOfTurnRemaining;
        }
        else
        {
            m_WasRestrainedThisTurn = false;
        }

        MonoSingleton<TurnManager>.Instance.NotifyFinishedThink(TurnManager.Faction.FACTION_TRAP, OnTurnThink);
    }
    
    /// <summary>
    /// Unlike WasRestrainedThisTurn, this reads the remaining count, so it turns false as soon as
    /// the last turn has been spent.
    /// </summary>
    public bool IsEntityRestrained()
    {
        return m_NumberOfTurnRemaining > 0;
    }
    
    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        return new LevelController.StateData {
            {"NumberOfTurnRemaining", m_NumberOfTurnRemaining}
        };
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        MonoSingleton<TurnManager>.Instance.Register(TurnManager.Faction.FACTION_TRAP, OnTurnThink);
        
        m_NumberOfTurnRemaining = (int)stateData["NumberOfTurnRemaining"];
    }
}
