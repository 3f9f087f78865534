// Stand-in for Unity's UnityEngine.WWW and WWWForm (engine stand-in), plus the shared HTTP core of
// the Networking stand-ins: real requests through HttpClient, run asynchronously. GAME_HOSTS
// (`203.0.113.10:7777=127.0.0.1:PORT[,more]`) rewrites a request's host:port before sending;
// nothing else is rewritten, and a fixed non-loopback IP address is refused, never contacted.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>
	/// HttpJob starts its request on the thread pool in the constructor and fills code, body,
	/// headers and error before setting finished. WWW polls that flag through done, and WWW and
	/// WWWForm only wrap the job, choosing POST when post data exists.
	/// </summary>
	internal sealed class HttpJob
	{
		/// <summary>
		/// One shared client with a 30-second timeout: a slower request is cancelled and reported
		/// as Request aborted, whereas Unity's WWW sets no timeout.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool finished;
		public bool done { get { return finished; } }
		public long code;
		public byte[] body = new byte[0];
		public string error;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		public HttpJob(string method, string url, byte[] data, IDictionary<string, string> headers)
		{
			Task.Run(() => Run(method, url, data, headers));
		}

		public void Cancel() { if (!finished) cts.Cancel(); }

		// GAME_HOSTS maps a host:port the code names to one on this machine.
		public static Uri Rewrite(Uri uri)
		{
			string map = Environment.GetEnvironmentVariable("GAME_HOSTS");
			if (string.IsNullOrEmpty(map)) return uri;
			foreach (string pair in map.Split(','))
			{
				string[] p = pair.Split('=');
				if (p.Length != 2 || !string.Equals(p[0].Trim(), uri.Host + ":" + uri.Port, StringComparison.OrdinalIgnoreCase)) continue;
				string to = p[1].Trim();
				int c = to.LastIndexOf(':');
				return new UriBuilder(uri) { Host = to.Substring(0, c), Port = int.Parse(to.Substring(c + 1)) }.Uri;
			}
			return uri;
		}

		async Task Run(string method, string url, byte[] data, IDictionary<string, string> headers)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "<url> malformed"; return; }
				uri = Rewrite(uri);
				IPAddress ip;
				if (IPAddress.TryParse(uri.Host.Trim('[', ']'), out ip) && !IPAddress.IsLoopback(ip))
				{
					Debug.Log("HTTP " + method + " " + url + ": fixed address not mapped by GAME_HOSTS, not contacted");
					error = "Cannot connect to destination host";
					return;
				}
				var req = new HttpRequestMessage(new HttpMethod(method), uri);
				if (data != null) req.Content = new ByteArrayContent(data);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage res = await client.SendAsync(req, cts.Token))
				{
					code = (long)res.StatusCode;
					body = await res.Content.ReadAsByteArrayAsync();
					foreach (var h in res.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (code >= 400) error = code + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host (" + e.Message + ")"; }
			finally { finished = true; }
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.Networking;

	// A request started at construction; `yield return www` waits until it is done.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob job;
		public string url { get; private set; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			job = new HttpJob(postData == null ? "GET" : "POST", url, postData, headers);
		}
		public override bool keepWaiting { get { return !job.done; } }
		public string error { get { return job.done ? job.error : null; } }
		public byte[] bytes { get { return job.done ? job.body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		// A new texture from the downloaded image, or a blank one when the bytes are no image.
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				if (bytes.Length > 0) tex.LoadImage(bytes);
				return tex;
			}
		}
		public void Dispose() { job.Cancel(); }
	}

	// Form fields for a POST: url-encoded, or multipart when binary data is added.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		readonly string boundary = "form-" + Guid.NewGuid().ToString("N");
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", files.Count == 0 ? "application/x-www-form-urlencoded"
					: "multipart/form-data; boundary=\"" + boundary + "\"" } };
			}
		}
		public byte[] data
		{
			get
			{
				if (files.Count == 0)
				{
					var parts = new List<string>();
					foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", parts));
				}
				var ms = new System.IO.MemoryStream();
				Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in fields)
					put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in files)
				{
					put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					put("\r\n");
				}
				put("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
