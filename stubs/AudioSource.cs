// Stand-in for Unity's UnityEngine.AudioSource: play state and volume, no sound.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] float m_Volume = 1f;

		[field: System.NonSerialized] public bool isPlaying { get; private set; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
