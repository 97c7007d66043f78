/*
 * Holds compile-time string constants for a login and payment client: error category names, keys
 * for request and response fields, platform codes, input validation patterns and user-facing error
 * messages. The struct has only const members, and the compiler copies each one into every place
 * that uses it, so a changed value takes effect only where the using code is rebuilt.
 */
namespace GARVONO
{
	internal struct Config
	{
		/// <summary>
		/// Error category identifiers, one string for each source of failure.
		/// </summary>
		public const string SDKError = "sdk-error";

		public const string PlatformError = "platform-error";

		public const string NetworkError = "network-error";

		public const string ServiceUnavailable = "servcie-unavailable-error";

		public const string FBError = "fb-error";

		/// <summary>
		/// Short fixed tag strings, kept apart from the field keys below.
		/// </summary>
		public const string USERDATA_TAG = "avo";

		public const string USERNAME_PASSWORD = "crv";

		public const string SEESION_TAG = "wvw";

		/// <summary>
		/// Field names are mostly snake_case; referenceCode, transactionID, gameID, userID,
		/// currentUserCurrency and a few others are camelCase.
		/// </summary>
		public const string EXPIRED_DATE = "expired_date";

		public const string IS_TERMINATED = "is_terminated";

		public const string SESSION_KEY = "session_key";

		public const string USER_ID = "user_id";

		public const string USER_DATA = "user_data";

		public const string ID = "id";

		public const string USERNAME = "username";

		public const string PASSWORD = "password";

		public const string FIRSTNAME = "firstname";

		public const string LASTNAME = "lastname";

		public const string SDK_LANGUAGE = "lang";

		public const string FB_ID = "fb_id";

		public const string ROLE = "role";

		public const string IS_ACTIVE = "is_active";

		public const string CREATED_DATE = "created_date";

		public const string IS_ASSIGN_PWD = "is_assign_pwd";

		public const string TEMP_PWD = "temp_pwd";

		public const string VALUE = "value";

		public const string EMAIL = "email";

		public const string CLIENT_VERSION = "c_v";

		public const string VALUE_TYPE = "value_type";

		public const string VALUE_POINT = "value_point";

		public const string STATUS = "status";

		public const string REFERENCECODE = "referenceCode";

		public const string TRANSACTIONID = "transactionID";

		public const string GAMEID = "gameID";

		public const string NAME = "name";

		public const string userID = "userID";

		public const string CURRENT_USER_CURRENCY = "currentUserCurrency";

		public const string TYPE = "type";

		public const string DATA = "data";

		public const string FB_FIRST_NAME = "first_name";

		public const string FB_LAST_NAME = "last_name";

		public const string FB_TOKEN = "fb_token";

		public const string COUNTRY_ID = "country_id";

		public const string CARRIER = "carrier";

		public const string CARD_NO = "card_no";

		public const string DEVICE_ID = "device_id";

		public const string PRICE = "price";

		public const string GAME_ID = "game_id";

		public const string CURRENCY_ITEM_ID = "currency_item_id";

		public const string DEV = "dev";

		public const string DEVICE_OS = "os";

		public const string DEVICE_VERSION = "version";

		public const string DEVICE_MODEL = "model";

		public const string DEVICE_TYPE = "device_type";

		public const string DEVICE_HASH = "device_hash";

		public const string DEVICE_UNIQE_ID = "device_unique";

		/// <summary>
		/// Platform codes are held as strings, not integers.
		/// </summary>
		public const string IOS = "3";

		public const string ANDROID = "2";

		public const string CODE = "code";

		public const string ERROR = "error";

		public const string MESSAGE = "message";

		public const string MESSAGE_TH = "message";

		/// <summary>
		/// Accepts 6 to 20 characters, all taken from letters, digits and a small set of
		/// punctuation. A 5-character name fails, and so does any name that contains a space.
		/// </summary>
		public const string USER_NAME_PATTERN = "^[a-zA-Z0-9-.@_]{6,20}$";

		/// <summary>
		/// Checks only the length: 8 to 20 characters of any kind except a newline, because . does
		/// not match \n.
		/// </summary>
		public const string PASSWORD_PATTERN = "^.{8,20}$";

		/// <summary>
		/// Requires a local part of letters, digits, underscores and hyphens in dot-separated runs,
		/// then an @, then domain labels, with a final label of at least two letters. A domain
		/// whose last label is one letter or contains a digit fails.
		/// </summary>
		public const string EMAIL_PATTERN = "^[_A-Za-z0-9-]+(\\.[_A-Za-z0-9-]+)*@[A-Za-z0-9-]+(\\.[A-Za-z0-9]+)*(\\.[A-Za-z]{2,})$";

		public const string NONE_CAPTION = "none";

		/// <summary>
		/// Each message carries its error code inline, before a newline, so the code appears on the
		/// first line of the text.
		/// </summary>
		public const string CONNECTION_ERROR_CAPTION = "Connection Error";

		public const string CONNECTION_TIMEOUT_MSG = "Error code :003\nConnection Time out!";

		public const string CANNOT_CONNECT_MSG = "Error code:005\nCannot connect to the internet. please try again";

		public const string INTERNET_REACHABILITY_MSG = "Error code :004\nUnable to connect to the internet. Make sure you turn on your wifi or cellular before you connect to the internet.";

		public const string CONNECTION_BADREQUEST_MSG = "Error code : 007\nInvalid request occurs during connection!";

		public const string SERVICE_UNABALEBLE_MSG = "Error code : 009\nService unavailable at the moment\nFor more infomation please visit\nour official Twitter or Facebook page.";
	}
}
