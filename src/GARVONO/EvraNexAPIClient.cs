/*
 * Holds the account, login and payment endpoint URLs as mutable static strings, each made by
 * appending a fixed path to the shared URL base. TryNextPlatformURL moves that base through
 * numbered hosts built from BASE_URL_PREFIX, an index and BASE_URL_SUFFIX. ChangeToProduction and
 * ChangeToTestServer instead swap in one of two fixed bases. Each of these then rebuilds all the
 * endpoint strings, so callers must read the endpoint fields after a switch rather than keep
 * copies. The starting values come from the first SERVER entry in SysGame.Config, and they are
 * empty when that config or its list is missing.
 */
using UnityEngine;

namespace GARVONO
{
	public class EvraNexAPIClient
	{
		// For Indicator
		public static bool	isTestServer;

		private GameObject activity;
		public static byte[] UNIQUE_DIVICE_ID;
		private readonly string NO_RESULT_TAG = "No result from sever";


		#region Dev test server
		private static string MODIFY_BASE_TESTSERVER_URL = "https://test.platform.example";
		#endregion

		#region Dev server
		private static string MODIFY_BASE_PRODUCTION_URL = "https://lb1.platform.example";
		#endregion

		public static string	BASE_URL_PREFIX = "https://lb";
		public static string	BASE_URL_SUFFIX = "platform.example";
		public static string	CHECK_PLATFORM_STATUS = "/system/status";

		// Current BASE_URL.
		// For checking facebook expire session.
		// Reached through the preferences' SERVER setting (the game server's host also answers the sign-in calls).
		public static string	BASE_URL = SysGame.Config != null && SysGame.Config.SERVER != null && 0 < SysGame.Config.SERVER.Length ? SysGame.Config.SERVER[0].TrimEnd('/') : string.Empty;

		// For switching production.
		private static string	URL = BASE_URL;
	
		// For checking platform status.
		public static string	CheckPlatformAvailableURL=BASE_URL+CHECK_PLATFORM_STATUS;		
		/// <summary>
		/// Upper bound of the host index, so the rotation visits indexes 1 to 3.
		/// </summary>
		private static readonly int URL_COUNT=3;


		#region Static URL for update
		public static readonly string	ASSET_BUNDLE = string.Empty;
		public static readonly string	ASSET_BANNER = string.Empty;
		public static readonly string	SUPPORT = string.Empty;
		public static readonly string 	USER_AGREEMENT_URL = "https://www.platform.example";
		public static readonly string	FACEBOOK_URL = "https://www.facebook.com/ExampleGamePage/";
		public static readonly string	LINE_URL = string.Empty;
		public static readonly string   TWITTER_URL = string.Empty;
		#endregion



		#region Static API data
		/// <summary>
		/// These values are fixed when the type is initialised; a later change to URL has no effect
		/// on them until ResetURL, ChangeToProduction or ChangeToTestServer runs.
		/// </summary>
		public static string	LOGIN_URL = URL + "/api/account/login";
		public static string	LOGOUT_URL = URL + "/api/account/logout";
		public static string	REGISTER_URL = URL + "/api/account/register_v2";
		public static string	GET_USER_INFO_URL = URL + "/api/account";
		public static string	TRUE_CASH_CARD_URL = URL + "/api/payment/trueMoneyRefill";
		public static string	GET_PACKAGE = URL + "/api/packages";
		public static string	REQUEST_GUEST_URL = URL + "/api/account/requestGuestAccount";
		public static string	REQUEST_TIE_ACC_URL = URL + "/api/account/requestTieAccount";
		public static string	TIE_ACC_URL = URL + "/api/account/tieAccount";
		public static string	LOGIN_WITH_FACEBOOK = URL + "/api/account/fb_connect";
		public static string	PAYMENT_TRANSACTION_LOG = URL + "/api/payment/transaction";
		public static string	UPDATE_TRANSACTION_ANDROID_V3 = URL + "/api/payment/androidIAP";
		public static string	UPDATE_TRANSACTION_IOS_V3 = URL + "/api/payment/iosIAP";
		public static string	CREATE_TRANSACTION = URL + "/api/payment/mobileCreate";
		public static string	PAYMENT_UPDATE = URL + "/api/payment/mobileUpdateV2";
		public static string	GET_TRANSACTION_BY_TOKEN = URL + "/api/payment/gettransactionidbytoken";
		
		/// <summary>
		/// Does not depend on URL; each switch method assigns the same literal again.
		/// </summary>
		private static string PAYMENT_URL = "http://www.platform.example/member";
		#endregion

		private static readonly string TAG = "EvraNexAPIClient";
		public static string HexDeviceTotken = string.Empty;
		
		public static string JALMEVIOMethodID = "1";

		// 'currentPlatformURL' is the current platform url index from server.
		// Normally it's 1.
		private static int currentPlatformURL=1;

		// 'currentGameURL' is the current game url index from server.
		// Normally it's 1 too.
		private static int currentGameURL=1;


