// Stands in for the Unity engine's AssetBundle, AssetBundleRequest and Caching. A bundle is the stand-in's plain
// JSON: {"assets": [{"name", "type", "data"}]}, data being a ScriptableObject's serialized fields, a prefab (see Prefab)
// or nothing for art (a blank placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// The bundle cache's entries of the loaded bundles: as in Unity, the same one can't be loaded twice.
		internal static readonly HashSet<string> inUse = new HashSet<string>();
		internal string cached;
		JArray assets;
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static AssetBundle FromBytes(byte[] bytes)
		{
			try
			{
				return new AssetBundle { assets = (JArray)JObject.Parse(Encoding.UTF8.GetString(bytes))["assets"] };
			}
			catch (Exception)
			{
				Debug.LogError("The asset bundle can't be loaded because it is not a valid bundle.");
				return null;
			}
		}

		public Object Load(string name, Type type)
		{
			if (assets == null)
				return null;
			JObject entry = assets.Cast<JObject>().FirstOrDefault(a => (string)a["name"] == name && type.IsAssignableFrom(Prefab.AssetType((string)a["type"])));
			if (entry == null)
				return null;
			Object asset;
			if (!loaded.TryGetValue(name + ":" + entry["type"], out asset))
			{
				asset = Prefab.ReadAsset(name, (string)entry["type"], entry["data"]);
				loaded[name + ":" + entry["type"]] = asset;
			}
			return asset;
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(Load(name, type));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in loaded.Values)
					Destroy(asset);
			assets = null;
			loaded.Clear();
			if (cached != null)
				inUse.Remove(cached);
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
		}

		public Object asset { get; private set; }
	}

	// Downloaded bundles kept on disk under persistentDataPath/UnityCache, one file per URL and version.
	public static class Caching
	{
		static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "UnityCache"); }
		}

		internal static string FileFor(string url, int version)
		{
			string name = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(url)));
			return Path.Combine(Folder, name + "_" + version);
		}

		public static bool ready
		{
			get { return true; }
		}

		public static bool CleanCache()
		{
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
			return true;
		}

		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FileFor(url, version));
		}
	}
}
