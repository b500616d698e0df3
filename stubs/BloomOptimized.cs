// Stand-in for Unity Standard Assets' BloomOptimized image effect: only its intensity.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public float intensity = 0.75f;
	}
}