		// Try platform next url which server is provided by checkPlatforrmAvailable.
		// If reached to the end of list, back to the frist.
		public static bool  TryNextPlatformURL()
		{
			currentPlatformURL++;
			if(currentPlatformURL <= URL_COUNT)
			{
				CheckPlatformAvailableURL=BASE_URL_PREFIX+currentPlatformURL+"."+BASE_URL_SUFFIX+CHECK_PLATFORM_STATUS;
				BASE_URL=BASE_URL_PREFIX+currentPlatformURL+"."+BASE_URL_SUFFIX;
				URL=BASE_URL;
			    // ResetURL reads URL, so it has to run after URL is assigned here.
			    ResetURL();
				return true;
			}
			else
			{
				// Even on the false path all the URLs are rebuilt for host 1, so the caller is
				// still left with a usable set of endpoints.
				currentPlatformURL=1;
				CheckPlatformAvailableURL=BASE_URL_PREFIX+currentPlatformURL+"."+BASE_URL_SUFFIX+CHECK_PLATFORM_STATUS;
				BASE_URL=BASE_URL_PREFIX+currentPlatformURL+"."+BASE_URL_SUFFIX;
				URL=BASE_URL;
				ResetURL();
				return false;
			}
		}

		// Rewrite the API urls from URL.
		// Except the platform status url.
		private static void ResetURL()
		{
			// This path list repeats the initialisers and both ChangeTo methods; a new endpoint
			// must be added in all four places, or it will keep pointing at the old host after a
			// switch.
			LOGIN_URL = URL + "/api/account/login";
			LOGOUT_URL = URL + "/api/account/logout";
			REGISTER_URL = URL + "/api/account/register_v2";
			GET_USER_INFO_URL = URL + "/api/account";
			TRUE_CASH_CARD_URL = URL + "/api/payment/trueMoneyRefill";
			GET_PACKAGE = URL + "/api/packages";
			REQUEST_GUEST_URL = URL + "/api/account/requestGuestAccount";
			REQUEST_TIE_ACC_URL = URL + "/api/account/requestTieAccount";
			TIE_ACC_URL = URL + "/api/account/tieAccount";
			PAYMENT_TRANSACTION_LOG = URL + "/api/payment/transaction";
			UPDATE_TRANSACTION_ANDROID_V3 = URL + "/api/payment/androidIAP";
			UPDATE_TRANSACTION_IOS_V3 = URL + "/api/payment/iosIAP";
			CREATE_TRANSACTION = URL + "/api/payment/mobileCreate";
			PAYMENT_UPDATE = URL + "/api/payment/mobileUpdateV2";
			GET_TRANSACTION_BY_TOKEN = URL + "/api/payment/gettransactionidbytoken";
			LOGIN_WITH_FACEBOOK = URL + "/api/account/fb_connect";
			PAYMENT_URL = "http://www.platform.example/member";
		}

		/// <summary>
		/// Only URL and the endpoints change here; currentPlatformURL is not touched, so a later
		/// TryNextPlatformURL replaces this base with a generated lb host.
		/// </summary>
		public static void ChangeToProduction()
		{
			URL = MODIFY_BASE_PRODUCTION_URL;

			LOGIN_URL = URL + "/api/account/login";
			LOGOUT_URL = URL + "/api/account/logout";
			REGISTER_URL = URL + "/api/account/register_v2";
			GET_USER_INFO_URL = URL + "/api/account";
			TRUE_CASH_CARD_URL = URL + "/api/payment/trueMoneyRefill";
			GET_PACKAGE = URL + "/api/packages";
			REQUEST_GUEST_URL = URL + "/api/account/requestGuestAccount";
			REQUEST_TIE_ACC_URL = URL + "/api/account/requestTieAccount";
			TIE_ACC_URL = URL + "/api/account/tieAccount";
			LOGIN_WITH_FACEBOOK = URL + "/api/account/fb_connect";
			PAYMENT_TRANSACTION_LOG = URL + "/api/payment/transaction";
			UPDATE_TRANSACTION_ANDROID_V3 = URL + "/api/payment/androidIAP";
			UPDATE_TRANSACTION_IOS_V3 = URL + "/api/payment/iosIAP";
			CREATE_TRANSACTION = URL + "/api/payment/mobileCreate";
			PAYMENT_UPDATE = URL + "/api/payment/mobileUpdateV2";
			GET_TRANSACTION_BY_TOKEN = URL + "/api/payment/gettransactionidbytoken";

			PAYMENT_URL = "http://www.platform.example/member";
		}

		/// <summary>
		/// Works like ChangeToProduction but uses the test base, and it likewise leaves BASE_URL
		/// and CheckPlatformAvailableURL as they were.
		/// </summary>
		public static void ChangeToTestServer()
		{
			URL = MODIFY_BASE_TESTSERVER_URL;

			LOGIN_URL = URL + "/api/account/login";
			LOGOUT_URL = URL + "/api/account/logout";
			REGISTER_URL = URL + "/api/account/register_v2";
			GET_USER_INFO_URL = URL + "/api/account";
			TRUE_CASH_CARD_URL = URL + "/api/payment/trueMoneyRefill";
			GET_PACKAGE = URL + "/api/packages";
			REQUEST_GUEST_URL = URL + "/api/account/requestGuestAccount";
			REQUEST_TIE_ACC_URL = URL + "/api/account/requestTieAccount";
			TIE_ACC_URL = URL + "/api/account/tieAccount";
			LOGIN_WITH_FACEBOOK = URL + "/api/account/fb_connect";
			PAYMENT_TRANSACTION_LOG = URL + "/api/payment/transaction";
			UPDATE_TRANSACTION_ANDROID_V3 = URL + "/api/payment/androidIAP";
			UPDATE_TRANSACTION_IOS_V3 = URL + "/api/payment/iosIAP";
			CREATE_TRANSACTION = URL + "/api/payment/mobileCreate";
			PAYMENT_UPDATE = URL + "/api/payment/mobileUpdateV2";
			GET_TRANSACTION_BY_TOKEN = URL + "/api/payment/gettransactionidbytoken";

			PAYMENT_URL = "http://www.platform.example/member";
		}
	}
}
