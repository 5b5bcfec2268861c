// Stands in for the Unity engine's AssetBundle, AssetBundleRequest and Caching: bundles are not in the engine stand-in yet.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object Load(string name, Type type)
		{
			throw new NotSupportedException("AssetBundle.Load: bundles are not in the engine stand-in yet");
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			throw new NotSupportedException("AssetBundle.LoadAsync: bundles are not in the engine stand-in yet");
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			throw new NotSupportedException("AssetBundle.Unload: bundles are not in the engine stand-in yet");
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; private set; }
	}

	public static class Caching
	{
		public static bool ready
		{
			get { throw new NotSupportedException("Caching.ready: the bundle cache is not in the engine stand-in yet"); }
		}

		public static bool CleanCache()
		{
			throw new NotSupportedException("Caching.CleanCache: the bundle cache is not in the engine stand-in yet");
		}

		public static bool IsVersionCached(string url, int version)
		{
			throw new NotSupportedException("Caching.IsVersionCached: the bundle cache is not in the engine stand-in yet");
		}
	}
}
