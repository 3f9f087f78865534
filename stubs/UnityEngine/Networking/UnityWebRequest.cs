// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, DownloadHandler and UploadHandler
// (engine stand-in): the request is sent through the same HttpClient core as WWW (GAME_HOSTS
// applies) when SendWebRequest is called; yield the returned operation to wait for it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] bytes = new byte[0];
		public byte[] data { get { return bytes; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler { public byte[] data { get; protected set; } public string contentType; }
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

	public class UnityWebRequestAsyncOperation : CustomYieldInstruction
	{
		public UnityWebRequest webRequest { get; private set; }
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
		public override bool keepWaiting { get { return !webRequest.isDone; } }
		public bool isDone { get { return webRequest.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		HttpJob job;
		public string url, method;
		public DownloadHandler downloadHandler;
		public UploadHandler uploadHandler;
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(form.data) };
			foreach (var h in form.headers) r.headers[h.Key] = h.Value;
			return r;
		}
		public void SetRequestHeader(string name, string value) { headers[name] = value; }
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
			job = new HttpJob(method, url, uploadHandler != null ? uploadHandler.data : null, headers);
			return new UnityWebRequestAsyncOperation(this);
		}
		public bool isDone
		{
			get
			{
				if (job == null || !job.done) return false;
				if (downloadHandler != null) downloadHandler.bytes = job.body;
				return true;
			}
		}
		public string error { get { return isDone ? job.error : null; } }
		public long responseCode { get { return isDone ? job.code : 0; } }
		public bool isNetworkError { get { return isDone && job.code == 0 && job.error != null; } }
		public bool isHttpError { get { return isDone && job.code >= 400; } }
		public string GetResponseHeader(string name) { string v; return isDone && job.responseHeaders.TryGetValue(name.ToUpperInvariant(), out v) ? v : null; }
		public void Dispose() { if (job != null) job.Cancel(); }
	}
}
