// Stands in for the Unity editor's BuildPipeline: writes assets into a bundle in the stand-in's JSON form (see AssetBundle).
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UnityEditor
{
	public static class BuildPipeline
	{
		public static bool BuildAssetBundleExplicitAssetNames(Object[] assets, string[] assetNames, string pathName)
		{
			var list = new JArray();
			for (int i = 0; i < assets.Length; i++)
				list.Add(new JObject { { "name", assetNames[i] }, { "type", assets[i] is GameObject ? "GameObject" : assets[i].GetType().FullName }, { "data", Prefab.WriteAsset(assets[i]) } });
			File.WriteAllText(pathName, new JObject { { "assets", list } }.ToString(Newtonsoft.Json.Formatting.None));
			return true;
		}
	}
}
