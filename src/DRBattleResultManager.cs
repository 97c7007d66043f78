/*
 * Drives the battle result screen as a queue of renditions. On scene start, unless the previous
 * scene was ItemAcquisitionScene, Initialize reads the clear result from DRTemporaryGameData. It
 * then enqueues RenditionData entries in a fixed order: base, treasure box, reward, then others,
 * each only if the result calls for it. It also seeds the header with pre-battle user values.
 * NextRenditionStart dequeues one entry, may fire matching inspector events, leaves active only
 * the group object that owns the entry, and calls that group's Initialize. Each group calls
 * NextRenditionStart again when it is done, and once the queue is empty GoToNextSceneName chooses
 * where to go.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リザルト画面の演出を管理するクラス    
/// 
/// ■リザルト画面の演出について
/// 　リザルト画面の演出は以下の３つの条件により成り立っています。　    
/// 
///   1,演出群を定義（リザルト画面の演出を上記で分けた単位を演出群と呼んでいます。      
///     基本演出群、トレジャー箱獲得演出群、報酬獲得演出群です。
///     演出群の切り替わり時のドラッグ回復が不安定になりやすい弊害もあるのですが、
///     下記の条件で制作しているので、旧リザルト演出よりは汎用性が向上しているかと思われます。旧リザルト演出も追加ポップアップの回避により、多少改善はしました。）      
///     基本演出群は、クエスト結果の基本部分。ゴールドやランク値など。      
///     トレジャー箱獲得演出群は、トレジャー演出の群。      
///     報酬獲得演出群は、クリア報酬と撃破数による報酬、ベストレコード等の群。　    
///   2,演出は各演出群を切り替わりながら再生（基本演出群、トレジャー箱獲得演出群、報酬獲得演出群を順番に再生）      
///   3,条件によって再生される演出は分けられる（例：報酬獲得演出群で特別クリア報酬があれば、該当のみ再生。なければ再生しないみたいな感じです）
/// 　    
/// 　　 
/// □仕組みとしては以下のような感じで再生されます。      
///   ・ＤＲＢａｔｔｌｅＲｅｓｕｌｔＭａｎａｇｅｒ            
///   　→初期化時に呼ばれて、再生する演出(再生データ用クラスRenditionDataで再生予定演出をEnqueueで登録)      
///   ・ＤＲＢａｔｔｌｅＲｅｓｕｌｔＭａｎａｇｅｒ              
///   　→演出群切り替え時に呼ばれて、再生予定の演出データ内容から演出群のクラスを見て、必要なら演出群のクラスを切り替える。      
///   ・ＤＲＢ****ＲｅｎｄｉｔｉｏｎＧｒｏｕｐ
///     ・ＤＲＢａｔｔｌｅＲｅｓｕｌｔＭａｎａｇｅｒから呼ばれて、演出群の初期化が行われ、再生可能な演出が呼ばれます。        　
///     　演出クラスから演出の完了をDRBattleResultManagerに送信。DRBattleResultManagerは次の演出情報に切り替えて実行。これを繰り返し、再生可能な演出が無くなると、次の画面へ遷移する
///     ・ＤＲＢａｔｔｌｅＲｅｓｕｌｔＭａｎａｇｅｒの処理。　処理分けは、再生可能演出の定義部分に記載しております。
/// </summary>
public class DRBattleResultManager : MonoBehaviour 
{
    //--------------------------------------------------------
    #region リファレンス参照
    /// <summary>演出を再生する演出群</summary>
    public DRBattleResultBaseRenditionGroup RefBaseRenditionData;
    /// <summary>
    /// The three group objects are switched so that only the one owning the current entry is
    /// active.
    /// </summary>
    public DRBattleResultTreasureBoxRenditionGroup RefTreasureBoxRenditionData;
    public DRBattleResultGetRewardRenditionGroup RefGetRewardRenditionData;

    /// <summary>演出と連携して外部にアニメーション終了時にイベントを送る用のイベント </summary>
    [SerializeField]
    public CallEvent[] RefEvent;
    #endregion

    //--------------------------------------------------------
    #region 演出のデータ
    /// <summary> リザルトの再生演出群の分け </summary>
    public enum ResultRenditionGroupTypeID
    {
        /// <summary>
        /// The group ID decides which of the three group objects is activated and initialized for
        /// an entry.
        /// </summary>
        Base = 0,//演出の基本部分
        TreasureBox = 1,//トレジャー箱獲得演出群
        ClearReward = 2,//報酬獲得演出群

    }

    /// <summary> リザルトの再生演出ID </summary>
    public enum ResultRenditionTypeID
    {
        /// <summary>
        /// Play order comes from the order of the Enqueue calls in Initialize, not from these
        /// numeric values.
        /// </summary>
        Start = 0,
        GetGold = 1,//取得の演出
        GetSpecialPoint = 2,//取得の演出
        GetExp = 3,
        GetDropItem = 4,
        GetGoldInTreasureBox = 5,
        GetTreasureInTreasureBox = 6,
        OpenNewMission = 7,
        AchieveMission = 8,

        GetAllClearReward = 9,
        OpenSpecialClearCondition = 10,
        GetClearCountReward = 11,
        GetSpecialClearReward = 12,
        ReleaseNewSortiePartySlot = 13,
        GetPresent = 14,
        BestRecord = 15,
        GetSerialCode = 16,

        VideoPost = 17,
        QuestTips = 18,

        NonIncentiveReview = 19,

    }

        /// <summary>
        /// An inspector-set link: when an entry with EventType starts, EventFunctionName is sent by
        /// SendMessage to EventListenerObj.
        /// </summary>
        [System.Serializable]
        public class CallEvent
        {
            // typeID
            public ResultRenditionTypeID EventType;
            //　連携先の関数名
            public string EventFunctionName;
            //　連携先のオブジェクトデータ
            public GameObject EventListenerObj;
        }

        /// <summary> リクエストデータ用 </summary>
        public class RenditionData
        {
            /// <summary>
            /// The group ID chooses the group object, and the type tells that group which popup or
            /// animation to show.
            /// </summary>
            public ResultRenditionGroupTypeID RenditionGroupTypeID;
            public ResultRenditionTypeID RenditionTypeID;

            public RenditionData( ResultRenditionGroupTypeID groupType, ResultRenditionTypeID type )
            {
                RenditionGroupTypeID = groupType;
                RenditionTypeID = type;
            }
        }
    #endregion

    //--------------------------------------------------------
    #region メンバ変数
    /// <summary> クエスト結果のデータ </summary>
    private DRPutQuestResultNetworkData ClearResultData = null;
    /// <summary> 特殊なポイントメインフラグ </summary>
    public bool IsSpecialPointQuest { get; private set; }
    /// <summary> 再生中の演出情報データ </summary>
    private RenditionData NowRenditionData = null;
    /// <summary> 再生予定の演出情報リスト </summary>
    private Queue<RenditionData> RenditionDataQueue = new Queue<RenditionData>();

    #endregion

    //--------------------------------------------------------
    #region メンバ関数
    private void OnStartScene()
    {
        // The header is shown while this scene runs and hidden again in OnFinishScene.
        DRSharedUIUtility.SwitchHeaderStatus( true );

        //タスクシーンマネージャから最初に通った時、初期化を通して、最初の演出群に切り替える
        if( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene" ) return;

        // Runs only when the previous scene was not ItemAcquisitionScene. The return above skips
        // rebuilding the queue and starting a rendition.
        Initialize();
        NextRenditionStart();
    }

    private void OnFinishScene()
    {
        DRSharedUIUtility.SwitchHeaderStatus( false );
    }



    /// <summary>
    /// 「盤面を切り替えて演出を始める。再生予定が無くなると、タスクシーンマネージャから先に進める」
    /// </summary>
    public void NextRenditionStart()
    {
        // Every group ends by calling this method, so the call after the last entry leaves the
        // result screen.
        if( RenditionDataQueue.Count <= 0 )
        {
            //演出再生終わり
            //次のシーンに進行する
            GoToNextSceneName();
            return;
        }

        // The entry is removed from the queue here, and NowRenditionData holds it for the groups
        // to read.
        NowRenditionData = RenditionDataQueue.Dequeue();
        //チュートリアル中：宝箱アイテム獲得演出以外は連携イベントを実行する
        if( !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && NowRenditionData.RenditionTypeID != ResultRenditionTypeID.GetTreasureInTreasureBox )
        {
            // Events fire only while the tutorial is unfinished, and never for
            // GetTreasureInTreasureBox entries.
            CallEventFunction( NowRenditionData.RenditionTypeID );
        }

        //画面演出群の切り替え
        SwitchRenditionGroup();
    }

    /// <summary>
    /// 「再生中の演出情報を取得」
    /// </summary>
    public RenditionData GetNowRenditionData()
    {
        return NowRenditionData;
    }

    /// <summary>
    /// 「クエスト結果のデータを取得」
    /// </summary>
    public DRPutQuestResultNetworkData GetNowQuestResultData()
    {
        // Groups read the clear result through this method. It stays null until Initialize has
        // run.
        return ClearResultData;
    }

    /// <summary>
    /// 「演出データ初期化」
    /// </summary>
    private void Initialize()
    {
        // ローカルプッシュベント登録
        DRCommonUIUtility.RegisterLocalNotification();

        // Precondition: BattleClearResultData.ClearData must be set before this scene starts,
        // because it is dereferenced straight away below.
        ClearResultData = DRTemporaryGameData.BattleClearResultData.ClearData;
        NowRenditionData = null;

        // A quest counts as a special point quest when its quest group has a SpecialPointTable.
        // This flag chooses between the gold rendition and the special point rendition.
        IsSpecialPointQuest = ( ClearResultData.ClearQuest.QuestGroup.SpecialPointTable != null );

        // Cleared so that running Initialize again cannot duplicate entries.
        RenditionDataQueue.Clear();

        //再生データに入れていきます。
        RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.Start ) );
        //　以下からのターゲット情報を設定
        SettingGetGoldRendition();
        // The order of these calls is the play order. Each call enqueues zero or more entries
        // according to the result.
        SettingGetSpecialPointRendition();
        SettingGetExpRendition();
        SettingGetDropItemRendition();
        SettingGetTreasureBoxRendition();
        SettingGetClearRewardRendition();

        SettingOtherRendition();

        // The header starts from the BeforeUserInfo values, not the post-battle ones.
        SettingHeaderUserData();
    }

    /// <summary>
    /// 「ゴールド取得演出の再生データをセットする」
    /// </summary>
    private void SettingGetGoldRendition()
    {
        // Gate quests skip gold, special point, EXP and treasure box entries. They still get
        // Start, drop item, and any reward or other entries.
        if( ClearResultData.ClearQuestGroup.Type == DRData.EQuestType.Gate )
        {
            //ポイント取得演出がないクエストタイプの場合は処理しない
            return;
        }
        // For non-Gate quests, exactly one of the gold and special point renditions is enqueued,
        // chosen by IsSpecialPointQuest.
        if( IsSpecialPointQuest )
        {
            //ゴールド獲得演出はない
            return;
        }

        RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetGold ) );
    }

    /// <summary>
    /// 「スペシャルポイント取得演出の再生データをセットする」
    /// </summary>
    private void SettingGetSpecialPointRendition()
    {
        if( ClearResultData.ClearQuestGroup.Type == DRData.EQuestType.Gate )
        {
            //ポイント取得演出がないクエストタイプの場合は処理しない
            return;
        }
        if( !IsSpecialPointQuest )
        {
            //スペシャルポイント獲得演出はない
            return;
        }

        RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetSpecialPoint ) );
    }

    /// <summary>
    /// 「経験値取得演出の再生データをセットする」
    /// </summary>
    private void SettingGetExpRendition()
    {
        if( ClearResultData.ClearQuestGroup.Type == DRData.EQuestType.Gate )
        {
            //ポイント取得演出がないクエストタイプの場合は処理しない
            return;
        }

        RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetExp ) );
    }

    /// <summary>
    /// 「ドロップアイテム取得演出の再生データをセットする」
    /// </summary>
    private void SettingGetDropItemRendition()
    {
        // Drop items have no condition, so this entry is queued for every quest type, Gate
        // included.
        RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetDropItem ) );
    }

    /// <summary>
    /// 「トレジャー箱演出群の再生データをセットする」
    /// </summary>
    private void SettingGetTreasureBoxRendition()
    {
        if( ClearResultData.ClearQuestGroup.Type == DRData.EQuestType.Gate )
        {
            //ポイント取得演出がないクエストタイプの場合は処理しない
            return;
        }

        //ゴールド宝箱獲得演出
        if( ClearResultData.GotTreasureRewards.Count > 0 )
        {
            // Gold treasure rewards take precedence. When GotTreasureRewards is non-empty, the
            // item treasure branch is not reached even if GotTreasure is set.
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.GetGoldInTreasureBox ) );
        }
        //アイテム宝箱獲得演出
        else if( ClearResultData.GotTreasure != null )
        {
            //入手処理
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.GetTreasureInTreasureBox ) );

            //ミッション完了
            if( ClearResultData.GotTreasureSet.CollectedCount >= ClearResultData.GotTreasureSet.TreasureList.Count )
            {
                // Completion is checked first, so with 5 of 5 collected AchieveMission is queued.
                // With 1 of 5 collected, OpenNewMission is queued. Counts from 2 to 4 of 5 queue
                // only the item entry. A set of one treasure with 1 collected counts as complete.
                RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.AchieveMission ) );
            }
            //新規ミッション開放
            else if( ClearResultData.GotTreasureSet.CollectedCount == 1 )
            {
                RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.OpenNewMission ) );
            }
        }
    }

    /// <summary>
    /// 「報酬獲得演出群の再生データをセットする」
    /// </summary>
    private void SettingGetClearRewardRendition()
    {
        //クリア報酬獲得演出群
        if( ClearResultData.QuestAllClearRewards.Count > 0 )
        {
            // Each check below is independent, so any combination of reward entries can be queued,
            // and they play in this order.
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetAllClearReward ) );
        }
        
        //特別クリア報酬獲得条件開放
        if( ClearResultData.UnlockedQuestRewardCondition )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.OpenSpecialClearCondition ) );
        }
        //プレイ回数での報酬獲得演出群
        if( ClearResultData.ClearCountRewards.Count > 0 )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetClearCountReward ) );
        }
        //特別クリア報酬獲得演出群
        if( ClearResultData.ClearedSpecialClearList.Count > 0 )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetSpecialClearReward ) );
        }

        //新規出撃ＰＴ枠開放
        if( ClearResultData.BeforeUserInfo.MaxSortieNumber < ClearResultData.AfterUserInfo.MaxSortieNumber )
        {
            // Queued only when MaxSortieNumber went up during this battle.
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.ReleaseNewSortiePartySlot ) );
        }

        //　プレゼントボックス獲得ポップアップ
        if( ClearResultData.GotPresents.Count > 0 )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetPresent ) );
        }

        //　シリアルコード獲得ポップアップ
        if( ClearResultData.ReceiveSerialCode )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetSerialCode ) );
        }
    }


    /// <summary>
    /// 「そのほかの演出群の再生データをセットする」
    /// </summary>
    private void SettingOtherRendition()
    {
        //ベストレコード報酬獲得演出群
        bool isShowMsg = false;
        // A new best is shown when there was no record before and there is one after, or when both
        // exist and the new value is smaller. For example, 95000 before and 90000 after shows the
        // popup, while equal values do not.
        if( !ClearResultData.BeforeUserInfo.BestRecord.HasValue )
        {
            if( ClearResultData.AfterUserInfo.BestRecord.HasValue )
            {
                isShowMsg = true;
            }
        }
        else
        {
            if( ClearResultData.AfterUserInfo.BestRecord.HasValue )
            {
                if( ClearResultData.BeforeUserInfo.BestRecord.Value > ClearResultData.AfterUserInfo.BestRecord.Value )
                {
                    isShowMsg = true;
                }
            }
        }
        if( isShowMsg )
        {
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.BestRecord ) );
        }

        //　クエスト攻略動画ポップアップ
        if( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count > 0 )
        {
            // Only one QuestTips entry is queued. The reward group itself loops over every URL in
            // the queue.
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.QuestTips ) );
        }

        //　インセンティブ報酬のないストアレビュー誘導ポップアップ
        if( ClearResultData.ClearQuest.ReviewType == DRData.EReviewType.AfterBattle 
            && ClearResultData.ClearQuest.ClearCount == 1 
            && !DRCommonUIUtility.IsAlreadyStoreReview() )
        {
            // The review prompt is queued only for quests whose ReviewType is AfterBattle, on
            // their first clear (ClearCount is 1), and when no store review has been recorded yet.
            RenditionDataQueue.Enqueue( new RenditionData( ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.NonIncentiveReview ) );

        }
    }
    /// <summary>
    /// 「ヘッダ用のユーザ情報データをセる」
    /// </summary>
    private void SettingHeaderUserData()
    {
        // All header values come from BeforeUserInfo except Stamina, which uses the current
        // stamina.
        DRSharedUIUtility.GetHeaderResultData().Gold = ClearResultData.BeforeUserInfo.Gold;
        DRSharedUIUtility.GetHeaderResultData().Rank = ClearResultData.BeforeUserInfo.Lv;
        DRSharedUIUtility.GetHeaderResultData().Exp = ClearResultData.BeforeUserInfo.Exp;
        DRSharedUIUtility.GetHeaderResultData().MagicStone = ClearResultData.BeforeUserInfo.MagicStoneAmount;
        DRSharedUIUtility.GetHeaderResultData().MagicCoin = ClearResultData.BeforeUserInfo.MagicCoinAmount;
        DRSharedUIUtility.GetHeaderResultData().UnitNum = ClearResultData.BeforeUserInfo.UnitCount;
        DRSharedUIUtility.GetHeaderResultData().EquipmentNum = ClearResultData.BeforeUserInfo.EquipmentCount;
        DRSharedUIUtility.GetHeaderResultData().Stamina = DRSharedUIUtility.GetNowUserStamina();
    }

    #region 演出の切り替え関係

    //--------------------------------------------------------
    /// <summary>
    /// 「画面演出群の切り替わりの制御をする」
    /// </summary>
    private bool SwitchRenditionGroup()
    {
        // For a known group ID, exactly one of these flags becomes true.
        bool isBaseRenditionGroup = false;
        bool isTreasureBoxRenditionGroup = false;
        bool isGetRewardRenditionGroup = false;
        bool isJudge = true;

        switch( NowRenditionData.RenditionGroupTypeID )
        {
            //基本演出：提示する演出が判定も行う
            case ResultRenditionGroupTypeID.Base:
                isBaseRenditionGroup = true;
                // The slide SE plays for every Base entry, including each consecutive one.
                SysGame.Sound.PlaySE( "SE_UI_Slide" );
                break;

            //トレジャー箱演出：提示する演出が判定も行う
            case ResultRenditionGroupTypeID.TreasureBox:
                isTreasureBoxRenditionGroup = true;
                break;

            //報酬獲得画面演出：提示する演出が判定も行う
            case ResultRenditionGroupTypeID.ClearReward:
                isGetRewardRenditionGroup = true;
                break;

            default:
                // An unknown group ID leaves all flags false. All three group objects are then
                // deactivated, no group is started, and the method returns false.
                isJudge = false;
                break;
        }

        //　演出群の切り替え
        if( RefBaseRenditionData.gameObject.activeSelf != isBaseRenditionGroup ) RefBaseRenditionData.gameObject.SetActive( isBaseRenditionGroup );
        // Only the target group stays active. SetActive is called only on objects whose state
        // differs from the target.
        if( RefTreasureBoxRenditionData.gameObject.activeSelf != isTreasureBoxRenditionGroup ) RefTreasureBoxRenditionData.gameObject.SetActive( isTreasureBoxRenditionGroup );
        if( RefGetRewardRenditionData.gameObject.activeSelf != isGetRewardRenditionGroup ) RefGetRewardRenditionData.gameObject.SetActive( isGetRewardRenditionGroup );

        //画面演出群の再生演出を開始
        StartRendition( isBaseRenditionGroup, isTreasureBoxRenditionGroup, isGetRewardRenditionGroup );

        return isJudge;
    }

    /// <summary>
    /// 「各演出群を切り替える形で演出を再生する」
    /// </summary>
    private void StartRendition( bool isBaseRendition, bool isTreasureBoxRendition, bool isGetRewardRendition )
    {
        // The else-if chain means at most one group's Initialize is called, and it receives this
        // manager and the current entry.
        if( isBaseRendition ) RefBaseRenditionData.Initialize( this, NowRenditionData );
        else if( isTreasureBoxRendition ) RefTreasureBoxRenditionData.Initialize( this, NowRenditionData );
        else if( isGetRewardRendition ) RefGetRewardRenditionData.Initialize( this, NowRenditionData );
    }

    /// <summary>
    /// 「結果画面の次のシーンへ進む」
    /// </summary>
    private void GoToNextSceneName()
    {
        //　別シーンでタイトルから再開しているかどうか
        bool isJudge = true;

        //画面遷移
        string resultNextSceneName = string.Empty;
        //ゲートクエスト
        if( ClearResultData.ClearQuestGroup.Type == DRData.EQuestType.Gate )
        {
            // Gate quests and other quests use separate stored return scenes. Each falls back to
            // MainQuestCategoryScene when its stored name is null or empty.
            resultNextSceneName = !string.IsNullOrEmpty( DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName ) ? DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName : "MainQuestCategoryScene";
        }
        else
        {
            resultNextSceneName = !string.IsNullOrEmpty( DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName ) ? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : "MainQuestCategoryScene";
        }
        
        //　チュートリアル中：各種チェックを行わずに次のシーンへ進む
        if( !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial )
        {
            // During the tutorial, the friend, date, yell and overflow checks are all skipped.
            DRCommonUIUtility.ChangeScene( resultNextSceneName );
            return;
        }

        // 選択した助っ人から受信済みのフレンド申請があるかどうかのチェック
        bool haveApprovalRequestFlag = false;
        // Set when the selected helper has already sent this user an incoming friend request. With
        // no selected helper, nothing matches.
        bool haveApprovalRequestCurrentPlayerDataFlag = false;
        for( int index = 0; index < DRData.DRDataManager.Instance.UserManager.FriendRequestIncomingList.Count; index++ )
        {
            if( DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null ) continue;

            if( DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID != DRData.DRDataManager.Instance.UserManager.FriendRequestIncomingList[index].Player.ID ) continue;

            haveApprovalRequestCurrentPlayerDataFlag = true;
            break;
        }
        if( !DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend
            && !haveApprovalRequestCurrentPlayerDataFlag )
        {
            // The friend scene is considered only when the helper is not a friend and has not
            // already sent an incoming request.
            haveApprovalRequestFlag = true;
        }

        //フレンド申請シーンへの切り替えチェック(ゲートクエストは除く)
        if( haveApprovalRequestFlag && ClearResultData.ClearQuestGroup.Type != DRData.EQuestType.Gate )
        {
            // Gate quests never go to the friend scene.
            resultNextSceneName = "BattleResultFriendScene";
        }
        else
        {
            // 日付切り替わりの確認 
            if( DRDateChangeCheck.Inst.CheckDateChange() )
            {
                // When CheckDateChange returns true, isJudge turns false and the final ChangeScene
                // call is skipped.
                isJudge = false;
            }
            //エール受信シーンへの切り替えチェック
            else if( DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle > 0 )
            {
                // Used when any yells were received during the last battle. The scene is changed
                // by the final ChangeScene below.
                resultNextSceneName = "YellReceivingNoticeScene";
            }
            //ユニットオーバーチェンジシーンへの切り替えチェック
            else if( DRCommonUIUtility.ChangeSceneWithUnitOverCheck( resultNextSceneName ) )
            {
                // Both overflow checks receive the intended scene name. When either returns true,
                // the final ChangeScene is skipped.
                isJudge = false;
            }
            //装備オーバーチェンジシーンへの切り替えチェック
            else if( DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck( resultNextSceneName ) )
            {
                isJudge = false;
            }
        }

        //　上記の別シーンで再開していないならこちら
        if( isJudge ) DRCommonUIUtility.ChangeScene( resultNextSceneName );
    }

    /// <summary>
    /// 「実行する演出に関連したイベントを実行」
    /// </summary>
    private void CallEventFunction( ResultRenditionTypeID typeID )
    {
        // Every matching CallEvent fires, in array order, so one type can trigger several
        // listeners.
        for( int Index = 0; Index < RefEvent.Length; ++Index )
        {
            // SendMessage with DontRequireReceiver does not report an error when the listener has
            // no method of that name.
            CallEvent field = RefEvent[Index];

            // 開始typeと等しいなら実行
            if( typeID == field.EventType )
            {
                //　送る値は無視する
                field.EventListenerObj.SendMessage( field.EventFunctionName, SendMessageOptions.DontRequireReceiver );
            }
        }
    }
    #endregion    

    #endregion
}
