/*
 * Finishes a shop purchase whose transaction ID was saved to player prefs after a failure.
 * SaveFailedTransactionID stores the ID. StartCommunication then runs the ProgressItemPurchase
 * coroutine, which sends the completion request for that ID. On success, or on one of the listed
 * error codes, CompleteItemPurchase refreshes user data, deletes the stored ID and runs the
 * one-shot listeners. Progress blocks a second start while a run is in flight.
 */
using UnityEngine;
using System.Collections;

public class DRBGPurchaseNetworkCtrl : NetworkBaseBackground
{
    // ----------------------------------------
    // マジックナンバー
    const long INVALID_TRANSACTION_ID = -1;

    // ----------------------------------------
    // public 変数

    public delegate void AfterCompleteItemPurchaseDelegate ();
    /// <summary>
    /// One-shot listeners. CompleteItemPurchase invokes them and then removes them all by setting
    /// the event to null.
    /// </summary>
    event AfterCompleteItemPurchaseDelegate AfterCompleteItemPurchase;

    // ----------------------------------------
    // public プロパティ

    public bool Progress { get; private set; }
    /// <summary>
    /// Checks the same key that SaveFailedTransactionID writes and DeleteItemPurchaseTransactionID
    /// removes.
    /// </summary>
    public bool HasItemPurchaseTransaction { get { return DRPlayerPrefs.HasKey ("CommunicationShopTransactionID"); } }
    

    // ----------------------------------------
    // public メソッド

    //アウトゲームで使用
    void Awake()
    {
        Progress = false;
    }

    public void AddAfterCompletePurchase (AfterCompleteItemPurchaseDelegate del) {
        AfterCompleteItemPurchase += del;
    }

    public static void SaveFailedTransactionID (long? transaction_id)
    {
        // A null ID leaves the stored key and the communication manager untouched.
        if (transaction_id == null)
        {
            return;
        }
        
        // ToString on a long? gives the digits of the value, which ProgressItemPurchase later
        // reads back with long.Parse.
        DRPlayerPrefs.SetString("CommunicationShopTransactionID", transaction_id.ToString());
        DRPlayerPrefs.Save();

        DRBGCommunicationManager.Instance.ResetForItemPurchase ();
    }

    public static void DeleteItemPurchaseTransactionID () {
        
        if (DRPlayerPrefs.HasKey ("CommunicationShopTransactionID")) {
            DRPlayerPrefs.DeleteKey ("CommunicationShopTransactionID");
        }
    }

    public void StartCommunication ()
    {
        if (Progress) {
            return;
        }

        if (SysGame.CommunicationEnabled) {
            StartItemPurchase ();
        } 
        else {
            // With communication disabled, the purchase counts as complete: the stored ID is
            // deleted and the listeners run.
            CompleteItemPurchase ();
        }
    }

    void StartItemPurchase ()
    {
        Progress = true;
        StartCoroutine ("ProgressItemPurchase");
    }

    void CompleteItemPurchase ()
    {
        Progress = false;
        // After this deletion, a later StartCommunication finds no transaction and ends at
        // FailedItemPurchase.
        DeleteItemPurchaseTransactionID ();

        if (AfterCompleteItemPurchase != null) {
            AfterCompleteItemPurchase ();
            AfterCompleteItemPurchase = null;
        }

        OnSuccess ();
    }

    void FailedItemPurchase ()
    {
        // Only resets Progress. The stored ID stays, so a later StartCommunication can send it
        // again.
        Progress = false;
    }

    IEnumerator ProgressItemPurchase ()
    {
        // A missing key or an unparsable value leaves the ID at -1 and ends the run as failed. An
        // unparsable value is also deleted.
        long transactionID = INVALID_TRANSACTION_ID;
        if (HasItemPurchaseTransaction) {
            string str = DRPlayerPrefs.GetString ("CommunicationShopTransactionID");
            try {
                transactionID = long.Parse(str);
            }
            catch {
                DeleteItemPurchaseTransactionID ();
            }
        }
        if (transactionID == INVALID_TRANSACTION_ID) {
            FailedItemPurchase ();
            yield break;
        }

        var template = new WWWTemplete.ShopComplete ();
        www = template.GetWWW(transactionID);
        yield return www;

        if (www.isDone) {
            bool success = false;

			// The listed charge and consume error codes are handled like success, so the
			// transaction is closed and the stored ID removed. Any other error keeps the ID.
			if (string.IsNullOrEmpty(www.error)) {
                json = template.DeserializeJSON(www);
				if (json.isOk<WebApi.PutShopExchangeComplete>()) {
                    WebApi.PutShopExchangeComplete resp = (WebApi.PutShopExchangeComplete)json;
                    DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.users);
                    DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();
                    DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

                    CompleteItemPurchase();
                    success = true;
				}
                else if(json.isError())
                {
                    WebApi.HttpResponse.ErrorResponse errorResp = (WebApi.HttpResponse.ErrorResponse)json;
                    switch (errorResp.error_code)
                    {
                        //chargeの時のエラー
                        case WebApi.ErrorCode.AE_I:
                        case WebApi.ErrorCode.AE_MM:
                        case WebApi.ErrorCode.CAE_I:
                        case WebApi.ErrorCode.CAE_MM:
                        //consumeの時のエラー
                        case WebApi.ErrorCode.AE_RNF:
                        case WebApi.ErrorCode.AE_L:
                        case WebApi.ErrorCode.AE_ADT:
                        case WebApi.ErrorCode.CAE_RNF:
                        case WebApi.ErrorCode.CAE_L:
                        case WebApi.ErrorCode.CAE_ADT:
                            CompleteItemPurchase();
                            success = true;
                            break;

                        default:
                            break;
                    }
                }
            }

            if (success == false) {
                FailedItemPurchase ();
            }
        }
    }
}
