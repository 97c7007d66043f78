// Stand-in for the Facebook SDK (FB, FBResult, Facebook.FacebookDelegate, Facebook.HttpMethod): no Facebook here; not logged in until a test says so.
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
	}
}

/// <summary>What a Facebook call answers: Text on success, Error on failure.</summary>
public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

/// <summary>
/// The Facebook SDK. Login answers with the session a test set (IsLoggedIn, UserId, AccessToken),
/// else with an error; Graph calls and dialogs answer with an error, there being no Facebook to reach.
/// </summary>
public static class FB
{
	const string Unreachable = "Facebook is not available";

	public static bool IsInitialized { get; private set; }
	/// <summary>Set only by tests (and Logout).</summary>
	public static bool IsLoggedIn { get; set; }
	public static string UserId { get; set; }
	public static string AccessToken { get; set; }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		if (onInitComplete != null) {
			onInitComplete();
		}
	}

	public static void ActivateApp()
	{
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		FBResult result = IsLoggedIn
			? new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, string> { { "user_id", UserId }, { "access_token", AccessToken } }), null)
			: new FBResult(null, "Login cancelled");
		if (callback != null) {
			callback(result);
		}
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = null;
		AccessToken = null;
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		if (callback != null) {
			callback(new FBResult(null, Unreachable));
		}
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
		string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties,
		Facebook.FacebookDelegate callback)
	{
		if (callback != null) {
			callback(new FBResult(null, Unreachable));
		}
	}
}
