// Stands in for the Unity engine's AnimationCurve and Keyframe.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[System.Serializable]
	public class AnimationCurve
	{
		// Sorted by time.
		public Keyframe[] keys;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Clamped to the first and last keys; between two keys a cubic Hermite of their values and tangents.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			int last = keys.Length - 1;
			if (time >= keys[last].time)
				return keys[last].value;

			int i = 1;
			while (keys[i].time < time)
				i++;
			Keyframe from = keys[i - 1], to = keys[i];
			if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
				return from.value;

			float dt = to.time - from.time;
			float t = (time - from.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * from.value
				+ (t3 - 2f * t2 + t) * dt * from.outTangent
				+ (-2f * t3 + 3f * t2) * to.value
				+ (t3 - t2) * dt * to.inTangent;
		}
	}
}
