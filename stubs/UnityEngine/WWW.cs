// Stand-in for Unity's WWW and WWWForm: real HTTP(S) through HttpClient, file:// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task task;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;
		public readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				try { data = File.ReadAllBytes(new Uri(url).LocalPath); } catch (Exception e) { err = e.Message; }
			}
			else if (url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
				task = Fetch(postData, headers);
			else err = "Unsupported URL: " + url;
		}
		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				string type = "application/x-www-form-urlencoded";
				if (headers != null)
					foreach (var h in headers)
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) type = h.Value;
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				if (post != null) { req.Content = new ByteArrayContent(post); req.Content.Headers.TryAddWithoutValidation("Content-Type", type); }
				using (var r = await http.SendAsync(req).ConfigureAwait(false))
				{
					data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}
		internal bool Wait() { try { if (task != null) task.Wait(TimeSpan.FromSeconds(30)); } catch { } return isDone; }
		public bool isDone { get { return task == null || task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd() : ""; } }
		/// <summary>
		/// Always a blank 2x2 texture named after the URL, and the downloaded bytes are never read
		/// into it, unlike Unity, which decodes downloaded PNG or JPG data.
		/// </summary>
		public Texture2D texture { get { return tex ?? (tex = new Texture2D(2, 2) { name = url }); } }
		/// <summary>
		/// Does nothing in this stub, whereas Unity's Dispose stops the download and frees it.
		/// </summary>
		public void Dispose() { }
		/// <summary>
		/// Spaces come out as %20 here, as Uri.EscapeDataString gives them, while Unity's EscapeURL
		/// writes them as +.
		/// </summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	public class WWWForm
	{
		readonly List<Tuple<string, byte[], string, string>> parts = new List<Tuple<string, byte[], string, string>>();
		readonly string boundary = "standin" + Guid.NewGuid().ToString("N");
		public void AddField(string name, string value) { parts.Add(Tuple.Create(name, Encoding.UTF8.GetBytes(value ?? ""), (string)null, (string)null)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public void AddBinaryData(string name, byte[] contents, string fileName = null, string mimeType = null)
		{
			parts.Add(Tuple.Create(name, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}
		bool multi { get { return parts.Any(p => p.Item3 != null); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", multi ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get
			{
				if (!multi) return Encoding.UTF8.GetBytes(string.Join("&", parts.Select(p => Uri.EscapeDataString(p.Item1) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(p.Item2)))));
				var m = new MemoryStream();
				Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
				foreach (var p in parts)
				{
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.Item1 + "\"" + (p.Item3 != null ? "; filename=\"" + p.Item3 + "\"\r\nContent-Type: " + p.Item4 : "") + "\r\n\r\n");
					m.Write(p.Item2, 0, p.Item2.Length);
					w("\r\n");
				}
				w("--" + boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}
}
