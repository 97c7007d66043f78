using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using GARVONO;
using PathologicalGames;
using DRData;

/// <summary>
/// ユーティリティクラス
/// </summary>
public class DRCommonUIUtility
{

    /// <summary>
    /// リストの上限・下限種別
    /// </summary>
    public enum ListLimitType
    {
        /// <summary>
        /// Only the two members are declared; as the first member, UpperLimit has the default
        /// underlying value 0 and LowerLimit follows as 1.
        /// </summary>
        UpperLimit,
        LowerLimit,
    }

    /// <summary>
    /// 演出(提案)設定の保存値
    /// </summary>
    public enum EIsCreateBattleEffectData
    {
        /// <summary>
        /// Values are pinned explicitly, so an int cast of Disable gives 0 and of Enable gives 1
        /// regardless of member order.
        /// </summary>
        Disable = 0,
        Enable = 1,
    }

    /// <summary>
    /// キャプチャ設定の保存値
    /// </summary>
    public enum EIsLobiVideoSetting
    {
        /// <summary>
        /// Same pinned 0/1 scheme as the other on/off enums here, so a cast to int is stable even
        /// if members are reordered.
        /// </summary>
        Disable = 0,
        Enable = 1,
    }

    /// <summary>
    /// プッシュ通知設定の送信値
    /// </summary>
    public enum EIsPushNoticeData
    {
        /// <summary>
        /// Pinned 0/1 like the other setting enums; an int cast gives exactly these numbers.
        /// </summary>
        Disable = 0,
        Enable = 1,
    }

    /// <summary>
    /// 汎用カウント停止チェックの種類
    /// </summary>
    public enum CountStopCheckType
    {
        /// <summary>
        /// Each member selects one cap in CheckValueCountStop and CheckOverValueCountStop; a new
        /// member needs a case in both, or it falls to their default branches, where the value
        /// passes through unchanged and the over check returns false.
        /// </summary>
        Gold,
        MagicStone,
        FragmentSoul,
        FriendPoint,
        SpecialPoint,
        Ticket,
        FragmentSoul_Long,
        Ring,
        Ring_Long,
        MagicCoin,
        MagicCoin_Short,
    }

    /// <summary>
    /// フレンドクエスト募集期限が切れたので募集解除通信させる為のデリゲート
    /// </summary>
    public static ChangeFriendQuestTerm OnChangeFriendQuestTerm;

    /// <summary>
    /// Signature for the static OnChangeFriendQuestTerm field declared above; it takes and returns
    /// nothing, and the field stays null until some caller assigns a handler.
    /// </summary>
    public delegate void ChangeFriendQuestTerm();

    #region 定数

    // ■プリファレンスキー

    /// デバッグアカウント記憶キー
    public static readonly string DebugAccountNameSaveKey = "Debug_SelectAccountName";
    /// デバッグアカウント選択記憶キー
    public static readonly string DebugAccountSelect = "Debug_AccountSelect";
    /// いくつものアカウント記憶キー
    public static readonly string OutsideAccountNameSaveKey = "Outside_SelectAccountName";
    /// BGM設定記憶キー
    public static readonly string BGMSaveKey = "Option_BGM_Value";
    /// SE設定記憶キー
    public static readonly string SESaveKey = "Option_SE_Value";
    /// 操作受付時間設定記憶キー
    public static readonly string PressFeedbackTimeSaveKey = "Option_PressFeedbackTime_Value";
    /// プッシュ通知受取設定記憶キー
    public static readonly string PushNoticeSaveKey = "Option_Push_Notice";
    /// 属性表示設定記憶キー
    public static readonly string ElementSaveKey = "Option_Element_Display";
    /// スキルゲージ表示タイプ設定記憶キー
    public static readonly string SkillGaugeTypeSaveKey = "Option_SkillGauge_Type";
    /// 撃てるまでの時間表示タイプ設定記憶キー
    public static readonly string ShotTimerTypeSaveKey = "Option_ShotTimer_Type";
    /// アイコン表示設定記憶キー
    public static readonly string ChangeIconTypeSaveKey = "Option_ChangeIcon_Type";
    /// キャラ紹介文表示設定記憶キー
    public static readonly string IntroductionSaveKey = "Option_Introduction_Display";
    /// 演出(提案)
    public static readonly string IsCreateBattleEffectSaveKey = "Option_IsCreateBattleEffect";
    /// 新着ボタン画面最後確認日記憶キー
    public static readonly string NewBadgeEventDateSaveKey = "New_Badge_Event_Date";
    /// New!!を付けるキャラ数記録キー
    public static readonly string NewFriendNumSaveKey = "New_Friend_Num_Value";
    /// ユニット一覧並び替えタイプ記憶キー
    public static readonly string UnitDataListSortTypeSaveKey = "SortType_UnitData";
    /// モンスター図鑑一覧並び替えタイプ記憶キー
    public static readonly string PictorialBookListSortTypeSaveKey = "SortType_PictorialBook";
    /// フレンド一覧並び替えタイプ記憶キー
    public static readonly string FriendListSortTypeSaveKey = "SortType_Friend";
    /// 助っ人一覧並び替えタイプ記憶キー
    public static readonly string QuestHelperListSortTypeSaveKey = "SortType_QuestHelper";
    /// 装備品一覧並び替えタイプ記憶キー
    public static readonly string EquipmentListSortTypeSaveKey = "SortType_Equipment";
    /// ユニット一覧並び替え方法記憶キー
    public static readonly string UnitDataListSortOrderTypeSaveKey = "SortOrderType_UnitData";
    /// モンスター図鑑一覧並び替え方法記憶キー
    public static readonly string PictorialBookListSortOrderTypeSaveKey = "SortOrderType_PictorialBook";
    /// フレンド一覧並び替え方法記憶キー
    public static readonly string FriendListSortOrderTypeSaveKey = "SortOrderType_Friend";
    /// 助っ人一覧並び替え方法記憶キー
    public static readonly string QuestHelperListSortOrderTypeSaveKey = "SortOrderType_QuestHelper";
    /// 装備品一覧並び替え方法記憶キー
    public static readonly string EquipmentListSortOrderTypeSaveKey = "SortOrderType_Equipment";
    /// ユニット一覧フィルタタイプ(種族)記憶キー
    public static readonly string UnitDataListFilterClassTypeSaveKey = "FilterType_Class_UnitData";
    /// ユニット一覧フィルタタイプ(属性)記憶キー
    public static readonly string UnitDataListFilterElementTypeSaveKey = "FilterType_Element_UnitData";
    /// モンスター図鑑一覧フィルタタイプ(種族)記憶キー
    public static readonly string PictorialBookListFilterClassTypeSaveKey = "FilterType_Class_PictorialBook";
    /// モンスター図鑑一覧フィルタタイプ(属性)記憶キー
    public static readonly string PictorialBookListFilterElementTypeSaveKey = "FilterType_Element_PictorialBook";
    /// 助っ人一覧フィルタタイプ(種族)記憶キー
    public static readonly string QuestHelperListFilterClassTypeSaveKey = "FilterType_Class_QuestHelper";
    /// 助っ人一覧フィルタタイプ(属性)記憶キー
    public static readonly string QuestHelperListFilterElementTypeSaveKey = "FilterType_Element_QuestHelper";
    /// 初回テクニカルクエスト説明記憶キー
    public static readonly string FirstTechnicalQuestCautionSaveKey = "First_TechnicalQuestCaution";
    /// 初回凶暴化説明記憶キー
    public static readonly string FirstFierceBattleQuestCautionSaveKey = "First_FierceBattleQuestCaution";
    /// 初回スペシャルポイント説明記憶キー
    public static readonly string FirstSpecialPointQuestCautionSaveKey = "First_SpecialPointQuestCaution";
    /// 初回コンティニュー不可クエスト説明記憶キー
    public static readonly string FirstImpossibleContinueQuestCautionSaveKey = "First_ImpossibleContinueQuestCaution";
    /// 初回ミッション説明記憶キー
    public static readonly string FirstMissionCautionSaveKey = "First_MissionCaution";
    /// ゲリラ開催告知画面読み＆表示済み記憶キー
    public static readonly string LastDataGuerrillaNoticeSaveKey = "LastDate_Guerrilla_Notice";
    /// データ移行一意なパスワード保存記憶キー
    public static readonly string DataMigrationPasswordBackUpSaveKey = "DataMigration_Password_BackUpData";
    /// フレンドクエスト開催ユーザさんの数保存記憶キー
    public static readonly string NoticeOpenFriendQuestCountSaveKey = "Notice_OpenFriendQuestCount";
    /// イベントスプラッシュ画面表示確認日記憶キー
    public static readonly string LastEventStartSplashDateSaveKey = "LastEventStartSplashDate";
    /// レアガチャ確認日記憶キー
    public static readonly string LastRareGachaCheckDateSaveKey = "LastRareGachaCheckDate";
    /// おさつプレゼントボックス報酬確認日記憶キー
    public static readonly string LastExchangeRewardCheckDateSaveKey = "LastExchangeRewardCheckDate";
    /// 引き換え券取得チェック記録記憶キー
    public static readonly string TicketGetCheckSaveKey = "TicketGetCheckData";
    /// 通常クエストパーティリスト開いた記憶キー
    public static readonly string MainQuestSortiePartyListOpenSaveKey = "MainQuestSortiePartyListOpenData";
    /// スペシャルクエストパーティリスト開いた記憶キー
    public static readonly string SpecialQuestSortiePartyListOpenSaveKey = "SpecialQuestSortiePartyListOpenData";
    /// ゲートクエストパーティリスト開いた記憶キー
    public static readonly string GateQuestSortiePartyListOpenSaveKey = "GateQuestSortiePartyListOpenData";
    /// Androidローカル通知用データの保存キー
    public static readonly string AndroidNotificationSaveKey = "AndroidNotificationIDListData";
    /// ホーム画面初回説明確認保持用キー
    public static readonly string ViewFirstHomeTipsSaveKey = "ViewFirstHomeTips";
    /// キャプチャの設定情報を保持する為のキー
    public static readonly string VideoCapturingSettingSaveKey = "VideoCapturingSettingData";
    /// キャプチャの起動情報を保持する為のキー
    public static readonly string VideoCapturingActivationSaveKey = "VideoCapturingActivationData";
    /// クリア動画のタイトリングを保持する為のキー
    public static readonly string LobiVideoTitleSaveKey = "Clear_Video_TitleData";
    /// クリア動画のキャプチャIDを保持する為のキー
    public static readonly string LobiVideoMetaDataSaveKey = "Clear_Video_MetaData";
    /// クリア動画のクエストIDを保持する為のキー
    public static readonly string LobiVideoQuestIDSaveKey = "Clear_Video_QuestIDData";
    /// クリア動画のカメラ使用フラグを保持する為のキー
    public static readonly string LobiSortieRecEnableSaveKey = "Lobi_SortieRecEnableData";
    /// クリア動画のマイク使用フラグを保持する為のキー
    public static readonly string LobiSortieMicEnableSaveKey = "Lobi_SortieMicEnableData";
    /// ミッション一覧を表示方法を保持する為のキー
    public static readonly string MissionListDisplayTypeSaveKey = "Mission_ListDisplayTypeData";
    #endregion

    /// <summary>
    /// ★ランクアイコン回転アニメーション用タイマー
    /// </summary>
    public static float BadgeIconEffectRotateTimer;

    /// <summary>
    /// 「助けて」系カウント値初期化フラグ
    /// </summary>
    public static bool HelpScrollListValueReset = true;

    #region 汎用カウント静止値

    /// <summary>
    /// 所持画金の汎用カウント停止値
    /// </summary>
    public static readonly int CountStopGoldValue = 99999999;
    /// <summary>
    /// 所持魔石の汎用カウント停止値
    /// </summary>
    public static readonly int CountStopMagicStoneValue = 9999;
    /// <summary>
    /// 所持魔石(しろ)の汎用カウント停止値
    /// </summary>
    public static readonly int CountStopMagicCoinValue = 99999999;
    /// <summary>
    /// 所持魔石(しろ)の汎用カウント停止値(モンスター合成用)
    /// </summary>
    public static readonly int CountStopMagicCoinShortValue = 99999;
    /// <summary>
    /// 所持ソウルのかけら数の汎用カウント停止値
    /// </summary>
    public static readonly int CountStopFragmentSoulValue = 9999;
    /// <summary>
    /// 所持ソウルのかけら数の汎用カウント停止値（セブンスジェネシスクエスト用）
    /// </summary>
    public static readonly int CountStopFragmentSoulLongValue = 99999999;
    /// <summary>
    /// フレンドポイントの汎用カウント停止値
    /// </summary>
    public static readonly int CountStopFriendPointValue = 99999999;
    /// <summary>
    /// スペシャルポイントの汎用カウント停止値
    /// </summary>
    public static readonly int CountStopSpecialPointValue = 99999999;
    /// <summary>
    /// 所持交換券の汎用カウント停止値
    /// </summary>
    public static readonly int CountStopTicketValue = 999;
    /// <summary>
    /// ステータスなどパラメーターの汎用カウント停止値
    /// </summary>
    public static readonly int CountStopParameterValue = 999;
    /// <summary>
    /// 所持リングの汎用カウント停止値
    /// </summary>
    public static readonly int CountStopRingValue = 9999;
    /// <summary>
    /// 所持リングの汎用カウント停止値（セブンスジェネシスクエスト用）
    /// </summary>
    public static readonly int CountStopRingLongValue = 99999999;

    #endregion

