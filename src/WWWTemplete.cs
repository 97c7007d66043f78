/*
 * Builds Unity WWW requests for the game server's endpoints and turns the replies back into typed
 * HttpResponse objects. Each nested template pairs a GetWWW method with a DeserializeJSON method:
 * GetWWW fills a JSONObject body and passes method, relative endpoint and body to
 * HttpRequest.Build, and DeserializeJSON names the response type to parse. The shared BaseTemplate
 * reads the raw reply, gunzips it when a CONTENT-ENCODING header is present, unwraps the JSON
 * envelope and, on the default path, decrypts its content field before HttpResponse.Parse runs.
 * Static fields hold the current server addresses, and one saved transaction id in DRPlayerPrefs
 * is shared by every template that supports retries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Text;
using Boomlagoon.JSON;
using WebApi;


/// <summary>
/// Acts only as a container: every member declared here is static or a nested type, so no instance
/// of this ScriptableObject is needed to use it.
/// </summary>
public class WWWTemplete : ScriptableObject
{
	public static bool isLog = false;

	//	サーバーのURLを切り替えたいとき
	public static string url =
		SysGame.Config != null && SysGame.Config.SERVER != null && 0 < SysGame.Config.SERVER.Length
		? SysGame.Config.SERVER[0]
		: "http://203.0.113.10:3000";

	/// <summary>
	/// Like url above, this is resolved once when the type is first initialized. It takes the first
	/// RESOURCESERVER entry when Config and the array exist and the array is non-empty, and
	/// otherwise the fixed fallback literal. ChangeResourceServer can replace it later.
	/// </summary>
	public static string resourceUrl =
		SysGame.Config != null && SysGame.Config.RESOURCESERVER != null && 0 < SysGame.Config.RESOURCESERVER.Length
		? SysGame.Config.RESOURCESERVER[0]
		: "http://203.0.113.10:3000";

	/// <summary>
	/// Resolved the same way from MASTERSERVER, with the same fallback; ChangeMasterServer replaces
	/// it at run time.
	/// </summary>
	public static string masterUrl =
		SysGame.Config != null && SysGame.Config.MASTERSERVER != null && 0 < SysGame.Config.MASTERSERVER.Length
		? SysGame.Config.MASTERSERVER[0]
		: "http://203.0.113.10:3000";


	/// <summary>
	/// Gets the URL list.
	/// </summary>
	/// <value>The URL list.</value>
	public static List<string> urlList
	{
		// Builds a new list from the SERVER array on every read, so a caller that adds to or
		// removes from the result changes neither Config nor url. A null Config or a null array
		// gives an empty list rather than null.
		get { return SysGame.Config != null && SysGame.Config.SERVER != null ? new List<string> (SysGame.Config.SERVER) : new List<string> (); }
	}

	public static List<string> resourceUrlList
	{
		// Same copy-on-read rule as urlList, for RESOURCESERVER.
		get { return SysGame.Config != null && SysGame.Config.RESOURCESERVER != null ? new List<string> (SysGame.Config.RESOURCESERVER) : new List<string> (); }
	}

	public static List<string> masterUrlList
	{
		// Same copy-on-read rule as urlList, for MASTERSERVER.
		get { return SysGame.Config != null && SysGame.Config.MASTERSERVER != null ? new List<string> (SysGame.Config.MASTERSERVER) : new List<string> (); }
	}

	/// <summary>
	/// HTTPSでのURL
	/// </summary>
	/// <returns>The https.</returns>
	/// <param name="url">URL.</param>
	public static string ToHttps(string url)
	{
		return url.Replace ("http://", "https://");
	}

	/// <summary>
	/// HTTPでのURL
	/// </summary>
	/// <returns>The http.</returns>
	/// <param name="url">URL.</param>
	public static string ToHttp(string url)
	{
		return url.Replace ("https://", "http://");
	}

	/// <summary>
	/// Changes the server.
	/// </summary>
	/// <param name="url">URL.</param>
	public static void ChangeServer(string url)
	{
		// The class name qualifier is required here because the parameter is also named url; a
		// bare "url = url" would assign the parameter to itself and leave the static field
		// unchanged.
		WWWTemplete.url = url;
	}

	public static void ChangeResourceServer(string url)
	{
		// Needs no qualifier, since the parameter name url does not clash with resourceUrl.
		resourceUrl = url;
	}

	public static void ChangeMasterServer(string url)
	{
		masterUrl = url;
	}

	//IN USE
	//
	public class AvailableServer : BaseTemplate
	{
		public WWW GetWWW ()
		{
			// Sends a GET request with no body; the reply goes through the default encrypted
			// reading in DeserializeJSON below.
			return HttpRequest.Build (RequestMethod.get, "unauthenticateds/endpoint_hosts");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetAvailableServer> (www);
		}
	}

	//IN USE
	//WWW templete(Get Global ip address)
	//
	public class GlobalIpAddress : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "client_informations/global_ip_address");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			HttpResponse res = null;

			// Tries the plain reading first, where the envelope's content field is already a JSON
			// object. If that throws, the catch retries with the encrypted reading. An exception
			// thrown by the fallback is not caught, so it reaches the caller.
			try {
				res = DeserializeJSON<GetGlobalIpAddress> (www, false);
			} catch {
				res = DeserializeJSON<GetGlobalIpAddress> (www);
			}

			return res;
		}
	}





	//IN USE
	//WWW templete(Post Login)
	//
	public class Login : BaseTemplate
	{
		public WWW GetWWW (string uuid, string device_id, string ip_address)
		{
			string endPoint = "login";
			RequestMethod method = RequestMethod.post;

			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("uuid", uuid);
			jsonObject.Add ("device_id", string.Empty);
			jsonObject.Add ("ip_address", ip_address);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			HttpResponse res = DeserializeJSON<PostLogin> (www);

			// The session id is stored only when the reply actually parsed into PostLogin. An
			// empty body yields HttpResponse.EmptyResponse, and in that case the previously saved
			// session is left untouched.
			if (res is PostLogin) {
				HttpSession.SaveSessionID ((res as PostLogin).ssid);
			}

			return res;
		}
	}


	//IN USE
	//WWW template(GetAdvertisement)
	//
	public class GetAdvertisement : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "advertisements/banners");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetAdvertisementBanner> (www);
		}
	}

	//IN USE
	//WWW template(GetSecretQuestion)
	//
	public class GetSecretQuestion : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "unauthenticateds/secret_question");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<WebApi.GetSecretQuestion> (www);
		}
	}
	//IN USE
	//WWW templete(Tutorial Progress,Skip)
	//
	public class Tutorial : BaseTemplate
	{
		public WWW GetWWW (int progress, int gold_amount)
		{
			string endPoint = "tutorial/progress";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			// Numbers are added as double because the body's numeric values are built from
			// doubles. Integer arguments of this size convert exactly.
			jsonObject.Add ("progress", (double)progress);
			jsonObject.Add ("gold_amount", (double)gold_amount);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutTutorial> (www);
		}
	}

	//IN USE
	//WWW templete(TutorialInitialUnit)
	//
	public class TutorialInitialUnit : BaseTemplate
	{
		/// <summary>
		/// Uses the same PUT endpoint and response type as Tutorial, but sends initial_unit_group
		/// in place of gold_amount.
		/// </summary>
		public WWW GetWWW (long initial_unit_group, int progress)
		{
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			jsonObject.Add ("progress", (double)progress);
			// A long cast to double stays exact only up to 2^53 (9,007,199,254,740,992). Ids
			// passed through this pattern anywhere in the file must stay below that bound to reach
			// the server unchanged.
			jsonObject.Add ("initial_unit_group", (double)initial_unit_group);

			return HttpRequest.Build (RequestMethod.put, __PutInitialUnitEndpoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutTutorial> (www);
		}

		private const string __PutInitialUnitEndpoint = "tutorial/progress";
	}

	//IN USE
	//WWW templete(TutorialGacha)
	//
	public class TutorialGacha : BaseTemplate
	{
		public WWW GetWWW (long gacha_id, int gold_amount, bool isRetry = false)
		{
			string endPoint = string.Format ("tutorial/gachas/{0}/user_units", gacha_id);
			RequestMethod method = RequestMethod.post;
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			jsonObject.Add ("gold_amount", (double)gold_amount);
			// When isRetry is false, this creates and stores a new id. When it is true, it resends
			// whatever id the last non-retry call saved.
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));
			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostTutorialGacha> (www);
		}
	}

	//
	//IN USE
	//WWW templete(Master Version)
	//
	public class MasterTableUpdate : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "masters/data_version");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetMasterTableUpdate> (www);
		}
	}

	//
	//IN USE
	//WWW templete(Update a Master Table)
	//
	public class GetMasterTable : BaseTemplate
	{
		public WWW GetWWW (string tb, string last_updated_at, string app_version)
		{
			// The arguments go in the order tb, app_version, last_updated_at, which matches the
			// placeholders tb, version and last_updated_at and not the parameter order. For
			// example, tb "units", app_version "2" and last_updated_at "x" give
			// "masters?tb=units&version=2&last_updated_at=x". The values are inserted without URL
			// escaping.
			string endPoint = string.Format ("masters?tb={0}&version={1}&last_updated_at={2}",
                          tb, app_version, last_updated_at);
			
			RequestMethod method = RequestMethod.get;
			
			// Built through BuildForMaster rather than Build, unlike every other template here.
			return HttpRequest.BuildForMaster (method, endPoint);
		}


		/// <summary>
		/// Takes the raw bytes, text and headers instead of a WWW, so callers can hand in data
		/// obtained some other way. It still uses the encrypted reading by default.
		/// </summary>
		public HttpResponse DeserializeJSON(byte[] bytes, string text, Dictionary<string,string> responseHeaders)
		{
            return DeserializeJSON<WebApi.GetMasterTable>(bytes,text,responseHeaders);
		}
	}


	//IN USE
	//WWW templete(Put User)
	//
	public class PutUser : BaseTemplate
	{
		public WWW GetWWW (string name)
		{
			// Writes the requested name to the Unity log on every call.
			Debug.Log ("WWWTemplete PutUser GetWWW name: " + name);
			string endPoint = "user";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("name", name);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<WebApi.PutUser> (www);
		}
	}
	//IN USE
	//WWW templete(Get User)
	//
	public class GetUser : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "user");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<WebApi.GetUser> (www);
		}
	}

	//IN USE
	//WWW templete(Put User Information)
	//2016/04/20
	//
	public class PutUserInformation : BaseTemplate
	{
		public WWW GetWWW ()
		{
			// A PUT request that sends no body.
			return HttpRequest.Build (RequestMethod.put, "user/information");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//IN USE
	//WWW templete(Put User Comment)
	//
	public class UserComment : BaseTemplate
	{
		public WWW GetWWW (string comment)
		{
			string endPoint = "user/comment";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("comment", comment);
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			// Parses into the base HttpResponse type itself rather than into a dedicated subclass.
			return DeserializeJSON<HttpResponse> (www);
		}
	}



	//IN USE
	//WWW templete(PUT Stamina Recover)
	//
	public class UserStaminaRecover : BaseTemplate
	{
		public WWW GetWWW(bool isRetry = false)
		{
			string endPoint = "user/stamina_recovered";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			// Only the transaction id is sent, so a retry with the saved id sends a body identical
			// to the first attempt.
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint,jsonObject);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutStaminaRecover>(www);
		}
	}



	//IN USE
	//WWW templete(フラグメント＆ソウル変換)
	//
	public class UserFragmentSoulAmount : BaseTemplate
	{
		public WWW GetWWW(long fragment_soul_exchange_reward_id, bool isRetry = false)
		{
			string endPoint = "user/fragment_soul_amount";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			// Sends the reward id together with a transaction id, following the same retry rule as
			// the other transactional templates.
			jsonObject.Add ("fragment_soul_exchange_reward_id", (double)fragment_soul_exchange_reward_id);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint,jsonObject);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserFragmentSoulAmount>(www);
		}
	}



	//IN USE
	//WWW templete(フラグメント＆ソウル変換)
	//
	public class UserRingAmount : BaseTemplate
	{
		public WWW GetWWW(long ring_exchange_reward_id, bool isRetry = false)
		{
			string endPoint = "user/ring_amount";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			// The same body shape as UserFragmentSoulAmount, keyed by ring_exchange_reward_id and
			// sent to a different endpoint.
			jsonObject.Add ("ring_exchange_reward_id", (double)ring_exchange_reward_id);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint,jsonObject);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserRingAmount>(www);
		}
	}

	//IN USE
	//WWW templete(Put Friend Point Charge)
	//
	public class UserFriendPointCharge : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A PUT request with no body and no transaction id.
			return HttpRequest.Build (RequestMethod.put, "user/charged_friend_point");
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserFriendPointCharge>(www);
		}
	}

	//IN USE
	//WWW templete(Put Friend Point Exchange)
	//
	public class UserExchangeFriendPoint : BaseTemplate
	{
		/// <summary>
		/// isRetry has no default here, so every caller must say whether this is a resend.
		/// </summary>
		public WWW GetWWW(int friendPoint, bool isRetry)
		{
			string endPoint = "user/exchanged_friend_point";
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("friend_point", (double)friendPoint);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserExchangeFriendPoint>(www);
		}
	}

	//IN USE
	//WWW templete(PUT User Review Version)
	//
	public class PutUserReview : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.put, "user/user_review_version");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<WebApi.PutUserReview> (www);
		}
	}

	//IN USE
	//UserSearchBasedOnInviteCode
	//2016/06/23
	public class UserSearchBasedOnInviteCode : BaseTemplate
	{
		public WWW GetWWW (string invite_code)
		{
			// The invite code is placed into the path as given, with no escaping.
			string endPoint = string.Format ("user_searches/{0}/by_invite_code", invite_code);
			
			RequestMethod method = RequestMethod.get;

			return HttpRequest.Build (method, endPoint);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetUserSearchBasedOnInviteCode> (www);
		}
	}
	
	
	//IN USE
	//UserSearchFollowingUserToBattle
	//2016/06/23
	public class UserSearchFollowingUserToBattle : BaseTemplate
	{
		public WWW GetWWW()
		{
			return HttpRequest.Build (RequestMethod.get, "user_searches/normal_battle");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetUserSearchFollowingUserToBattle>(www);
		}
	}
	//IN USE
	//WWW template(User Friends)
	//
	public class UserFriends : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "user_friends");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetFriendList> (www);
		}
	}

	// IN USE
	public class UserFriendsDelete : BaseTemplate
	{
		public WWW GetWWW(long user_id)
		{
			// The user id travels only in the path; DELETE requests here carry no body.
			string endPoint = string.Format("user_friends/{0}", user_id);
			RequestMethod method = RequestMethod.delete;

			return HttpRequest.Build(method, endPoint);
		}
		
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<DeleteFriend>(www);
		}
	}

	//IN USE
	//WWW template(Post User Friends Request)
	//
	public class UserFriendsRequests : BaseTemplate
	{
		public WWW GetWWW (long userid)
		{
			
			JSONObject jsonObject = new JSONObject ();
			// Unlike the friend endpoints that follow, this one carries the target id in the body
			// rather than in the path.
			jsonObject.Add ("id", (double)userid);

			return HttpRequest.Build (RequestMethod.post, "user_friend_requests", jsonObject);
		}
		
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostUserFriendsRequests> (www);
		}
	}

	//IN USE
	//WWW template(Put User Friends Cancel Request)
	//
	public class UserFriendsRequestCancel : BaseTemplate
	{
		public WWW GetWWW (long id)
		{
			// The request id goes into the path and no body is sent. The accept and reject
			// templates below follow the same shape.
			string endPoint = string.Format ("user_friend_requests/{0}/cancel", id);
			RequestMethod method = RequestMethod.put;
			return HttpRequest.Build (method, endPoint);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutFriendRequestCancel> (www);
		}
	}

	//IN USE
	//WWW template(put User Friends Accept)
	//
	public class UserFriendsRequestAccept : BaseTemplate
	{
		public WWW GetWWW (long id)
		{
			string endPoint = string.Format ("user_friend_requests/{0}/accept", id);
			RequestMethod method = RequestMethod.put;

			return HttpRequest.Build (method, endPoint);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutFriendRequestAccept> (www);
		}
	}
	
	//IN USE
	//WWW template(Put User Friends Reject)
	//
	public class UserFriendsRequestReject:BaseTemplate
	{
		public WWW GetWWW (long id)
		{
			string endPoint = string.Format ("user_friend_requests/{0}/reject", id);
			RequestMethod method = RequestMethod.put;
			return HttpRequest.Build (method, endPoint);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutFriendRequestReject> (www);
		}
	}
	
	//IN USE
	//WWW template(User Friends Requesting)
	//
	public class UserFriendsRequestRequesting : BaseTemplate
	{
		public WWW GetWWW()
		{
			return HttpRequest.Build (RequestMethod.get, "user_friend_requests/requesting");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetFriendRequestingList>(www);
		}
	}

	//IN USE
	//WWW template(フレンド申請の待機リスト)
	//
	public class UserFriendsRequestPending : BaseTemplate
	{
		public WWW GetWWW()
		{
			return HttpRequest.Build (RequestMethod.get, "user_friend_requests/pending");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetFriendPendingList>(www);
		}
	}

	//IN USE
	//WWW template(User Friends Favorite)
	//
	public class UserFriendsFavorite : BaseTemplate
	{
		public WWW GetWWW (long id, bool favorite)
		{
			JSONObject jsonObject = new JSONObject ();

			string endPoint = string.Format ("user_friends/{0}/favorite", id);
			RequestMethod method = RequestMethod.put;

			// favorite is sent as a JSON boolean here, while UnitFavorite sends its favorite flag
			// as a number.
			jsonObject.Add ("favorite", favorite);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutFriendsFavorite> (www);
		}
	}

	//IN USE
	//WWW templete(Post User Friends Yells)
	//
	public class UserFriendsYells : BaseTemplate
	{
		public WWW GetWWW (long userid, bool isRetry)
		{
			string endPoint = string.Format ("user_friends/{0}/yell", userid);
			RequestMethod method = RequestMethod.post;

			JSONObject jsonObject = new JSONObject ();
			// The user id appears both in the path and in the body, next to a transaction id for
			// retries.
			jsonObject.Add ("id", (double)userid);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostUserFriendsYells> (www);
		}
	}

	//IN USE
	//ユニットの入手した最大数
	//2016/04/05
	public class UserUnitRecords : BaseTemplate
	{
		public WWW GetWWW (){
			return HttpRequest.Build (RequestMethod.get, "user_unit_records");
		}
		
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetUserUnitRecords>(www);
		}
	}

	//IN USE
	//WWW template(User Presents List)
	//
	public class UserPresentsList : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "user_presents");
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetUserPresentsList> (www);
		}
	}
	
	
	//IN USE
	// 20160324 プレゼント一覧の取得
	//WWW template(User Presents Recieved)
	public class UserPresentReceived : BaseTemplate
	{
		public WWW GetWWW (List<long> ids)
		{
			JSONObject jsonObject = new JSONObject ();	
			JSONArray jsonArray = new JSONArray ();

			// An empty list sends "ids": [], and a null list throws at ids.Count.
			for (int i = 0; i < ids.Count; i++) {
				jsonArray.Add ((double)ids [i]);
			}

			jsonObject.Add ("ids", jsonArray);

			return HttpRequest.Build (RequestMethod.put, "user_presents/received", jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutUserPresentReceived> (www);
		}
	}


	//IN USE
	//2016.04.12
	//WWW template(Get Quest Prepare)
	//
	public class QuestPrepare : BaseTemplate
	{
		public WWW GetWWW (long assist_user_id, long assist_user_unit_id, long assist_base_unit_id, long quest_id, long user_party_id, Dictionary<long, int> formationItems, long special_sally_id, string quest_key, bool request_sub_quest)
		{
			string endPoint = string.Format ("quests/{0}/user_quests", quest_id);
			RequestMethod method = RequestMethod.post;

			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			jsonObject.Add ("assist_user_id", (double)assist_user_id);
			jsonObject.Add ("assist_user_unit_id", (double)assist_user_unit_id);
			jsonObject.Add ("assist_base_unit_id", (double)assist_base_unit_id);
			jsonObject.Add ("user_party_id", (double)user_party_id);
			// quest_key is sent as a string and request_sub_quest as a JSON boolean.
			jsonObject.Add ("quest_key", quest_key);
			jsonObject.Add ("request_sub_quest", request_sub_quest);

			Boomlagoon.JSON.JSONArray battleItemsArray = new Boomlagoon.JSON.JSONArray ();
			// Each dictionary entry becomes an object whose id and amount are written as strings
			// through ToString. This differs from QuestResultBase and UserBattleItemDisposal,
			// which send the same pair as numbers. The entries follow the dictionary's enumeration
			// order.
			foreach (KeyValuePair<long, int> battleItem in formationItems) {
				Boomlagoon.JSON.JSONObject battleItemObject = new Boomlagoon.JSON.JSONObject ();
				battleItemObject.Add ("id", battleItem.Key.ToString ());
				battleItemObject.Add ("amount", battleItem.Value.ToString ());
				battleItemsArray.Add (battleItemObject);
			}
			jsonObject.Add ("battle_items", battleItemsArray);

			// A special_sally_id of 0 means none, and then the key is left out of the body
			// entirely.
			if (special_sally_id != 0L) {
				jsonObject.Add ("special_sally_id", (double)special_sally_id);
			}
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}


		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostQuestPrepare> (www);
		}
	}
	//WWW template(Put Quest Continue)
	//
	public class QuestContinue : BaseTemplate
	{
		public WWW GetWWW (long quest_id, string quest_key, int consume_magic_stone_amount, bool isRetry = false)
		{
			string endPoint = string.Format ("quests/{0}/user_quests/continued", quest_id);
			RequestMethod method = RequestMethod.put;

			// quest_id goes into the path and into the body as well. consume_magic_stone_amount
			// and a transaction id follow it.
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("quest_id", (double)quest_id);
			jsonObject.Add ("quest_key", quest_key);
			jsonObject.Add ("consume_magic_stone_amount", (double)consume_magic_stone_amount);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutQuestContinue> (www);
		}
	}

	//IN USE
	//WWW templete(Put Quest Result)

	/// <summary>
	/// Result Quest Base
	/// </summary>
	public abstract class QuestResultBase<T> : BaseTemplate where T:HttpResponse
	{
		/// <summary>
		/// Set only by SerializeJson and read by the subclasses' GetEndPoint. SerializeJson must
		/// therefore run on the same instance before GetWWW(JSONObject); otherwise the path is
		/// built with the default 0.
		/// </summary>
		protected long quest_id;

		public abstract string GetEndPoint ();

		public abstract RequestMethod GetMethod ();

		/// <summary>
		/// Builds the result body. clear_time is written only when clear_record has a value. The
		/// three drop lists and the achievement ids become numeric arrays, and null entries in
		/// useBattleItems are skipped. option is added only when actionlog is non-null. The
		/// transaction id comes last, so a non-retry call also replaces the saved id.
		/// </summary>
		public virtual JSONObject SerializeJson(long quest_id,int gold_amount,long? clear_record,List<long> dropped_wave_enemy_ids,List<long> dropped_equipment_wave_enemy_ids,List<long>dropped_item_wave_enemy_ids, long[] achievementIds, int cleared, long user_quest_history_id,List<Dictionary<string,object>> useBattleItems,Boomlagoon.JSON.JSONObject actionlog = null,bool isRetry = false)
		{
			this.quest_id = quest_id;
			
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("gold_amount", (double)gold_amount);
			if (clear_record.HasValue) {
				jsonObject.Add ("clear_time", (double)clear_record.Value);
			}
		

			// achievement_ids=1,2,3,4,5,6

			JSONArray achievement_ids_array = new JSONArray ();
			// A null achievementIds array throws here, and null drop lists throw at their Count
			// reads. Empty collections simply produce empty arrays.
			foreach (var achievementId in achievementIds) {
				achievement_ids_array.Add ((double)achievementId);
			}
			jsonObject.Add ("achievement_ids", achievement_ids_array);
			// ここまで。


			// cleared=1または0
			jsonObject.Add ("cleared", (double)cleared);
			// ここまで。


			//ドロップした敵の配列のためのやつ。
			JSONArray dropped_wave_enemy_ids_array = new JSONArray ();
			for (int i = 0; i < dropped_wave_enemy_ids.Count; i++) {
				dropped_wave_enemy_ids_array.Add ((double)dropped_wave_enemy_ids [i]);
			}
			jsonObject.Add ("dropped_wave_enemy_ids", dropped_wave_enemy_ids_array);
			//

			JSONArray dropped_equipment_wave_enemy_ids_array = new JSONArray ();
			for (int i = 0; i < dropped_equipment_wave_enemy_ids.Count; i++) {
				dropped_equipment_wave_enemy_ids_array.Add ((double)dropped_equipment_wave_enemy_ids [i]);
			}
			jsonObject.Add ("dropped_equipment_wave_enemy_ids", dropped_equipment_wave_enemy_ids_array);

			JSONArray dropped_item_wave_enemy_ids_array = new JSONArray ();
			for (int i = 0; i < dropped_item_wave_enemy_ids.Count; i++) {
				dropped_item_wave_enemy_ids_array.Add ((double)dropped_item_wave_enemy_ids [i]);
			}
			jsonObject.Add ("dropped_item_wave_enemy_ids", dropped_item_wave_enemy_ids_array);


			//バトルで使用したアイテムのID
			JSONArray battleItemsIdsArray = new JSONArray ();
			for (int i = 0; i < useBattleItems.Count; i++) {
				if (useBattleItems [i] != null) {
					Boomlagoon.JSON.JSONObject battleItemObject = new Boomlagoon.JSON.JSONObject ();
					// The casts unbox, so each dictionary must hold a boxed long under "id" and a
					// boxed int under "amount". A boxed int stored under "id", for example, throws
					// InvalidCastException.
					battleItemObject.Add ("id", (double)(long)useBattleItems [i] ["id"]);
					battleItemObject.Add ("amount", (double)(int)useBattleItems [i] ["amount"]);
					battleItemsIdsArray.Add (battleItemObject);
				}
			}
			jsonObject.Add ("battle_items", battleItemsIdsArray);

			jsonObject.Add ("user_quest_history_id", (double)user_quest_history_id);


			if(actionlog != null){
				jsonObject.Add ("option", actionlog);
			}
			
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));
			
			return jsonObject;
		}

		/// <summary>
		/// Sends a body that was built earlier, such as one returned by SerializeJson. The body
		/// keeps the transaction_id it already holds, so a resend through this overload reuses that
		/// id.
		/// </summary>
		public virtual WWW GetWWW (JSONObject jsonObject)
		{
			return HttpRequest.Build (GetMethod (), GetEndPoint (), jsonObject);
		}

		public virtual WWW GetWWW (long quest_id, int gold_amount, long? clear_record, List<long> dropped_wave_enemy_ids, List<long> dropped_equipment_wave_enemy_ids, List<long>dropped_item_wave_enemy_ids, long[] achievement_ids, int cleared, long user_quest_history_id, List<Dictionary<string,object>> useBattleItems, Boomlagoon.JSON.JSONObject actionlog = null, bool isRetry = false)
		{
			// SerializeJson runs first, so quest_id is set before GetEndPoint reads it.
			JSONObject jsonObject = SerializeJson (quest_id, gold_amount, clear_record, dropped_wave_enemy_ids, dropped_equipment_wave_enemy_ids, dropped_item_wave_enemy_ids, achievement_ids, cleared, user_quest_history_id, useBattleItems, actionlog, isRetry);

			return HttpRequest.Build (GetMethod (), GetEndPoint (), jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			// T is fixed by the subclass: PutQuestResult for QuestResult and
			// PostQuestPartyPossession for QuestPartyPossession.
			return DeserializeJSON<T> (www);
		}
	}

	/// <summary>
	/// Quest result.
	/// </summary>
	public class QuestResult : QuestResultBase<PutQuestResult>
	{
		public override string GetEndPoint ()
		{
			// With quest_id 12 this yields "quests/12/user_quests", which is sent as a PUT.
			return string.Format ("quests/{0}/user_quests", quest_id);
		}

		public override RequestMethod GetMethod ()
		{
			return RequestMethod.put;
		}
	}

	/// <summary>
	/// Quest party possession.
	/// </summary>
	public class QuestPartyPossession : QuestResultBase<PostQuestPartyPossession>
	{
		public override string GetEndPoint ()
		{
			// With quest_id 12 this yields "quests/12/user_quests/user_party_possessions", which
			// is sent as a POST with the same body as QuestResult.
			return string.Format ("quests/{0}/user_quests/user_party_possessions", quest_id);
		}

		public override RequestMethod GetMethod ()
		{
			return RequestMethod.post;
		}
	}

	//IN USE
	//WWW template(Update User Party Possession)
	//
	public class UserPartyPossession : BaseTemplate
	{
		public WWW GetWWW (long user_party_id, int force_feedback, bool isRetry)
		{
			string endPoint = string.Format ("user_parties/{0}/user_party_possessions", user_party_id);
			RequestMethod method = RequestMethod.put;

			JSONObject jsonObject = new JSONObject ();
			// force_feedback is sent as a number alongside a transaction id.
			jsonObject.Add ("force_feedback", (double)force_feedback);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutUserPartyPossession> (www);
		}
	}

	//IN USE
	//WWW template(TreasureCompleted）
	//
	public class TreasureComplete : BaseTemplate
	{
		public WWW GetWWW (long treasure_group_id)
		{
			// Marks a treasure group as completed through a path id and sends no body.
			string endPoint = string.Format ("user_treasure_groups/{0}/completed", treasure_group_id);
			RequestMethod method = RequestMethod.put;
			
			return HttpRequest.Build (method, endPoint);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutTreasureCompleted> (www);
		}
	}

	//IN USE
	//WWW templete(GetUserMission)
	//
	public class UserMission : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "user_missions");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetUserMission> (www);
		}
	}

	////IN USE
	//// WWW template(For enhance)
	////
	public class Enhance : BaseTemplate
	{
		public WWW GetWWW (long id, List<long> element_user_unit_id)
		{
			string endPoint = string.Format ("user_units/{0}/grown", id);
			RequestMethod method = RequestMethod.put;
			JSONObject jsonObject = new JSONObject ();

			// The unit id appears both in the path and in the body. The material ids become a
			// numeric array, and an empty list sends an empty array.
			jsonObject.Add ("id", (double)id);

			JSONArray element_user_unit_id_array = new JSONArray ();
			for (int i = 0; i < element_user_unit_id.Count; i++) {
				element_user_unit_id_array.Add ((double)element_user_unit_id [i]);
			}

			jsonObject.Add ("element_user_unit_id", element_user_unit_id_array);
		
			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutEnhance> (www);
		}
	}
	
	//IN USE
	//WWW template(For evolution)
	//
	public class Evolution : BaseTemplate
	{
		public WWW GetWWW (long id, long evolution_pattern_id, List<long> element_user_unit_id)
		{
			string endPoint = string.Format ("user_units/{0}/evolved", id);
			RequestMethod method = RequestMethod.put;
			JSONObject jsonObject = new JSONObject ();

			jsonObject.Add ("id", (double)id);
			// The same layout as Enhance, with evolution_pattern_id added.
			jsonObject.Add ("evolution_pattern_id", (double)evolution_pattern_id);

			JSONArray element_user_unit_id_array = new JSONArray ();
			for (int i = 0; i < element_user_unit_id.Count; i++) {
				element_user_unit_id_array.Add ((double)element_user_unit_id [i]);
			}
			
			jsonObject.Add ("element_user_unit_id", element_user_unit_id_array);
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutEvolution> (www);
		}
	}

	// IN USE
	// WWW template(Set a Equipment to an Unit)
	// 
	public class Equipment : BaseTemplate
	{
		public WWW GetWWW (long user_unit_id, long? user_equipment_id)
		{
			string endPoint = string.Format ("user_units/{0}/equipment", user_unit_id);
			RequestMethod method = RequestMethod.put;
			JSONObject jsonObject = new JSONObject ();
			
			// When no equipment id is given, the body is an empty object and the user_equipment_id
			// key is absent.
			if (user_equipment_id.HasValue) {
				jsonObject.Add ("user_equipment_id", user_equipment_id.HasValue ? (JSONValue)(double)user_equipment_id.Value : null);
			}
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutEquipment> (www);
		}
	}

	//IN USE
	//WWW template(For UserParty)
	//
	public class UserParty : BaseTemplate
	{
		/// <summary>
		/// Filled by Set_User_parties and never cleared in this class. Every GetWWW call on the
		/// same instance therefore sends every party added so far, so a new instance is needed for
		/// each separate request.
		/// </summary>
		List<User_parties> user_partiesList = new List<User_parties> ();

		/// <summary>
		/// One party's contents: its id, its unit ids in list order, and its support slot entries.
		/// </summary>
		public class User_parties
		{
			public long user_party_id;
			public List<long> user_unit_ids = new List<long> ();
			public List<DRConstant.SupportSlot> user_support_slot_units = new List<DRConstant.SupportSlot> ();
		}
		
		
		/// <summary>
		/// Appends without checking for duplicates; adding the same party twice sends it twice.
		/// </summary>
		public void Set_User_parties (User_parties user_parties)
		{
			user_partiesList.Add (user_parties);
		}
		
		/// <summary>
		/// Serializes each stored party as an object holding user_party_id, user_unit_ids and
		/// user_support_slot_units. These objects are wrapped in the user_parties array, and
		/// set_party_id sits beside that array.
		/// </summary>
		public WWW GetWWW (long set_party_id)
		{
			string endPoint = "user_party_units";
			RequestMethod method = RequestMethod.put;
			JSONObject jsonObject = new JSONObject ();
			JSONArray user_partiesArray = new JSONArray ();

			// 第何編成か。
			for (int i = 0; i < user_partiesList.Count; i++) {

				JSONObject user_partiesObject = new JSONObject ();
				JSONArray user_unit_idsArray = new JSONArray ();
				JSONArray user_support_slot_unitsArray = new JSONArray ();
				
				for (int j = 0; j < user_partiesList[i].user_unit_ids.Count; j++) {
					user_unit_idsArray.Add ((double)user_partiesList [i].user_unit_ids [j]);
				}
				
				for (int j = 0; j < user_partiesList[i].user_support_slot_units.Count; j++) {
					JSONObject user_support_slotObject = new JSONObject ();
					user_support_slotObject.Add("slot_row_number", (double)user_partiesList[i].user_support_slot_units[j].SlotRowNumber);
					user_support_slotObject.Add("slot_column_number", (double)user_partiesList[i].user_support_slot_units[j].SlotColumnNumber);
					
					
					// An empty support slot sends an explicit JSON null for user_unit_id instead
					// of leaving the key out, so the row and column still reach the server.
					if (user_partiesList[i].user_support_slot_units[j].PlayerUnitInstance == null)
						user_support_slotObject.Add("user_unit_id", new JSONValue(JSONValueType.Null));
					else
						user_support_slotObject.Add("user_unit_id", (double)user_partiesList[i].user_support_slot_units[j].PlayerUnitInstance.ID);
					user_support_slot_unitsArray.Add(user_support_slotObject);
				}
				
				user_partiesObject.Add ("user_party_id", (double)user_partiesList [i].user_party_id);
				user_partiesObject.Add ("user_unit_ids", user_unit_idsArray);
				user_partiesObject.Add ("user_support_slot_units", user_support_slot_unitsArray);
				user_partiesArray.Add (user_partiesObject);
			}
			jsonObject.Add ("user_parties", user_partiesArray);
			jsonObject.Add ("set_party_id", (double)set_party_id);
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutUserParty> (www);
		}
	}

	//IN USE
	// 20150522
	//WWW template(For UserParty)
	public class UserPartyFeedback : BaseTemplate
	{
		public WWW GetWWW (long user_party_id)
		{
			string endPoint = "user_parties/feedback_scheduled_time";
			RequestMethod method = RequestMethod.post;
			JSONObject jsonObject = new JSONObject ();
		
			// userPartyIDを加える。
			jsonObject.Add ("user_party_id", (double)user_party_id);
		

			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			
			return DeserializeJSON<PostUserPartyFeedback> (www);
		}
	}

	//IN USE
	//WWW template(For Favorite)
	//
	public class UnitFavorite : BaseTemplate
	{
		public WWW GetWWW (long id, int favorite)
		{
			string endPoint = string.Format ("user_units/{0}/favorite", id);
			RequestMethod method = RequestMethod.put;
			JSONObject jsonObject = new JSONObject ();
		
			// The body key ":id" is written literally, colon included, next to the numeric
			// favorite flag.
			jsonObject.Add (":id", (double)id);
			jsonObject.Add ("favorite", (double)favorite);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON <PutFavorite> (www);
		}
	}

	//IN USE
	//WWW template(For Sale)
	//
	public class UnitSale : BaseTemplate
	{
		public WWW GetWWW (List<long> user_unit_ids)
		{
			string endPoint = "user_units";
			// A DELETE request that carries a body listing the unit ids.
			RequestMethod method = RequestMethod.delete;
			JSONObject jsonObject = new JSONObject ();
			
			JSONArray user_unit_idsArray = new JSONArray ();
			
			for (int i = 0; i < user_unit_ids.Count; i++) {
				user_unit_idsArray.Add ((double)user_unit_ids [i]);
			}
			jsonObject.Add ("user_unit_ids", user_unit_idsArray);
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		//IN USE
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<DeleteSale> (www);
		}
	}

	//WWW template(Post Invite Registration)
	public class InviteRegistration : BaseTemplate
	{
		public WWW GetWWW (string invite_code)
		{
			string endPoint = "user_invites";
			RequestMethod method = RequestMethod.post;

			JSONObject jsonObject = new JSONObject ();
			// Sends the invite code in the body. Notice that UserSearchBasedOnInviteCode puts its
			// code in the path instead.
			jsonObject.Add ("invite_code", invite_code);

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostInviteRegistration> (www);
		}
	}

	//IN USE
	//MagicStonePaymentBegin
	public class MagicStonePaymentBegin : BaseTemplate
	{
		public WWW GetWWW (long id)
		{
			string endPoint = "shop/purchases/magic_stone/draft";
			RequestMethod method = RequestMethod.post;
			
			JSONObject jsonObject = new JSONObject ();
			// Opens a purchase draft for the item id. MagicStonePaymentStateUpdate and
			// MagicStonePaymentComplete later address that draft by id.
			jsonObject.Add ("id", (double)id);
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostMagicStonePaymentBegin> (www);
		}
	}
	
	//IN USE
	//MagicStonePaymentStateUpdate
	public class MagicStonePaymentStateUpdate : BaseTemplate
	{
		public WWW GetWWW (long id, int status)
		{
			string endPoint = "shop/purchases/magic_stone/draft/";
			RequestMethod method = RequestMethod.put;
			
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("status", (double)status);
			
			// The id is appended to a path that ends in a slash; id 42 gives
			// "shop/purchases/magic_stone/draft/42".
			return HttpRequest.Build (method, endPoint + id, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutMagicStonePaymentStateUpdate> (www);
		}
	}
	
	//IN USE
	//MagicStonePaymentComplete
	public class MagicStonePaymentComplete : BaseTemplate
	{
		public WWW GetWWW (long id,string itunes_receipt_data = "",string itunes_product_id = "",string android_purchase_data = "",string android_data_signature = "",string android_product_id = "")
		{
			string endPoint = "shop/purchases/magic_stone/";
			RequestMethod method = RequestMethod.put;
			
			JSONObject jsonObject = new JSONObject ();

			// The WWWForm is filled alongside the JSON body and passed to Build with it.
			WWWForm form = new WWWForm ();
			// A GameObject named "GARVONO" with this component has to be in the scene. If it is
			// not, Find returns null and this line throws.
			GARVONO.JALMEVIODataObject obj = GameObject.Find ("GARVONO").GetComponent<GARVONO.JALMEVIODataObject> ();
			
			// Only iPhone and Android builds add a payment object and store fields. On any other
			// platform the JSON body stays empty and the form gets only the shared fields below.
			// The platform arguments default to empty strings.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
					JSONObject paymentObject = new JSONObject ();
					paymentObject.Add ("itunes_receipt_data", itunes_receipt_data);
					paymentObject.Add ("itunes_product_id", itunes_product_id);
					paymentObject.Add ("c-v", obj.JALMEVIOGameVersion);
				jsonObject.Add ("payment", paymentObject);
				form.AddField ("iapid", itunes_product_id);
				form.AddField ("receipt_token", itunes_receipt_data);
			}else if (Application.platform == RuntimePlatform.Android ) {
				JSONObject paymentObject = new JSONObject ();
				paymentObject.Add ("android_purchase_data", android_purchase_data);
				paymentObject.Add ("android_data_signature", android_data_signature);
				paymentObject.Add ("android_product_id", android_product_id);
				paymentObject.Add ("c-v", obj.JALMEVIOGameVersion);
				jsonObject.Add ("payment", paymentObject);
				form.AddField ("iapid", android_product_id);
				form.AddField ("inapp_data", android_purchase_data);
				form.AddField ("receipt_token", android_data_signature);
			}
			
			// These fields are added on every platform and read from the
			// GARVONO.JALMEVIODataObject found above.
			form.AddField ("status", "success");
			form.AddField ("user_id", obj.JALMEVIOUserID);
			form.AddField ("session_key", obj.JALMEVIOSessionKey);
			form.AddField ("game_id", obj.JALMEVIOGameID);
			form.AddField ("platform_id", obj.JALMEVIOPlatform);
			form.AddField ("country_id", obj.JALMEVIOCountryID);
			form.AddField ("lang", obj.JALMEVIOLang);

			
			// The id is appended directly; id 7 gives "shop/purchases/magic_stone/7".
			return HttpRequest.Build (method, endPoint + id, jsonObject,form);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutMagicStonePaymentComplete> (www);
		}
	}
	
	//IN USE
	//ShopBegin
	public class ShopBegin : BaseTemplate
	{
		public WWW GetWWW (long id, int amount)
		{
			string endPoint = "shop/exchanges/";
			RequestMethod method = RequestMethod.post;
			
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("amount", (double)amount);
			
			// The id is appended after the trailing slash, so id 7 gives "shop/exchanges/7". Only
			// amount goes in the body.
			return HttpRequest.Build (method, endPoint + id, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostShopExchangeBegin> (www);
		}
	}
	
	//IN USE
	//ShopComplete
	public class ShopComplete : BaseTemplate
	{
		public WWW GetWWW (long id)
		{
			// Completes an exchange with the id in both the path and the body.
			string endPoint = string.Format ("shop/exchanges/{0}", id);
			RequestMethod method = RequestMethod.put;
			
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("id", (double)id);
			
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutShopExchangeComplete> (www);
		}
	}

	//IN USE
	///2015.05.06
	//WWW template(For Gacha Free Result)
	public class GachaFreeResult : BaseTemplate
	{
		public WWW GetWWW (long gacha_id, int draw_count,int time_service = 0,bool isRetry = false)
		{
			string endPoint = string.Format ("gachas/{0}/user_units", gacha_id);
			RequestMethod method = RequestMethod.post;
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("draw_count", (double)draw_count);

			// A time_service of 0, the default, leaves the key out; any other value is sent.
			if (time_service != 0) {
				jsonObject.Add ("time_service", (double)time_service);
			}

			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostGachaFreeResult> (www);
		}
	}

	//IN USE
	//WWW template(For Gacha Paid Result)
	public class GachaPaidResult : BaseTemplate
	{
		public WWW GetWWW (long gacha_id, int consumption_type, int draw_count, bool isRetry = false)
		{
			string endPoint = string.Format ("gachas/{0}/user_units", gacha_id);
			RequestMethod method = RequestMethod.post;
			JSONObject jsonObject = new JSONObject ();
			// The key ":gacha_id" is written literally, and the same id also goes into the path.
			jsonObject.Add (":gacha_id", (double)gacha_id);
			jsonObject.Add ("consumption_type", (double)consumption_type);
			jsonObject.Add ("draw_count", (double)draw_count);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (method, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostGachaPaidResult> (www);
		}
	}

	//IN USE
	//WWW template(For Tickets Result)
	public class GachaTicketsResult : BaseTemplate
	{
		public WWW GetWWW (long gacha_id, int draw_count, bool isRetry = false)
		{
			RequestMethod method = RequestMethod.post;
			string endPoint = string.Format ("gachas/{0}/user_units", gacha_id);
			JSONObject jsonObject = new JSONObject ();

			// The same body as GachaPaidResult but without consumption_type; the reply parses into
			// PostTicektGacha.
			jsonObject.Add (":gacha_id", (double)gacha_id);
			jsonObject.Add ("draw_count", (double)draw_count);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));
				
			return HttpRequest.Build (method, endPoint, jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostTicektGacha> (www);
		}
	}

	//IN USE
	//WWW template(For GachaWinner)
	//2016.08.19
	public class GachaWinner : BaseTemplate
	{
		public WWW GetWWW ()
		{
			// A GET request with no body.
			return HttpRequest.Build (RequestMethod.get, "gachas/winners");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetGachaWinner>(www);
		}
	}
	

	//WWW template(Get Bonus Copperation List)
	//IN USE
	// コーポレーションボーナスの取得
	public class BounusCopperationList : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "cooperation_bonuses");
		}


		public HttpResponse DeserializeJSON (WWW www)
		{
			// The reply is parsed into HttpResponse.EmptyResponse rather than a dedicated type.
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//IN USE
	//WWW template(For PostBounusPresent)
	//20150528
	public class BounusPresent : BaseTemplate
	{
		public WWW GetWWW (int post_facebook, int post_twitter)
		{
			JSONObject jsonObject = new JSONObject ();
			// Both flags go out as numbers, not JSON booleans.
			jsonObject.Add ("post_facebook", (double)post_facebook);
			jsonObject.Add ("post_twitter", (double)post_twitter);

			return HttpRequest.Build (RequestMethod.post, "cooperation_bonuses", jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//引き継ぎ
	//WWW template(Get MigrateUserInfo)
	//引き継ぎ情報の取得
	//iOSのみ
	public class MigrateUserInfo : BaseTemplate
	{
		public WWW GetWWW ()
		{
			// A GET request with no body; the reply parses into GetMigrateUserInfo.
			return HttpRequest.Build (RequestMethod.get, "user_transfer");
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetMigrateUserInfo> (www);
		}
	}

	//IN USE
	//WWW template(Put MigrateUserInfo)
	//
	public class MigrateRegister : BaseTemplate
	{
		public WWW GetWWW (string mail_address, string password, int secret_question, string secret_question_value)
		{
			JSONObject jsonObject = new JSONObject ();
			// The mail address, password and secret answer go in the JSON body of a PUT to the
			// same path as the GET in MigrateUserInfo.
			jsonObject.Add ("mail_address", mail_address);
			jsonObject.Add ("password", password);
			jsonObject.Add ("secret_question", (double)secret_question);
			jsonObject.Add ("secret_question_value", secret_question_value);

			return HttpRequest.Build (RequestMethod.put, "user_transfer", jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//WWW template(Put MigrateUserInfo)
	//IN USE
	//
	public class MigrateExcute : BaseTemplate
	{
		public WWW GetWWW (string mail_address, string password, string uuid)
		{


			JSONObject jsonObject = new JSONObject ();
			// Sends the mail address and password together with the device uuid to a path separate
			// from the one MigrateRegister uses.
			jsonObject.Add ("mail_address", mail_address);
			jsonObject.Add ("password", password);
			jsonObject.Add ("uuid", uuid);

			return HttpRequest.Build (RequestMethod.put, "user/shifted", jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}
	//
	//IN USE
	//WWW templete(GetMyPageResource ResourceManifest)
	//
	public class Manifest : BaseTemplate
	{
		public WWW GetWWW ()
		{
			return HttpRequest.Build (RequestMethod.get, "resource/manifest");
		}

		/// <summary>
		/// Returns the decrypted content string through result. When the body is empty, result
		/// keeps whatever value the caller passed in.
		/// </summary>
		public void DeserializeJSON (WWW www, ref string result)
		{
			if (www.bytes.Length > 0) {
				result = GetContent (www);
			} 
		}
	}
	//
	//IN USE
	//WWW templete(Post a command post option register)
	//
	public class OptionRegister : BaseTemplate
	{
		public WWW GetWWW (long option_id, string value)
		{
			// The option id goes into the path and the new value is sent as a string.
			string endPoint = string.Format ("user_options/{0}", option_id);
			JSONObject jsonObject = new JSONObject ();
			jsonObject.Add ("value", value);

			return HttpRequest.Build (RequestMethod.put, endPoint, jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//WWW templete(Post a command post option current)
	//IN USE
	//
	public class OptionCurrent : BaseTemplate
	{
		public WWW GetWWW ()
		{
			// A GET request with no body; the reply parses into GetOptionCurrent.
			return HttpRequest.Build (RequestMethod.get, "user_options");
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetOptionCurrent> (www);
		}
	}
	
	//IN USE
	// シリアルコードを使用するときの実装
	public class SerialCode : BaseTemplate
	{
		public WWW GetWWW (string value)
		{
			// The code is placed into the path without escaping, and no body is sent.
			string endPoint = string.Format ("serial_codes/{0}/used", value);
			RequestMethod method = RequestMethod.put;

			return HttpRequest.Build (method, endPoint);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PutSerialCode> (www);
		}
	}
	
	
	//IN USE
	// 装備品売却
	public class EquipmentSale : BaseTemplate
	{
		public WWW GetWWW (List<long> user_equipment_ids)
		{
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			Boomlagoon.JSON.JSONArray user_equipment_idsArray = new Boomlagoon.JSON.JSONArray ();
			
			for (int i = 0; i < user_equipment_ids.Count; i++) {
				user_equipment_idsArray.Add ((double)user_equipment_ids [i]);
			}
			// The equipment ids form a numeric array in the body of a DELETE request.
			jsonObject.Add ("user_equipment_ids", user_equipment_idsArray);
			
			return HttpRequest.Build (RequestMethod.delete, "user_equipments", jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<DeleteSaleEquipment> (www);
		}
	}

	//IN USE
	//バトルアイテム作成完了通知
	//2016/13/09
	public class UserBattleItem : BaseTemplate
	{
		public WWW GetWWW (long user_battle_item_recipe_id, int amount,bool isRetry)
		{
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			jsonObject.Add ("user_battle_item_recipe_id", (double)user_battle_item_recipe_id);
			jsonObject.Add ("amount", (double)amount);
			
			
			// Applies the same rule as GetTransactionID, written out inline: the id is reused on
			// retry, and otherwise a new one is created and saved under the shared key.
			if (isRetry) {
				jsonObject.Add ("transaction_id", DRPlayerPrefs.GetString ("transactionIDForRetry"));
			} else {
				string transactionId = Crypto.CreateTransactionID ();
				DRPlayerPrefs.SetString ("transactionIDForRetry", transactionId);
				jsonObject.Add ("transaction_id", transactionId);
			}
			
			return HttpRequest.Build (RequestMethod.post, "user_battle_items", jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostUserBattleItem> (www);
		}
	}
	
	//IN USE
	//バトルアイテム破棄通知
	//2016/13/09
	public class UserBattleItemDisposal : BaseTemplate
	{
		public WWW GetWWW (Dictionary<long,int> battleItemDict, long user_quest_history_id, bool isRetry)
		{
			
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			Boomlagoon.JSON.JSONArray battleItemsArray = new Boomlagoon.JSON.JSONArray ();
			// Unlike QuestPrepare, id and amount are sent as numbers here. quest_history_id and a
			// transaction id follow the array.
			foreach (KeyValuePair<long, int> battleItem in battleItemDict) {
				Boomlagoon.JSON.JSONObject dictObject = new Boomlagoon.JSON.JSONObject ();
				dictObject.Add ("id", (double)battleItem.Key);
				dictObject.Add ("amount", (double)battleItem.Value);
				battleItemsArray.Add (dictObject);
			}
			jsonObject.Add ("battle_items", battleItemsArray);
			jsonObject.Add ("quest_history_id", (double)user_quest_history_id);
			jsonObject.Add ("transaction_id", GetTransactionID (isRetry));

			return HttpRequest.Build (RequestMethod.post, "user_battle_items/disposal", jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<PostUserBattleItemDisposal> (www);
		}
	}
	
	//IN USE
	public class PostVideoUploadInfo : BaseTemplate
	{
		public WWW GetWWW (long questID, bool shareYoutube, bool shareNiconico, bool shareTwitter, bool shareFacebook)
		{
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			jsonObject.Add ("quest_id", (double)questID);

			Boomlagoon.JSON.JSONArray platformArray = new Boomlagoon.JSON.JSONArray ();
			
			// Each true flag appends its fixed platform string, in parameter order. When every
			// flag is false, an empty platforms array is sent.
			if (shareYoutube) {
				platformArray.Add ("youtube");
			}
			if (shareNiconico) {
				platformArray.Add ("nicovideo");
			}
			if (shareTwitter) {
				platformArray.Add ("twitter");
			}
			if (shareFacebook) {
				platformArray.Add ("facebook");
			}
			jsonObject.Add ("platforms", platformArray);
			
			return HttpRequest.Build (RequestMethod.post, "videos/uploaded_information", jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//IN USE
	public class PostVideoViewInfo : BaseTemplate
	{
		public WWW GetWWW (long questID)
		{
			Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject ();
			// Sends only the quest id.
			jsonObject.Add ("quest_id", (double)questID);
			
			return HttpRequest.Build (RequestMethod.post, "videos/viewed_information", jsonObject);
		}
		
		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse> (www);
		}
	}

	//IN USE
	//WWW template(Settings)
	public class Settings : BaseTemplate
	{
		public WWW GetWWW ()
		{
			JSONObject jsonObject = new JSONObject ();
			// A GET request built with a body holding tb set to "settings".
			jsonObject.Add ("tb", "settings");
			return HttpRequest.Build (RequestMethod.get, "settings", jsonObject);
		}

		public HttpResponse DeserializeJSON (WWW www)
		{
			return DeserializeJSON<GetSettings> (www);
		}
	}
	
	//2015.04.04	送信する時に使うコンテンツパラメータのテンプレート
	//※ DLパラメーターとは違う
	public class KakaoTalkTemplete : BaseTemplate
	{
		/// <summary>
		/// The placeholders are filled in order: escaped message, url, app id, app version and app
		/// name.
		/// </summary>
		public const string urlFormat = "kakaolink://sendurl?msg={0}&url={1}&appid={2}&appver={3}&appname={4}";
		
		public void Send (string message, string url)
		{
			
			string msg = WWW.EscapeURL (message).Replace ("+", "%20");
			string appid = SysGame.Config.BUNDLE_IDENTIFIER;
			string appver = SysGame.Config.VERSION;
			string appname = SysGame.Config.GAME_NAME;
			
			
			string kakaoLinkUrl = string.Format (urlFormat, msg, url, appid, appver, appname);
			
			// Hands the link to the operating system through Application.OpenURL; nothing is
			// returned.
			Application.OpenURL (kakaoLinkUrl);
		}
	}

	//LINE Templete
	//2015.08.11
	public class LineTemplate : BaseTemplate
	{

		/// <summary>
		/// Send the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		public void Send (string message)
		{
			// Escapes the message the same way KakaoTalkTemplete does and appends it to a fixed
			// link prefix.
			string msg = WWW.EscapeURL (message).Replace ("+", "%20");
			string url = "http://line.me/R/msg/text/?" + msg;
			Application.OpenURL (url);
		}
	}

	/// <summary>
	/// The base shared by every template. It holds the transaction-id rule and the response-reading
	/// pipeline that each DeserializeJSON calls.
	/// </summary>
	public abstract class BaseTemplate
	{
		/// <summary>
		/// The saved id lives under a single DRPlayerPrefs key shared by all templates. For
		/// example, a non-retry gacha call stores id A, and a retry of it then sends A again. Any
		/// non-retry call from another template in between would overwrite A, so the resend would
		/// carry the new id.
		/// </summary>
		protected string GetTransactionID (bool isRetry)
		{
			if (!isRetry) {
				string transactionId = Crypto.CreateTransactionID ();
				DRPlayerPrefs.SetString ("transactionIDForRetry", transactionId);
			}
			return DRPlayerPrefs.GetString ("transactionIDForRetry");
		}

		// これより下は、サーバーからのレスポンスを翻訳し、
		// パースした結果をデシリアライズして返す機能。
		protected HttpResponse DeserializeJSON<T> (WWW www, bool crypted = true) where T : HttpResponse
		{
			// Reads the WWW's bytes, text and headers, then passes them to the overload that works
			// on raw data.
			byte[] bytes = www.bytes;
			string text = www.text;
			Dictionary<string,string> responseHeaders = www.responseHeaders;
		
			return DeserializeJSON<T>(bytes, text, responseHeaders, crypted);
		}

		protected HttpResponse DeserializeJSON<T>(byte[] bytes, string text, Dictionary<string,string> responseHeaders, bool crypted = true) where T : HttpResponse
		{
			HttpResponse res = null;

			// An empty body returns EmptyResponse for every T. Checks such as "res is PostLogin"
			// are therefore false in that case.
			if (bytes.Length == 0) {
				res = new HttpResponse.EmptyResponse ();
			} else if (crypted) {
				res = HttpResponse.Parse<T> (GetContent( bytes,text,responseHeaders));
			} else {
				res = HttpResponse.Parse<T> (GetDirectContent(bytes,text,responseHeaders));
			}

			return res;
		}

		protected string GetContent(WWW www)
		{
			return GetContent(www.bytes,www.text,www.responseHeaders);
		}

		protected string GetContent(byte[] bytes, string text, Dictionary<string,string> responseHeaders)
		{
			string content;
			Dictionary<string,object> response;
			string responseText;

			// Any CONTENT-ENCODING header, whatever its value, sends the bytes through gzip
			// decompression. Without the header, the WWW text is used as it is.
			responseText = responseHeaders.ContainsKey ("CONTENT-ENCODING") ? GetDecompressData (bytes,text) : text;
			// The "as" cast yields null when the top-level JSON is not an object, and the indexing
			// on the next line then throws.
			response = (Json.Deserialize (responseText)) as Dictionary<string,object>;

			// The envelope must contain string fields named content and iv. content is decrypted
			// with a fixed key string and the iv from this response.
			content = Crypto.Decryptor ((string)response ["content"],"REPLACE_WITH_KEY", (string)response ["iv"]);

			return content;
		}

		private Dictionary<string,object> GetDirectContent(byte[] bytes,  string text,  Dictionary<string,string> responseHeaders)
		{
			Dictionary<string,object> response;
			
			string responseText = responseHeaders.ContainsKey ("CONTENT-ENCODING") ? GetDecompressData (bytes,text) : text;
			response = (Json.Deserialize (responseText)) as Dictionary<string,object>;
			// Returns null when content is absent or not a JSON object; a missing content key
			// makes the indexer throw instead.
			return response ["content"] as Dictionary<string,object>;
		}
		
		private string GetDecompressData(byte[] bytes,string text)
		{
			
			// Decompresses the raw bytes with gzip; the text argument is not read.
			return Compression.GzipDecompress (bytes);
		}
	}
}
