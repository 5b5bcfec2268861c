// Stands in for the Unity engine's WWW: file paths, file:// and http(s):// URLs (through the machine's proxy
// settings, http_proxy/https_proxy, and its certificate authorities, SSL_CERT_FILE), and the bundle cache.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Every property reads the one task that the constructor starts, and when a cache file is
	/// given, that task also writes the bytes it got to that file.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task<byte[]> download;
		// The bundle cache's entry this loads, "url version"; a bundle loaded from it and not unloaded keeps it in use.
		readonly string cached;
		AssetBundle bundle;
		Texture2D image;

		public WWW(string url) : this(url, null)
		{
		}

		WWW(string url, string cacheFile, string cached = null)
		{
			this.url = url;
			this.cached = cached;
			if (cached != null && AssetBundle.inUse.Contains(cached))
				download = Task.FromException<byte[]>(new InvalidOperationException("Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle."));
			else if (cacheFile != null && File.Exists(cacheFile))
				download = Task.FromResult(File.ReadAllBytes(cacheFile));
			else if (url.StartsWith("http://") || url.StartsWith("https://"))
				download = client.GetByteArrayAsync(url);
			else
				download = ReadFile(url);
			if (cacheFile != null)
				download = download.ContinueWith(t =>
				{
					Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
					File.WriteAllBytes(cacheFile, t.Result);
					return t.Result;
				});
		}

		static Task<byte[]> ReadFile(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			try
			{
				return Task.FromResult(File.ReadAllBytes(path.StartsWith("//") ? path.Substring(1) : path));
			}
			catch (Exception e)
			{
				return Task.FromException<byte[]>(e);
			}
		}

		/// <summary>
		/// The crc is ignored here, while Unity compares a nonzero crc with the bundle's contents
		/// and gives an error when they differ.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url, Caching.FileFor(url, version), url + " " + version);
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return download.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		/// <summary>
		/// Jumps from 0 to 1 on completion here, while Unity reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get
			{
				if (!isDone || download.Status == TaskStatus.RanToCompletion)
					return null;
				return download.Exception.GetBaseException().Message;
			}
		}

		public byte[] bytes
		{
			get { return isDone && error == null ? download.Result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// Pictures are blank here: a texture named after the URL.
		public Texture2D texture
		{
			get
			{
				if (image == null)
					image = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
				return image;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null && isDone)
				{
					bundle = AssetBundle.FromBytes(bytes);
					if (bundle != null && cached != null)
						AssetBundle.inUse.Add(bundle.cached = cached);
				}
				return bundle;
			}
		}

		public void Dispose()
		{
		}
	}
}