    /// <summary>
    /// アイコンボタンのメッセージ定義データ
    /// </summary>
    public class IconButtonData
    {
        /// <summary>
        /// Filled together with ButtonTrigger by SettingButtonMessageData; starts as an empty
        /// string rather than null when the object is built without an initializer.
        /// </summary>
        public string                   FunctionName = string.Empty;
        /// <summary>
        /// Left at the enum default unless set, so instances made outside SettingButtonMessageData
        /// carry whatever the first Trigger value is.
        /// </summary>
        public UIButtonMessage.Trigger  ButtonTrigger;
    }

    /// <summary>
    /// アクティブスキル表示のスケール
    /// </summary>
    public static readonly Vector3 ActiveSkillScale = new Vector3( 520, 32, 1 );

    /// <summary>
    /// リーダースキル表示のスケール
    /// </summary>
    public static readonly Vector3 LeaderSkillScale = new Vector3( 570, 32, 1 );

    /// <summary>
    /// アップデート内容ページのURL
    /// </summary>
    public static string AnnouncementsPageUrl
    {
        // The URL is rebuilt on every read by appending a path to WWWTemplete.url, so a change to
        // that base is picked up by the next read.
        get
        {
            // Plain concatenation: the base URL is expected to end with a separator, since no
            // slash is inserted before the path segment.
            return WWWTemplete.url + "announcements";
        }
    }
    /// <summary>
    /// ヘルプページのURL
    /// </summary>
    public static string HelpPageUrl
    {
        // Same pattern as the other page URLs: computed on each read from the shared base.
        get
        {
            // Appends the segment directly to the base with no separator of its own.
            return WWWTemplete.url + "helps";
        }
    }
    /// <summary>
    /// FAQページのURL
    /// </summary>
    public static string FAQPageUrl
    {
        // Computed on each read from the shared base URL.
        get
        {
            // Appends the segment directly to the base with no separator of its own.
            return WWWTemplete.url + "qas";
        }
    }
    /// <summary>
    /// プレミアム招待特典ページのURL
    /// </summary>
    public static string InvitePrivilegePageUrl
    {
        // Computed on each read from the shared base URL, like the other page properties.
        get { return WWWTemplete.url + "invites"; }
    }
    /// <summary>
    /// 提供割合ページURL
    /// </summary>
    public static string ProvideRatePageUrl
    {
        // Computed on each read; unlike the short page paths, this suffix is a fixed path that
        // itself begins with a slash.
        get
        {
            // The suffix is appended as is, including its leading slash, so the final URL is base
            // plus this whole string.
            return WWWTemplete.url + "/topics/10/c24f5f59cd3da80f61b55688fd3fe522";
        }
    }
    /// <summary>
    /// ソウルのかけら入手できる場所提案ページURL
    /// </summary>
    public static string FragmentSoulListRecommendPageUrl
    {
        // Computed on each read from the shared base URL with a fixed path suffix.
        get
        {
            // Appended as is, leading slash included, after the shared base.
            return WWWTemplete.url + "/topics/47/f9c9b0412d983b760605f7a990a92e36";
        }
    }

    /// <summary>
    /// 戦闘リザルト画面のシーン名
    /// </summary>
    public static string BattleResultSceneName
    {
        // Returns the same literal every time; callers compare or push scenes by this name, so it
        // must match the scene asset name.
        get
        {
            // Fixed literal; changing it here changes every caller that routes to the result scene
            // through this property.
            return "BattleResultScene";
        }
    }

    /// <summary>
    /// UIRootを生成
    /// </summary>
    /// <param name="targetObj">親になるターゲットのオブジェクト</param>
    public static void CreateUIRoot( GameObject targetObj )
    {
        // UIRootコンポーネントを貼り付け
        targetObj.AddComponent<UIRoot>();
        // 生成したUIRootへの参照取得
        UIRoot uiRoot = targetObj.GetComponent<UIRoot>();
        // パラメーター調整
        uiRoot.scalingStyle = UIRoot.Scaling.Flexible;
        // With Flexible scaling the root uses this height as its reference; NGUI then clamps the
        // effective height between the minimum and maximum set next, so layouts are authored
        // against 960.
        uiRoot.manualHeight = 960;
        // Lower clamp for the flexible root height.
        uiRoot.minimumHeight = 320;
        // Upper clamp for the flexible root height; a screen taller than this stops scaling the UI
        // further up.
        uiRoot.maximumHeight = 1536;
    }

    /// <summary>
    /// UICameraを生成
    /// </summary>
    /// <param name="targetObj">親になるターゲットのオブジェクト</param>
    /// <param name="objName">カメラ生成用、新規オブジェクト名</param>
    /// <param name="layerName">カメラ用レイヤー名</param>
    /// <param name="layerMask">カメラ用レイヤーマスク</param>
    /// <param name="depth">深度</param>
    public static GameObject CreateUICamera( GameObject targetObj, string objName, string layerName, int layerMask, int depth )
    {
        // カメラ生成用、新規ゲームオブジェクトを生成
        GameObject cameraObj = new GameObject( objName );
        // 指定親子関係構築
        cameraObj.transform.parent = targetObj.transform;
        // 指定レイヤーに変更
        cameraObj.layer = LayerMask.NameToLayer( layerName );
        // カメラコンポーネントを生成対象オブジェクトに貼り付け
        cameraObj.AddComponent<Camera>();
        // NGUIカメラコンポーネントを生成対象オブジェクトに貼り付け
        cameraObj.AddComponent<UICamera>();
        // NGUIカメラの幅・高さ補正するコンポーネントを生成対象オブジェクトに貼り付け
        cameraObj.AddComponent<SysCamViewportCtrl>();
        // カメラコンポーネント情報取得
        Camera cameraComponent = cameraObj.GetComponent<Camera>();
        // 背景クリアする事でゲーム用とUI用をレイヤーで区別出来るようにする
        cameraComponent.clearFlags = CameraClearFlags.Depth;
        // カメラにセットする表示レイヤー
        cameraComponent.cullingMask = layerMask;
        // カメラの映し出せる範囲　orthographicフラグを立てた時の、オブジェクトの大きさを指定する
        cameraComponent.orthographic = true;
        // orthographic警護のオブジェクトの大きさを調整する
        cameraComponent.orthographicSize = 1f;
        // ニアクリップ面
        cameraComponent.nearClipPlane = -3f;
        // ファークリップ面
        cameraComponent.farClipPlane = 3f;
        // NGUIカメラの表示範囲
        cameraComponent.rect = new Rect( 0f, 0.0003272295f, 1f, 0.9993455f );
        // レイヤー出力の優先順位
        cameraComponent.depth = depth;
        // NGUIカメラコンポーネント参照取得
        UICamera uiCameraComponent = cameraObj.GetComponent<UICamera>();
        // NGUIカメラコンポーネントの、当たり判定の範囲をGuiと一緒にした
        uiCameraComponent.eventReceiverMask = layerMask;
        // NGUIカメラの幅・高さ補正するコンポーネントの参照取得
        SysCamViewportCtrl viewportCtrlComponent = cameraObj.GetComponent<SysCamViewportCtrl>();
        // 端末上の高さ基準
        viewportCtrlComponent.targetHeight = 960f;
        // 端末上の幅基準
        viewportCtrlComponent.targetWidth = 640f;
        // 生成したオブジェクトを戻り値に設定して返却
        return cameraObj;
    }

    /// <summary>
    /// UIAnchorを生成
    /// </summary>
    /// <param name="targetObj">親になるターゲットのオブジェクト</param>
    /// <param name="layerName">アンカー用レイヤー名</param>
    public static GameObject CreateUIAnchor( GameObject targetObj, string layerName )
    {
        // アンカー生成用、新規ゲームオブジェクトを生成
        GameObject anchorObj = new GameObject( "Anchor" );
        // 指定親子関係構築
        anchorObj.transform.parent = targetObj.transform;
        // ローカル座標設定
        anchorObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
        // 指定レイヤーに変更
        anchorObj.layer = LayerMask.NameToLayer( layerName );
        // アンカーコンポーネントを生成対象オブジェクトに貼り付け
        anchorObj.AddComponent<UIAnchor>();
        // 生成したオブジェクトを戻り値に設定して返却
        return anchorObj;
    }

    /// <summary>
    /// UISpawnObjを生成
    /// </summary>
    /// <param name="targetObj">親になるターゲットのオブジェクト</param>
    /// <param name="objName">アンカー生成用、新規オブジェクト名</param>
    /// <param name="layerName">UISpawn用レイヤー名</param>
    public static GameObject CreateUISpawnObj( GameObject targetObj, string objName, string layerName )
    {
        // UISpawn用、新規ゲームオブジェクトを生成
        GameObject uiSpawnObj = new GameObject( objName );
        // 指定親子関係構築
        uiSpawnObj.transform.parent = targetObj.transform;
        // 指定レイヤーに変更
        uiSpawnObj.layer = LayerMask.NameToLayer( layerName );
        // UISpawnコンポーネントを生成対象オブジェクトに貼り付け
        uiSpawnObj.AddComponent<UIPanel>();
        // 生成したオブジェクトを戻り値に設定して返却
        return uiSpawnObj;
    }

    /// <summary>
    /// UILocalizeコンポーネントから文言の差し替え
    /// </summary>
    public static void LabelTextLocalize( GameObject target, string key )
    {
        // コンポーネント取得
        UILocalize uiLocalize = target.GetComponent<UILocalize>();
        // Null
        if ( uiLocalize == null ) return;
        // 先行有効
        uiLocalize.enabled = true;
        // 仕方ないのでキー渡し
        uiLocalize.key = key;
        // 最後無効
        uiLocalize.enabled = false;
    }

    #region シーン遷移関係

    /// <summary>
    /// シーン遷移
    /// </summary>
    /// <param name="nextSceneName">遷移先のシーン名</param>
    public static void ChangeScene( string nextSceneName )
    {
        // null
        if ( DRSceneTransCtrl.Inst == null ) { return; }
        // Silently does nothing when no DRSceneTransCtrl instance exists yet; otherwise pushes the
        // scene with the dark fade, passing the same two flags as every other push in this file.
        DRSceneTransCtrl.Inst.PushScene( nextSceneName, DRFadeManager.FadeType.DarkFade, true, false );
    }
    /// <summary>
    /// シーン遷移(スライドフェード)
    /// </summary>
    /// <param name="nextSceneName">遷移先のシーン名</param>
    /// <param name="slideFadeUIData">スライドフェード演出を行うUIのデータ</param>
    public static void ChangeScene( string nextSceneName, DRUIMoveSceneStart slideFadeUIData )
    {
        // The slide-fade target and the collision flag are set before the push so the fade can use
        // them once the transition starts; this overload does not check DRSceneTransCtrl.Inst
        // first, so a transition controller must already exist.
        DRFadeUtility.SetSlideFadeTargetData( slideFadeUIData );
        // 衝突判定フラグ有効
        DRFadeUtility.SetEnableFadeCollision( true );
        // Pushes with SlideFade instead of the DarkFade used by the other overload.
        DRSceneTransCtrl.Inst.PushScene( nextSceneName, DRFadeManager.FadeType.SlideFade, true, false );
    }

    /// <summary>
    /// ユニット詳細画面へ遷移
    /// </summary>
    /// <param name="previousSceneName">呼び出し前のシーン名</param>
    /// <param name="unitData">表示するユニットの情報</param>
    /// <param name="isFriendUnit">フレンドユニットかどうか</param>
    public static void ChangeUnitDetailScene( string previousSceneName, DRDataPlayerUnitInstance unitData, bool isFriendUnit = false )
    {
        // The detail data is stored in DRTemporaryGameData before the push so the detail scene can
        // read it on start, including which scene to go back to.
        DRTemporaryGameData.SelectDetailUnitData.SetPlayerUnitDetail( previousSceneName, unitData, isFriendUnit );
        // Unit instances and picture-book units both open the same UnitDetailScene; which setter
        // ran before the push decides what that scene is handed.
        DRSceneTransCtrl.Inst.PushScene( "UnitDetailScene", DRFadeManager.FadeType.DarkFade, true, false );
    }

    /// <summary>
    /// モンスター図鑑詳細画面へ遷移
    /// </summary>
    /// <param name="previousSceneName">呼び出し前のシーン名</param>
    /// <param name="unitData">表示するユニットの情報</param>
    public static void ChangePictorialBookScene( string previousSceneName, DRDataPlayerUnitBase unitData )
    {
        // Uses the picture-book setter, which takes a base unit rather than an owned instance,
        // before opening the shared UnitDetailScene.
        DRTemporaryGameData.SelectDetailUnitData.SetPictorialBookUnitDetail( previousSceneName, unitData );
        // Same target scene as ChangeUnitDetailScene; only the stored detail data differs.
        DRSceneTransCtrl.Inst.PushScene( "UnitDetailScene", DRFadeManager.FadeType.DarkFade, true, false );
    }

    /// <summary>
    /// 装備品詳細画面へ遷移
    /// </summary>
    /// <param name="previousSceneName">呼び出し前のシーン名</param>
    /// <param name="equipmentData">表示する装備品の情報</param>
    public static void ChangeEquipmentDetailScene( string previousSceneName, DRDataUserEquipment equipmentData )
    {
        // The equipment detail data, with the scene to return to, is stored before the push so
        // EquipmentDetailScene can read it.
        DRTemporaryGameData.SelectDetailEquipmentData.SetEquipmentDetail( previousSceneName, equipmentData );
        // Pushed with the dark fade like the other detail transitions.
        DRSceneTransCtrl.Inst.PushScene( "EquipmentDetailScene", DRFadeManager.FadeType.DarkFade, true, false );
    }

