// Stand-in for Unity's WWW and WWWForm: real HTTP with System.Net.Http. Requests go through the proxy named by the
// standard HTTP_PROXY setting, so the game's own addresses reach the server stand-in on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
		}
	}

	public class WWW
	{
		static HttpClient client;
		static string clientProxy;
		/// <summary>Longest wait for an answer, in real seconds.</summary>
		public static double TimeoutSeconds = 30;

		readonly Task<HttpResponseMessage> task;
		byte[] body;
		string err;
		bool finished;
		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			try { task = Client().SendAsync(req); }
			catch (Exception e) { err = e.Message; finished = true; }
		}

		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
			if (client == null || proxy != clientProxy)
			{
				HttpClientHandler h = new HttpClientHandler();
				h.UseProxy = !string.IsNullOrEmpty(proxy);
				if (h.UseProxy) h.Proxy = new WebProxy(proxy);
				// Unity's WWW has no timeout; here a request fails after TimeoutSeconds. That
				// value is read only when a client is made, so a later change takes hold at the
				// next change of proxy.
				client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
				clientProxy = proxy;
			}
			return client;
		}

		// Waits for the answer (the frame stands still meanwhile, so that runs repeat) and reads it.
		internal bool Finish()
		{
			if (finished) return true;
			finished = true;
			try
			{
				HttpResponseMessage r = task.GetAwaiter().GetResult();
				body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
			return true;
		}

		public string error { get { Finish(); return err; } }
		public byte[] bytes { get { Finish(); return body ?? new byte[0]; } }
		public string text { get { Finish(); return body == null ? "" : Encoding.UTF8.GetString(body); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		/// <summary>Lets the answer go; a request still under way is left unread.</summary>
		public void Dispose() { finished = true; body = null; }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
