/*
 * Plays one step of the battle result presentation, chosen by the rendition type passed to
 * Initialize, which must be called before anything else. The two treasure box steps create an
 * effect and start WaitTreasureBoxEffect. That coroutine polls until the effect object is
 * destroyed, shows the skip button after three seconds, and then either opens the treasure reward
 * popup or calls FinishedRendition. The two mission steps open a mission popup instead. Every
 * popup gets the close delegate from CreatePopUpSettingsData, so closing it also calls
 * FinishedRendition, which asks the manager to start the next step. One EffectData instance is
 * shared by the coroutine and the skip handler.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 戦闘結果 演出 宝箱開封 グループ
/// </summary>
public class DRBattleResultTreasureBoxRenditionGroup : MonoBehaviour
{
//***********************************************************
// 変数定義
//*********************************************************** 

    public GameObject RefTreasureBoxPopUpObj;

    /// <summary>
    /// Prefab for the popup shown for new and achieved missions.
    /// </summary>
    public GameObject RefMissionPopUpObj;

    /// <summary>
    /// 1000ゴールド宝箱開封エフェクトの親Transform
    /// </summary>
    public Transform RefGoldInTreasureBoxEffectParentTransform;

    /// <summary>
    /// 宝箱出現エフェクトの親Transform
    /// </summary>
    public Transform RefTreasureBoxInTreasureBoxEffectParentTransform;
    
    /// <summary>
    /// 1000ゴールド獲得エフェクト
    /// </summary>
    public GameObject RefGoldInTreasureBoxEffectObj;

    /// <summary>
    /// 宝箱出現10連エフェクト
    /// </summary>
    public GameObject RefTreasureBoxInTreasureBoxEffectObj;

    /// <summary>
    /// Hidden by Initialize and shown by the coroutine only after the effect has run for three
    /// seconds.
    /// </summary>
    public GameObject RefSkipButtonObj;

    /// <summary>
    /// Empty unless the first treasure reward is a gold item, in which case it holds the formatted
    /// amount.
    /// </summary>
    public UILabel RefPopGoldEffectLabel;

    public TweenPosition RefPopGoldEffectTweenPosition;

    public TweenAlpha RefPopGoldEffectTweenAlpha;

    /// <summary>
    /// 宝箱演出エフェクトデータクラス
    /// </summary> 
    public class TreasureBoxEffectData
    {
        /// <summary>
        /// The effect instance being waited on; once it is destroyed, Unity's null check ends the
        /// coroutine loop.
        /// </summary>
        public GameObject EffectObject;

        /// <summary>
        /// True means the treasure reward popup follows the effect; false means the next step
        /// starts directly.
        /// </summary>
        public bool IsGetTreasure;
    }

    /// <summary>
    /// バトルリザルトマネージャー
    /// </summary>
    private DRBattleResultManager BattleResultManager
    {
        get;
        set;
    }

    /// <summary>
    /// Also read by OnSkipButtonClick to ignore skips during mission steps.
    /// </summary>
    private DRBattleResultManager.RenditionData RenditionData
    {
        get;
        set;
    }

    private GameObject GetGoldEffect
    {
        get;
        set;
    }

    private GameObject GetTreasureEffect
    {
        get;
        set;
    }

    /// <summary>
    /// 宝箱演出エフェクトデータ
    /// </summary>
    private TreasureBoxEffectData EffectData = new TreasureBoxEffectData();

//***********************************************************
// パブリック関数
//***********************************************************
    /// <summary>
    /// 宝箱開封演出初期化
    /// </summary>
    /// <param name="manager">リザルトマネージャー</param>
    /// <param name="renditionData">演出情報</param>
    public void Initialize(DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData)
    {
        this.BattleResultManager = manager;
        this.RenditionData = renditionData;

        this.RefSkipButtonObj.SetActive(false);

        // A type not listed here matches no case, so nothing is created or started.
        switch (this.RenditionData.RenditionTypeID)
        {
            case DRBattleResultManager.ResultRenditionTypeID.GetGoldInTreasureBox:
                //SE(宝箱)
                SysGame.Sound.PlaySE("SE_UI_TreasureBox");
                InitializeGetGoldInTreasureBoxRendition();
                break;

            case DRBattleResultManager.ResultRenditionTypeID.GetTreasureInTreasureBox:
                //SE(宝箱)
                SysGame.Sound.PlaySE("SE_UI_TreasureBox");
                InitializeGetTreasureInTreasureBoxRendition();
                break;
            
            case DRBattleResultManager.ResultRenditionTypeID.OpenNewMission:
                InitializeOpenNewMissionRendition();
                break;

            case DRBattleResultManager.ResultRenditionTypeID.AchieveMission:
                InitializeAchieveMissionRendition();
                break;
        }
    }

    public void OnSkipButtonClick()
    {
        // Only the two treasure box steps can be skipped; mission steps end when their popup
        // closes.
        if ( this.RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetGoldInTreasureBox
            && this.RenditionData.RenditionTypeID != DRBattleResultManager.ResultRenditionTypeID.GetTreasureInTreasureBox )
        {
            return;
        }

        this.RefSkipButtonObj.SetActive(false);
        // Stopping by name works because the coroutine was started by name. Without this stop, the
        // coroutine would see the destroyed effect on a later frame and run the finish step a
        // second time.
        this.StopCoroutine("WaitTreasureBoxEffect");

        if (EffectData.EffectObject != null)
        {
            Destroy(EffectData.EffectObject);
        }

        // Follows the same branch the coroutine would have taken, so a skip ends the step just as
        // waiting would.
        if (EffectData.IsGetTreasure)
        {
            CreateGetTreasurePopUp();
        }
        else
        {
            FinishedRendition();
        }
    }

//***********************************************************
// プライベート関数
//***********************************************************

    /// <summary>
    /// 1000ゴールド獲得演出 初期化
    /// </summary>
    private void InitializeGetGoldInTreasureBoxRendition()
    {
        GetGoldEffect = DRUtility.Instantiate(RefGoldInTreasureBoxEffectObj, RefGoldInTreasureBoxEffectParentTransform);

        RefPopGoldEffectLabel.text = string.Empty;

        // Only the first treasure reward is checked; if it is not a gold item, the pop label stays
        // empty and its tweens do not play.
        if ( BattleResultManager.GetNowQuestResultData().GotTreasureRewards[0].Type == DRData.ERewardType.Item )
        {
            DRData.DRRewardItem rewardItem = BattleResultManager.GetNowQuestResultData().GotTreasureRewards[0] as DRData.DRRewardItem;

            if (rewardItem.Item.Type == DRData.EItemType.Gold)
            {
                // For example, an amount of 1000 is inserted into the localized format string at
                // its first placeholder.
                RefPopGoldEffectLabel.text = string.Format( Localization.Get( "Result_TreasureBox_Gold_Pop" ), rewardItem.Amount.ToString() );                
             
                // Each tween is reset before it plays, so a repeated step starts from the
                // beginning position and alpha again.
                RefPopGoldEffectTweenPosition.ResetToBeginning();
                RefPopGoldEffectTweenPosition.Play(true);

                RefPopGoldEffectTweenAlpha.ResetToBeginning();
                RefPopGoldEffectTweenAlpha.Play(true);
            }
        }

        EffectData.EffectObject = GetGoldEffect;
        EffectData.IsGetTreasure = false;

        // Started by string name so that OnSkipButtonClick can stop it with
        // StopCoroutine("WaitTreasureBoxEffect").
        StartCoroutine("WaitTreasureBoxEffect", EffectData );
    }

    /// <summary>
    /// 宝箱10連獲得演出 初期化
    /// </summary>
    private void InitializeGetTreasureInTreasureBoxRendition()
    {
        GetTreasureEffect = DRUtility.Instantiate(RefTreasureBoxInTreasureBoxEffectObj, RefTreasureBoxInTreasureBoxEffectParentTransform);
        
        EffectData.EffectObject = GetTreasureEffect;
        EffectData.IsGetTreasure = true;

        StartCoroutine("WaitTreasureBoxEffect", EffectData);
    }

    /// <summary>
    /// 新しいミッション開放 初期化
    /// </summary>
    private void InitializeOpenNewMissionRendition()
    {
        CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID.OpenNewMission);
    }

    /// <summary>
    /// ミッション達成 初期化
    /// </summary>
    private void InitializeAchieveMissionRendition()
    {
        CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID.AchievedMission);
    }

    /// <summary>
    /// 演出終了時処理
    /// </summary>
    private void FinishedRendition()
    {
        BattleResultManager.NextRenditionStart();
    }

    /// <summary>
    /// The skip button appears once TimeCount reaches 3.0 seconds, which is about 180 frames at 60
    /// fps. IsCountOver makes SetActive(true) run only once. The loop yields one frame per pass
    /// until the effect object is destroyed.
    /// </summary>
    private IEnumerator WaitTreasureBoxEffect(TreasureBoxEffectData effectData )
    {
        float TimeCount = 0.0f;
        float EnableSkipButtonTime = 3.0f;

        bool IsCountOver = false;

        while (effectData.EffectObject != null )
        {
            if ( TimeCount >= EnableSkipButtonTime && !IsCountOver )
            {
                this.RefSkipButtonObj.SetActive(true);
                IsCountOver = true;
            }

            TimeCount += Time.deltaTime;

            yield return 0;
        }
     
        // Hides the button even when the effect ended before three seconds had passed.
        this.RefSkipButtonObj.SetActive(false);

        if (effectData.IsGetTreasure)
        {
            CreateGetTreasurePopUp();
        }
        else
        {
            FinishedRendition();
        }
    }

    private void CreateGetTreasurePopUp()
    {
        // The popup is parented to this object, and the settings are attached to its component
        // before DRPopUpUtility.Add shows it.
        GameObject popUpObj = DRUtility.Instantiate(RefTreasureBoxPopUpObj, gameObject.transform);

        DRPopUpOriginalBox.Settings originalBoxSettings = CreatePopUpSettingsData(popUpObj);

        DRBattleResultTreasureBoxRewardPopUp treasureBoxPopUp = popUpObj.GetComponent<DRBattleResultTreasureBoxRewardPopUp>();

        treasureBoxPopUp.Settings = originalBoxSettings;
        treasureBoxPopUp.SettingTreasureData( BattleResultManager.GetNowQuestResultData().GotTreasure );

        DRPopUpUtility.Add(originalBoxSettings);
    }

    private void CreateMissionPopUp(DRBattleResultMissionPopUp.MissionTypeID type)
    {
        GameObject popUpObj = DRUtility.Instantiate(RefMissionPopUpObj, gameObject.transform);

        DRPopUpOriginalBox.Settings originalBoxSettings = CreatePopUpSettingsData( popUpObj );

        DRBattleResultMissionPopUp missionPopUp = popUpObj.GetComponent<DRBattleResultMissionPopUp>();

        missionPopUp.Settings = originalBoxSettings;

        // Uses the treasure name and only the first reward in the set's reward list.
        missionPopUp.SettingBattleResultMission(type, BattleResultManager.GetNowQuestResultData().GotTreasure.Name,
            BattleResultManager.GetNowQuestResultData().GotTreasureSet.RewardSet.RewardList[0] );

        DRPopUpUtility.Add(originalBoxSettings);
    }

    /// <summary>
    /// Every popup built by this group shares this setup. Closing the popup calls
    /// FinishedRendition, which is how mission steps and the treasure reward popup hand control
    /// back to the manager.
    /// </summary>
    private DRPopUpOriginalBox.Settings CreatePopUpSettingsData(GameObject popUpObj)
    {
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate
        {
            this.FinishedRendition();
        };

        settings.Panel = popUpObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0f, 5f);
        settings.OnCloseDelegate = onCloseDelegate;

        return settings;
    }
}
