/*
 * Runs the reward phase of the battle result screen. The result manager calls Initialize with one
 * queued RenditionData entry, and Initialize picks a popup builder from the entry's type. Each
 * builder instantiates a prefab under this object, gives it a settings object whose close callback
 * is OnClosePopUp, and adds it to DRPopUpUtility. When a popup closes, OnClosePopUp either shows
 * the next item from a per-rendition queue (cleared special conditions, or quest tip URLs) or
 * calls FinishedRendition, which hands control back to the manager. Every builder reads
 * BattleResultManager and RenditionData, so Initialize must run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リザルト演出群：報酬を手に入れる　　の制御用クラス
/// </summary>
public class DRBattleResultGetRewardRenditionGroup : MonoBehaviour
{
    //--------------------------------------------------------
    #region リファレンス参照
    /// <summary>小クリア報酬リスト獲得ポップアップ</summary>
    public GameObject RefBattleClearRewardPopUpObj;
    /// <summary>プレイ回数での報酬獲得ポップアップ</summary>
    public GameObject RefBattleClearCountRewardPopUpObj;
    /// <summary>特別クリア報酬獲得ポップアップ</summary>
    public GameObject RefSpecialClearRewardPopUpObj;
    /// <summary>出撃PTスロット開放ポップアップ</summary>
    public GameObject RefReleaseNewSortiePartySlotPopUpObj;
    /// <summary> ベストレコード報酬獲得ポップアップを表示するオブジェクト</summary>
    public GameObject RefBestRecordPopUpObj;
    /// <summary> 動画投稿ポップアップを表示するオブジェクト</summary>
    public GameObject RefVideoPostPopUpObj;
    /// <summary> クエスト攻略動画ポップアップを表示するオブジェクト</summary>
    public GameObject RefTipsPopUpObj;
    #endregion

    //--------------------------------------------------------
    #region リソースメンバ
    private DRBattleResultManager BattleResultManager = null;
    /// <summary>演出データ</summary>
    private DRBattleResultManager.RenditionData RenditionData = null;

    #endregion

    //--------------------------------------------------------
    #region 変数

    /// <summary> ストアレビュー誘導ポップアップでYESボタンが押されたかどうかをチェックするためのメンバー。 </summary>
    private bool IsStoreReview = false;

    /// <summary>特別クリア報酬条件ポップアップ表示用のデータキュー</summary>
    private Queue<DRData.DRDataQuestClearConditionReward> SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>();
    #endregion

    //--------------------------------------------------------
    #region 関数
    /// <summary>
    /// 「初期化」
    /// </summary>
    public void Initialize( DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData )
    {
        // The manager is kept for two reasons: builders read the quest result through
        // GetNowQuestResultData, and FinishedRendition calls back into it.
        BattleResultManager = manager;
        RenditionData = renditionData;

        // The queue is replaced on every Initialize so that entries left from an earlier rendition
        // of this group cannot carry over. Only GetSpecialClearReward fills it again below.
        SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>();

        // Each reward-group type maps to one builder. For a type not listed here, nothing is
        // created, but the SE below still plays.
        switch( RenditionData.RenditionTypeID )
        {
            // These four types share one prefab. CreateClearRewardPopUp branches on the type again
            // to fill in the contents.
            case DRBattleResultManager.ResultRenditionTypeID.GetAllClearReward:
            case DRBattleResultManager.ResultRenditionTypeID.OpenSpecialClearCondition:
            case DRBattleResultManager.ResultRenditionTypeID.GetPresent:
            case DRBattleResultManager.ResultRenditionTypeID.GetSerialCode:
                //小クリア報酬リスト獲得ポップアップ生成
                CreateClearRewardPopUp( RenditionData.RenditionTypeID );
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetClearCountReward:
                //プレイ回数での報酬獲得ポップアップ生成
                CreateClearCountRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetSpecialClearReward:
                //クリア報酬条件獲得ポップアップ生成
                SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>( BattleResultManager.GetNowQuestResultData().ClearedSpecialClearList );
                
                // Shows only the first queued condition now. The rest are built from OnClosePopUp.
                CreateSpecialClearRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.ReleaseNewSortiePartySlot:
                //出撃PTスロット開放ポップアップ
                CreateReleaseNewSortiePartySlotPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.BestRecord:
                //ベストレコード獲得ポップアップ生成
                CreateBestRecordPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.VideoPost:
                CreateVideoPostPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.QuestTips:
                //クエスト攻略動画ポップアップ生成
                CreateQuestTipsPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.NonIncentiveReview:
                //インセンティブ報酬のないストアレビュー誘導ポップアップ生成
                CreateReviewInductionPopUp();
            
                break;
        }

        //SE再生
        SysGame.Sound.PlaySE( "SE_UI_GetReward" );
    }

    /// <summary>
    /// 「現在の演出を終了」
    /// </summary>
    private void FinishedRendition()
    {
        // The manager dequeues its next entry, which may switch to another group object or leave
        // the scene once its queue is empty.
        BattleResultManager.NextRenditionStart();
    }

    //--------------------------------------------------------

    /// <summary>
    /// 「小クリア報酬リスト獲得ポップアップ生成」
    /// </summary>
    private void CreateClearRewardPopUp( DRBattleResultManager.ResultRenditionTypeID type )
    {
        // The prefab is instantiated with this group's transform as the parent argument.
        GameObject popUpObj = DRUtility.Instantiate( RefBattleClearRewardPopUpObj, gameObject.transform );

        // The same settings object is given to the popup component and then added to
        // DRPopUpUtility. Its close delegate, OnClosePopUp, is what moves the rendition forward.
        DRPopUpOriginalBox.Settings settingsData = CreatePopUpSettingsData( popUpObj );

        DRBattleResultClearRewardPopUp clearRewardPopUp = popUpObj.GetComponent<DRBattleResultClearRewardPopUp>();
        clearRewardPopUp.Settings = settingsData;

        // Initialize routes only these four types here, so every call fills the popup through one
        // of these branches.
        switch( type )
        {
            case DRBattleResultManager.ResultRenditionTypeID.GetAllClearReward:
                clearRewardPopUp.SettingQuestGroupClearReward( BattleResultManager.GetNowQuestResultData().ClearQuestGroup, BattleResultManager.GetNowQuestResultData().QuestAllClearRewards );
                break;

            case DRBattleResultManager.ResultRenditionTypeID.OpenSpecialClearCondition:
                clearRewardPopUp.SettingOpenSpecialClearCondition( BattleResultManager.GetNowQuestResultData().ClearQuest );
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetPresent:
                clearRewardPopUp.SettingPresent( BattleResultManager.GetNowQuestResultData().GotPresents );
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetSerialCode:
                clearRewardPopUp.SettingSerialCode();
                break;
        }

        //全ての報酬獲得ポップアップデータをキューに入れる
        DRPopUpUtility.Add( settingsData );
    }

    /// <summary>
    /// 「プレイ回数での報酬獲得ポップアップ生成」
    /// </summary>
    private void CreateClearCountRewardPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate( RefBattleClearCountRewardPopUpObj, gameObject.transform );

        DRPopUpOriginalBox.Settings settingsData = CreatePopUpSettingsData( popUpObj );

        DRClearCountRewardConditionPopUp clearCountRewardPopUp = popUpObj.GetComponent<DRClearCountRewardConditionPopUp>();
        clearCountRewardPopUp.Settings = settingsData;

        clearCountRewardPopUp.SettingClearCountRewardCondition( BattleResultManager.GetNowQuestResultData().ClearQuest, true ); // 達成状態はtrueで受け渡す
        // The popup is put on the Game priority level.
        clearCountRewardPopUp.SettingPopUpLayer( DRCommonPopUpUIBase.EPriorityLevel.Game );

        //全ての報酬獲得ポップアップデータをキューに入れる
        DRPopUpUtility.Add( settingsData );
    }

    /// <summary>
    /// 「クリア報酬条件獲得ポップアップ生成」　
    /// </summary>
    public void CreateSpecialClearRewardPopUp()
    {
        // With nothing left to show, the rendition ends at once. The manager moves on instead of
        // waiting for a close that will not come.
        if( SpecialClearConditionDataQueue.Count <= 0 )
        {
            FinishedRendition();
            return;
        }

        GameObject popUpObj = DRUtility.Instantiate( RefSpecialClearRewardPopUpObj, gameObject.transform );

        DRPopUpOriginalBox.Settings settingsData = CreatePopUpSettingsData( popUpObj );

        DRClearRewardConditionPopUp clearRewardPopUp = popUpObj.GetComponent<DRClearRewardConditionPopUp>();
        clearRewardPopUp.Settings = settingsData;

        //特別クリア報酬条件のクリアした特別クリア報酬条件をセットする。（キューの先頭から取り出して設定）
        var clearRewardConditionsUIManager = popUpObj.GetComponent<DRClearRewardConditionsUIManager>();
        // Dequeue removes the condition being shown, so the Count check in OnClosePopUp sees only
        // the conditions not yet shown.
        clearRewardConditionsUIManager.SetClearConditionsData(SpecialClearConditionDataQueue.Dequeue(),true);
        
        //全ての報酬獲得ポップアップデータをキューに入れる
        DRPopUpUtility.Add( settingsData );
    }

    /// <summary>
    /// 「出撃PTスロット開放ポップアップ生成」　
    /// </summary>
    public void CreateReleaseNewSortiePartySlotPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate( RefReleaseNewSortiePartySlotPopUpObj, gameObject.transform );

        DRPopUpOriginalBox.Settings settingsData = CreatePopUpSettingsData( popUpObj );

        DRReleaseNewSortiePartySlotPopUp releaseNewSortiePartySlotPopUp = popUpObj.GetComponent<DRReleaseNewSortiePartySlotPopUp>();
        releaseNewSortiePartySlotPopUp.Settings = settingsData;
        // Initialize is called after Settings has been assigned, matching the order the other
        // builders use.
        releaseNewSortiePartySlotPopUp.Initialize();

        //全ての報酬獲得ポップアップデータをキューに入れる
        DRPopUpUtility.Add( settingsData );
    }

    /// <summary>
    /// 「ベストレコードポップアップ生成」　
    /// </summary>
    public void CreateBestRecordPopUp()
    {
        // These dash placeholders stay in place when the user has no best record after the battle.
        string viewTimeMinString = "- -";
        string viewTimeSecString = "- -";
        string viewTimeMillSecString = "- - - -";
        // When BestRecord has no value, the conversion is skipped and the dashes are shown.
        if( BattleResultManager.GetNowQuestResultData().AfterUserInfo.BestRecord.HasValue )
        {
            //　リザルト画面で表示されるタイムは「MM：SS:T」で表示なので、時間の反映時に使用しているクラス(DRViewTimeData.EViewTimeSettingType.Battle_Time)は使えず
            DRCommonUIUtility.ConvertTimeRecordToString( BattleResultManager.GetNowQuestResultData().AfterUserInfo.BestRecord.Value, out viewTimeMinString, out viewTimeSecString, out viewTimeMillSecString );
        }

        // The minute, second and sub-second strings are joined with " : " and wrapped in the
        // label's markup tags. For example, "01", "05" and "30" become "01 : 05 : 30" inside the
        // tags.
        string setTimeString = "[c][FFFF00]" + viewTimeMinString + " : " + viewTimeSecString + " : " + viewTimeMillSecString + "[-][/c]";
        GameObject popUpObj = DRUtility.Instantiate( RefBestRecordPopUpObj, gameObject.transform );

        DRPopUpOriginalBox.Settings settingsData = CreatePopUpSettingsData( popUpObj );

        DRBattleResultBestRecordPopUp bestRecordPopUp = popUpObj.GetComponent<DRBattleResultBestRecordPopUp>();
        bestRecordPopUp.Settings = settingsData;
        bestRecordPopUp.Initialize( setTimeString );

        DRPopUpUtility.Add( settingsData );
    }

    /// <summary>
    /// 「動画投稿ポップアップ生成」　
    /// </summary>
    public void CreateVideoPostPopUp()
    {
    }

    /// <summary>
    /// 「クエスト攻略動画ポップアップ生成」　
    /// </summary>
    public void CreateQuestTipsPopUp()
    {
        //クエスト攻略動画のポップアップを生成
        if( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count <= 0 )
        {
            // An empty tip URL queue ends the rendition without opening a web view.
            FinishedRendition();
            return;
        }

        // Dequeues one URL from the queue shared through DRTemporaryGameData and passes
        // OnClosePopUp as the close callback. Each close then opens the next URL until the queue
        // is empty.
        DRWebViewSceneController.CreateWebViewPopUp( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Dequeue(),
            string.Empty ,RefTipsPopUpObj, gameObject.transform, true, this.OnClosePopUp, DRCommonPopUpUIBase.EPriorityLevel.Game);
    }

    /// <summary>
    /// 「ストアレビュー誘導ポップアップ生成」　
    /// </summary>
    public void CreateReviewInductionPopUp()
    {
        // Reset so that a Yes from an earlier prompt does not carry over into this one.
        IsStoreReview = false;
        // The title and description come from the cleared quest. Literal backslash-n sequences in
        // the description become real line breaks. The back key acts as Button2. The box is
        // created without being added so its size and priority can be set before the Add below.
        DRCommonPopUpMessageBox.Settings messageBoxSettingData = DRPopUpUtility.CreateYesNoPopupNotAdd( BattleResultManager.GetNowQuestResultData().ClearQuest.ReviewTitle,
            BattleResultManager.GetNowQuestResultData().ClearQuest.ReviewDescription.Replace( "\\n", "\n" ),
            OnStoreReviewCheckPopUpClick, OnStoreReviewCheckPopUpClose, DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
        messageBoxSettingData.MessageSize = 23f;
        messageBoxSettingData.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        DRPopUpUtility.Add( messageBoxSettingData );
    }

    /// <summary>
    /// Any button closes the box. Only Button1 sets IsStoreReview, which
    /// OnStoreReviewCheckPopUpClose reads.
    /// </summary>
    private void OnStoreReviewCheckPopUpClick( DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType )
    {
        if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
        {
            IsStoreReview = true;
        }

        popup.Close();
    }

    private void OnStoreReviewCheckPopUpClose()
    {
        // Without a Yes, the rendition ends through OnClosePopUp, which reaches FinishedRendition
        // for this type.
        if( IsStoreReview == false )
        {
            OnClosePopUp();
            return;
        }

        // After a Yes, a PutUserReviewVersion request is sent. The store page opens, and the
        // rendition ends, only from OnSuccessStoreReviewCommunication.
        DRNetworkEventFailed eventFailed = new DRNetworkEventFailed();
        eventFailed.OnSuccess = OnSuccessStoreReviewCommunication;

        // The controller returned for this communication type is cast so that Init can receive the
        // callback holder.
        var networkController = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserReviewVersion, false, false ) as DRPutUserReviewVersionNetworkCtrl;
        networkController.Init( eventFailed );
    }

    private void OnSuccessStoreReviewCommunication()
    {
        // The store page is opened before the rendition is ended.
        DRCommonUIUtility.OpenStoreReviewPage();

        OnClosePopUp();
    }

    //--------------------------------------------------------
    /// <summary>
    /// 「ポップアップ設定データ生成」
    /// </summary>
    private DRPopUpOriginalBox.Settings CreatePopUpSettingsData( GameObject popUpObj )
    {
        // Starts from the default original-popup settings, then overrides the panel, centering and
        // location for this screen.
        DRPopUpOriginalBox.Settings settingsData = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        settingsData.Panel = popUpObj.GetComponent<UIPanel>();
        settingsData.CenterPanel = false;
        settingsData.Location = new Vector2( 0.0f, 5.0f );

        // Every popup built through this method reports its close to OnClosePopUp.
        settingsData.OnCloseDelegate = OnClosePopUp;

        return settingsData;
    }

    /// <summary>
    /// 「生成したポップアップが閉じられた時に呼ばれるイベント」
    /// </summary>
    private void OnClosePopUp()
    {
        //クリア報酬条件条件の獲得ポップアップがキューの中にあるかどうか
        if( RenditionData.RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.GetSpecialClearReward )
        {
            // Builds the next special clear popup while conditions remain. After the last one
            // closes, the rendition ends.
            if( SpecialClearConditionDataQueue.Count > 0 )
            {
                //特別クリア報酬のポップアップ生成
                CreateSpecialClearRewardPopUp();
            }
            else
            {
                FinishedRendition();
            }
        }
        //クエスト攻略動画の獲得ポップアップがキューの中にあるかどうか
        else if( RenditionData.RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.QuestTips )
        {
            // 動画表示キューが0になるまで繰り返し
            if( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count > 0 )
            {
                // Repeats with the next URL from the shared tip queue.
                CreateQuestTipsPopUp();
            }
            else
            {
                FinishedRendition();
            }
        }
        else
        {
            // Every other type shows a single popup, so one close ends the rendition.
            FinishedRendition();
        }
    }
    #endregion
}