    /// <summary>
    /// モンスター所持数チェックを行い、モンスター所持数上限へ到達していた場合は上限画面へ遷移する。
    /// 上限画面へ遷移した場合、指定のシーンへの遷移は行われないので注意すること。
    /// </summary>
    /// <param name="nextSceneName">遷移先シーン名</param>
    /// <returns>モンスター所持数上限へ到達している場合はtrue、していない場合はfalse</returns>
    public static bool ChangeSceneWithUnitOverCheck( string nextSceneName )
    {
        // ユニット数が上限値を超えていないかチェック
        if ( !( DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRDataManager.Instance.UnitManager.UnitCountMyMax ) ) { return false; }

        // ユニット所持数上限画面の後遷移するシーン名を設定
        DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = nextSceneName;
        // モンスター所持数上限画面へ遷移
        DRSceneTransCtrl.Inst.PushScene( "UnitOverScene", DRFadeManager.FadeType.DarkFade, true, false );
        // The diversion uses >= so reaching the cap exactly already counts: with 100 owned units
        // and a cap of 100 this returns true and the requested scene name is only stored, not
        // opened; the caller must not push it as well.
        return true;
    }

    /// <summary>
    /// 装備品所持数チェックを行い、装備品所持数上限へ到達していた場合は上限画面へ遷移する。
    /// 上限画面へ遷移した場合、指定のシーンへの遷移は行われない。
    /// </summary>
    /// <param name="nextSceneName">遷移先シーン名</param>
    /// <returns>上限画面へ遷移した場合はtrue、それ以外はfalse</returns>
    public static bool ChangeSceneWithEquipmentOverCheck( string nextSceneName )
    {
        // 装備品数が上限値を超えていないかチェック
        if ( !DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.HasValue || DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount( EEquipmentState.OFF ) < DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value ) { return false; }

        // 装備品所持数上限画面の後遷移するシーン名を設定
        DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = nextSceneName;
        // 装備品所持数上限画面へ遷移
        DRSceneTransCtrl.Inst.PushScene( "EquipmentOverScene", DRFadeManager.FadeType.DarkFade, true, false );
        // Returns true only when a cap exists and the count of equipment in state OFF has reached
        // it; with no cap value at all the check always passes and the caller should continue to
        // its own scene. The next scene name is stored in the same UnitOverNextSceneName slot the
        // unit check uses.
        return true;
    }
    #endregion

    /// <summary>
    /// 属性毎でスプライト名を取得
    /// </summary>
    /// <param name="element">属性</param>
    /// <param name="IsSecretType">属性が秘伝が存在するか判定</param>
    /// <returns>スプライト名</returns>
    public static string GetElementSpriteName( EElement element, bool IsSecretType = false, bool IsQuestGroup = false )
    {
        // Default for any element value not handled below, including values added to EElement
        // later.
        string spriteName = "Cmn_Icon_Element_Non";
        // IsSecretType swaps the five real elements to the group sprites A to E; IsQuestGroup only
        // matters for None, where it selects the all-elements sprite. For example Wood with
        // IsSecretType true gives Cmn_Icon_Group_C, and None with IsQuestGroup true gives
        // Cmn_Icon_Element_All.
        switch ( element )
        {
            case EElement.Fire:
                spriteName = IsSecretType ? "Cmn_Icon_Group_A" : "Cmn_Icon_Element_Fire";
                break;
            case EElement.Water:
                spriteName = IsSecretType ? "Cmn_Icon_Group_B" : "Cmn_Icon_Element_Water";
                break;
            case EElement.Wood:
                spriteName = IsSecretType ? "Cmn_Icon_Group_C" : "Cmn_Icon_Element_Leaf";
                break;
            case EElement.Light:
                spriteName = IsSecretType ? "Cmn_Icon_Group_D" : "Cmn_Icon_Element_Light";
                break;
            case EElement.Dark:
                spriteName = IsSecretType ? "Cmn_Icon_Group_E" : "Cmn_Icon_Element_Dark";
                break;
            case EElement.None:
                spriteName = IsQuestGroup ? "Cmn_Icon_Element_All" : "Cmn_Icon_Element_Non";
                break;
            default:
                break;
        }
        // Always a non-empty sprite name, since every path starts from or sets a literal.
        return spriteName;
    }

    /// <summary>
    /// 属性毎でスプライト名を取得（宝箱用）
    /// </summary>
    /// <param name="element">属性</param>
    /// <returns>スプライト名</returns>
    public static string GetTreasureElementSpriteName( EElement element )
    {
        // Starts from the None sprite so any unmatched element still yields a valid name.
        string spriteName = "Quest_TreasureBase_None";
        // Straight one-to-one mapping; Wood uses the Leaf sprite.
        switch ( element )
        {
            case EElement.Fire:
                spriteName = "Quest_TreasureBase_Fire";
                break;
            case EElement.Water:
                spriteName = "Quest_TreasureBase_Water";
                break;
            case EElement.Wood:
                spriteName = "Quest_TreasureBase_Leaf";
                break;
            case EElement.Light:
                spriteName = "Quest_TreasureBase_Light";
                break;
            case EElement.Dark:
                spriteName = "Quest_TreasureBase_Dark";
                break;
            case EElement.None:
                spriteName = "Quest_TreasureBase_None";
                break;
            default:
                break;
        }
        // Never empty, because the default covers unmatched elements.
        return spriteName;
    }

    /// <summary>
    /// 職業を見て、職業名とスプライト名を決める
    /// </summary>
    /// <param name="classType">対象のユニットのクラス</param>
    /// <param name="sprite">アタッチされてるスプライト</param>
    /// <param name="label">アタッチされてるラベル</param>
    public static void SetUnitClassNameAndIcon( EClass classType, UISprite sprite, UILabel label )
    {
        // Sets the label first and the icon second; the two calls are independent, so the order
        // only matters if one throws on a null component.
        SetUnitClassName( classType, label );
        // Both the label and the sprite must be non-null, since neither helper checks them.
        SetUnitClassIcon( classType, sprite );
    }

    /// <summary>
    /// 職業名表示
    /// </summary>
    /// <param name="classType">対象のユニットのクラス</param>
    /// <param name="label">アタッチされてるラベル</param>
    public static void SetUnitClassName( EClass classType, UILabel label )
    {
        // A class without a case leaves label.text untouched, so the label keeps whatever it
        // showed before; the four evolution sacrifice variants share one text.
        switch ( classType )
        {
            case EClass.Knight:
                // Each case reads a localization key; the key strings must match the localization
                // table exactly, spelling included, or Localization.Get returns its fallback.
                label.text = Localization.Get( "Detail_Class_Knight" );
                break;
            case EClass.Wizard:
                label.text = Localization.Get( "Detail_Class_Wzard" );
                break;
            case EClass.Samurai:
                label.text = Localization.Get( "Detail_Class_Samurai" );
                break;
            case EClass.Ninja:
                label.text = Localization.Get( "Detail_Class_Ninja" );
                break;
            case EClass.Beast:
                label.text = Localization.Get( "Detail_Class_Beast" );
                break;
            case EClass.Golem:
                label.text = Localization.Get( "Detail_Class_Golem" );
                break;
            case EClass.Dragon:
                label.text = Localization.Get( "Detail_Class_Dragon" );
                break;
            case EClass.Angel:
                label.text = Localization.Get( "Detail_Class_Angle" );
                break;
            case EClass.Demon:
                label.text = Localization.Get( "Detail_Class_Demon" );
                break;
            case EClass.ReinforcementSacrifice:
                label.text = Localization.Get( "Detail_Class_Reinforcement" );
                break;
            case EClass.EvolutionSacrificeA:
            case EClass.EvolutionSacrificeB:
            case EClass.EvolutionSacrificeC:
            case EClass.EvolutionSacrificeD:
                label.text = Localization.Get( "Detail_Class_Evolution" );
                break;
            case EClass.GoldSacrifice:
                label.text = Localization.Get( "Detail_Class_Gold" );
                break;
            case EClass.EventSacrifice:
                label.text = Localization.Get( "Detail_Class_Event" );
                break;
        }
    }
    /// <summary>
    /// 職業表示のアイコン
    /// </summary>
    /// <param name="classType">対象のユニットのクラス</param>
    /// <param name="sprite">アタッチされてるスプライト</param>
    public static void SetUnitClassIcon( EClass classType, UISprite sprite )
    {
        // Every sacrifice class shares the Material icon; an unlisted class leaves the sprite name
        // unchanged. Wizard maps to the Magician sprite and Demon to the Devil sprite.
        switch ( classType )
        {
            case EClass.Knight:
                sprite.spriteName = "Card_ClassIcon_Knight";
                break;
            case EClass.Wizard:
                sprite.spriteName = "Card_ClassIcon_Magician";
                break;
            case EClass.Samurai:
                sprite.spriteName = "Card_ClassIcon_Samurai";
                break;
            case EClass.Ninja:
                sprite.spriteName = "Card_ClassIcon_Ninja";
                break;
            case EClass.Beast:
                sprite.spriteName = "Card_ClassIcon_Beast";
                break;
            case EClass.Golem:
                sprite.spriteName = "Card_ClassIcon_Golem";
                break;
            case EClass.Dragon:
                sprite.spriteName = "Card_ClassIcon_Dragon";
                break;
            case EClass.Angel:
                sprite.spriteName = "Card_ClassIcon_Angel";
                break;
            case EClass.Demon:
                sprite.spriteName = "Card_ClassIcon_Devil";
                break;
            case EClass.ReinforcementSacrifice:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
            case EClass.EvolutionSacrificeA:
            case EClass.EvolutionSacrificeB:
            case EClass.EvolutionSacrificeC:
            case EClass.EvolutionSacrificeD:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
            case EClass.GoldSacrifice:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
            case EClass.EventSacrifice:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
        }
    }

    /// <summary>
    /// ボタンのグレーアウト
    /// </summary>
    /// <param name="isGray">グレーアウトするか</param>
    /// <param name="buttonObj">目標のボタンオブジェクト</param>
    public static void ChangeButtonGrayOut( bool isGray, bool isColliderEnable, GameObject buttonObj )
    {
        // Collider state is driven by isColliderEnable, independent of the gray color, so a button
        // can look grayed out yet still take input or the reverse; a button without a 2D collider
        // is only recolored.
        if ( buttonObj.collider2D != null ) { buttonObj.collider2D.enabled = isColliderEnable; }
        //親のスプライトを取得
        List<UISprite> spriteList = new List<UISprite>( buttonObj.GetComponentsInChildren<UISprite>() );
        //親のラベルを取得
        List<UILabel> labelList = new List<UILabel>( buttonObj.GetComponentsInChildren<UILabel>() );
        // Gray means disabled, white restores the normal tint; existing custom tints on children
        // are overwritten either way.
        Color sColor = isGray ? Color.gray : Color.white;

        // GetComponentsInChildren without arguments includes the button object itself but skips
        // inactive children, so a child activated later keeps its old color.
        if ( spriteList != null )
        {
            //全部のスプライトにグレーアウト処理を適応
            spriteList.ForEach( data =>
            {
                // Sets the whole color, alpha included, to the chosen constant.
                data.color = sColor;
            }
            );
        }

        // Labels get the same color as sprites, so label text loses any color it had before.
        if ( labelList != null )
        {
            //全部のラベルにグレーアウト処理を適応
            labelList.ForEach( data =>
            {
                // Whole color replaced, alpha included.
                data.color = sColor;
            }
            );
        }
    }

    /// <summary>
    /// ユニットソウルのアイコンのファイル名を返す
    /// </summary>
    /// <param name="rank">アイコンの種類を判別するための情報</param>
    /// <returns>判別した情報に合ったファイル名</returns>
    public static string GetUnitSoulIconName( int rank )
    {
        // Unit souls and equipment chests share the rank-to-suffix rule in CheckIconRank and
        // differ only in the name segment.
        return CheckIconRank( rank, "UnitRarity" );
    }

    /// <summary>
    /// 装備宝箱のアイコンのファイル名を返す
    /// </summary>
    /// <param name="rank">アイコンの種類を判別するための情報</param>
    /// <returns>判別した情報に合ったファイル名</returns>
    public static string GetTreasureChestIconName( int rank )
    {
        // Same rank rule as unit souls, with the EquipRarity segment.
        return CheckIconRank( rank, "EquipRarity" );
    }

    /// <summary>
    /// ランクから判別して正しいアイコンのファイル名を返す
    /// </summary>
    /// <param name="rank">アイコンの種類を判別するための情報</param>
    /// <param name="checkName">ファイル名に共通する関所の部分</param>
    /// <returns>判別した条件に沿ったファイル名</returns>
    private static string CheckIconRank( int rank, string checkName )
    {
        // The name is assembled as Cmn_Icon_ plus the segment plus a rank suffix, e.g. rank 4 with
        // UnitRarity gives Cmn_Icon_UnitRarity_RPlus.
        StringBuilder iconNameSB = new StringBuilder();

        iconNameSB.Append( "Cmn_Icon_" );
        iconNameSB.Append( checkName );
        // Ranks 1 and 2 share the N suffix, 3 is R, 4 is RPlus and anything 5 or higher is SR, so
        // rank 9 still gives SR.
        if ( rank >= 1 && rank <= 2 )
        {
            iconNameSB.Append( "_N" );
        }
        else if ( rank == 3 )
        {
            iconNameSB.Append( "_R" );
        }
        else if ( rank == 4 )
        {
            iconNameSB.Append( "_RPlus" );
        }
        else if ( rank >= 5 )
        {
            iconNameSB.Append( "_SR" );
        }
        else
        {
            // Rank 0 or negative reaches here; replacing the whole built text with an empty string
            // makes the method return an empty name rather than a prefix with no suffix.
            iconNameSB.Replace( iconNameSB.ToString(), string.Empty );
        }

        // Either a full icon name or an empty string for ranks below 1.
        return iconNameSB.ToString();
    }

