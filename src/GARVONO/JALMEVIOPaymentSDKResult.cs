/*
 * Data holder for one payment module's result; every field is a public string that starts empty.
 */
namespace GARVONO {
/*
 * 各決済モジュール格納用データクラス
 */
public class JALMEVIOPaymentSDKResult {

    #region variables
    public string Error = string.Empty;
    public string JsonStr = string.Empty;
    public string Message = string.Empty;
    public string status = string.Empty;
    public string Code = string.Empty;
    public string ProductID = string.Empty;
    public string Requestcode = string.Empty;
    public string TransactionID = string.Empty;

    #endregion
}
}
