using UnityEngine;

/// <summary>
/// The main character. An accepted command is carried out on the next frame, after the icon has
/// recorded its click; then a turn starts.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController s_OptionnalInstance = null;

    /// <summary>
    /// The main character of the level, null when there is none.
    /// </summary>
    public static PlayerController OptionnalInstance
    {
        get { return s_OptionnalInstance; }
    }

    private void Awake()
    {
        s_OptionnalInstance = this;
    }

    /// <summary>
    /// Uses the usable, or without one moves to the face.
    /// </summary>
    public bool CommandUse(UsableEntity usable, NavigationCube.Face face)
    {
        return EntityHelper.QueueCommand(this, usable, face);
    }

    public bool CommandBigJump(NavigationCube.Face target)
    {
        return CommandUse(null, target);
    }

    public void PleaseStartAnInnerTurnWhenPossible()
    {
        TurnManager.Instance.RequestInnerTurn();
    }
}