    /// <summary>
    /// 与えられたユニットデータからユニットソウルのアイコンを設定する
    /// </summary>
    /// <param name="iconSprite">アイコンスプライト</param>
    /// <param name="unitData">ユニットデータ</param>
    public static void ChangeUnitSoulIcon( UISprite iconSprite, DRDataPlayerUnitBase unitData )
    {
        // unitData must be non-null; its Rank is passed through the shared rank rule.
        iconSprite.spriteName = GetUnitSoulIconName( unitData.Rank );
    }

    /// <summary>
    /// 与えられた装備品データから装備宝箱のアイコンを設定する
    /// </summary>
    /// <param name="iconSprite">アイコンスプライト</param>
    /// <param name="equipmentData">装備品データ</param>
    public static void ChangeTreasureChestIcon( UISprite iconSprite, DRDataEquipment equipmentData )
    {
        // Equipment uses Rarity rather than Rank, passed through the same rule with the
        // EquipRarity segment.
        iconSprite.spriteName = GetTreasureChestIconName( equipmentData.Rarity );
    }

    /// <summary>
    /// 汎用カウント用停止値ユーティリティ
    /// </summary>
    /// <param name="type">挙動の種類</param>
    /// <param name="checkValue">停止チェックを行う値</param>
    /// <returns>対象値が停止値を超えていれば停止値。超えていなければ与えられた値</returns>
    public static int CheckValueCountStop( CountStopCheckType type, int checkValue )
    {
        // Starts from the input so the default branch returns the value unchanged.
        int rtnValue = checkValue;

        // Clamps only from above; negatives pass through. For example Gold with 123456789 gives
        // 99999999, MagicStone with 12000 gives 9999, and MagicCoin_Short with 50000 gives 50000
        // because its cap is 99999.
        switch ( type )
        {
            case CountStopCheckType.Gold:
                // Values equal to the cap are kept as is, since the comparison is <=.
                rtnValue = checkValue <= CountStopGoldValue ? checkValue : CountStopGoldValue;
                break;
            case CountStopCheckType.MagicStone:
                rtnValue = checkValue <= CountStopMagicStoneValue ? checkValue : CountStopMagicStoneValue;
                break;
            case CountStopCheckType.FragmentSoul:
                rtnValue = checkValue <= CountStopFragmentSoulValue ? checkValue : CountStopFragmentSoulValue;
                break;
            case CountStopCheckType.FriendPoint:
                rtnValue = checkValue <= CountStopFriendPointValue ? checkValue : CountStopFriendPointValue;
                break;
            case CountStopCheckType.SpecialPoint:
                rtnValue = checkValue <= CountStopSpecialPointValue ? checkValue : CountStopSpecialPointValue;
                break;
            case CountStopCheckType.Ticket:
                rtnValue = checkValue <= CountStopTicketValue ? checkValue : CountStopTicketValue;
                break;
            case CountStopCheckType.FragmentSoul_Long:
                rtnValue = checkValue <= CountStopFragmentSoulLongValue ? checkValue : CountStopFragmentSoulLongValue;
                break;
            case CountStopCheckType.Ring:
                rtnValue = checkValue <= CountStopRingValue ? checkValue : CountStopRingValue;
                break;
            case CountStopCheckType.Ring_Long:
                rtnValue = checkValue <= CountStopRingLongValue ? checkValue : CountStopRingLongValue;
                break;
            case CountStopCheckType.MagicCoin:
                rtnValue = checkValue <= CountStopMagicCoinValue ? checkValue : CountStopMagicCoinValue;
                break;
            case CountStopCheckType.MagicCoin_Short:
                rtnValue = checkValue <= CountStopMagicCoinShortValue ? checkValue : CountStopMagicCoinShortValue;
                break;
            default:
                break;
        }
        
        // Always between the input and the cap for the chosen type, never larger than that cap.
        return rtnValue;
    }

    /// <summary>
    /// 汎用カウント用停止値ユーティリティ
    /// </summary>
    /// <param name="type">挙動の種類</param>
    /// <param name="checkValue">停止チェックを行う値</param>
    /// <returns>対象値が停止対象の値を超えていれば true 超えていなければ false</returns>
    public static bool CheckOverValueCountStop( CountStopCheckType type, int checkValue )
    {
        // Defaults to false so an unhandled type reports no overflow.
        bool rtnValue = false;

        // Strictly greater than the cap: Ticket with 999 is false and with 1000 is true, matching
        // the point where CheckValueCountStop starts clamping.
        switch ( type )
        {
            case CountStopCheckType.Gold:
                rtnValue = checkValue > CountStopGoldValue;
                break;
            case CountStopCheckType.MagicStone:
                rtnValue = checkValue > CountStopMagicStoneValue;
                break;
            case CountStopCheckType.FragmentSoul:
                rtnValue = checkValue > CountStopFragmentSoulValue;
                break;
            case CountStopCheckType.FriendPoint:
                rtnValue = checkValue > CountStopFriendPointValue;
                break;
            case CountStopCheckType.SpecialPoint:
                rtnValue = checkValue > CountStopSpecialPointValue;
                break;
            case CountStopCheckType.Ticket:
                rtnValue = checkValue > CountStopTicketValue;
                break;
            case CountStopCheckType.FragmentSoul_Long:
                rtnValue = checkValue > CountStopFragmentSoulLongValue;
                break;
            case CountStopCheckType.Ring:
                rtnValue = checkValue > CountStopRingValue;
                break;
            case CountStopCheckType.Ring_Long:
                rtnValue = checkValue > CountStopRingLongValue;
                break;
            case CountStopCheckType.MagicCoin:
                rtnValue = checkValue > CountStopMagicCoinValue;
                break;
            case CountStopCheckType.MagicCoin_Short:
                rtnValue = checkValue > CountStopMagicCoinShortValue;
                break;
            default:
                break;
        }

        // True exactly when CheckValueCountStop would return the cap instead of the input.
        return rtnValue;
    }

    /// <summary>
    /// フレンドバッチアイコン表示チェック
    /// </summary>
    /// <param name="badge"></param>
    public static void CheckDisplayableFriendBadgeIcon( GameObject badge )
    {
        // Copies the friend dictionary values into a list so Find can be used; the list is rebuilt
        // on each call.
        List<DRDataFriend> friendList = new List<DRDataFriend>(DRDataManager.Instance.UserManager.FriendDict.Values);
        // The first friend flagged IsNew, or null when none is.
        DRDataFriend blinkData = friendList.Find( v => v.IsNew == true );
        // The badge shows if any of three hold: there is at least one friend and yell sends
        // remain, some friend is new, or there are outgoing friend requests. With no friends,
        // remaining sends alone do not light it.
        if( (friendList.Count > 0 && GetRestYellSendNum() > 0) || blinkData != null || DRDataManager.Instance.UserManager.FriendRequestOutgoingList.Count > 0 )
        {
            // The badge object is always set explicitly, so calling this refreshes it in both
            // directions.
            badge.SetActive( true );
        }
        else
        {
            badge.SetActive( false );
        }
    }

    /// <summary>
    /// プレイヤーユニットのアクティブスキルタイプ名を取得する
    /// </summary>
    /// <param name="skillData"></param>
    /// <returns></returns>
    public static string GetUnitActiveSkillTypeName( DRDataActiveSkillPlayer skillData )
    {
        // PushBack has no case body, so its name stays this empty string.
        string rtnName = string.Empty;

        // Unknown or future skill types fall into default and get the Special name, like the
        // listed special types.
        switch ( skillData.Type )
        {
            case EPlayerSkillType.Damage:
                // An as-cast: Action is expected to be the damage action type for Damage skills,
                // since checkData is used without a null check.
                DRDataActiveSkillActionPlayerDamage checkData = skillData.Action as DRDataActiveSkillActionPlayerDamage;
                // A damage skill shows as Summon only when it summons and the summon image is not
                // disabled; otherwise it shows as Damage.
                if ( checkData.IsSummon && !checkData.DisableSummonImage )
                {
                    rtnName = Localization.Get( "Skill_Type_Summon" );
                }
                else { rtnName = Localization.Get( "Skill_Type_Damage" ); }
                break;
            case EPlayerSkillType.Recover:
                rtnName = Localization.Get( "Skill_Type_Recover" );
                break;
            case EPlayerSkillType.Delay:
                rtnName = Localization.Get( "Skill_Type_Delay" );
                break;
            case EPlayerSkillType.PushBack:
                break;
            case EPlayerSkillType.Shield:
                rtnName = Localization.Get( "Skill_Type_Shield" );
                break;
            case EPlayerSkillType.ShotChange:
                rtnName = Localization.Get( "Skill_Type_ShotChange" );
                break;
            case EPlayerSkillType.RecoverShotTime:
            case EPlayerSkillType.BreakSkillTime:
            case EPlayerSkillType.ChargeSkill:
            case EPlayerSkillType.ReinforceAttack:
            case EPlayerSkillType.ReducedDefenseHalf:
                rtnName = Localization.Get( "Skill_Type_Special" );
                break;
            default:
                rtnName = Localization.Get( "Skill_Type_Special" );
                break;
        }

        // A localized string, or empty for PushBack.
        return rtnName;
    }

    /// <summary>
    /// プレイヤーユニットのアクティブスキルタイプのスプライト名を取得する
    /// </summary>
    /// <param name="skillData"></param>
    /// <returns></returns>
    public static string GetUnitActiveSkillTypeSpriteName( DRDataActiveSkillPlayer skillData )
    {
        // Every path below assigns a name, so the empty initial value is never returned.
        string rtnName = string.Empty;
        bool isBold = false;
        // When the current language code is th, each sprite name gets the _th suffix variant; all
        // other languages use the plain names.
        if ( GARVONO.JALMEVIODataObject.CurrentLang == "th" )
        {
            isBold = true;
        }

        switch ( skillData.Type )
        {
            case EPlayerSkillType.Damage:
                // Same as-cast and summon rule as GetUnitActiveSkillTypeName: summoning damage
                // uses SkillType06, plain damage SkillType01.
                DRDataActiveSkillActionPlayerDamage checkData = skillData.Action as DRDataActiveSkillActionPlayerDamage;
                string typeBaseStr = string.Empty;
                if ( checkData.IsSummon && !checkData.DisableSummonImage )
                {
                    if ( isBold )
                    {
                        typeBaseStr = "Card_IndexTxt_SkillType06_th";
                    }
                    else
                    {
                        typeBaseStr = "Card_IndexTxt_SkillType06";
                    }
                }
                else
                {
                    if ( isBold )
                    {
                        typeBaseStr = "Card_IndexTxt_SkillType01_th";
                    }
                    else
                    {
                        typeBaseStr = "Card_IndexTxt_SkillType01";
                    }
                }
                rtnName = typeBaseStr;
                break;
            case EPlayerSkillType.Recover:
                // Recover maps to SkillType03.
                if ( isBold )
                {
                    rtnName = "Card_IndexTxt_SkillType03_th";
                }
                else
                {
                    rtnName = "Card_IndexTxt_SkillType03";
                }
                break;
            case EPlayerSkillType.Delay:
            // Delay, PushBack and the special types all share SkillType04; note that the name
            // lookup gives PushBack an empty name while this lookup gives it a sprite.
            case EPlayerSkillType.PushBack:
            case EPlayerSkillType.RecoverShotTime:
            case EPlayerSkillType.BreakSkillTime:
            case EPlayerSkillType.ChargeSkill:
            case EPlayerSkillType.ReinforceAttack:
            case EPlayerSkillType.ReducedDefenseHalf:
                if ( isBold )
                {
                    rtnName = "Card_IndexTxt_SkillType04_th";
                }
                else
                {
                    rtnName = "Card_IndexTxt_SkillType04";
                }
                break;
            // Shield maps to SkillType02.
            case EPlayerSkillType.Shield:
                if ( isBold )
                {
                    rtnName = "Card_IndexTxt_SkillType02_th";
                }
                else
                {
                    rtnName = "Card_IndexTxt_SkillType02";
                }
                break;
            // ShotChange maps to SkillType05.
            case EPlayerSkillType.ShotChange:
                if ( isBold )
                {
                    rtnName = "Card_IndexTxt_SkillType05_th";
                }
                else
                {
                    rtnName = "Card_IndexTxt_SkillType05";
                }
                break;
            // Unknown types use SkillType04, the same as the special group.
            default:
                if ( isBold )
                {
                    rtnName = "Card_IndexTxt_SkillType04_th";
                }
                else
                {
                    rtnName = "Card_IndexTxt_SkillType04";
                }
                break;
        }

        return rtnName;
    }

