// Stand-in for the Unity engine (WWW, AssetBundle, AssetBundleRequest, Caching), written for this project's build.
// WWW really fetches with HttpClient on a background task (file:// URLs read the file). UNITY_WWW_REDIRECT, when set
// (e.g. http://127.0.0.1:5123), replaces scheme://host:port of every http(s) URL, keeping path and query.
// Only loopback hosts are contacted; any other host ends with an error, as if it could not be resolved.
// Asset bundles are not rebuilt: an AssetBundle only holds its name and loads nothing (Load gives null, mainAsset is
// null); Caching is always ready and CleanCache succeeds.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_url;
		readonly bool m_bundle;
		volatile bool m_isDone;
		byte[] m_bytes = new byte[0];
		string m_error;
		bool m_disposed;
		AssetBundle m_assetBundle;

		public WWW(string url) : this(url, false) { }

		WWW(string url, bool bundle)
		{
			m_url = url;
			m_bundle = bundle;
			string target = Redirect(url);
			Task.Run(async () =>
			{
				try
				{
					if (target.StartsWith("file://")) m_bytes = File.ReadAllBytes(new Uri(target).LocalPath);
					else if (!new Uri(target).IsLoopback) m_error = "Couldn't resolve host (the stand-in only reaches loopback)";
					else
					{
						using (HttpResponseMessage res = await s_client.GetAsync(target))
						{
							m_bytes = await res.Content.ReadAsByteArrayAsync();
							if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
				catch (Exception e) { m_error = e.GetBaseException().Message; }
				m_isDone = true;
			});
		}

		static string Redirect(string url)
		{
			string redirect = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
			Uri uri;
			if (string.IsNullOrEmpty(redirect) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				return url;
			return redirect.TrimEnd('/') + uri.PathAndQuery;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, true); }

		public string url { get { return m_url; } }
		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_isDone ? 1f : 0f; } }
		public string error { get { return m_isDone ? m_error : null; } }
		public byte[] bytes { get { return m_isDone ? m_bytes : new byte[0]; } }
		public string text { get { return m_isDone ? System.Text.Encoding.UTF8.GetString(m_bytes) : ""; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && m_bundle && m_isDone && m_error == null && !m_disposed)
					m_assetBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(m_url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_url).AbsolutePath : m_url) };
				return m_assetBundle;
			}
		}

		public void Dispose() { m_disposed = true; }
	}

	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { m_isDone = true, m_progress = 1f }; }
		public void Unload(bool unloadAllLoadedObjects) { StandIn.Engine.DestroyNow(this); }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}
