/*
 * Plain data holder for the result of a core SDK call: an error value, a message and the raw JSON
 * reply, plus platform, game, user, device and payment fields. All of them are public strings.
 */
namespace GARVONO {

/*
* 結果格納データクラス
*/
public class JALMEVIOCoreSDKResult {

    #region variable

    public string Error; //返却値
    public string Message; //返却メッセージ(CoreSDKの返却値)
    public string JsonStr; //返却値(JsonString)

    public string PlatformID = string.Empty; //プラットフォームID
    public string GameID = string.Empty; // ゲームID
    public string Lang = string.Empty; // ゲーム使用言語
    public string CountryID = string.Empty; //国ID
    public string GameVersion = string.Empty; //ゲームのバージョン
    public string SdkVersion = string.Empty; // SDKバージョン
    public string Device_hash = string.Empty; //デバイス識別子
    public string UserName = string.Empty; //ユーザー名(新規ユーザー作成時)
    public string Password = string.Empty; //パスワード(新規ユーザー作成時)
    public string Email = string.Empty; //emailアドレス(新規ユーザー作成時)
    public string ProuductID = string.Empty; //ストアごとの設定による決済ID
    public string TransactionID = string.Empty; //サーバー処理を伴う決済時に払い出されるID
    public string Requestcode = string.Empty; //API毎に設定されているコードで、決済の成否、処理モード(mbm or mbh)を返却

    #endregion


    #region constructor

    /// <summary>
    /// Only Error and Message are set here; JsonStr stays null, while the other fields start empty
    /// from their initializers.
    /// </summary>
    public JALMEVIOCoreSDKResult() {
        Error = string.Empty;
        Message = string.Empty;
    }
    #endregion
}
}