    /// <summary>
    /// ユニットのデータを割り当てる
    /// </summary>
    /// <param name="playerUnitData"></param>
    /// <param name="sortType"></param>
    /// <returns></returns>
    public static int GetSubDataValue( DRDataPlayerUnitInstance playerUnitData, DRSortUtility.SortTypeID sortType )
    {
        // -1 is returned for a null unit and for the case skipped below, so callers can treat -1
        // as no value to show.
        int rtnValue = -1;
        if ( playerUnitData == null ) { return rtnValue; }

        // In SoloParty selection, sorting by UnitCost yields -1 instead of the unit's cost; every
        // other sort type or selection mode gets the value from DRSortUtility.
        if ( !( DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.SoloParty && sortType == DRSortUtility.SortTypeID.UnitCost ) )
        {
            rtnValue = DRSortUtility.GetSortByUnitData( sortType, playerUnitData );
        }

        return rtnValue;
    }
    /// <summary>
    /// Base-unit overload: no null check and no SoloParty exception, it always forwards to
    /// DRSortUtility.
    /// </summary>
    public static int GetSubDataValue( DRDataPlayerUnitBase playerUnitData, DRSortUtility.SortTypeID sortType )
    {
        return DRSortUtility.GetSortByUnitData( sortType, playerUnitData );
    }

    /// <summary>
    /// 装備品のデータを割り当てる
    /// </summary>
    /// <param name="equipmentData"></param>
    /// <param name="sortType"></param>
    /// <returns></returns>
    public static int GetEquipmentDataValue( DRDataUserEquipment equipmentData, DRSortUtility.SortTypeID sortType )
    {
        // Forwards to the equipment sort lookup; no null check here.
        return DRSortUtility.GetSortByEquipmentData( sortType, equipmentData );
    }

    /// <summary>
    /// TweenPositionのお約束部分
    /// </summary>
    public static void PlayTweenPosition( TweenPosition tweenPosition, float delay, GameObject eventReceiver, string callWhenFinished )
    {
        // Reuses the tween's own current from and to, so only the delay and callback change.
        PlayTweenPosition( tweenPosition, delay, tweenPosition.from, tweenPosition.to, eventReceiver, callWhenFinished );
    }
    /// <summary>
    /// TweenPositionのお約束部分
    /// </summary>
    public static void PlayTweenPosition( TweenPosition tweenPosition, float delay, Vector3 from, Vector3 to, GameObject eventReceiver, string callWhenFinished )
    {
        // All settings are written before ResetToBeginning so the reset samples the new from
        // value.
        tweenPosition.delay = delay;
        tweenPosition.from = from;
        tweenPosition.to = to;
        tweenPosition.eventReceiver = eventReceiver;
        tweenPosition.callWhenFinished = callWhenFinished;
        // Rewinds to the start before playing, so a tween already mid-way or finished restarts
        // from from rather than continuing.
        tweenPosition.ResetToBeginning();
        // Play(true) runs forward, from toward to.
        tweenPosition.Play( true );
    }

    /// <summary>
    /// TweenScaleのお約束部分
    /// </summary>
    public static void PlayTweenScale( TweenScale tweenScale, Vector3 from, Vector3 to, GameObject eventReceiver, string callWhenFinished )
    {
        // No delay parameter: the tween keeps whatever delay it already had.
        tweenScale.from = from;
        tweenScale.to = to;
        tweenScale.eventReceiver = eventReceiver;
        tweenScale.callWhenFinished = callWhenFinished;
        // Same reset-then-play order as the position helper, so the scale restarts at from.
        tweenScale.ResetToBeginning();
        tweenScale.Play( true );
    }

    /// <summary>
    /// TweenAlphaのお約束部分。フラグメント等の簡易実行用
    /// </summary>
    public static void PlayTweenAlpha( TweenAlpha tweenAlpha, float from, float to, GameObject eventReceiver, string callWhenFinished )
    {
        // Short form with a delay of 0, so it starts on the next tween update.
        PlayTweenAlpha( tweenAlpha, 0f, from, to, eventReceiver, callWhenFinished );
    }
    /// <summary>
    /// TweenAlpha演出を再生。フラグメント等の簡易実行用
    /// </summary>
    /// <param name="tweenAlpha"></param>
    /// <param name="from">開始アルファ値</param>
    /// <param name="to">終了アルファ値</param>
    /// <param name="eventReceiver">終了通知先</param>
    /// <param name="callWhenFinished">終了通知先のメソッド名</param>
    public static void PlayTweenAlpha( TweenAlpha tweenAlpha, float delay, float from, float to, GameObject eventReceiver, string callWhenFinished )
    {
        // Properties are set before the reset so the tween restarts at the new from alpha.
        tweenAlpha.delay = delay;
        tweenAlpha.from = from;
        tweenAlpha.to = to;
        tweenAlpha.eventReceiver = eventReceiver;
        tweenAlpha.callWhenFinished = callWhenFinished;
        tweenAlpha.ResetToBeginning();
        // Plays forward from from to to; eventReceiver receives callWhenFinished when it ends.
        tweenAlpha.Play( true );
    }

    /// <summary>
    /// 指定したコマンドが有効とみなせることを確認
    /// </summary>
    /// <param name="commandName">コマンド名</param>
    /// <returns>コマンドが実行された場合true。それ以外の場合はfalse。</returns>
    public static bool GameCommandExecuted( string commandName ) { return GameCommandExecuted( commandName, null ); }
    /// <summary>
    /// 指定したコマンドが有効とみなせることを確認
    /// </summary>
    /// <param name="commandName">コマンド名</param>
    /// <param name="settings">抜けるポップアップの設定</param>
    /// <returns>コマンドが実行された場合true。それ以外の場合はfalse。</returns>
    public static bool GameCommandExecuted( string commandName, DRCommonPopUpUIBase.Settings settings )
    {
        // Stays false only for command names not listed; a recognized command returns true even
        // when it was diverted to a cap screen.
        bool res = false;
        // An unknown command name changes nothing: the popup in settings is not closed and no
        // scene is pushed.
        switch ( commandName )
        {
            // Popup first, then the unit cap check, then the equipment cap check; each check
            // pushes its own cap scene and stores this target, so the direct push happens only
            // when both return false.
            case "GoToSpecialQuestGroupScene":
                // ポップアップを閉じてからシーン遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // ユニット所持数上限がいた場合はシーン遷移が中断されるので条件分岐
                if ( ChangeSceneWithUnitOverCheck( "SpecialQuestGroupScene" ) ) { }
                else
                {
                    // 装備品数が上限値を超えていないかチェック
                    if ( ChangeSceneWithEquipmentOverCheck( "SpecialQuestGroupScene" ) ) { }
                    else
                    {
                        // スペシャルクエストへ遷移
                        ChangeScene( "SpecialQuestGroupScene" );
                    }
                }

                // True here means the command was handled, not that the requested scene was
                // opened.
                res = true;
                break;

            // The Rare variant below sets exactly the same index and flag as this plain gacha
            // command.
            case "GoToGachaScene":
                // ポップアップを閉じてからシーン遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // ガチャ
                DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                // The gacha tab index is forced before the cap checks, so it is already set if the
                // player is diverted to an over screen. Plain and Rare both select RareList, Friend
                // selects Friend and Ticket selects Ticket.
                DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                // ユニット所持数上限がいた場合はシーン遷移が中断されるので条件分岐
                if ( ChangeSceneWithUnitOverCheck( "GachaTopScene" ) ) { }
                else
                {
                    // 装備品数が上限値を超えていないかチェック
                    if ( ChangeSceneWithEquipmentOverCheck( "GachaTopScene" ) ) { }
                    else
                    {
                        // Reached only when neither cap check diverted the transition.
                        ChangeScene( "GachaTopScene" );
                    }
                }
                res = true;
                break;

            // Same flow as the plain gacha command with the Friend tab index.
            case "GoToGachaScene_Friend":
                // ポップアッフを閉じてから画面遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // ガチャ
                DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.Friend;
                // Forces the gacha screen to open on the stored index instead of its own choice.
                DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                // ユニット所持数上限がいた場合はシーン遷移が中断されるので条件分岐
                if ( ChangeSceneWithUnitOverCheck( "GachaTopScene" ) ) { }
                else
                {
                    // 装備品数が上限値を超えていないかチェック
                    if ( ChangeSceneWithEquipmentOverCheck( "GachaTopScene" ) ) { }
                    else
                    {
                        // Reached only when neither cap check diverted the transition.
                        ChangeScene( "GachaTopScene" );
                    }
                }
                res = true;
                break;

            // Identical to GoToGachaScene, including the RareList index.
            case "GoToGachaScene_Rare":
                // ポップアッフを閉じてから画面遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // ガチャ
                DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
                // Forces the stored tab index on arrival.
                DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                // ユニット所持数上限がいた場合はシーン遷移が中断されるので条件分岐
                if ( ChangeSceneWithUnitOverCheck( "GachaTopScene" ) ) { }
                else
                {
                    // 装備品数が上限値を超えていないかチェック
                    if ( ChangeSceneWithEquipmentOverCheck( "GachaTopScene" ) ) { }
                    else
                    {
                        // Reached only when neither cap check diverted the transition.
                        ChangeScene( "GachaTopScene" );
                    }
                }
                res = true;
                break;

            // Same flow with the Ticket tab index.
            case "GoToGachaScene_Ticket":
                // ポップアッフを閉じてから画面遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // ガチャ
                DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.Ticket;
                // Forces the stored tab index on arrival.
                DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                // ユニット所持数上限がいた場合はシーン遷移が中断されるので条件分岐
                if ( ChangeSceneWithUnitOverCheck( "GachaTopScene" ) ) { }
                else
                {
                    // 装備品数が上限値を超えていないかチェック
                    if ( ChangeSceneWithEquipmentOverCheck( "GachaTopScene" ) ) { }
                    else
                    {
                        // Reached only when neither cap check diverted the transition.
                        ChangeScene( "GachaTopScene" );
                    }
                }
                res = true;
                break;


            // Invitation and SNS commands skip both cap checks and go straight to their scenes.
            case "GoToPrivilegeScene":
                // ポップアッフを閉じてから画面遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // Uses ChangeScene, so nothing happens if no transition controller exists.
                ChangeScene( "UserInvitationScene" );
                res = true;
                break;

            case "GoToSNSLinkageScene":
                // ポップアッフを閉じてから画面遷移
                if ( settings != null ) { DRPopUpUtility.Close( settings ); }
                // Uses ChangeScene, so nothing happens if no transition controller exists.
                ChangeScene( "SNSLinkageScene" );
                res = true;
                break;
        }
        // True for the seven recognized commands, false otherwise.
        return res;
    }

    /// <summary>
    /// スクリーンショットを保存します。成功するとパスを返します。現在サポートされているのはPNGファイルのみです。
    /// </summary>
    public static string SaveScreenshotToSDCard( string fileName )
    {
        // 全画面画像作成
        var screenImage = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );

        // スクリーンショット画像に画面のピクセルを代入
        screenImage.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
        // ReadPixels copies from the currently active render target at the time of the call, so
        // what is saved depends on when in the frame this runs; Apply commits the copied pixels to
        // the texture.
        screenImage.Apply();

        // PNGにエンコード
        var bytes = screenImage.EncodeToPNG();

        // スクリーンショット画像破壊
        UnityEngine.Object.Destroy( screenImage );

        // ファイル名作成
        var fullPath = Path.Combine( Application.persistentDataPath, fileName + ".png" );

        // ファイル出力
        File.WriteAllBytes( fullPath, bytes );

