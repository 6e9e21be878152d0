// Stand-in for the Unity engine (WWW, AssetBundle, AssetBundleRequest, Caching), written for this project's build.
// WWW really fetches with HttpClient on a background task (file:// URLs read the file). UNITY_WWW_REDIRECT, when set
// (e.g. http://127.0.0.1:5123), replaces scheme://host:port of every http(s) URL, keeping path and query.
// Only loopback hosts are contacted; any other host ends with an error, as if it could not be resolved.
// Asset bundles are not rebuilt: any finished WWW without error gives an AssetBundle holding the fetched bytes as
// text. Its mainAsset is a TextAsset of that text; Load/LoadAsync of a GameObject asset gives a blank placeholder
// template named after the asset, built from the text's lines as Resources.Load builds a .prefab (one component type
// a line); other asset types (e.g. the game data tables) give null. Unload(true) also destroys what it loaded.
// Caching is always ready and CleanCache succeeds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_url;
		volatile bool m_isDone;
		byte[] m_bytes = new byte[0];
		string m_error;
		bool m_disposed;
		AssetBundle m_assetBundle;

		public WWW(string url)
		{
			m_url = url;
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

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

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
				if ((object)m_assetBundle == null && m_isDone && m_error == null && !m_disposed)
					m_assetBundle = new AssetBundle(text) { name = Path.GetFileNameWithoutExtension(new Uri(m_url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_url).AbsolutePath : m_url) };
				return m_assetBundle;
			}
		}

		public void Dispose() { m_disposed = true; }
	}

	public sealed class AssetBundle : Object
	{
		readonly string m_text;
		readonly List<Object> m_loaded = new List<Object>();

		internal AssetBundle(string text) { m_text = text; }

		public Object mainAsset { get { return new TextAsset(m_text) { name = name }; } }
		public Object Load(string name) { return Load(name, typeof(GameObject)); }
		public Object Load(string name, Type type)
		{
			if (!type.IsAssignableFrom(typeof(GameObject))) return null;
			GameObject template = Resources.Template(name, m_text.Split('\n'), "AssetBundle " + this.name);
			m_loaded.Add(template);
			return template;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { m_asset = Load(name, type), m_isDone = true, m_progress = 1f }; }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_loaded) StandIn.Engine.DestroyNow(o);
			StandIn.Engine.DestroyNow(this);
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}
