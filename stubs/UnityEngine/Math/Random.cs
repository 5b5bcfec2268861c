// Stands in for the Unity engine's Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		// In [0, 1], both ends included.
		public static float value { get { return (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1)); } }

		// max is excluded.
		public static int Range(int min, int max)
		{
			return min < max ? random.Next(min, max) : min;
		}

		// max is included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 point;
				do
					point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (point.sqrMagnitude > 1f);
				return point;
			}
		}
	}
}
