// Stand-in for Unity's UnityEngine.Mathf.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public static readonly float Epsilon = float.Epsilon;

		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;

		public static float MoveTowards(float current, float target, float maxDelta) =>
			Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;

		/// <summary>Decay over Time.deltaTime of a critically damped spring (Game Programming Gems 4) of the given
		/// smoothing time, with its stiffness.</summary>
		internal static float SpringDecay(float smoothTime, out float stiffness)
		{
			stiffness = 2f / Max(0.0001f, smoothTime);
			float x = stiffness * Time.deltaTime;
			return 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
		}

		/// <summary>Springs towards the target with no speed limit, never passing it.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float decay = SpringDecay(smoothTime, out float stiffness);
			float offset = current - target;
			float impulse = (currentVelocity + stiffness * offset) * Time.deltaTime;
			currentVelocity = (currentVelocity - stiffness * impulse) * decay;
			float result = target + (offset + impulse) * decay;
			if (target - current > 0f == result > target)
			{
				currentVelocity = 0f;
				return target;
			}
			return result;
		}
	}
}
