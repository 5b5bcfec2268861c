// Stands in for the Unity engine's WWW: downloads are not in the engine stand-in yet.
using System;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			throw new NotSupportedException("WWW: downloads are not in the engine stand-in yet");
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			throw new NotSupportedException("WWW.LoadFromCacheOrDownload: the bundle cache is not in the engine stand-in yet");
		}

		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public Texture2D texture { get; private set; }
		public AssetBundle assetBundle { get; private set; }

		public void Dispose()
		{
		}
	}
}
