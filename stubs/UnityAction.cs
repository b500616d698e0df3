// Stand-in for Unity's UnityEngine.Events.UnityAction delegate.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
