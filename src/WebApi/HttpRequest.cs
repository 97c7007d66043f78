/*
 * Builds Unity WWW requests for the game server and for the master-data host. Build always sends a
 * form with the intended verb in a _method field, and encrypts a JSON body with a fresh IV for
 * non-get calls; Header then signs the endpoint, ciphertext and timestamp and adds session and
 * per-user headers. Both paths read per-user values from a GameObject named GARVONO, which must
 * exist in the scene.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using Boomlagoon.JSON;
using SpicyPixel.Threading;

namespace WebApi
{
	public static class HttpRequest
	{

		public static WWW Build(RequestMethod method, string endpoint, JSONObject postJson = null, WWWForm form = null, bool secure = false)
		{


			string endpointUrl = WWWTemplete.url;

			string serverUrl = WWWTemplete.ToHttps(endpointUrl);

			string rawIV = Crypto.RandomIV();
			string iv = Crypto.GetBase64(rawIV);

			if (form == null)
			{
				form = new WWWForm();
			}
			// The form is never empty, so WWW always sends a POST, and the server learns the
			// intended verb from this field.
			form.AddField("_method", method.ToString());

			string dataEncrypted = string.Empty;

			// Only non-get calls with a body are encrypted; otherwise dataEncrypted stays empty
			// and is signed as empty.
			if (method != RequestMethod.get && postJson != null)
			{
				dataEncrypted = Crypto.Encryptor(postJson.ToString(), "YOUR_16BYTE_KEY_", rawIV);
				form.AddField("iv", iv);
				form.AddField("data", dataEncrypted);
			}

			if (WWWTemplete.isLog)
			{
				Debug.Log(string.Format("[WWWLog] &log& method ::{0}, url :: {1}", method, serverUrl));
				Debug.Log("[WWWLog] &log& Request json = " + (postJson == null ? "NULL" : postJson.ToString()));
			}

			// Header must run after encryption because the signature covers dataEncrypted.
			Dictionary<string, string> headers = HttpRequest.Header(form, dataEncrypted, endpoint);
			return new WWW(serverUrl + endpoint, form.data, headers);
		}

		public static WWW BuildForMaster(RequestMethod method, string endpoint)
		{
			
			string endpointUrl = WWWTemplete.masterUrl;

			string serverUrl = endpointUrl;

			if (WWWTemplete.isLog)
			{
				Debug.Log("[WWWLog] " + method + " : /" + endpoint);
			}

			// HTTPリクエストのヘッダを構築
			Dictionary<string, string> headers = new Dictionary<string, string>();
			// GameObject.Find returns null when no object has this name, so GetComponent would
			// then throw.
			GARVONO.JALMEVIODataObject dataObj = GameObject.Find("GARVONO").GetComponent<GARVONO.JALMEVIODataObject>();

			headers["jalmevio-lang"] = dataObj.JALMEVIOLang;
			headers["jalmevio-session"] = dataObj.JALMEVIOSessionKey;
			headers["jalmevio-id"] = dataObj.JALMEVIOUserID;
			headers["jalmevio-platform"] = dataObj.JALMEVIOPlatform;

			// A null body makes WWW send a GET, with no signature, user agent or timestamp
			// headers.
			return new WWW(serverUrl + endpoint, null, headers);
		}


		static Dictionary<string, string> Header(WWWForm form, string dataEncrypted, string endPoint)
		{

			string timestamp = SystemTime.UnixTimeStamp();

			// HTTPリクエストのヘッダを構築
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Accept-Encoding"] = "gzip,deflate";
			headers["USER-AGENT"] = UserAgent.GetUserAgent();
			headers["X-TIMESTAMP"] = timestamp;
			// The signature is also stored in a static field of JALMEVIODataObject, as are the
			// session id and user agent below.
			GARVONO.JALMEVIODataObject.fullPrinevoBaseHash = GetBaseHash(endPoint, dataEncrypted, timestamp);
			headers["X-SIGNATURE"] = GARVONO.JALMEVIODataObject.fullPrinevoBaseHash;


			// GARVONO
			GARVONO.JALMEVIODataObject dataObj = GameObject.Find("GARVONO").GetComponent<GARVONO.JALMEVIODataObject>();
			headers["jalmevio-lang"] = dataObj.JALMEVIOLang;
			headers["jalmevio-session"] = dataObj.JALMEVIOSessionKey;
			headers["jalmevio-id"] = dataObj.JALMEVIOUserID;
			headers["jalmevio-platform"] = dataObj.JALMEVIOPlatform;


			// PHPセッションID
			string phpsessid = HttpSession.GetSessionID();
			GARVONO.JALMEVIODataObject.fullPrinevoSSID = phpsessid;
			GARVONO.JALMEVIODataObject.fullPrinevoUserAgent = UserAgent.GetUserAgent();
			// X-SESSION is left out when the session id is null or empty.
			if (!string.IsNullOrEmpty(phpsessid))
			{
				headers["X-SESSION"] = phpsessid;
			}

			return headers;
		}

		static string GetBaseHash(string endpoint, string encryptedData, string timeStamp)
		{
			// For endpoint user, no body and timestamp T, this gives POST&/user&&T, which is
			// passed to HMACSHA1.createCode; that result's UTF-8 bytes are then Base64-encoded.
			string pureBaseHash = "POST" + "&" + "/" + endpoint + "&" + encryptedData + "&" + timeStamp;
			byte[] b = Encoding.UTF8.GetBytes(HMACSHA1.createCode(pureBaseHash));
			return Convert.ToBase64String(b);
		}
	}

}
