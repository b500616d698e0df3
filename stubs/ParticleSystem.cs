// Stand-in for Unity's UnityEngine.ParticleSystem: plays while emitting (for ever if looping, else duration seconds)
// and until the last particles die lifetime seconds later.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5f;
		public float lifetime = 5f;
		[System.NonSerialized] float m_EndTime = float.NegativeInfinity;

		public bool isPlaying => Time.time < m_EndTime;

		public void Play()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				ps.m_EndTime = ps.loop ? float.PositiveInfinity : Time.time + ps.duration + ps.lifetime;
		}

		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
				ps.m_EndTime = stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear ? float.NegativeInfinity : Mathf.Min(ps.m_EndTime, Time.time + ps.lifetime);
		}
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
}
