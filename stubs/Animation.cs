// Stand-in for Unity's UnityEngine.Animation: records the clip played.
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		/// <summary>Stand-in record: the clip last passed to Play.</summary>
		[field: System.NonSerialized] public string lastPlayedClip { get; private set; }

		public bool Play(string animation)
		{
			lastPlayedClip = animation;
			return true;
		}
	}
}
