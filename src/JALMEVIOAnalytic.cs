/*
 * Wraps one GoogleAnalyticsV3 component behind static methods so any script can log screens, UI
 * actions, timings and events, and holds shared screen-name strings for callers to pass in. Start
 * calls Init, which takes the component from this same GameObject and stores it in a static field
 * that every static logging method forwards through. A call made before Init runs, or when this
 * object has no GoogleAnalyticsV3, hits a null reference. A later instance overwrites the field
 * with its own component.
 */
using UnityEngine;

public class JALMEVIOAnalytic : MonoBehaviour {

	/// <summary>
	/// These names are public static fields, not const, so any script can reassign them at runtime.
	/// The slash-separated ones nest a subsection under a section, as in "Others/Credit".
	/// </summary>
	public static string TITLE_MAIN ="Title Main";
	public static string WEBVIEW = "Web View";
	public static string HELPER_HISTORY_POPUP ="Helper History Popup";
	public static string COMMON_HEADER = "Common Header";
	public static string COMMON_FOOTER = "Common footer";
	public static string HOME_SCENE = "Home Menu";
	public static string EVENT_POPUP = "Event Popup";
	public static string GIFT_BOX = "Giftbox";
	public static string SHOP = "Shop";
	
	public static string OTHERS = "Others";
	public static string OTHERS_CREDIT = "Others/Credit";
	public static string OTHERS_CREDIT_CREDIT = "Others/Credit/Credit";
	public static string OTHERS_RANKUP ="Others/Rankup";
	public static string OTHERS_OPTION = "Others/Option";
	public static string OTHERS_LOGIN_BONUS = "Others/LoginBonus";
	public static string OTHERS_EDIT_PROFILE = "Others/EditProfile";
	public static string OTHERS_SHOP = "Others/Shop";
	
	public static string FRIENDS = "Friends";
	public static string FRIENDS_SNS = "Friends/SNS";
	public static string FRIENDS_SEARCH = "Friends/Search";
	public static string FRIENDS_APPROVAL_REQUEST = "Friends/ApprovalAndRequest";
	public static string FRIENDS_LIST = "Friends/FriensdList";
	
	public static string SUMMON = "Summon";
	public static string SUMMON_TRADE = "Summon/TradeDepot";
	public static string SUMMON_TICKET_GACHA = "Summon/TicketGacha";
	public static string SUMMON_RARE_GACHA = "Summon/RareGacha";
	public static string SuMMON_FRIEND_GACHA = "Summon/FriendGacha";
	
	
	public static string QUEST = "Quest";
	public static string QUEST_MAIN = "Quest/Main";
	public static string QUEST_SPECIAL = "Quest/Special";
	public static string QUEST_EXPLOER = "Quest/Exploer";
	public static string QUEST_HELPER_SELECT = "Quest/HelperSelect";
	public static string QUEST_CONFIRM = "Quest/Confirm";
	
	public static string MISSION = "Mission";
	public static string ITEMS = "Item";

	public static string ITEMS_FORMATION_POPUP = "Item Formation Popup";
	
	
	public static string CHECKPOINT_MISSION = "Checkpoint Mission Popup" ;

	public static string BATTLE = "Battle";
	public static string BATTLE_OPTION = "Battle/Option";
	
	public static string TUTORIAL = "Tutorial";
	
	public static string HERO = "Hero";
	public static string HERO_EQUIPT = "Hero/Equip";
	public static string HERO_SELL = "Hero/Sell";
	public static string HERO_UNIT_SELECT = "Hero/UnitSelect";
	public static string HERO_UNIT_DETAIL = "Hero/UnitDetail";
	public static string HERO_UPGRADE ="Hero/Upgrade";
	public static string HERO_EVO = "Hero/Evo";
	private static GameObject facebook;
	/// <summary>
	/// This field is shared by all the static methods and stays null until some instance runs Init.
	/// </summary>
	private static GoogleAnalyticsV3 googleAnalytics;
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	public void Init()
	{
		googleAnalytics = this.GetComponent<GoogleAnalyticsV3>();
	}
	/// <summary>
	/// Passes userID straight to the shared tracker as its user ID override.
	/// </summary>
	public static void setTrackerID(string userID)
	{
		googleAnalytics.SetUserIDOverride(userID);
	}
	
	/// <summary>
	/// Logs under the fixed category "UI" with label "N/A" and value 0, so these events differ only
	/// by uiName.
	/// </summary>
	public static void LogUI(string uiName)
	{
		googleAnalytics.LogEvent("UI", uiName, "N/A", 0);
	}
	
	/// <summary>
	/// This two-argument form fills the label with "N/A" and the value with 0.
	/// </summary>
	public static void Log(string category, string action)
	{
		googleAnalytics.LogEvent(category, action, "N/A", 0);
	}

	
	public static void Log(string category, string action, string label)
	{
		googleAnalytics.LogEvent(category, action, label, 0);
	}

	
	public static void LogScreen(string title)
	{
		googleAnalytics.LogScreen(title);
	}

	public static void LogTiming(string timeCategory, long timeInterval, string timingName, string timingLabel)
	{
		googleAnalytics.LogTiming(timeCategory,timeInterval, timingName, timingLabel);
	}

	/// <summary>
	/// Works like the three-argument Log, but lets the caller pass a value, which defaults to 0.
	/// </summary>
	public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long value  = 0)
	{
		googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
	}
}
