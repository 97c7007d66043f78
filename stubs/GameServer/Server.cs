// Part of the game server stand-in: the listener on 127.0.0.1 (plain HTTP, or TLS for the https the client forces) and the protocol.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// One request as read from the socket: method, raw target (path and query), headers, body.
	/// </summary>
	public class Request
	{
		public string Method;
		public string Target;
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];

		public string Path { get { int q = Target.IndexOf('?'); return q < 0 ? Target : Target.Substring(0, q); } }

		public string Header(string name) { string v; return Headers.TryGetValue(name, out v) ? v : null; }

		/// <summary>The url-encoded form fields of the body (what WWWForm sends).</summary>
		public Dictionary<string, string> Form()
		{
			return ParseQuery(Encoding.UTF8.GetString(Body));
		}

		public Dictionary<string, string> Query()
		{
			int q = Target.IndexOf('?');
			return ParseQuery(q < 0 ? "" : Target.Substring(q + 1));
		}

		static Dictionary<string, string> ParseQuery(string s)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				d[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return d;
		}
	}

	/// <summary>
	/// The game server and sign-in service stand-in. Start(port) listens on 127.0.0.1 until disposed.
	/// Game API bodies and replies use the keys and IVs the client code uses, as written there.
	/// </summary>
	public class Server : IDisposable
	{
		// --- The values the client code uses (WebApi/HttpRequest.cs, WWWTemplete.cs, Crypto.cs) ---
		const string RequestKey = "YOUR_16BYTE_KEY_";
		const string ReplyKey = "REPLACE_WITH_KEY";
		const string SignatureKey = "IV_PLACEHOLDER__";

		/// <summary>JSON written with quotes and non-ASCII text as they are (the client reads it with MiniJSON).</summary>
		public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly TcpListener _listener;
		readonly X509Certificate2 _certificate;
		public readonly GameState State;
		public int Port { get; private set; }
		/// <summary>The end of a maintenance (GAME_SERVER_MAINTENANCE, "yyyy-MM-dd HH:mm:ss"): until then every game API call answers CAE_SM.</summary>
		public DateTime? MaintenanceEnd;
		readonly DateTime _started = DateTime.Now;

		Server(int port)
		{
			State = new GameState(new Masters(Path.Combine(AppContext.BaseDirectory, "Masters")));
			DateTime end;
			if (DateTime.TryParseExact(Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end)) {
				MaintenanceEnd = end;
			}
			_certificate = CreateCertificate();
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" }.Start();
		}

		/// <summary>Listens on 127.0.0.1:port (0 picks a free port, see Port) until Dispose.</summary>
		public static Server Start(int port)
		{
			return new Server(port);
		}

		public void Dispose()
		{
			_listener.Stop();
		}

		static X509Certificate2 CreateCertificate()
		{
			using (RSA rsa = RSA.Create(2048)) {
				CertificateRequest req = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
				san.AddIpAddress(IPAddress.Loopback);
				req.CertificateExtensions.Add(san.Build());
				using (X509Certificate2 cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1))) {
					return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
				}
			}
		}

		void AcceptLoop()
		{
			while (true) {
				TcpClient client;
				try {
					client = _listener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client) {
				try {
					byte[] first = new byte[1];
					if (client.Client.Receive(first, SocketFlags.Peek) == 0) {
						return;
					}
					Stream stream = client.GetStream();
					if (first[0] == 0x16) {
						SslStream ssl = new SslStream(stream);
						ssl.AuthenticateAsServer(_certificate);
						stream = ssl;
					}
					Request req = Read(stream);
					if (req == null) {
						return;
					}
					Reply reply;
					try {
						reply = Route(req);
					} catch (Exception e) {
						Console.Error.WriteLine("[GameServer] " + req.Target + ": " + e);
						reply = Encrypt(Inner(ErrorCodes.AE_ISE, e.Message), req);
					}
					Write(stream, reply);
				} catch (Exception e) {
					Console.Error.WriteLine("[GameServer] " + e.Message);
				}
			}
		}

		static Request Read(Stream s)
		{
			MemoryStream head = new MemoryStream();
			int b, tail = 0;
			while (tail != 0x0D0A0D0A && (b = s.ReadByte()) >= 0) {
				head.WriteByte((byte)b);
				tail = (tail << 8) | b;
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			string[] start = lines[0].Split(' ');
			if (start.Length < 2) {
				return null;
			}
			Request req = new Request { Method = start[0], Target = start[1] };
			for (int i = 1; i < lines.Length; i++) {
				int c = lines[i].IndexOf(':');
				if (c > 0) {
					req.Headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
				}
			}
			int length;
			if (int.TryParse(req.Header("Content-Length"), out length) && length > 0) {
				req.Body = new byte[length];
				int read = 0;
				while (read < length) {
					int n = s.Read(req.Body, read, length - read);
					if (n <= 0) {
						break;
					}
					read += n;
				}
			}
			return req;
		}

		static void Write(Stream s, Reply reply)
		{
			StringBuilder h = new StringBuilder();
			h.Append("HTTP/1.1 ").Append(reply.Status).Append(reply.Status == 200 ? " OK" : reply.Status == 206 ? " Partial Content" : " Not Found").Append("\r\n");
			h.Append("Content-Type: ").Append(reply.ContentType).Append("\r\n");
			if (reply.ContentRange != null) {
				h.Append("Content-Range: ").Append(reply.ContentRange).Append("\r\n");
			}
			if (reply.Gzip) {
				h.Append("Content-Encoding: gzip\r\n");
			}
			h.Append("Content-Length: ").Append(reply.Body.Length).Append("\r\nConnection: close\r\n\r\n");
			byte[] head = Encoding.ASCII.GetBytes(h.ToString());
			s.Write(head, 0, head.Length);
			s.Write(reply.Body, 0, reply.Body.Length);
			s.Flush();
		}

		// --- Routing -------------------------------------------------------------------------

		Reply Route(Request req)
		{
			string path = req.Path;
			if (path.StartsWith("/api/") || path == "/system/status") {
				return SignIn.Handle(State, req);
			}
			if (path == "/ops/heartbeat") {
				return Reply.Text("OK");
			}
			if (path.StartsWith("/custom_assets/banners/")) {
				// The title banner images (Masters/banners.csv), from the Banners folder.
				string file = Path.Combine(AppContext.BaseDirectory, "Banners", Path.GetFileName(path));
				return File.Exists(file) ? new Reply { ContentType = "application/octet-stream", Body = File.ReadAllBytes(file) } : Reply.NotFound();
			}
			if (path.StartsWith("/custom_assets/")) {
				return State.Resources.Serve(req);
			}
			if (path == "/masters") {
				// BuildForMaster sends neither a signature nor a session.
				string tb;
				req.Query().TryGetValue("tb", out tb);
				return Encrypt(Inner(State.Masters.Tables(tb), new JsonObject { ["displayed_at"] = GameState.Now() }), req);
			}
			if (path == "/jalmevio_shop/index") {
				// Plain JSON; a reply with "code" tells the client that its session is gone.
				User shopUser = State.BySession(req.Header("X-SESSION"));
				return Reply.Json(shopUser == null ? "{\"code\":\"AE_LS\"}" : State.ShopIndex().ToJsonString(Server.JsonOptions));
			}
			return GameApi(req);
		}

		Reply GameApi(Request req)
		{
			if (MaintenanceEnd > DateTime.Now) {
				// The maintenance reply carries its period and message in data, as HttpResponse.Maintenance reads them.
				string message = "Maintenance until " + MaintenanceEnd.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
				return Encrypt(new JsonObject { ["code"] = ErrorCodes.CAE_SM, ["message"] = message, ["current_time"] = GameState.Now(), ["data"] = new JsonObject {
					["start_time"] = _started.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
					["end_time"] = MaintenanceEnd.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), ["message"] = message } }.ToJsonString(Server.JsonOptions), req);
			}
			Dictionary<string, string> form = req.Form();
			string endpoint = req.Target.TrimStart('/');
			string data = form.ContainsKey("data") ? form["data"] : "";

			// X-SIGNATURE: Base64(UTF-8(hex(HMAC-SHA1("POST&/" + endpoint + "&" + data + "&" + timestamp))))
			string timestamp = req.Header("X-TIMESTAMP") ?? "";
			string expected = Convert.ToBase64String(Encoding.UTF8.GetBytes(Hex(new HMACSHA1(Encoding.UTF8.GetBytes(SignatureKey))
				.ComputeHash(Encoding.UTF8.GetBytes("POST&/" + endpoint + "&" + data + "&" + timestamp)))));
			if (req.Header("X-SIGNATURE") != expected) {
				return Encrypt(Inner(ErrorCodes.AE_IS, "signature does not match"), req);
			}
			long ts;
			if (!long.TryParse(timestamp, out ts) || Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - ts) > 600) {
				return Encrypt(Inner(ErrorCodes.AE_ITS, "timestamp out of range"), req);
			}

			JsonObject body = new JsonObject();
			if (data.Length > 0) {
				string iv = Encoding.UTF8.GetString(Convert.FromBase64String(form["iv"]));
				body = JsonNode.Parse(Decrypt(data, RequestKey, iv)).AsObject();
			}
			string method = form.ContainsKey("_method") ? form["_method"] : (req.Method == "GET" ? "get" : "post");
			string path = req.Path.TrimStart('/');

			User user = null;
			if (path != "login" && !path.StartsWith("unauthenticateds/") && !path.StartsWith("client_informations/")) {
				user = State.BySession(req.Header("X-SESSION"));
				if (user == null) {
					return Encrypt(Inner(ErrorCodes.AE_LS, "not logged in"), req);
				}
			}
			ApiResult result;
			lock (State) {
				result = Api.Call(State, user, method, path, body, req);
			}
			if (result == null) {
				return Reply.NotFound();
			}
			if (result.Empty) {
				return Reply.Text("");
			}
			return Encrypt(result.Error != null ? Inner(result.Error, result.Message) : Inner(result.Data, result.Top), req);
		}

		// --- Reply bodies ------------------------------------------------------------------------

		/// <summary>A success reply: code 1, the server time, and data.</summary>
		public static string Inner(JsonNode data, JsonObject top = null)
		{
			JsonObject o = top ?? new JsonObject();
			o["code"] = 1;
			o["message"] = "";
			o["current_time"] = GameState.Now();
			o["last_master_update"] = Masters.UpdatedAt;
			o["data"] = data;
			return o.ToJsonString(Server.JsonOptions);
		}

		/// <summary>An error reply: code is the name of a WebApi.ErrorCode member.</summary>
		public static string Inner(string errorCode, string message)
		{
			JsonObject o = new JsonObject { ["code"] = errorCode, ["message"] = message };
			return o.ToJsonString(Server.JsonOptions);
		}

		/// <summary>{"content": AES-CBC(inner), "iv": Base64(iv)}, gzipped when the request accepts gzip.</summary>
		static Reply Encrypt(string inner, Request req)
		{
			string iv = RandomIV();
			JsonObject outer = new JsonObject {
				["content"] = EncryptText(inner, ReplyKey, iv),
				["iv"] = Convert.ToBase64String(Encoding.ASCII.GetBytes(iv)),
			};
			Reply reply = Reply.Json(outer.ToJsonString(Server.JsonOptions));
			string accept = req.Header("Accept-Encoding");
			if (accept != null && accept.Contains("gzip")) {
				MemoryStream ms = new MemoryStream();
				using (GZipStream gz = new GZipStream(ms, CompressionLevel.Fastest, true)) {
					gz.Write(reply.Body, 0, reply.Body.Length);
				}
				reply.Body = ms.ToArray();
				reply.Gzip = true;
			}
			return reply;
		}

		static string RandomIV()
		{
			const string chars = "0123456789abcdefghijklmnopqrstuvwxyz";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 16; i++) {
				sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
			}
			return sb.ToString();
		}

		static string EncryptText(string text, string key, string iv)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = Encoding.ASCII.GetBytes(key);
				return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.ASCII.GetBytes(iv), PaddingMode.PKCS7));
			}
		}

		static string Decrypt(string base64, string key, string iv)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = Encoding.ASCII.GetBytes(key);
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(base64), Encoding.ASCII.GetBytes(iv), PaddingMode.PKCS7));
			}
		}

		static string Hex(byte[] bytes)
		{
			return Convert.ToHexString(bytes).ToLowerInvariant();
		}
	}

	/// <summary>An HTTP reply body with its type.</summary>
	public class Reply
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public string ContentRange;
		public byte[] Body;
		public bool Gzip;

		public static Reply Json(string json) { return new Reply { Body = Encoding.UTF8.GetBytes(json) }; }

		public static Reply Text(string text) { return new Reply { ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(text) }; }

		public static Reply NotFound() { return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("not found") }; }
	}

	/// <summary>The WebApi.ErrorCode names the stand-in answers with.</summary>
	public static class ErrorCodes
	{
		public const string AE_LS = "AE_LS";       // no valid session: the client logs in again
		public const string AE_IS = "AE_IS";       // signature does not match
		public const string AE_ITS = "AE_ITS";     // timestamp out of range
		public const string AE_ISE = "AE_ISE";     // the stand-in failed
		public const string AE_NF_E = "AE_NF_E";   // no such record
		public const string AE_U_NF = "AE_U_NF";   // no user with this invite code or id
		public const string AE_UF_NF = "AE_UF_NF"; // not a friend
		public const string AE_UF_SR = "AE_UF_SR"; // a friend request to oneself
		public const string CAE_UF_RNF = "CAE_UF_RNF"; // no such friend request
		public const string CAE_ADT = "CAE_ADT";   // already done today
		public const string AE_L = "AE_L";         // the day's limit is reached
		public const string AE_UI_IUNF = "AE_UI_IUNF"; // no inviter with this invite code
		public const string AE_UI_SI = "AE_UI_SI"; // one's own invite code
		public const string AE_UI_AI = "AE_UI_AI"; // an inviter is registered already
		public const string AE_ND = "AE_ND";       // not deletable (equipment a unit wears)
		public const string AE_UU_NDFU = "AE_UU_NDFU"; // a favourite unit is not for sale
		public const string AE_NF_OOP = "AE_NF_OOP"; // out of its period
		public const string AE_NE = "AE_NE";       // not enough currency
		public const string AE_BR = "AE_BR";       // bad request
		public const string AE_U = "AE_U";         // unknown user
		public const string CAE_SM = "CAE_SM";     // the server is in maintenance
	}
}
