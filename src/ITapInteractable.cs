/// <summary>
/// An object that reacts when the player taps it; InputManager calls it.
/// </summary>
public interface ITapInteractable
{
    void OnTap();
}