        // return
        return fullPath;
    }

    /// <summary>
    /// DRRewardのクラスから報酬名を取得
    /// </summary>
    /// <param name="rewardData">取得するDRReward情報</param>
    /// <returns>DRRewardの種類に合わせて報酬名を生成して返す</returns>
    public static string GetRewardDataName( DRReward rewardData )
    {
        // Stays empty for reward types without a case.
        string rewardName = string.Empty;

        // Every case uses an as-cast to the matching subclass and then reads Name and Amount, so
        // Type must agree with the runtime class; the amount goes through the
        // Common_Multiplier_Value format, e.g. a name and amount 3 become the name followed by
        // that format filled with 3.
        switch ( rewardData.Type )
        {
            case ERewardType.Unit:
                // Unit rewards use the unit name plus the multiplier text.
                DRRewardUnit rewardUnit = rewardData as DRRewardUnit;
                rewardName = rewardUnit.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardUnit.Amount.ToString() );
                break;
            case ERewardType.Ticket:
                DRRewardTicket rewardTicket = rewardData as DRRewardTicket;
                rewardName = rewardTicket.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardTicket.Amount.ToString() );
                break;
            case ERewardType.Item:
                DRRewardItem rewardItem = rewardData as DRRewardItem;
                // Items are delegated so that friend points and gold can use their own phrasing.
                rewardName = GetRewardItemName( rewardItem );
                break;
            case ERewardType.Equipment:
                DRRewardEquipment rewardEquipment = rewardData as DRRewardEquipment;
                rewardName = rewardEquipment.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardEquipment.Amount.ToString() );
                break;
            case ERewardType.BattleItem:
                DRRewardBattleItem rewardBattleItem = rewardData as DRRewardBattleItem;
                rewardName = rewardBattleItem.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardBattleItem.Amount.ToString() );
                break;
            case ERewardType.BattleItemRecipe:
                DRRewardBattleItemRecipe rewardBattleItemRecipe = rewardData as DRRewardBattleItemRecipe;
                rewardName = rewardBattleItemRecipe.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardBattleItemRecipe.Amount.ToString() );
                break;
            case ERewardType.BattleItemMaterial:
                DRRewardBattleItemMaterial rewardBattleItemMaterial = rewardData as DRRewardBattleItemMaterial;
                rewardName = rewardBattleItemMaterial.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardBattleItemMaterial.Amount.ToString() );
                break;
        }

        // A localized name, or empty for unhandled types.
        return rewardName;
    }

    /// <summary>
    /// アイテム報酬の名前を取得
    /// </summary>
    /// <param name="rewardItemData"></param>
    /// <returns></returns>
    public static string GetRewardItemName( DRRewardItem rewardItemData )
    {
        // Every branch assigns a value, so the empty start is never returned.
        string rtnName = string.Empty;
        // FriendPoint and Gold use their own format keys with only the amount and no item name;
        // other item types use name plus the multiplier format.
        switch ( rewardItemData.Item.Type )
        {
            case EItemType.FriendPoint:
                rtnName = string.Format( Localization.Get( "Common_Reward_FriendPoint_Value" ), rewardItemData.Amount.ToString() );
                break;
            case EItemType.Gold:
                rtnName = string.Format( Localization.Get( "Common_Reward_Gold_Value" ), rewardItemData.Amount.ToString() );
                break;
            default:
                rtnName = rewardItemData.Name + string.Format( Localization.Get( "Common_Multiplier_Value" ), rewardItemData.Amount.ToString() );
                break;
        }

        // The formatted reward text.
        return rtnName;
    }

    /// <summary>
    /// DRRewardのクラスから報酬のレアリティアイコン名を取得
    /// </summary>
    /// <param name="rewardData">取得するDRReward情報</param>
    /// <returns>DRRewardの種類に合わせてファイル名を生成して返す</returns>
    public static string GetRewardItemRaritySpriteName( DRReward rewardData )
    {
        // Stays empty for unhandled reward types.
        string rewardSpriteName = string.Empty;

        // 報酬毎に取る数値が違うので分岐
        switch ( rewardData.Type )
        {
            // Ticket, Item and battle-item rewards have no rarity of their own and always use rank
            // R (3), which is "Cmn_Icon_EquipRarity_R". Any other type returns an empty string.
            case ERewardType.Unit:
                // Unit rewards use the unit's Rank through the soul icon rule.
                DRRewardUnit rewardUnit = rewardData as DRRewardUnit;
                // rewardUnit.Unit must be set; Rank below 1 gives an empty sprite name.
                rewardSpriteName = GetUnitSoulIconName( rewardUnit.Unit.Rank );
                break;
            case ERewardType.Ticket:
                // Same fixed-rarity chest icon as items and battle items.
                rewardSpriteName = GetTreasureChestIconName( (int)ERarity.R );
                break;
            case ERewardType.Item:
                // Same fixed-rarity chest icon as tickets.
                rewardSpriteName = GetTreasureChestIconName( (int)ERarity.R );
                break;
            case ERewardType.Equipment:
                // Equipment rewards use the equipment's own Rarity through the chest icon rule.
                DRRewardEquipment rewardEquipment = rewardData as DRRewardEquipment;
                // rewardEquipment.Equipment must be set; Rarity below 1 gives an empty sprite
                // name.
                rewardSpriteName = GetTreasureChestIconName( rewardEquipment.Equipment.Rarity );
                break;
            case ERewardType.BattleItem:
            case ERewardType.BattleItemMaterial:
            case ERewardType.BattleItemRecipe:
                // The three battle item types share the fixed-rarity chest icon.
                rewardSpriteName = GetTreasureChestIconName( (int)ERarity.R );
                break;
            default:
                break;
        }

        // A chest or soul icon name, possibly empty.
        return rewardSpriteName;
    }

    /// <summary>
    /// 属性毎の宝箱のスプライトを取得
    /// </summary>
    /// <param name="element">属性</param>
    /// <param name="completed">取得済みか</param>
    /// <returns>スプライト名</returns>
    public static string GetTreasureSpriteName( EElement element, bool completed )
    {
        // Every path assigns a value, so the empty start is never returned.
        string rtnStr = string.Empty;

        // The completed flag picks the _Get variant; None and any unhandled element share the None
        // sprites, and Wood uses Leaf.
        switch ( element )
        {
            case EElement.Fire:
                rtnStr = completed ? "Quest_Icon_Treasure_Fire_Get" : "Quest_Icon_Treasure_Fire";
                break;
            case EElement.Water:
                rtnStr = completed ? "Quest_Icon_Treasure_Water_Get" : "Quest_Icon_Treasure_Water";
                break;
            case EElement.Wood:
                rtnStr = completed ? "Quest_Icon_Treasure_Leaf_Get" : "Quest_Icon_Treasure_Leaf";
                break;
            case EElement.Light:
                rtnStr = completed ? "Quest_Icon_Treasure_Light_Get" : "Quest_Icon_Treasure_Light";
                break;
            case EElement.Dark:
                rtnStr = completed ? "Quest_Icon_Treasure_Dark_Get" : "Quest_Icon_Treasure_Dark";
                break;
            case EElement.None:
            default:
                rtnStr = completed ? "Quest_Icon_Treasure_None_Get" : "Quest_Icon_Treasure_None";
                break;
        }
        // Always a non-empty sprite name.
        return rtnStr;
    }

    /// <summary>
    /// 指定したユニットの職業を元にユニットが使用可能かどうか
    /// </summary>
    /// <param name="unitClass">判別したいユニットの職業</param>
    /// <returns>職業によってtrue / falseを返す</returns>
    public static bool CheckUsableUnitClass( EClass unitClass )
    {
        // False by default, so every class not listed, such as all sacrifice classes, is reported
        // unusable.
        bool isSelect = false;
        // 素材ユニットは使わせない
        if ( unitClass == EClass.Knight
                || unitClass == EClass.Wizard
                || unitClass == EClass.Beast
                || unitClass == EClass.Golem
                || unitClass == EClass.Ninja
                || unitClass == EClass.Samurai
                || unitClass == EClass.Dragon
                || unitClass == EClass.Angel
                || unitClass == EClass.Demon
            )
        {
            // Only the nine combat classes reach here.
            isSelect = true;
        }
        return isSelect;
    }

    /// <summary>
    /// 入手するユニットで所持数上限を超えるか
    /// </summary>
    /// <param name="getUnitNum">入手ユニット数</param>
    /// <returns>超えてるか</returns>
    public static bool CheckGetUnitNumOver( int getUnitNum )
    {
        // Adds the incoming count to the owned count and compares strictly: with 98 owned and a
        // cap of 100, receiving 2 gives 100 and is not over, receiving 3 gives 101 and is over.
        int totalCount = getUnitNum + DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count;
        // Strictly greater, unlike ChangeSceneWithUnitOverCheck, which treats reaching the cap as
        // over.
        return totalCount > DRDataManager.Instance.UnitManager.UnitCountMyMax;
    }

    /// <summary>
    /// 渡された装備品が多くて現在の装備品が入らないか
    /// </summary>
    /// <param name="getEquipmentNum">入手装備品数</param>
    /// <returns>超えてるか</returns>
    public static bool CheckGetEquipmentNumOver( int getEquipmentNum )
    {
        // Counts only equipment in state OFF, the same count ChangeSceneWithEquipmentOverCheck
        // uses.
        int totalCount = getEquipmentNum + DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount( EEquipmentState.OFF );
        // With no cap value this is always false; otherwise it is strictly greater than the cap.
        return DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.HasValue && totalCount > DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value;
    }

    /// <summary>
    /// 強化などで表示するリストにドラッグ可能か
    /// </summary>
    /// <param name="itemNum">表示アイテム数</param>
    /// <param name="fitLimitNum">ドラッグ判定を行うボーダー値</param>
    /// <param name="scrollView">対象のスクロールビュー</param>
    public static void CheckDragIfFit( int itemNum, int fitLimitNum, UIScrollView scrollView )
    {
        // When the items fit, i.e. their count is at most the limit, the scroll view stops
        // dragging; e.g. 6 items with a limit of 8 disables drag, 9 items enables it.
        scrollView.disableDragIfFits = itemNum <= fitLimitNum ? true : false;
    }

    /// <summary>
    /// パラメータ値のラベル表示設定
    /// </summary>
    public static void SettingCorrectionParameters( UILabel parameterValueLabel, int parameterValue, int borderValue
                                                        , Color defaultColor, bool isSigned, bool isUseColor = true, bool isBrightColor = false, bool isIgnoreOutlineCheck = false )
    {
        // Stays the default color when isUseColor is false or the value equals the border.
        Color pColor = defaultColor;
        string pSign = string.Empty;
        // Above the border gives one fixed color and below gives another; isBrightColor picks
        // between two versions of each.
        if ( isUseColor )
        {
            // 標準値確認
            if ( parameterValue > borderValue )
            {
                // Fixed color used for values above the border.
                pColor = isBrightColor ? new Color( 0f, 0.42352942f, 1f, 1f ) : new Color( 0, 0.91764706f, 1f, 1f );
            }
            else if ( parameterValue < borderValue )
            {
                // Fixed color used for values below the border.
                pColor = isBrightColor ? new Color( 1f, 0.12941177f, 0.12941177f, 1f ) : new Color( 1f, 0.25490198f, 0.25490198f, 1f );
            }
        }

        // Outline off with a white effect color when isIgnoreOutlineCheck is true, otherwise an
        // outline with a fixed dark effect color.
        if ( isIgnoreOutlineCheck )
        {
            // アウトライン無効
            parameterValueLabel.effectStyle = UILabel.Effect.None;
            // White effect color paired with no effect.
            parameterValueLabel.effectColor = new Color( 1f, 1f, 1f, 1f );
        }
        else
        {
            // アウトライン有効
            parameterValueLabel.effectStyle = UILabel.Effect.Outline;
            // Fixed outline color used whenever the outline is on.
            parameterValueLabel.effectColor = new Color( 0.11764706f, 0.05882353f, 0.011764706f, 1f );
        }

        // ラベル設定
        // 書式を「+#;-#;#0」と指定して符号付きで表示する
        parameterValueLabel.color = pColor;

        // The custom format has positive, negative and zero sections: 5 shows +5, -3 shows -3 and
        // 0 shows 0; without isSigned the plain number is shown, so 5 is just 5.
        parameterValueLabel.text = isSigned ? pSign + parameterValue.ToString( "+#;-#;#0" ) : parameterValue.ToString();
    }

    /// <summary>
    /// 与えられたレアリティのアイコンを生成
    /// </summary>
    public static List<GameObject> CreateRarityIcon( int rarityNum, string poolName, GameObject iconObject, float iconWidth )
    {
        // The caller owns the returned list and the spawned objects in it, including giving them
        // back to the pool.
        List<GameObject> rtnObjList = new List<GameObject>();
        // The named pool must already be registered in PoolManager.Pools.
        SpawnPool objPool = PoolManager.Pools[poolName];
        // Zero or a negative rarity spawns nothing and returns an empty list.
        for ( int i = 0; i < rarityNum; i++ )
        {
            // Spawns copies of iconObject's transform from the pool.
            Transform starObj = objPool.Spawn( iconObject.transform );
            // Icons sit side by side along local x: 3 icons with a width of 20 land at x 0, 20 and
            // 40; y and z are 0.
            starObj.localPosition = new Vector3( i * iconWidth, 0, 0 );
            rtnObjList.Add( starObj.gameObject );
        }

        // One spawned GameObject per rarity step, in left-to-right order.
        return rtnObjList;
    }

    /// <summary>
    /// 機能メニューで使用するボタンメッセージ定義
    /// </summary>
    /// <param name="functionName">送信するメッセージ名</param>
    /// <param name="trigger">UIButtonMessageのトリガー</param>
    public static IconButtonData SettingButtonMessageData( string functionName, UIButtonMessage.Trigger trigger )
    {
        // Packs the two values into a new object each call.
        IconButtonData iconButtonData = new IconButtonData()
        {
            FunctionName = functionName,
            ButtonTrigger = trigger
        };

        // Always a fresh instance; callers do not share it.
        return iconButtonData;
    }

    #region 計算式：モンスター合成
    /// <summary>
    /// 選択したユニット情報からスキルレベルアップ確率を計算
    /// </summary>
    /// <param name="baseUnit">ベースユニット</param>
    /// <param name="materialUnitList">素材ユニット</param>
    /// <param name="checkSkillLevel">対象のスキルレベル</param>
    /// <returns>スキルレベルアップ確率(パーセント)</returns>
    public static float CalculateSkillLevelUpProbability( DRDataPlayerUnitInstance baseUnit
                                                            , List<DRDataPlayerUnitInstance> materialUnitList
                                                            , int checkSkillLevel )
    {
        // ベースアップ率
        float baseUpProbabilityRate = DRDataManager.Instance.ParameterManager.UnitParameters.SameActiveSkillCompositionUpRate;

        // 補正値系
        float correctionAddRate = 0f;
        // Starts at 1 because it is a running product over materials; the add rate starts at 0
        // because it is a sum.
        float correctionMulRate = 1f;
        // 対象の数だけLoop
        for ( int i = 0; i < materialUnitList.Count; i++ )
        {
            // SkillIDの配列の一致チェック
            if ( ( baseUnit.ActiveSkill != null ) &&
                ( ( baseUnit.ActiveSkill.UnitSkillGroupID.HasValue &&
                   materialUnitList[i].ActiveSkill != null &&
                   materialUnitList[i].ActiveSkill.UnitSkillGroupID.HasValue &&
                   baseUnit.ActiveSkill.UnitSkillGroupID.Value == materialUnitList[i].ActiveSkill.UnitSkillGroupID.Value ) )
                )
            {
                // A material whose skill group matches the base unit's skill group is skipped
                // entirely, so it changes none of the three rates.
                continue;
            }
            // 同一スキルの場合は対象外
            if ( materialUnitList[i].ActiveSkill != null && baseUnit.ActiveSkill != null && baseUnit.ActiveSkill.ID == materialUnitList[i].ActiveSkill.ID )
            {
                // A material with the same active skill ID as the base is skipped too, even when
                // no group IDs are set.
                continue;
            }
            // 素材毎の補正を反映
            baseUpProbabilityRate = baseUpProbabilityRate - materialUnitList[i].PlayerUnitBase.SkillCompositionSubCorrectionToBase;

            // Each counted material lowers the base rate by its own subtraction value, adds its up
            // rate to the sum and multiplies the factor by its own multiplier.
            correctionAddRate = correctionAddRate + materialUnitList[i].PlayerUnitBase.SkillCompositionUpRate;
            // Running product: two counted materials with multipliers 1.5 and 2 give a factor of
            // 3.
            correctionMulRate = correctionMulRate * materialUnitList[i].PlayerUnitBase.SkillCompositionMulCorrectionToAdd;
        }


        // Stays 1 when the table has no entry for the level and its fallback lookup also finds
        // nothing.
        float compositionUnitSkillLevelRate = 1f;
        // スキルレベル毎の係数を取得。無ければ最後のキーの係数を使う
        if ( DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.ContainsKey( checkSkillLevel ) )
        {
            // Exact match for the requested skill level.
            compositionUnitSkillLevelRate = DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient[checkSkillLevel];
        }
        else
        {
            // Fallback when the level has no entry: takes the last key in the dictionary's
            // enumeration order and uses its coefficient.
            List<int> keyList = new List<int>( DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.Keys );
            // An empty table gives key 0, which is then looked up like any other key.
            int maxKeyIndex = keyList.Count > 0 ? keyList[keyList.Count - 1] : 0;
            // If even that key is missing, the coefficient stays 1.
            if ( DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.ContainsKey( maxKeyIndex ) )
            {
                compositionUnitSkillLevelRate = DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient[maxKeyIndex];
            }


        }


        // 基礎値はマイナスになってはいけない
        if ( baseUpProbabilityRate < 0 ) baseUpProbabilityRate = 0;

        // 成功判定値の計算
        float compositeRate = baseUpProbabilityRate + correctionAddRate * ( baseUnit.PlayerUnitBase.CompositionRarityRate ) * compositionUnitSkillLevelRate * correctionMulRate;

        // 合成イベントの成功率上昇値を追加
        if ( DRDataManager.Instance.MiscManager.ActiveCompositionEvent != null &&
                DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType == ECompositionEventType.SkillLevel )
        {
            // During an active skill-level composition event its multiplier is added, not
            // multiplied, to the rate; a missing value adds 0.
            compositeRate += DRDataManager.Instance.MiscManager.ActiveCompositionEvent.SkillUpSuccessMultiplier.HasValue ?
                             DRDataManager.Instance.MiscManager.ActiveCompositionEvent.SkillUpSuccessMultiplier.Value : 0f;
        }

        // 最低保証処理
        float compositeBaseBorderSp = DRDataManager.Instance.ParameterManager.CombineParameters.SkillUpProbabilityMin;
        // The floor is applied before conversion to percent, so SkillUpProbabilityMin is on the 0
        // to 1 style scale.
        if ( compositeRate < compositeBaseBorderSp )
        {
            compositeRate = compositeBaseBorderSp;
        }

        // パーセント基準で返却
        compositeRate = compositeRate * 100f;

        // 少数第2位にまで切捨て or 切り上げ
        float coeff = Mathf.Pow( 10f, 2f );
        // Truncates toward zero at two decimals through decimal arithmetic: positive values are
        // floored and negative ones ceiled. Example: base 0.1, one counted material subtracting
        // 0.02 and adding 0.05, with rarity rate, level coefficient and multiplier all 1, gives
        // 0.08 + 0.05 = 0.13, then 13 after the percent step; 12.3456 would become 12.34.
        compositeRate = compositeRate > 0f ? (float)( Math.Floor( (decimal)( compositeRate * coeff ) ) / (decimal)coeff ) : (float)( Math.Ceiling( (decimal)( compositeRate * coeff ) ) / (decimal)coeff );

        // Caps the percent at 100 after rounding.
        if ( compositeRate >= 100f )
        {
            compositeRate = 100f;
        }

        // A percentage between the minimum floor times 100 and 100.
        return compositeRate;
    }


    /// <summary>
    /// 合計コストと最大コストの表示文字列を取得
    /// </summary>
    /// <param name="totalCost">合計コスト</param>
    /// <param name="maxCost">最大コスト数</param>
    public static string GetTotalCostAndMaxCostString( int totalCost, int maxCost )
    {
        // D3 pads each number to at least three digits: 45 and 120 give 045/120; 1234 is kept
        // whole as 1234, since D3 only pads and never cuts digits.
        StringBuilder numberSB = new StringBuilder();
        numberSB.Append( totalCost.ToString( "D3" ) );
        numberSB.Append( "/" );
        numberSB.Append( maxCost.ToString( "D3" ) );

        // Text in the form total/max.
        return numberSB.ToString();
    }

    #endregion
    // 現在の手紙数取得
    public static int GetNowPresentBoxInYellNum()
    {
        // Copies the present box values into a list and counts entries one by one.
        List<DRDataPresent> presentDataList = new List<DRDataPresent>( DRDataManager.Instance.EconomyManager.PresentBox.Values );
        // Counts only presents whose reward is an item of type Yell.
        int yellCount = 0;
        for ( int i = 0; i < presentDataList.Count; i++ )
        {
            // 手紙(合言葉）のアイテムだけチェックする
            if ( presentDataList[i].Reward.Type != ERewardType.Item )
            {
                // Non-item rewards are skipped before the cast below, so the as-cast only sees
                // item rewards.
                continue;
            }
            DRRewardItem rewardItemData = presentDataList[i].Reward as DRRewardItem;
            if ( rewardItemData.Item.Type != EItemType.Yell )
            {
                // Items of any other type are not counted.
                continue;
            }

            yellCount++;
        }

        // Zero when the box holds no yell items.
        return yellCount;
    }

    /// <summary>
    /// 合言葉送信可能回数を取得する
    /// </summary>
    /// <returns>送信可能回数</returns>
    public static int GetRestYellSendNum()
    {

        // Remaining sends are the base maximum plus the bonus minus how many user IDs have already
        // been sent to: 5 plus 2 minus 3 gives 4. The result is not clamped.
        DRDataPlayer player = DRDataManager.Instance.UserManager.Player;
        return player.MaxYellTransmissionNumber +
               player.AddYellTransmissionNumber -
               DRDataUserManager.YellTransmittedUserIDs.Length;
    }

    /// <summary>
    /// 引数で渡したテクスチャーをグレーに変化させる
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="isGray"></param>
    public static void SwitchTextureColor( UITexture texture, bool isGray )
    {
        // スプライトのグレーアウト処理
        texture.color = isGray ? Color.gray : Color.white;
    }

    /// <summary>
    /// 全ての子にレイヤーを適応する
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="layerName"></param>
    public static void ChangeLayersRecursively( Transform trans, string layerName )
    {
        // The root object is set explicitly first.
        trans.gameObject.layer = LayerMask.NameToLayer( layerName );

        // GetComponentsInChildren without arguments returns the root's own Transform too and skips
        // inactive children, so inactive descendants keep their old layer.
        Transform[] allChild = trans.GetComponentsInChildren<Transform>();
        for ( int i = 0; i < allChild.Length; ++i )
        {
            // The layer is looked up by name again for each child.
            allChild[i].gameObject.layer = LayerMask.NameToLayer( layerName );
        }
    }

    /// <summary>
    /// レビュー誘導画面生成
    /// </summary>
    public static void CreateReviewInductionPopUp( string title, string message )
    {
        // With no version string configured no popup is created at all.
        if ( string.IsNullOrEmpty( SysGame.Config.VERSION ) )
        {
            return;
        }

        // The settings are stored in a static field so the click handler can close this exact
        // popup later; a second call replaces the stored settings.
        ReviewInductionPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // Two buttons: Button1 is Yes and Button2 is No, and the back key acts as Button2.
        ReviewInductionPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        ReviewInductionPopUpSetting.Title = title;
        ReviewInductionPopUpSetting.Message = message;
        ReviewInductionPopUpSetting.MessageSize = 22f;
        ReviewInductionPopUpSetting.Button1Text = Localization.Get( "Common_Yes" );
        ReviewInductionPopUpSetting.Button2Text = Localization.Get( "Common_No" );
        ReviewInductionPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        ReviewInductionPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        // The handler closes the popup on either button.
        ReviewInductionPopUpSetting.OnClickDelegate = OnClickReviewInductionPopUpButton;
        // The popup is shown through the popup queue at Game priority.
        DRPopUpUtility.Add( ReviewInductionPopUpSetting );
    }

    /// <summary>
    /// レビュー誘導アラートボタンの処理
    /// </summary>
    private static void OnClickReviewInductionPopUpButton( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
    {
        // Yes goes through OnSuccessReviewCommunication and No closes directly; in this code both
        // paths end by closing the stored popup.
        if ( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
        {
            // レビュー記録
            OnSuccessReviewCommunication();

        }
        else
        {
            // Closes the popup whose settings were stored by the most recent
            // CreateReviewInductionPopUp call.
            DRPopUpUtility.Close( ReviewInductionPopUpSetting );
        }
    }

    /// <summary>
    /// レビュー通信に成功した時の処理
    /// </summary>
    private static void OnSuccessReviewCommunication()
    {
        // Uses the same static settings field as the click handler.
        DRPopUpUtility.Close( ReviewInductionPopUpSetting );
    }

    #region イベント系

    /// <summary>
    /// Shared between CreateReviewInductionPopUp and the two handlers; it is null until the popup
    /// is first created.
    /// </summary>
    private static DRCommonPopUpMessageBox.Settings ReviewInductionPopUpSetting;

    /// <summary>
    /// TimeSpanから残り時間をUI表示用の文字列に変換する
    /// </summary>
    public static string GetRemainingDateTimeString( TimeSpan timeSpan, string daysLocalizeKey, string hoursLocalizeKey, string minutesLocalizekey )
    {
        // Only the largest non-zero unit is shown: 1 day 5 hours shows the days text with 1, 3
        // hours 40 minutes shows the hours text with 3.
        string rtnString = string.Empty;

        // Days, Hours and Minutes are the TimeSpan components, not totals, so the hour branch sees
        // at most 23.
        if ( timeSpan.Days > 0 )
        {
            rtnString = string.Format( Localization.Get( daysLocalizeKey ), timeSpan.Days.ToString() );
        }
        else if ( timeSpan.Hours > 0 )
        {
            rtnString = string.Format( Localization.Get( hoursLocalizeKey ), timeSpan.Hours.ToString() );
        }
        else
        {
            int remainMinutes = timeSpan.Minutes;
            // Anything under a minute, including zero or negative spans, is shown as 1 minute: 30
            // seconds left shows 1.
            if ( remainMinutes < 1 )
            {
                remainMinutes = 1;
            }
            rtnString = string.Format( Localization.Get( minutesLocalizekey ), remainMinutes.ToString() );
        }

        // A localized string filled with one number.
        return rtnString;
    }

    /// <summary>
    /// 期限を過ぎているかチェック
    /// </summary>
    public static bool CheckLimitTime( DateTime nowTime, DateTime targetTime )
    {
        // Compares raw ticks, so both times should use the same kind, e.g. both server time.
        long timeSub = targetTime.Ticks - nowTime.Ticks;

        // Only a target strictly later than now counts as not yet expired.
        if ( timeSub > 0 )
        {
            return false;
        }
        // Equal times count as expired.
        return true;
    }
    #endregion

    #region セブンスジェネスクエスト

    /// ジェネスクスコア処理
    /// (value - from) / (to - from)
    public static double InverseLerp( double from, double to, double value )
    {
        // Normal order: values are clamped to the range, then mapped linearly; from 0, to 10 and
        // value 2.5 give 0.25.
        if ( from < to )
        {
            if ( value < from )
            {
                // Below the range gives 0 and above it gives 1, so the result stays between 0 and
                // 1.
                return 0;
            }
            else if ( value > to )
            {
                return 1;
            }

            value -= from;
            value /= ( to - from );
            return value;
        }

        // fromとtoが同じ場合
        if ( from <= to )
        {
            // Reached only when from equals to, since from < to was handled above; a zero-width
            // range always returns 0, which avoids dividing by zero.
            return 0;
        }

        // 逆のパータン
        if ( value < to )
        {
            // Reversed order, from greater than to: the mapping is inverted so from gives 0 and to
            // gives 1.
            return 1;
        }
        else if ( value > from )
        {
            return 0;
        }

        // Example: from 10, to 0 and value 2.5 give 1 - 2.5 / 10 = 0.75.
        return 1 - ( ( value - to ) / ( from - to ) );
    }

    /// 最大値以上、最小値未満の数値に対してはラベルの色を変更する
    public static void SwitchMinMaxLabelColor( UILabel label, int checkValue, int minValue, int maxValue )
    {
        // White when the value lies between the bounds and is positive.
        Color baseColor = Color.white;

        // The maximum is checked first, so a value at or above max is yellow even when it is also
        // 0 or below min.
        if ( checkValue >= maxValue )
        {
            // 最大値以上
            baseColor = Color.yellow;
        }
        else if ( checkValue < minValue || checkValue <= 0 )
        {
            // 最小値未満、または0以下
            baseColor = Color.red;
        }

        // With min 1 and max 10: 10 is yellow, 0 is red and 5 is white.
        label.color = baseColor;
    }
    #endregion

    #region LocalNotification
    /// <summary>
    /// ローカル通知の登録
    /// </summary>
    public static void RegisterLocalNotification()
    {
        // Returns without touching any notifications if any needed manager is missing.
        if ( DRDataManager.Instance.UnitManager == null || DRDataManager.Instance.MiscManager == null || DRDataManager.Instance.ParameterManager == null )
        {
            return;
        }

        // Any non-zero stored value for the push option counts as enabled.
        bool isPush = DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.PushNotification].Value != 0 ? true : false;

        // Makes sure the key exists so the read below always returns a string.
        if ( !DRPlayerPrefs.HasKey( DRCommonUIUtility.AndroidNotificationSaveKey ) )
        {
            DRPlayerPrefs.SetString( DRCommonUIUtility.AndroidNotificationSaveKey, string.Empty );
        }
        // The stored value is a comma-separated list of IDs from the previous call, e.g. 12,15.
        string localNotificationStr = DRPlayerPrefs.GetString( DRCommonUIUtility.AndroidNotificationSaveKey );
        if ( !string.IsNullOrEmpty( localNotificationStr ) )
        {
            string[] idStr = localNotificationStr.Split( ',' );
            for ( int i = 0; i < idStr.Length; ++i )
            {
                int nNotificationID = 0;
                // Parts that are not integers, such as empty pieces, are skipped.
                if ( int.TryParse( idStr[i], out nNotificationID ) == false )
                {
                    continue;
                }
                // Every previously scheduled notification is cancelled before anything new is
                // scheduled, so repeated calls do not pile up duplicates.
                EtceteraAndroid.cancelNotification( nNotificationID );
            }
        }

        // Cleared before the push check, so turning push off leaves no stored IDs and nothing
        // scheduled.
        DRPlayerPrefs.SetString( DRCommonUIUtility.AndroidNotificationSaveKey, string.Empty );

        // With push off the method stops after the cancellation.
        if ( !isPush )
        {
            return;
        }

        List<string> localNotificationList = new List<string>();

        // パーティ帰還通知
        for ( int i = 0; i < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; ++i )
        {
            // Only parties that are out have a sortie status; the others are skipped.
            if ( DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SortieStatus == null )
            {
                continue;
            }

            // 帰還予定時間
            if ( DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].FeedbackScheduledTime == null )
            {
                continue;
            }

            // Remaining time is measured against server time.
            TimeSpan remainTime = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].FeedbackScheduledTime.Value - DRServerTime.Time;
            // Convert.ToInt64 rounds to the nearest second.
            long remainTimeSec = Convert.ToInt64( remainTime.TotalSeconds );
            // A return time already reached or passed gets no notification.
            if ( remainTimeSec <= 0 )
            {
                continue;
            }

            // One notification per returning party; its ID is kept so the next call can cancel it.
            int nReturnPartyNotificationID = EtceteraAndroid.scheduleNotification( remainTimeSec,
                Localization.Get( "Common_Fullbokko" ),
                Localization.Get( "LocalNotification_ReturnParty" ),
                string.Empty,
                string.Empty,
                DRPluginConstant.Const.LocalAlarmSmallIconName,
                string.Empty,
                -1 );

            localNotificationList.Add( nReturnPartyNotificationID.ToString() );
        }

        // スタミナ回復通知
        if ( DRSharedUIUtility.GetNowUserStamina() < DRDataManager.Instance.UserManager.Player.StaminaMax )
        {
            // Elapsed time since the last stamina update, measured on server time.
            TimeSpan totalElapsedTimeSinceLatestRecovery = DRServerTime.Time - DRDataManager.Instance.UserManager.Player.StaminaLastUpdate;
            // Seconds until the next single point recovers: with a recovery period of 300 and 1000
            // seconds elapsed, 1000 % 300 = 100, so 200 seconds remain.
            int recoveryRemainTimeSec = DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond - (int)( totalElapsedTimeSinceLatestRecovery.TotalSeconds % DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond );

            // Number of points still missing up to the maximum.
            int recoveryStaminaNum = DRDataManager.Instance.UserManager.Player.StaminaMax - DRSharedUIUtility.GetNowUserStamina();

            // The first missing point needs the partial wait and each further point a full period:
            // 3 missing points give (3 - 1) * 300 + 200 = 800 seconds until stamina is full.
            long remainTimeSec = ( recoveryStaminaNum - 1 ) * DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond + recoveryRemainTimeSec;

            // A single notification for full stamina, not one per point.
            int nStaminaRecoveryNotificationID = EtceteraAndroid.scheduleNotification( remainTimeSec,
                Localization.Get( "Common_Fullbokko" ),
                Localization.Get( "LocalNotification_StaminaRecovery" ),
                string.Empty,
                string.Empty,
                DRPluginConstant.Const.LocalAlarmSmallIconName,
                string.Empty,
                -1 );

            localNotificationList.Add( nStaminaRecoveryNotificationID.ToString() );
        }

        // Stored in the same comma-separated form that the cancellation loop above parses.
        string localNotificationSavedata = string.Join( ",", localNotificationList.ToArray() );
        // An empty list stores an empty string, which the next call skips.
        DRPlayerPrefs.SetString( DRCommonUIUtility.AndroidNotificationSaveKey, localNotificationSavedata );

        return;
    }
    #endregion

    /// <summary>
    /// 神覚醒状態の☆のアイコン設定
    /// </summary>
    /// <param name="icon">変更したいアイコン</param>
    /// <param name="isLimitBreak">神覚醒状態かどうか</param>
    /// <param name="overRank">レアリティ毎の間隔を算出出来る値</param>
    /// <param name="intervalSize">☆の大きさ</param>
    public static void LimitBreakIcon( UISprite icon, bool isLimitBreak, int overRank, int intervalSize = 10 )
    {
        // The icon is hidden when not limit broken; its height is only updated when shown.
        icon.gameObject.SetActive( isLimitBreak );
        if ( isLimitBreak == true )
        {
            // レアリティ毎の間隔から高さを設定する
            icon.height = overRank * intervalSize;
        }
    }


    #region レビュー記録処理
    /// <summary>
    /// 対象のアプリのバージョンで既にレビュー済みかどうか
    /// </summary>
    public static bool IsAlreadyStoreReview()
    {
        // True only when the recorded review version exactly matches the current app version, so a
        // new version counts as not yet reviewed.
        return DRDataManager.Instance.UserManager.Player.ReviewVersion == SysGame.Config.VERSION;
    }

    /// <summary>
    /// ストアのレビューページに飛ばす処理
    /// </summary>
    public static void OpenStoreReviewPage()
    {
        // Opens the store review page through the Android plugin.
        EtceteraAndroid.openReviewPageInPlayStore( false );
    }

    /// <summary>
    /// レビュー誘導を行う為のアラートを表示する
    /// </summary>
    /// <param name="title">アラートのタイトル</param>
    /// <param name="message">アラートのメッセージ</param>
    public static void OpenStoreReviewInductionPopUp( string title, string message )
    {
        // Shows the plugin's own review prompt with the given title and message, separate from the
        // in-game popup built by CreateReviewInductionPopUp.
        EtceteraAndroid.askForReviewNow( title, message, false );
    }

    #endregion

    #region アチーブメントミッション関連
    /// <summary>
    /// アチーブメントミッションの達成お知らせポップアップ表示
    /// </summary>
    public static void CreateAchievementMissionPopUp( GameObject popUpObj, Transform targetTransform, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate )
    {
        // Returns before touching the queue while the tutorial is unfinished, so the mission ID
        // stays queued for a later call.
        if ( !DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ) return;

        // キューの一番上の値をDequeueで取り出す
        // DequeueするのでIDはリストから消える
        long achievedMissionID = DRTemporaryGameData.Network.AchievedMissionIDs.Dequeue();
        // IDからデータを取ってくる
        DRDataMission achievementMissionData = DRDataManager.Instance.EconomyManager.GetMission( achievedMissionID, true );

        // ポップアップオブジェクト生成
        GameObject achievementMissionPopUp = DRUtility.Instantiate( popUpObj, targetTransform );

        // ポップアップの設定
        DRPopUpOriginalBox.Settings popupSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        // The popup uses the panel on the newly created object.
        popupSetting.Panel = achievementMissionPopUp.GetComponent<UIPanel>();
        // CenterPanel is off so the Location offset below is used.
        popupSetting.CenterPanel = false;
        // A small fixed offset of 0, 5.
        popupSetting.Location = new Vector2( 0, 5 );
        // closeDelegate is called when the popup closes, which lets the caller show the next
        // queued mission.
        popupSetting.OnCloseDelegate = closeDelegate;

        // ミッション達成ポップアップの初期化
        DRAchievementMissionPopUp achievementMissionPopUpComponent = achievementMissionPopUp.GetComponent<DRAchievementMissionPopUp>();
        // The settings are handed to the component before Initialize and before Add, so both share
        // the same settings object.
        achievementMissionPopUpComponent.Settings = popupSetting;
        // Fills the popup from the mission looked up by the dequeued ID.
        achievementMissionPopUpComponent.Initialize( achievementMissionData );

        // ポップアップへの登録   
        DRPopUpUtility.Add( popupSetting );
    }
    #endregion

    #region クリアタイム系
    /// <summary>
    /// タイムアタック時のクリアタイムを各文字列に変換する
    /// </summary>
    /// <param name="timeSpan">ゲームのリザルトに格納されているクリアタイム情報</param>
    /// <param name="outMinutes">分</param>
    /// <param name="outSeconds">秒</param>
    /// <param name="outPart">秒未満の部分</param>
    public static void ConvertTimeRecordToString( TimeSpan timeSpan, out string outMinutes, out string outSeconds, out string outPart )
    {
        // Minutes and Seconds are components, not totals: 1 hour 2 minutes 3 seconds gives minutes
        // 02, so the hour is not shown.
        int minutes = timeSpan.Minutes;
        // Seconds component, 0 to 59.
        int seconds = timeSpan.Seconds;
        // クリアタイムの秒未満の部分を取得
        long decimalTicks = DRUtility.Data.GetDecimalTicksFromClearTime( ( timeSpan.Ticks ) );

        // D2 pads to two digits: 5 shows 05.
        outMinutes = minutes.ToString( "D2" );
        outSeconds = seconds.ToString( "D2" );
        // D4 pads the sub-second part to at least four digits: 37 shows 0037.
        outPart = decimalTicks.ToString( "D4" );
    }
    #endregion

    #region Orca関連
    /// <summary>
    /// Orcaが対象のページを取得した場合はボタンを表示、取得していない場合はボタンを非表示にする
    /// 対象データが無い場合、ボタンを非表示にする
    /// </summary>
    /// <param name="questGroup">クエストグループ</param>
    /// <param name="player">プレイヤーデータ</param>
    /// <param name="button">表示を切り替えたいボタン</param>
    /// <returns>攻略情報ページのハッシュ</returns>
    public static string SettingOrca( DRDataQuestGroup questGroup, DRDataPlayer player, GameObject button )
    {
        // A null quest group gives an empty hash, which leads to hiding the button.
        string hashStr = ( questGroup != null ) ? DRDataManager.Instance.QuestManager.GetQuestHintsAndTipsPageHash( questGroup.ID ) : string.Empty;
        // A non-empty hash means a tips page is configured for this quest group.
        if ( !string.IsNullOrEmpty( hashStr ) )
        {
            // クエストの状態から種類を決める
            int openQuestKind = 1;
            // New and NotCleared use kind 1 and Cleared and SpecialCleared use kind 2; any other
            // status keeps the initial 1.
            switch ( questGroup.Status )
            {
                case EQuestStatus.New:
                case EQuestStatus.NotCleared:
                    openQuestKind = 1;
                    break;
                case EQuestStatus.Cleared:
                case EQuestStatus.SpecialCleared:
                    openQuestKind = 2;
                    break;
            }

            // OrcaにOptionalDataとして、ユーザーIDとユーザーレートを送る
            string orcaCallbackString = string.Empty;
            // Without a player the callback string stays empty.
            if ( player != null )
            {
                // JSON形式で複数値を送る
                string userIDStr = player.ID.ToString();       // ユーザーID
                string userRateStr = player.Level.ToString();  // ユーザーレート(プレイヤーレベル)
                // Builds a JSON object holding the ID and level as strings: ID 123 with level 45
                // gives {"OptionalData":{"puid":"123","rank":"45"}}.
                orcaCallbackString = "{\"OptionalData\":" + "{\"puid\":\"" + userIDStr + "\"" + ",\"rank\":\"" + userRateStr + "\"}}";
            }

            // 攻略情報ページの取得
            Orca.GetRecommendPage( hashStr, openQuestKind, orcaCallbackString );
            if ( button != null )
            {
                // The button is shown or hidden from whether Orca reports a page for the hash,
                // checked straight after the request call.
                button.SetActive( Orca.IsRecommendPage( hashStr ) );
            }
        }
        else
        {
            // データが無ければ、ボタンを非表示にして返却
            if ( button != null )
            {
                // The button is hidden whenever there is no hash.
                button.SetActive( false );
            }
        }
        // The hash that was used, or an empty string when there was none.
        return hashStr;
    }
    #endregion
}
