/*
 * Provides a Unix timestamp plus random element picking and in-place shuffling of lists, both
 * driven by Unity's Random.
 */
using System;
using System.Collections.Generic;

namespace PFExtensions
{
	public static class PFExtension
	{
		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// Unix time in seconds
		public static int GetTimestamp()
		{
			// The cast truncates the fractional seconds.
			return (int)(DateTime.UtcNow - epoch).TotalSeconds;
		}

		public static T GetRandomElement<T>(this IList<T> list)
		{
			// The integer Range excludes its maximum, so the index runs from 0 to Count minus 1;
			// on an empty list Range returns 0 and the indexing throws.
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// j runs from 0 to i inclusive, so an element can stay in place; walking i
				// downward makes this the Fisher–Yates shuffle.
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
