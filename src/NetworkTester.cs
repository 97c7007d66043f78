/*
 * Draws an on-screen IMGUI debug panel that lets a tester fire single server API calls and read
 * the responses in the Unity console. OnGUI draws one button per EControlType value in a left
 * column. The chosen value is kept in currentControlType, and on later frames the matching section
 * method draws its fields and buttons in a right column. Several values have no section, so their
 * column stays empty. Buttons start coroutines that build a WWWTemplete request object, wait on
 * the WWW it returns, and then log either the decoded response or the error text. Awake loads a
 * name/uuid list from Resources and registers a log callback before any GUI frame runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ネットワークテスト用のGUIクラス
/// </summary>
public class NetworkTester : MonoBehaviour
{
	//===============================================
	//
	//
	// 型の定義
	//
	//
	//===============================================

	/// <summary>
	/// UUID確認用のクラス
	/// </summary>
	private class UUIDCheck
	{
		/// <summary>
		/// Display name, read from the first column of a UUIDList line; AutoCompleteTutorial sends
		/// it as the user name.
		/// </summary>
		public string name;
		/// <summary>
		/// Second column of the UUIDList line; AutoCompleteTutorial logs in with it as the UUID.
		/// </summary>
		public string uuid;
		/// <summary>
		/// Selection flag. LoadUUID sets it to false, and AutoCompleteTutorialAllUUIDList only
		/// processes entries where it is true.
		/// </summary>
		public bool check;
	}

	/// <summary>
	/// GUI切り替え用の列挙体
	/// </summary>
	private enum EControlType
	{
		/// <summary>
		/// The button order in the left column follows this declaration order, because OnGUI reads
		/// the names with Enum.GetNames, which returns them sorted by underlying value.
		/// </summary>
		Login,
		Tutorial,
		Master,
		SearchUser,
		UserParty,
		Friend,
		User,
		Present,
		Quest,
		Treasure,
		UnitAndEquipment,
		Invite,
		MagicStone,
		Shop,
		Gacha,
		SNS,
		Migrate,
		Resource,
		Option,
		SerialCode,
		BattleItem,
	}

	//===============================================
	//
	//
	// メンバー変数
	//
	//
	//===============================================

	/// <summary>
	/// 現在操作しようとしているコントロールタイプ
	/// </summary>
	private EControlType currentControlType;

	/// <summary>
	/// 全UUID
	/// </summary>
	private List<UUIDCheck> uuids = new List<UUIDCheck>();

	//----

	// Login
	private string login_uuid = "test_user";
	/// <summary>
	/// Initial text of the Login section's IP field; LoginIE receives whatever the field holds when
	/// the button is clicked.
	/// </summary>
	private string login_ipaddress = "192.168.0.1";

	//----

	// Tutorial
	private string tutorial_Uuid = string.Empty;
	/// <summary>
	/// Holds the Tutorial section's name field between frames; AutoCompleteTutorial passes it on to
	/// PutUserIE.
	/// </summary>
	private string tutorial_Name = string.Empty;

	//----

	// Master
	private string master_TableCsv = string.Empty;
	/// <summary>
	/// Raw text of the timestamp field, passed to MasterIE unparsed as a string.
	/// </summary>
	private string master_Timestamp = string.Empty;
	/// <summary>
	/// Initial app version text for the Master section; it is sent to GetMasterTable as typed.
	/// </summary>
	private string master_AppVersion = "3.2.0";

	//----

	// Friend
	private string friend_UserID = string.Empty;
	/// <summary>
	/// Friend ID fields are kept as text so the fields can hold partial input; FriendGUI parses
	/// them to long on every call.
	/// </summary>
	private string friend_UserFriendID = string.Empty;
	/// <summary>
	/// Request ID text. The cancel, accept and reject buttons all use its parsed value.
	/// </summary>
	private string friend_UserFriendRequestID = string.Empty;
	/// <summary>
	/// Toggle state that the favorite button sends along with the parsed user_friend_id.
	/// </summary>
	private bool friend_Favorite;

	//----

	// Present
	private string present_ids = string.Empty;

	//----

	// Quest
	private string quest_questID = string.Empty;
	/// <summary>
	/// Share toggles for the video upload. QuestGUI passes them to VideoUpload in the order
	/// youtube, niconico, twitter, facebook.
	/// </summary>
	private bool quest_shareYoutube = false;
	private bool quest_shareNico = false;
	private bool quest_shareTwitter = false;
	private bool quest_shareFacebook = false;

	//----

	// SNS
	private bool sns_Twitter;
	/// <summary>
	/// SNS toggles; SNSGUI passes them to BounusPresent, which turns each one into an int.
	/// </summary>
	private bool sns_Facebook;

	//===============================================
	//
	//
	// メソッド
	//
	//
	//===============================================

	/// <summary>
	/// GUIの更新時に呼ばれます。
	/// </summary>
	private void OnGUI()
	{
		// OnGUI runs several times per frame (layout, then input and repaint events). Every Begin
		// call below must be matched by its End in the same call, or GUILayout reports mismatched
		// groups.
		GUILayout.BeginHorizontal();

		// GUI.color tints every control drawn after it, so the selector column is green until the
		// color is reset to white before the section column.
		GUI.color = Color.green;
		GUILayout.BeginVertical(GUILayout.MinWidth(100));

		// Names are turned back into enum values with Enum.Parse. For example, clicking the button
		// labelled "Quest" sets currentControlType to EControlType.Quest.
		var names = System.Enum.GetNames(typeof(EControlType));
		for(int i = 0; i < names.Length; i++)
		{
			if(GUILayout.Button(names[i]))
			{
				// The selection stays in the field, so the chosen section keeps drawing on every
				// later GUI call until another button is clicked.
				currentControlType = (EControlType)System.Enum.Parse(typeof(EControlType), names[i]);
			}
		}
		GUILayout.EndVertical();

		GUI.color = Color.white;
		// The right column is opened even when the selected case has an empty body, so the layout
		// groups stay balanced.
		GUILayout.BeginVertical(GUILayout.MinWidth(200));
		// Cases that only break draw nothing, so their column stays empty; only the cases that
		// call a method show controls.
		switch(currentControlType)
		{
			case EControlType.Login:                LoginGUI();                      break;
			case EControlType.Tutorial:             TutorialGUI();                   break;
			case EControlType.Master:               MasterGUI();                     break;
			case EControlType.SearchUser:                                            break;
			case EControlType.UserParty:                                             break;
			case EControlType.Friend:               FriendGUI();                     break;
			case EControlType.User:                 UserGUI();                       break;
			case EControlType.Present:              PresentGUI();                    break;
			case EControlType.Quest:                QuestGUI();                      break;
			case EControlType.Treasure:             TreasureGUI();                   break;
			case EControlType.UnitAndEquipment:                                      break;
			case EControlType.Invite:                                                break;
			case EControlType.MagicStone:                                            break;
			case EControlType.Shop:                                                  break;
			case EControlType.Gacha:                                                 break;
			case EControlType.SNS:                  SNSGUI();                        break;
			case EControlType.Migrate:                                               break;
			case EControlType.Resource:                                              break;
			case EControlType.Option:                                                break;
			case EControlType.SerialCode:                                            break;
			case EControlType.BattleItem:                                            break;
		}
		GUILayout.EndVertical();

		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// ログイン関連のGUI
	/// </summary>
	private void LoginGUI()
	{
		// The server list is rebuilt on each GUI call. Each button passes its base URL to all
		// three change calls below.
		string[] server = new string[] 
		{
			"https://staging-01.example/", 
			"https://staging-02.example/", 
			"https://staging-03.example/",
			"https://develop-01.example/",
			"https://develop-02.example/",
		};		

		for (int i = 0; i < server.Length; i++) 
		{
			if(GUILayout.Button(server[i]))
			{ 
				// The API server, master server and resource server are all switched to the same
				// base URL in one click, so the requests that follow use that host.
				WWWTemplete.ChangeServer(server[i]);
				WWWTemplete.ChangeMasterServer(server[i]);
				WWWTemplete.ChangeResourceServer(server[i]);
			}
		}
		// WWWTemplete.url is read on every GUI call, so the label shows the value left by the most
		// recent ChangeServer.
		GUILayout.Label("server = " + WWWTemplete.url);

		if(GUILayout.Button("@GetAvailableServer"))
		{
			StartCoroutine(GetAvailableServerIE());
		}

		if(GUILayout.Button("@GlobalIPAddress"))
		{
			StartCoroutine(GlobalIPAddressIE());
		}

		// TextField returns the edited text. Storing it back in the field is what keeps the edit
		// from one GUI call to the next.
		login_uuid = GUILayout.TextField(login_uuid, GUILayout.MinWidth(100));
		login_ipaddress = GUILayout.TextField(login_ipaddress, GUILayout.MinWidth(100));
		if(GUILayout.Button("@Login"))
		{
			// The field values are copied into the coroutine at click time, so later edits to the
			// fields do not change a request that has already started.
			StartCoroutine(LoginIE(login_uuid, login_ipaddress));
		}

		if(GUILayout.Button("@GetSecretQuestion"))
		{
			StartCoroutine(GetSecretQuestionIE());
		}
	}

	/// <summary>
	/// サーバーの生死判定を取得するコルーチン
	/// </summary>
	private IEnumerator GetAvailableServerIE()
	{
		// The request coroutines below mostly share this shape: create a template, get a WWW from
		// it, yield it, then log the result.
		var template = new WWWTemplete.AvailableServer();
		// The using block disposes the WWW once the coroutine leaves the block after logging.
		using(var www = template.GetWWW())
		{
			// Yielding a WWW suspends the coroutine until the download finishes, so the checks
			// below run on a completed request.
			yield return www;
			if(www.isDone)
			{
				// A null or empty error string is treated as success. Any other value is logged as
				// an error and the body is not decoded.
				if(string.IsNullOrEmpty(www.error))
				{
					// The template decodes the response body. Its ToString output is what appears
					// in the console.
					Debug.Log (template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// クライアントのグローバルIPアドレスを返却し欲しいコルチーン
	/// </summary>
	private IEnumerator GlobalIPAddressIE()
	{
		// Asks the server for this client's global IP address; it takes no arguments.
		var template = new WWWTemplete.GlobalIpAddress();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ログインするコルチーン
	/// </summary>
	private IEnumerator LoginIE(string uuid, string ipAddress)
	{
		var template = new WWWTemplete.Login();
		// The device ID is a fixed literal; only the UUID and IP address come from the caller.
		using(var www = template.GetWWW(uuid, "SAMPLE_DEVICE_ID", ipAddress))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 秘密の質問の選択肢を取得するコルチーン
	/// </summary>
	private IEnumerator GetSecretQuestionIE()
	{
		// Fetches the secret question choices; takes no arguments.
		var template = new WWWTemplete.GetSecretQuestion();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// チュートリアル関連のGUI
	/// </summary>
	private void TutorialGUI()
	{
		// Each label and field pair sits in its own horizontal group, so the label stays on the
		// same row as its field.
		GUILayout.BeginHorizontal();
		GUILayout.Label("UUID : ");
		tutorial_Uuid = GUILayout.TextField(tutorial_Uuid);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Name : ");
		tutorial_Name = GUILayout.TextField(tutorial_Name);
		GUILayout.EndHorizontal();

		if(GUILayout.Button("AutoComplete"))
		{ 
			// Starts the full tutorial chain for the UUID and name currently typed in the two
			// fields.
			StartCoroutine(AutoCompleteTutorial(tutorial_Uuid, tutorial_Name));
		}
	}

	private IEnumerator TutorialIE(int progress, int goldAmount)
	{
		// 進行状態をサーバーに送る。
		var template = new WWWTemplete.Tutorial();
		// Sends the progress step; AutoCompleteTutorial calls it with steps 1 through 5. The
		// second argument is the constant 100.
		using(var www = template.GetWWW(progress, 100))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator TutorialInitialUnitIE(int initialUnitGroup, int progress)
	{
		// AutoCompleteTutorial calls this with group 1 and progress 1 right after login.
		var template = new WWWTemplete.TutorialInitialUnit();
		using(var www = template.GetWWW(initialUnitGroup, progress))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator TutorialGachaIE(long gachaID, int goldAmount)
	{
		var template = new WWWTemplete.TutorialGacha();
		// Both values are passed through to the TutorialGacha template unchanged.
		using(var www = template.GetWWW(gachaID, goldAmount))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// マスタ関連のGUI
	/// </summary>
	private void MasterGUI()
	{
		if(GUILayout.Button("@MasterUpdate")) 
		{ 
			// Runs the master table update check; it takes no input from the fields below.
			StartCoroutine(MasterUpdateIE());
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label("master csv : ");
		// The CSV, timestamp and version fields are sent as raw strings; MasterIE parses none of
		// them.
		master_TableCsv = GUILayout.TextField(master_TableCsv);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("master timestamp : ");
		master_Timestamp = GUILayout.TextField(master_Timestamp);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("master app version : ");
		master_AppVersion = GUILayout.TextField(master_AppVersion);
		GUILayout.EndHorizontal();

		if(GUILayout.Button("@Master")) 
		{ 
			// Sends the three field values exactly as typed, including empty strings.
			StartCoroutine(MasterIE(master_TableCsv, master_Timestamp, master_AppVersion));
		}

		if(GUILayout.Button("@Settings")) 
		{ 
			StartCoroutine(SettingsIE());
		}
	}

	private IEnumerator MasterUpdateIE()
	{
		// Uses the MasterTableUpdate template with no arguments.
		var template = new WWWTemplete.MasterTableUpdate();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MasterIE(string masterTableCsv, string masterUnixTimestamp, string appVersion)
	{
		var template = new WWWTemplete.GetMasterTable();
		using(var www = template.GetWWW(masterTableCsv, masterUnixTimestamp, appVersion))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					// Unlike most coroutines here, this one decodes from the raw bytes, the text
					// and the response headers instead of from the WWW object.
					Debug.Log(template.DeserializeJSON(www.bytes, www.text, www.responseHeaders).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator SettingsIE()
	{
		// Fetches settings; takes no arguments.
		var template = new WWWTemplete.Settings();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ユーザー検索を行うコルチーン
	/// </summary>
	private IEnumerator UserSearchBasedOnInviteCode(string inviteCode)
	{
		// Passes the invite code straight to the UserSearchBasedOnInviteCode template.
		var template = new WWWTemplete.UserSearchBasedOnInviteCode();
		using(var www = template.GetWWW(inviteCode))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 自身がフォローしているユーザを取得するコルチーン
	/// </summary>
	private IEnumerator SearchFollowingUserToBattle ()
	{
		// Fetches followed users through the UserSearchFollowingUserToBattle template; no
		// arguments.
		var template = new WWWTemplete.UserSearchFollowingUserToBattle();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ユーザーパーティ設定を行うコルチーン
	/// </summary>
	private IEnumerator UserPartyIE(long userPartyID, Dictionary<long, List<long>> userUnitIDs)
	{
		var template = new WWWTemplete.UserParty();
		foreach(var pair in userUnitIDs)
		{
			var party = new WWWTemplete.UserParty.User_parties();
			party.user_party_id = pair.Key;
			party.user_unit_ids = pair.Value;
		}
		// The request is built from userPartyID alone.
		using(var www = template.GetWWW(userPartyID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 協力者GUI
	/// </summary>
	private void FriendGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("user_id");
		friend_UserID = GUILayout.TextField(friend_UserID);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("user_friend_id");
		friend_UserFriendID = GUILayout.TextField(friend_UserFriendID);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("user_friend_request_id");
		friend_UserFriendRequestID = GUILayout.TextField(friend_UserFriendRequestID);
		GUILayout.EndHorizontal();

		// Toggle state persists in friend_Favorite and is read only by the favorite button.
		friend_Favorite = GUILayout.Toggle(friend_Favorite, "favorite");

		// All three IDs are parsed on every GUI call. TryParse never throws: empty or non-numeric
		// text leaves the value at 0, so "abc" gives 0 and "42" gives 42, and the buttons still
		// send 0.
		long userID = 0;
		long.TryParse(friend_UserID, out userID);

		long userFriendID = 0;
		long.TryParse(friend_UserFriendID, out userFriendID);

		long requestID = 0;
		long.TryParse(friend_UserFriendRequestID, out requestID);

		if(GUILayout.Button("list")) 
		{ 
			// Lists friends; uses none of the fields.
			StartCoroutine(UserFriendsIE());
		}

		if(GUILayout.Button("delete_friend")) 
		{ 
			// Deleting uses the user_id field, not user_friend_id.
			StartCoroutine(UserFriendsDeleteIE(userID));
		}

		if(GUILayout.Button("request")) 
		{ 
			// A new request also targets the user_id field.
			StartCoroutine(UserFriendRequestIE(userID));
		}

		if(GUILayout.Button("request_cancel")) 
		{ 
			// Cancel, accept and reject all take the parsed user_friend_request_id.
			StartCoroutine(UserFriendRequestCancelIE(requestID));
		}

		if(GUILayout.Button("request_accept")) 
		{ 
			StartCoroutine(UserFriendRequestAcceptIE(requestID));
		}

		if(GUILayout.Button("request_reject")) 
		{ 
			StartCoroutine(UserFriendRequestRejectIE(requestID));
		}

		if(GUILayout.Button("list_requesting_request")) 
		{ 
			// Lists outgoing requests; no field input.
			StartCoroutine(UserFriendRequestingListIE());
		}

		if(GUILayout.Button("list_pending_requests")) 
		{ 
			// Lists incoming pending requests; no field input.
			StartCoroutine(UserFriendPendingListIE());
		}

		if(GUILayout.Button("favorite")) 
		{ 
			// The only button that uses user_friend_id; it is sent together with the favorite
			// toggle.
			StartCoroutine(UserFriendFavoriteIE(userFriendID, friend_Favorite));
		}
	}

	private IEnumerator UserFriendsIE()
	{
		// Lists friends through the UserFriends template.
		var template = new WWWTemplete.UserFriends();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendsDeleteIE(long userID)
	{
		var template = new WWWTemplete.UserFriendsDelete();
		// The ID is passed to UserFriendsDelete unchanged, including 0 when the field did not
		// parse.
		using(var www = template.GetWWW(userID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendRequestIE(long userID)
	{
		var template = new WWWTemplete.UserFriendsRequests();
		// Sends a friend request to the given user ID.
		using(var www = template.GetWWW(userID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendRequestCancelIE(long userFriendRequestId)
	{
		var template = new WWWTemplete.UserFriendsRequestCancel();
		// Cancels the request with the given ID.
		using(var www = template.GetWWW(userFriendRequestId))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendRequestAcceptIE(long userFriendRequestId)
	{
		var template = new WWWTemplete.UserFriendsRequestAccept();
		// Accepts the request with the given ID.
		using(var www = template.GetWWW(userFriendRequestId))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendRequestRejectIE(long userFriendRequestId)
	{
		var template = new WWWTemplete.UserFriendsRequestReject();
		// Rejects the request with the given ID.
		using(var www = template.GetWWW(userFriendRequestId))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendRequestingListIE()
	{
		var template = new WWWTemplete.UserFriendsRequestRequesting();
		// Fetches the requests this user has sent.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendPendingListIE()
	{
		var template = new WWWTemplete.UserFriendsRequestPending();
		// Fetches the requests waiting on this user.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UserFriendFavoriteIE(long userFriendID, bool favorite)
	{
		var template = new WWWTemplete.UserFriendsFavorite();
		// The bool is passed as is; the template decides how it is encoded.
		using(var www = template.GetWWW(userFriendID, favorite))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private void UserGUI()
	{
		if(GUILayout.Button("user")) 
		{ 
			// Fetches the current user record.
			StartCoroutine(GetUserIE());
		}

		if(GUILayout.Button("user_info")) 
		{ 
			// Sends user information; no fields feed this request.
			StartCoroutine(PutUserInformationIE());
		}
	}



	private IEnumerator GetUserIE()
	{
		var template = new WWWTemplete.GetUser();
		// GetUser takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator PutUserInformationIE() 
	{
		var template = new WWWTemplete.PutUserInformation();
		// PutUserInformation takes no arguments here.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator StaminaRecoverIE()
	{
		var template = new WWWTemplete.UserStaminaRecover();
		// The recovery request is sent with the flag fixed to false.
		using(var www = template.GetWWW(false))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}


	private IEnumerator UserCommentIE(string comment) 
	{
		var template = new WWWTemplete.UserComment();
		// Passes the comment text unchanged.
		using(var www = template.GetWWW(comment))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator PutUserIE(string userName)
	{
		var template = new WWWTemplete.PutUser();
		// AutoCompleteTutorial calls this with the tutorial name, after the initial unit step and
		// before the progress steps.
		using(var www = template.GetWWW(userName))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}


	/// <summary>
	/// プレゼント関連のGUI
	/// </summary>
	private void PresentGUI()
	{
		if(GUILayout.Button("GetList"))
		{
			// Fetches the present list; its output shows the IDs the Receive button expects.
			StartCoroutine(UserPresentsListIE());
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label("PresentIDs:");
		present_ids = GUILayout.TextField(present_ids);
		GUILayout.EndHorizontal();

		if(GUILayout.Button("Receive"))
		{
			// With an empty field, Receive does nothing. Otherwise the text is converted by
			// StringCSVToLongArray, and the resulting array's elements are copied into a new
			// List<long>.
			if(!string.IsNullOrEmpty(present_ids))
			{
				var presentIds = DRUtility.Data.StringCSVToLongArray(present_ids);
				StartCoroutine(UserPresentReceivedIE(new List<long>(presentIds)));
			}
		}
	}

	/// <summary>
	/// プレゼント取得のコルチーン
	/// </summary>
	private IEnumerator UserPresentsListIE()
	{
		// UserPresentsList takes no arguments.
		var template = new WWWTemplete.UserPresentsList();
		using(var www = template.GetWWW())
		{
			yield return www;

			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log (template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// プレゼント受け取りのコルチーン
	/// </summary>
	private IEnumerator UserPresentReceivedIE(List<long> userPresentIDs)
	{
		var template = new WWWTemplete.UserPresentReceived();
		// The whole ID list goes out in one request.
		using(var www = template.GetWWW(userPresentIDs))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
						Debug.Log (template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// クエスト関連GUI
	/// </summary>
	private void QuestGUI()
	{
		// The quest ID is kept as text. Both buttons parse it at click time.
		quest_questID = GUILayout.TextField(quest_questID);
		quest_shareYoutube = GUILayout.Toggle(quest_shareYoutube, "youtube");
		quest_shareNico = GUILayout.Toggle(quest_shareNico, "niconico");
		quest_shareTwitter = GUILayout.Toggle(quest_shareTwitter, "twitter");
		quest_shareFacebook = GUILayout.Toggle(quest_shareFacebook, "facebook");
		if(GUILayout.Button("upload video"))
		{
			// long.Parse throws a FormatException on empty or non-numeric text, and an
			// OverflowException past the long range. The exception is raised before
			// StartCoroutine, so no request starts.
			StartCoroutine(VideoUpload(long.Parse(quest_questID), quest_shareYoutube, quest_shareNico, quest_shareTwitter, quest_shareFacebook));
		}
		if(GUILayout.Button("view video"))
		{
			// Uses the same parsed quest ID as the upload button.
			StartCoroutine(VideoView(long.Parse(quest_questID)));
		}
	}


	private IEnumerator QuestPrepareIE(long assistUserID, long assistUserUnitID, long assistBaseUnitID, long questID, long userPartyID, string questKey)
	{
		var template = new WWWTemplete.QuestPrepare();

		// Beyond the caller's IDs and key, it sends an empty Dictionary<long, int>, 0 and false.
		using(var www = template.GetWWW(assistUserID, assistUserUnitID, assistBaseUnitID, questID, userPartyID, new Dictionary<long, int>(), 0, questKey, false))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log (template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator QuestContinueIE(long questID, string questKey, int consumeMagicStoneAmount)
	{
		var template = new WWWTemplete.QuestContinue();

		// Passes the quest ID, the quest key and the number of stones to consume, in that order.
		using(var www = template.GetWWW(questID, questKey, consumeMagicStoneAmount))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log (template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}


	private IEnumerator QuestResultIE(long questID, int goldAmount, long questHistoryID, List<long> dropUnitEnemyIDs, List<long> dropEquipmentEnemyIDs, List<long> dropItemEnemyIDs)
	{
		var template = new WWWTemplete.QuestResult();
		
		// Besides the caller's lists, it sends null, an empty long array, 1, an empty list of
		// dictionaries and a final null.
		using(var www = template.GetWWW(questID, goldAmount, null, dropUnitEnemyIDs, dropEquipmentEnemyIDs, dropItemEnemyIDs, new long[0], 1, questHistoryID, new List<Dictionary<string, object>>(), null))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log (template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ビデオをアップロードするコルチーン
	/// </summary>
	private IEnumerator VideoUpload(long questID, bool youtube, bool nico2, bool twitter, bool facebook)
	{
		var template = new WWWTemplete.PostVideoUploadInfo();
		
		// The four flags are passed in the same order as the QuestGUI toggles.
		using(var www = template.GetWWW(questID, youtube, nico2, twitter, facebook))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator VideoView(long questID)
	{
		// Reports a video view for the given quest ID.
		var template = new WWWTemplete.PostVideoViewInfo();
		
		using(var www = template.GetWWW(questID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ミッション等GUI
	/// </summary>
	private void TreasureGUI()
	{
		if(GUILayout.Button("user_mission"))
		{ 
			// The Treasure section has only this one button.
			StartCoroutine(UserMission());
		}
	}

	private IEnumerator UserMission()
	{
		var template = new WWWTemplete.UserMission();
		// UserMission takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}


	private IEnumerator TreasureCompleted(long treasureGroupID)
	{
		var template = new WWWTemplete.TreasureComplete();

		// Completes the given treasure group ID.
		using(var www = template.GetWWW(treasureGroupID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// インゲーム内で使用するユニット・装備品の情報を取得するコルチーン
	/// </summary>
	private IEnumerator UnitRecordIE()
	{
		var template = new WWWTemplete.UserUnitRecords();
		
		// UserUnitRecords takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator EnhanceIE(long userUnitID, List<long> elementUnitIDs)
	{
		var template = new WWWTemplete.Enhance();
		
		// Sends the unit to enhance and the list of unit IDs used as its materials.
		using(var www = template.GetWWW(userUnitID, elementUnitIDs))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator EvolveIE(long evolveUserUnitID, long evolutionPatternID, List<long> elementUserUnitID)
	{
		var template = new WWWTemplete.Evolution();
		
		// Sends the unit to evolve, the evolution pattern ID and the material unit IDs.
		using(var www = template.GetWWW(evolveUserUnitID, evolutionPatternID, elementUserUnitID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator EquipmentIE(long userUnitID, long userEquipmentID)
	{
		var template = new WWWTemplete.Equipment();
		
		// Sends the unit ID together with the equipment ID to attach.
		using(var www = template.GetWWW(userUnitID, userEquipmentID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator UnitSaleIE(List<long> userUnitIDs)
	{
		var template = new WWWTemplete.UnitSale();
		
		// All unit IDs go out in one sale request.
		using(var www = template.GetWWW(userUnitIDs))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator EquipmentSaleIE(List<long> userEquipmentIDs)
	{
		var template = new WWWTemplete.EquipmentSale();
		
		// All equipment IDs go out in one sale request.
		using(var www = template.GetWWW(userEquipmentIDs))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator InviteRegisterIE(string inviteCode)
	{
		var template = new WWWTemplete.InviteRegistration();
		
		// Passes the invite code unchanged.
		using(var www = template.GetWWW(inviteCode))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MagicStonePaymentBeginIE(int magicStonID)
	{
		var template = new WWWTemplete.MagicStonePaymentBegin();
		// Starts a payment for the given int ID.
		using(var www = template.GetWWW(magicStonID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MagicStonePaymentStateUpdateIE(int magicStonID, int magicStoneTransactionState)
	{
		var template = new WWWTemplete.MagicStonePaymentStateUpdate();
		// Sends the ID and the transaction state as two ints.
		using(var www = template.GetWWW(magicStonID, magicStoneTransactionState))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MagicStonePaymentCompleteIE(int magicStoneID)
	{
		var template = new WWWTemplete.MagicStonePaymentComplete();
		// Apart from the ID, every argument is a fixed literal or an empty string.
		using(var www = template.GetWWW(magicStoneID, "10020", "203", string.Empty, string.Empty, string.Empty))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator ShopBeginIE(long itemID, int itemAmount)
	{
		var template = new WWWTemplete.ShopBegin();
		// Sends the item ID and the amount.
		using(var www = template.GetWWW(itemID, itemAmount))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator ShopCompleteIE(long transactionID)
	{
		var template = new WWWTemplete.ShopComplete();
		// Completes the shop transaction with the given ID.
		using(var www = template.GetWWW(transactionID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// ガチャ関連のコルチーン
	/// </summary>
	private IEnumerator GachaFreeResult(long gachaID, int drawCount, int timeService)
	{
		var template = new WWWTemplete.GachaFreeResult();

		// The argument order is gacha ID, draw count, then time service, which differs from
		// GachaPaidResult's order.
		using(var www = template.GetWWW(gachaID, drawCount, timeService))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator GachaPaidResult(long gachaID, int consumptionType, int drawCount)
	{
		var template = new WWWTemplete.GachaPaidResult();
		
		// The consumption type comes before the draw count here.
		using(var www = template.GetWWW(gachaID, consumptionType, drawCount))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator GachaTicketResult(long gachaID)
	{
		var template = new WWWTemplete.GachaTicketsResult();
		
		// The second argument is the literal 1.
		using(var www = template.GetWWW(gachaID, 1))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator GachaWinnerList()
	{
		var template = new WWWTemplete.GachaWinner();
		// GachaWinner takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator FriendPointCharge()
	{
		var template = new WWWTemplete.UserFriendPointCharge();
		// UserFriendPointCharge takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator ExchangeFPIE(int exchangeFp)
	{
		var template = new WWWTemplete.UserExchangeFriendPoint();
		// Sends the amount with the flag fixed to false.
		using(var www = template.GetWWW(exchangeFp, false))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator FragmentSoulReward(long fragmentSoulExchangeRewardID)
	{
		var template = new WWWTemplete.UserFragmentSoulAmount();
		// Passes the reward ID unchanged.
		using(var www = template.GetWWW(fragmentSoulExchangeRewardID))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 提携報酬のコルチーン
	/// </summary>
	private void SNSGUI()
	{
		if(GUILayout.Button("@BounusCopperationList"))
		{
			// Fetches the list of cooperation bonuses; it is independent of the toggles.
			StartCoroutine(BounusCopperationList());
		}
		sns_Twitter = GUILayout.Toggle(sns_Twitter, "twitter");
		sns_Facebook = GUILayout.Toggle(sns_Facebook, "facebook");
		if(GUILayout.Button("@BounusPresent"))
		{
			// The arguments go Facebook first, then Twitter, matching BounusPresent's parameter
			// order.
			StartCoroutine(BounusPresent(sns_Facebook, sns_Twitter));
		}	
	}

	private IEnumerator BounusCopperationList()
	{
		var template = new WWWTemplete.BounusCopperationList();
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator BounusPresent(bool postFacebook, bool postTwitter)
	{
		var template = new WWWTemplete.BounusPresent();
		// A checked toggle becomes 0 and an unchecked one becomes 1. For example, Twitter on and
		// Facebook off gives tw = 0 and fb = 1, so GetWWW receives (1, 0).
		int tw = postTwitter ? 0 : 1;
		int fb = postFacebook ? 0 : 1;
		// The template receives the Facebook value first, then the Twitter value.
		using(var www = template.GetWWW(fb, tw))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MigrateUserInfo()
	{
		var template = new WWWTemplete.MigrateUserInfo();
		// MigrateUserInfo takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MigrateRegister(string mailAddress, string password, int secretQuestion, string questionValue)
	{
		var template = new WWWTemplete.MigrateRegister();
		// Sends the mail address, password, question index and answer in that order.
		using(var www = template.GetWWW(mailAddress, password, secretQuestion, questionValue))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator MigrateExcute(string mailAddress, string password, string uuid)
	{
		var template = new WWWTemplete.MigrateExcute();
		// Runs the migration with the mail address, password and UUID.
		using(var www = template.GetWWW(mailAddress, password, uuid))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 仕様未決、未定義なコルチーン群
	/// </summary>
	private IEnumerator Manifest()
	{
        var template = new WWWTemplete.Manifest();
        using (var www = template.GetWWW())
        {
            yield return www;
            if (www.isDone)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    string result = string.Empty;
                    // This template writes its decoded text into a string through a ref parameter
                    // instead of returning an object, so the logged value is whatever it leaves in
                    // result.
                    template.DeserializeJSON(www, ref result);
                    Debug.Log(result);
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }
	}

	private IEnumerator OptionRegisterIE(int optionID, string value)
	{
		var template = new WWWTemplete.OptionRegister();
		// Sends the option ID with its string value.
		using(var www = template.GetWWW(optionID, value))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private IEnumerator OptionCurrentIE()
	{
		var template = new WWWTemplete.OptionCurrent();
		// OptionCurrent takes no arguments.
		using(var www = template.GetWWW())
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}


	/// <summary>
	/// シリアルコードのコルチーン
	/// </summary>
	private IEnumerator SerialCodeIE(string serialCode)
	{
		var template = new WWWTemplete.SerialCode();
		// Passes the serial code unchanged.
		using(var www = template.GetWWW(serialCode))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	/// <summary>
	/// 汎用アイテムのコルチーン
	/// </summary>
	private IEnumerator BattleItemIE(long userBattleItemRecipeID, int userBattleItemAmount)
	{
		var template = new WWWTemplete.UserBattleItem();
		// Sends the recipe ID and amount, with the flag fixed to false.
		using(var www = template.GetWWW(userBattleItemRecipeID, userBattleItemAmount, false))
		{
			yield return www;
			if(www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log(template.DeserializeJSON(www).ToString ());
				}
				else
				{
					Debug.LogError(www.error);
				}
			}
		}
	}

	private System.Collections.IEnumerator AutoCompleteTutorial(string uuid, string name)
	{
		// Yielding StartCoroutine waits for the nested coroutine to finish, so each request in the
		// chain completes before the next starts. A failed step only logs its error, and the chain
		// carries on. Login here uses a fixed IP literal rather than the Login field.
		yield return StartCoroutine(LoginIE(uuid, "192.168.0.1"));
		
		// The initial unit step comes right after login and before the name is set.
		yield return StartCoroutine(TutorialInitialUnitIE(1, 1));

		yield return StartCoroutine(PutUserIE(name));

		int progress = 1;

		// The loop sends progress 1, 2, 3, 4 and 5, one TutorialIE each. It exits once progress
		// reaches 6.
		while(progress <= 5)
		{
			yield return StartCoroutine(TutorialIE(progress, 100));
			++progress;
		}

		// ガチャランダム出ちゃう
		yield return StartCoroutine(TutorialGachaIE(99999, 100));

		yield break;
	}

	private System.Collections.IEnumerator AutoCompleteTutorialAllUUIDList(List<UUIDCheck> uuids)
	{
		// Entries run one after another; each checked UUID goes through the whole tutorial chain
		// before the next begins. The parameter hides the field of the same name.
		for(int i = 0; i < uuids.Count; i++)
		{
			var uuidEntry = uuids[i];
			if(uuidEntry.check)
			{
				yield return StartCoroutine(AutoCompleteTutorial(uuidEntry.uuid, uuidEntry.name));
			}
		}
		yield break;
	}

	private void Awake()
	{
		// LoadUUID fills the uuids field before the log callback is registered.
		LoadUUID();
		// After registration, HandleLog receives each message that Unity logs.
		Application.RegisterLogCallback(HandleLog);
	}

	private void LoadUUID()
	{
		// The "as TextAsset" cast gives null when the asset is missing or is not a TextAsset; the
		// null check then leaves the list empty.
		var uuidListText = Resources.Load("Framework/UUIDList") as TextAsset;
		if(uuidListText != null)
		{
			// Lines are split on '\n' only, so with CRLF endings the '\r' stays at the end of each
			// line's last column.
			var lines = uuidListText.text.Split('\n');
			foreach(var line in lines)
			{
				var columns = line.Split(',');
				// Lines with fewer than two comma-separated columns, such as a blank last line,
				// are skipped, and columns after the second are ignored. For example,
				// "tester,uuid-1" adds name "tester" with uuid "uuid-1".
				if(2 <= columns.Length)
				{
					var uuidEntry = new UUIDCheck();
					uuidEntry.name = columns[0];
					uuidEntry.uuid = columns[1];
					uuidEntry.check = false;
					this.uuids.Add(uuidEntry);
				}
			}
		}
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		// For each callback it writes a fixed marker line, then the message, then the stack trace.
		Debug.Log("debuglog");
		print(logString);
		print(stackTrace);
	}
}
