// Stand-in for the game server the program talks to (API key, server time, serial code check, asset bundle files).
// Plain HTTP on 127.0.0.1; the engine stand-in's WWW reaches it through UNITY_WWW_REDIRECT.
// GET /AssetBundle/<path> gives the file <ContentFolder>/<path> as the real server's asset bundle port gives its
// bundles; with no content folder (the default) or no such file, 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandIn.GameServer
{
	public class GameServer : IDisposable
	{
		// Shared secret of the serial code hash: SerialCodeManager.SECRET_KEY (src/SerialCodeManager.cs).
		const string SERIAL_SECRET_KEY = "YOUR_SECRET_KEY";

		// Serial code error replies: AppDefine.SERIAL_CODE_ERR_* (src/AppDefine.cs).
		public const string ERR_USED = "ERR_USED";
		public const string ERR_HASH = "ERR_HASH";
		public const string ERR_OTHER = "ERR_OTHER";
		public const string ERR_PARAM = "ERR_PARAM";
		public const string ERR_MISTAKE = "ERR_MISTAKE";

		// Valid serial codes (AppDefine.SERIAL_CODE_LENGTH = 16 characters) and the serial code id each answers with;
		// a request with lock=1 marks the code used, later requests get ERR_USED.
		public static readonly IReadOnlyDictionary<string, int> SerialCodes = new Dictionary<string, int> {
			{ "TESTCODE00000001", 1 },
			{ "TESTCODE00000002", 2 },
			{ "TESTCODE00000003", 3 },
		};

		readonly HashSet<string> usedCodes = new HashSet<string>();
		HttpListener listener;

		public string BaseUrl { get; private set; }

		// Folder whose files are served under /AssetBundle/ (null: none).
		public string ContentFolder { get; set; }

		public void Start()
		{
			if (listener != null) throw new InvalidOperationException("already started");
			for (int attempt = 0; ; attempt++) {
				int port = FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try {
					l.Start();
				} catch (HttpListenerException) when (attempt < 10) {
					l.Close();
					continue;
				}
				listener = l;
				BaseUrl = "http://127.0.0.1:" + port;
				break;
			}
			HttpListener running = listener;
			Task.Run(() => Serve(running));
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		public void Dispose() { Stop(); }

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		async Task Serve(HttpListener l)
		{
			while (l.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = await l.GetContextAsync();
				} catch (Exception) {
					return;		// stopped
				}
				_ = Task.Run(() => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			int status = 200;
			string body = null;
			byte[] file = null;
			try {
				string path = ctx.Request.Url.AbsolutePath;
				string content = path.StartsWith("/AssetBundle/") ? ContentFile(Uri.UnescapeDataString(path.Substring("/AssetBundle/".Length))) : null;
				if (content != null) file = File.ReadAllBytes(content);
				else switch (path) {
				case "/api/key":
					body = NewKey() + "\n" + NewKey();
					break;
				case "/api/time":
					body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
					break;
				case "/":
					body = CheckSerialCode(ctx.Request.QueryString);
					break;
				default:
					status = 404;
					body = "not found";
					break;
				}
			} catch (Exception) {
				body = ERR_OTHER;
			}
			try {
				byte[] bytes = file ?? Encoding.UTF8.GetBytes(body);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = file != null ? "application/octet-stream" : "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			} catch (Exception) {
				// client gone
			}
		}

		// The content folder's file at the relative path, or null when there is no folder or no such file.
		string ContentFile(string relative)
		{
			if (string.IsNullOrEmpty(ContentFolder)) return null;
			string full = Path.Combine(ContentFolder, relative);
			return File.Exists(full) ? full : null;
		}

		static string NewKey()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		// Query as SerialCodeManager.CreateURL builds it: code, os, hash = sha256(code + ":" + secret), lock (1 = mark used).
		string CheckSerialCode(System.Collections.Specialized.NameValueCollection q)
		{
			string code = q["code"], os = q["os"], hash = q["hash"], lockFlag = q["lock"];
			if (string.IsNullOrEmpty(code) || (os != "android" && os != "iphone") || string.IsNullOrEmpty(hash)
				|| (lockFlag != "0" && lockFlag != "1")) {
				return ERR_PARAM;
			}
			string expected = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(code + ":" + SERIAL_SECRET_KEY)));
			if (!string.Equals(hash, expected, StringComparison.OrdinalIgnoreCase)) return ERR_HASH;
			int id;
			if (!SerialCodes.TryGetValue(code, out id)) return ERR_MISTAKE;
			lock (usedCodes) {
				if (usedCodes.Contains(code)) return ERR_USED;
				if (lockFlag == "1") usedCodes.Add(code);
			}
			return id.ToString(CultureInfo.InvariantCulture);
		}
	}
}
