/*
 * Downloads Unity asset bundles through the engine cache, keeps each loaded bundle in a static
 * dictionary keyed by URL plus version, and loads one named asset out of it. DownloadAssetBundle
 * is a coroutine that fills the dictionary; GetAssetBundle and UnloadAssetBundle read and drop
 * entries under the same key. hasErrorDownloadBundle records a failed download that had no loaded
 * fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Garmerel.Utils;

namespace Garmerel.Utils {
	
	public class DLCManager{
		public static bool hasErrorDownloadBundle;
		
		class AssetBundleReference{
			public AssetBundle assetBundle;
			public int version;
			public string url;
			
			public AssetBundleReference(string urlIn, int versionIn){
				url = urlIn;
				version = versionIn;	
			} 
		}
		
		static Dictionary <string, AssetBundleReference> assetBundleRefs;
		
		static DLCManager(){
			assetBundleRefs = new Dictionary <string, AssetBundleReference>();
		}
		
		public static AssetBundle GetAssetBundle(string url, int version){
			// The key is the URL with the version appended. For example, bundles/maps with version
			// 3 gives bundles/maps3, and the other methods build the key the same way.
			string key = url + version.ToString();
			AssetBundleReference assetBundleRef;
			if(assetBundleRefs.TryGetValue(key,out assetBundleRef))
				return assetBundleRef.assetBundle;
			else
				return null;
		}

	


		public static IEnumerator DownloadAssetBundle(string url, int version,
		                                              uint crc, string name, 
		                                              System.Action<Object> callback) {
			// Polls once per frame until the cache is usable.
			while (!Caching.ready) {
				Debug.Log("Caching not ready"); 
                yield return null;
			}
			Object result = null;
			string key = url + version.ToString();

			using(WWW www = WWW.LoadFromCacheOrDownload(url, version, crc)) 
			{
				yield return www;
				 // On a download error, an already loaded bundle under the same key is used
				 // instead; if there is none, the flag is set and the callback gets null.
				 if (www.error != null) 
				 {
						if(assetBundleRefs.ContainsKey(key)){
							AssetBundleReference bundleRef = assetBundleRefs[key];
							AssetBundleRequest request = bundleRef.assetBundle.LoadAsync(name, typeof(Object));
							yield return request;
							result = request.asset;
						}else{
							Debug.Log(url);
							Debug.Log(www.error);
							hasErrorDownloadBundle = true;
							yield return null;
						}
				 } else {

	              	AssetBundleReference bundleRef = new AssetBundleReference(url, version);
					bundleRef.assetBundle = www.assetBundle;
					// Dictionary.Add throws if the key is already present.
					assetBundleRefs.Add(key, bundleRef);

					AssetBundleRequest request = bundleRef.assetBundle.LoadAsync(name, typeof(Object));
					yield return request;
					result = request.asset;
					
	            }
			}
            // Reached on every path that does not throw, with either the loaded asset or null.
            callback.Invoke(result);
		}
		
		public static void UnloadAssetBundle(string url, int version, bool unloadAllObjects){
			string key = url + version.ToString();
			AssetBundleReference assetBundleRef;
			if(assetBundleRefs.TryGetValue(key,out assetBundleRef)){
				assetBundleRef.assetBundle.Unload(unloadAllObjects);
				assetBundleRef.assetBundle = null;
				assetBundleRefs.Remove(key);
			}
		}
		
		public static void CleanCache(){
			Caching.CleanCache();
		}
		
		public static bool isCached(string url, int version){
			return Caching.IsVersionCached(url,version);
		}
		
		/// <summary>
		/// Returns true as soon as the name contains any prefix; returns false when none matches or
		/// the list is empty.
		/// </summary>
		static bool EntryBundle (string bundleItemName, List<string> excludedPrefix) {
			bool entry = false;
			foreach (var prefix in excludedPrefix) {
				if(bundleItemName.Contains(prefix)){
					entry = true;
					return entry;
				}else{
					entry = false;
				}
			}
			return entry;
		}	
	}
}
