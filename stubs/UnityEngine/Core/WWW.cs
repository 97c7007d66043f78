// Part of the Unity stand-in: WWW and WWWForm, real HTTP (and file://) requests that coroutines wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// A web request run on a task: GET, or POST when there is a body; isDone turns true when it has finished.
	/// Response header names are upper case, with the status line under "STATUS", as Unity gives them.
	/// </summary>
	public class WWW : IDisposable {
		/// <summary>Accepts the self-signed certificate of a server on 127.0.0.1 (the game server stand-in) only.</summary>
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None,
			ServerCertificateCustomValidationCallback = (request, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None || request.RequestUri.Host == "127.0.0.1" });

		readonly string m_url;
		volatile bool m_isDone;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		AssetBundle m_assetBundle;
		/// <summary>Requests still running; the player loop gives them a moment each frame, as a device's frames would.</summary>
		internal static int s_inFlight;

		public WWW(string url) : this(url, null, null) {
		}

		public WWW(string url, WWWForm form) : this(url, form.data, ToDictionary(form.headers)) {
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			m_url = url;
			System.Threading.Interlocked.Increment(ref s_inFlight);
			Task.Run(() => Fetch(url, postData, headers));
		}

		static Dictionary<string, string> ToDictionary(Hashtable table) {
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in table) {
				d[e.Key.ToString()] = e.Value.ToString();
			}
			return d;
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers) {
			try {
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
					m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url)) {
					if (postData != null) {
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null) {
						foreach (KeyValuePair<string, string> h in headers) {
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					}
					using (HttpResponseMessage response = await s_client.SendAsync(request)) {
						Dictionary<string, string> rh = new Dictionary<string, string>();
						rh["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) {
							rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) {
							rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						m_responseHeaders = rh;
						m_bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) {
							m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			} catch (Exception e) {
				m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			} finally {
				m_isDone = true;
				System.Threading.Interlocked.Decrement(ref s_inFlight);
			}
		}

		public string url {
			get { return m_url; }
		}

		public bool isDone {
			get { return m_isDone; }
		}

		public float progress {
			get { return m_isDone ? 1f : 0f; }
		}

		/// <summary>null when the request succeeded; else what went wrong ("404 Not Found", a network error).</summary>
		public string error {
			get { return m_isDone ? m_error : null; }
		}

		public byte[] bytes {
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		/// <summary>The body read as UTF-8 (a leading byte order mark dropped).</summary>
		public string text {
			get {
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public Dictionary<string, string> responseHeaders {
			get { return m_isDone ? m_responseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>The downloaded bundle; the stand-in's bundles hold no assets.</summary>
		public AssetBundle assetBundle {
			get {
				if (m_assetBundle == null && m_isDone && m_error == null) {
					m_assetBundle = AssetBundle.FromBytes(m_bytes);
				}
				return m_assetBundle;
			}
		}

		public void Dispose() {
		}

		/// <summary>URL-encodes a string (space as "+").</summary>
		public static string EscapeURL(string s) {
			return WebUtility.UrlEncode(s);
		}
	}

	/// <summary>
	/// Form fields sent as an url-encoded POST body.
	/// </summary>
	public class WWWForm {
		readonly StringBuilder m_body = new StringBuilder();

		public void AddField(string fieldName, string value) {
			if (m_body.Length > 0) {
				m_body.Append('&');
			}
			m_body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}

		public byte[] data {
			get { return Encoding.UTF8.GetBytes(m_body.ToString()); }
		}

		public Hashtable headers {
			get {
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
