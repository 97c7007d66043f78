/*
 * Drives the shared top header and bottom navigation bar. Each Update first animates a pending
 * stamina drop, then redraws the header from live manager data (or from ResultData while result
 * mode is on), and finally sets the tap-blocking objects from the tutorial and tap-range flags.
 * EnableSharedUI and DisableSharedUI set the IsEnableUpsideUI and IsEnableBottomUI flags that gate
 * that last step, and a panel slides in only when it was not already showing. Each header setter
 * compares against cachedHeaderUIData and skips label writes when nothing changed. The bottom-bar
 * methods pick the highlighted category icon, each scene button's fade type and the badges, and
 * the help message scrolls by two tweens that hand off to each other by method name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

[Serializable]
public class DRSharedUIManager : MonoBehaviour
{
    #region 헤더 데이터 클래스
    [Serializable]
    public class UserHeaderData
    {
        public UILabel UserNameLabel;
        public UISprite UserElementSprite;
    }

    [Serializable]
    public class MoneyHeaderData
    {
        public UILabel MoneyLabel;
        public UILabel CountStopLabel;
    }

    [Serializable]
    public class RankHeaderData
    {
        public UILabel RankNumLabel;
        public UILabel NeedExpNumLabel;
        public UISlider ExpGauge;
        /// <summary>
        /// Shown or hidden by EnableUpsideUI's upsideTapRange argument, always together with the
        /// stamina tap range object.
        /// </summary>
        public GameObject UpsideTapRangeObj;
    }

    [Serializable]
    public class StaminaHeaderData
    {
        public UILabel StaminaNumLabel;
        public UILabel StaminaRecoveryLabel;
        public UISlider StaminaGauge;
        public UISlider ExcessStaminaGauge;     //초과 스태미나 게이지 딸깍딸깍함
        public GameObject UpsideTapRangeObj;

        public float DirectionFrame = 20.0f;            //소모되는 스태미나 연출 프레임
        /// <summary>
        /// Maps frame progress from 0 to 1 to the fraction of the consumed stamina already taken
        /// off the display. The default keys have tangent 1 at both ends, so the curve is a
        /// straight line and frame 10 of 20 removes exactly half.
        /// </summary>
        public AnimationCurve DirectionAnimation = new AnimationCurve(new Keyframe(0, 0, 0, 1 /* 베지어 In 탄젠트 */), new Keyframe(1, 1, 1, 0 /* 베지어 Out 탄젠트 */));         //소모되는 스태미나 블렌딩 값
    }

    [Serializable]
    public class MagicStoneHeaderData
    {
        public UILabel MagicStoneNumLabel;
        public UILabel CountStopLabel;
    }

    [Serializable]
    public class MagicCoinHeaderData
    {
        public UILabel MagicCoinNumLabel;
        public UILabel CountStopLabel;
    }

    [Serializable]
    public class CardHeaderData
    {
        public UILabel CardNumLabel;
    }

    [Serializable]
    public class EquipmentHeaderData
    {
        public UILabel EquipmentNumLabel;
    }

    #endregion

    [Serializable]
    public class ScrollHelpMessageData
    {
        public GameObject ScrollMessageObj;
    }

    /// <summary>
    /// SetUpGlobalButtonSlideFadeData overwrites each button's FadeType and SlideFadeUIData, so
    /// scene setup values here are replaced on every call.
    /// </summary>
    [Serializable]
    public class SlideFadeButtonData
    {
        public DRSceneChange HomeSceneButton;
        public DRSceneChange FormationSceneButton;
        public DRSceneChange QuestSceneButton;
        public DRSceneChange GachaSceneButton;
        public DRSceneChange FriendSceneButton;
        public DRSceneChange OtherSceneButton;
    }

    [Serializable]
    public class BottomButtonIconObjectData
    {
        public UISprite HomeButtonIcon;
        public UISprite FormationButtonIcon;
        public UISprite QuestButtonIcon;
        public UISprite GachaButtonIcon;
        public UISprite FriendButtonIcon;
        public UISprite OtherButtonIcon;
    }

    [Serializable]
    public class BottomNameIconObjectData
    {
        public UISprite HomeNameIcon;
        public UISprite FormationNameIcon;
        public UISprite QuestNameIcon;
        public UISprite GachaNameIcon;
        public UISprite FriendNameIcon;
        public UISprite OtherNameIcon;
    }


    /// <summary>
    /// SwitchBottomButtonCollider turns these six colliders on or off together.
    /// </summary>
    [Serializable]
    public class BottomButtonObjectData
    {
        public UISprite HomeButtonSprite;
        public BoxCollider2D HomeButtonBoxCollider;

        public UISprite FormationButtonSprite;
        public BoxCollider2D FormationButtonBoxCollider;

        public UISprite QuestButtonSprite;
        public BoxCollider2D QuestButtonBoxCollider;

        public UISprite GachaButtonSprite;
        public BoxCollider2D GachaButtonBoxCollider;

        public UISprite FriendButtonSprite;
        public BoxCollider2D FriendButtonBoxCollider;

        public UISprite OtherButtonSprite;
        public BoxCollider2D OtherButtonBoxCollider;
    }

    [Serializable]
    public class BottomBadgeObjectData
    {
        public GameObject HomeBadgeObj;
        public GameObject QuestBadgeObj;
        public GameObject GachaBadgeObj;
        public GameObject FriendBadgeObj;
    }

    /// <summary>
    /// Holds the values last written to the labels. Every field starts at -1, so the first
    /// HeaderDataUpdate redraws each part unless the live value is itself -1.
    /// </summary>
    public class CachedHeaderUIData
    {
        public HeaderUIData data = new HeaderUIData();
        /// <summary>
        /// Holds the seconds part (0 to 59) of the last recovery countdown shown, so the countdown
        /// label is rebuilt only when that part changes.
        /// </summary>
        public int staminaComparisonTimeSeconds = -1;
    }

    //헤더 데이터
    public UserHeaderData       UserData;
    public MoneyHeaderData      MoneyData;
    public RankHeaderData       RankData;
    public StaminaHeaderData    StaminaData;
    public MagicStoneHeaderData MagicStoneData;
    public MagicCoinHeaderData  MagicCoinData;
    public CardHeaderData       CardData;
    public EquipmentHeaderData  EquipmentData;
    public ScrollHelpMessageData  ScrollMessageData;
    public SlideFadeButtonData  SlideFadeData;
    public BottomButtonIconObjectData   BottomButtonIconData;
    public BottomNameIconObjectData     BottomNameIconData;
    public BottomButtonObjectData       BottomButtonData;
    public BottomBadgeObjectData        BottomBadgeData;

    public GameObject UpsideUIObj;                              //상단 UI 온오프
    public GameObject BottomUIObj;                              //하단 UI 온오프
    public GameObject ScrollMessageUIObj;                       //도움말 UI 온오프

    public GameObject BottomButtonImageObj;                     //하단 전체 버튼 카테고리 이미지

    /// <summary>
    /// Update turns each of these on when its tap range is disabled, and forces the two colliders
    /// on during the tutorial.
    /// </summary>
    public GameObject UpsideTapCancelColliderObj;
    public GameObject BottomTapCancelColliderObj;
    public GameObject BottomTapCancelSpriteObj;

    /// <summary>
    /// Supplies the header values in place of live data while IsResultMode is true.
    /// GetHeaderResultData hands out this same instance, so values a caller fills in are what
    /// HeaderDataUpdate reads.
    /// </summary>
    private HeaderUIData ResultData = new HeaderUIData();       //결과창 데이터
    private CachedHeaderUIData cachedHeaderUIData = new CachedHeaderUIData();     //전방 선언을 이용. 데이터 갱신시, 프레임 줄이려는 용도

    /// <summary>
    /// Counts Update calls since the current stamina drop began. DirectionConsumptionStaminaGauge
    /// resets it to 0 when the effect ends, so the next drop starts from frame one.
    /// </summary>
    private int StaminaGaugeNowDirectionFrame = 0;              //현재 소모되고있는 스태미나의 프레임

    /// <summary>
    /// Set only by EnableSharedUI and DisableSharedUI. While both are false, Update leaves the
    /// tap-blocking objects and button colliders in whatever state they already have.
    /// </summary>
    private bool IsEnableUpsideUI = false;
    private bool IsEnableBottomUI = false;

    /// <summary>
    /// Starts as None, so a first SetUpFocusGlobalButtonData call with None returns at once and
    /// leaves the icons as they were set in the scene.
    /// </summary>
    private DRSharedUIUtility.GlobalButtonCategoryTypeID NowSelectGlobalButtonType = DRSharedUIUtility.GlobalButtonCategoryTypeID.None;

    private bool IsResultMode = false;


    /// <summary>
    /// While the effect flag is set, SettingStaminaData returns early. During the effect,
    /// DirectionConsumptionStaminaGauge is therefore the only writer of the stamina labels and
    /// gauges.
    /// </summary>
    private void Update()
    {

        DirectionConsumptionStaminaGauge();
        HeaderDataUpdate();

        if (IsEnableUpsideUI || IsEnableBottomUI)
        {
            if (DRTutorialUtility.IsEndAllTutorial())
            {
                //탭범위가 끌수도 있는 부분을 따로 계산. 따로 켜줘야함
                bool IsEnableUpsideTapRange = DRSharedUIUtility.GetIsEnableUpsideTapRange();
                bool IsEnableBottomTapRange = DRSharedUIUtility.GetIsEnableBottomTapRange();

                //탭 차단 콜라이더가 꺼져있으면 끔
                UpsideTapCancelColliderObj.SetActive(!IsEnableUpsideTapRange);
                BottomTapCancelColliderObj.SetActive(!IsEnableBottomTapRange);
                BottomTapCancelSpriteObj.SetActive(!IsEnableBottomTapRange);

                // Bottom buttons accept taps only when the bottom tap range is enabled, the
                // inverse of the blocking collider just set.
                SwitchBottomButtonCollider(IsEnableBottomTapRange);
            }
            else
            {
                //튜토리얼 중에는 탭 차단 콜라이더를 켠다
                if (!UpsideTapCancelColliderObj.activeSelf)
                { UpsideTapCancelColliderObj.SetActive(true); }

                // The activeSelf checks avoid a SetActive call on objects already in the wanted
                // state, since this branch runs every frame of the tutorial.
                // SwitchBottomButtonCollider is not called here, so the button colliders keep
                // their last state.
                if (!BottomTapCancelColliderObj.activeSelf)
                { BottomTapCancelColliderObj.SetActive(true); }

                // During the tutorial the blocking sprite is hidden while both blocking colliders
                // stay on, so taps are stopped without the sprite showing.
                if (BottomTapCancelSpriteObj.activeSelf)
                { BottomTapCancelSpriteObj.SetActive(false); }
            }
        }
    }

    //기본 타이틀 화면에서 사용하는 따로 씬이 없는 UI UIRootSharedUI
    public void EnableSharedUI(bool upsideUI = true, bool bottomUI = true, bool scrollMessageUI = true, bool upsideUITapRange = true, bool ignoreMoveUI = false)
    {
        // ignoreMoveUI goes to both panels; when it is true they appear at once without the
        // slide-in tween. upsideUITapRange only switches the rank and stamina tap areas.
        IsEnableUpsideUI = upsideUI;
        IsEnableBottomUI = bottomUI;

        EnableUpsideUI(IsEnableUpsideUI, ignoreMoveUI, upsideUITapRange);
        EnableBottomUI(IsEnableBottomUI, ignoreMoveUI);
        EnableScrollMessageUI(scrollMessageUI);
    }
    /// <summary>
    /// Hides all three panels directly, with no tweens. The next EnableSharedUI then finds them
    /// inactive and replays the slide-in unless ignoreMoveUI is set.
    /// </summary>
    public void DisableSharedUI()
    {
        IsEnableUpsideUI = false;
        IsEnableBottomUI = false;
        UpsideUIObj.SetActive(false);
        BottomUIObj.SetActive(false);
        ScrollMessageUIObj.SetActive(false);
    }

    public void SwitchBottomButtonCollider(bool enable)
    {
        BottomButtonData.HomeButtonBoxCollider.enabled = enable;
        BottomButtonData.FormationButtonBoxCollider.enabled = enable;
        BottomButtonData.QuestButtonBoxCollider.enabled = enable;
        BottomButtonData.GachaButtonBoxCollider.enabled = enable;
        BottomButtonData.FriendButtonBoxCollider.enabled = enable;
        BottomButtonData.OtherButtonBoxCollider.enabled = enable;
    }

    //UIRoot에 붙은 이벤트 함수입니다.
    public void StartScrollMessageMove()
    {
        // Starts the fast-then-slow scroll cycle of the help message from its start position.
        FastTweenMoveScrollMessage();
    }

    /// <summary>
    /// Shows only the selected category's highlight icon and restarts its fade-in; None hides every
    /// icon and starts no fade. Choosing the type already selected returns at once, so its fade is
    /// not restarted.
    /// </summary>
    public void SetUpFocusGlobalButtonData(DRSharedUIUtility.GlobalButtonCategoryTypeID typeID)
    {
        if (typeID == NowSelectGlobalButtonType)
            return;

        NowSelectGlobalButtonType = typeID;
        switch (typeID)
        {
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.None:
                {
                    ChangeGlobalButtonSelectIcon(false, false, false, false, false, false);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Home:
                {
                    ChangeGlobalButtonSelectIcon(true, false, false, false, false, false);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.HomeButtonIcon.gameObject);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Formation:
                {
                    ChangeGlobalButtonSelectIcon(false, true, false, false, false, false);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.FormationButtonIcon.gameObject);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Quest:
                {
                    ChangeGlobalButtonSelectIcon(false, false, true, false, false, false);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.QuestButtonIcon.gameObject);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Gacha:
                {
                    ChangeGlobalButtonSelectIcon(false, false, false, true, false, false);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.GachaButtonIcon.gameObject);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Friend:
                {
                    ChangeGlobalButtonSelectIcon(false, false, false, false, true, false);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.FriendButtonIcon.gameObject);
                    break;
                }
            case DRSharedUIUtility.GlobalButtonCategoryTypeID.Other:
                {
                    ChangeGlobalButtonSelectIcon(false, false, false, false, false, true);
                    StartGlobalButtonSelectAlpha(BottomButtonIconData.OtherButtonIcon.gameObject);
                    break;
                }
        }
    }

    /// <summary>
    /// For each scene button, true gives a slide fade that uses the shared slideFadeUIData. False
    /// gives a dark fade with the slide data cleared to null, so slide data never stays on a button
    /// that dark-fades.
    /// </summary>
    public void SetUpGlobalButtonSlideFadeData(DRUIMoveSceneStart slideFadeUIData, bool isHomeSceneSlideFade, bool isFormationSceneSlideFade, bool isQuestSceneSlideFade, bool isGachaSceneSlideFade, bool isFriendSceneSlideFade, bool isOtherSceneSlideFade)
    {
        SlideFadeData.HomeSceneButton.FadeType = GetFadeType(isHomeSceneSlideFade);
        SlideFadeData.HomeSceneButton.SlideFadeUIData = isHomeSceneSlideFade ? slideFadeUIData : null;

        SlideFadeData.FormationSceneButton.FadeType = GetFadeType(isFormationSceneSlideFade);
        SlideFadeData.FormationSceneButton.SlideFadeUIData = isFormationSceneSlideFade ? slideFadeUIData : null;

        SlideFadeData.QuestSceneButton.FadeType = GetFadeType(isQuestSceneSlideFade);
        SlideFadeData.QuestSceneButton.SlideFadeUIData = isQuestSceneSlideFade ? slideFadeUIData : null;

        SlideFadeData.GachaSceneButton.FadeType = GetFadeType(isGachaSceneSlideFade);
        SlideFadeData.GachaSceneButton.SlideFadeUIData = isGachaSceneSlideFade ? slideFadeUIData : null;

        SlideFadeData.FriendSceneButton.FadeType = GetFadeType(isFriendSceneSlideFade);
        SlideFadeData.FriendSceneButton.SlideFadeUIData = isFriendSceneSlideFade ? slideFadeUIData : null;

        SlideFadeData.OtherSceneButton.FadeType = GetFadeType(isOtherSceneSlideFade);
        SlideFadeData.OtherSceneButton.SlideFadeUIData = isOtherSceneSlideFade ? slideFadeUIData : null;
    }

    public void ChangeHomeBadge()
    {
        BottomBadgeData.HomeBadgeObj.SetActive(DRTemporaryGameData.Network.PresentCount > 0 || DRTemporaryGameData.Network.YellCount > 0 || DRTemporaryGameData.Network.SerialCodeCount > 0);
    }

    public void ChangeQuestBadge()
    {
        // Main and special active groups are merged so that one scan stops at the first group
        // still marked New. An empty list leaves the badge hidden.
        List<DRDataQuestGroup> activeQuestGroupList = new List<DRDataQuestGroup>();
        activeQuestGroupList.AddRange(DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList());
        activeQuestGroupList.AddRange(DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList());

        bool isEnableQuestBadge = false;
        for (int i = 0; i < activeQuestGroupList.Count; i++)
        {
            if (activeQuestGroupList[i].Status == EQuestStatus.New)
            {
                isEnableQuestBadge = true;
                break;
            }
        }

        BottomBadgeData.QuestBadgeObj.SetActive(isEnableQuestBadge);
    }

    public void ChangeFriendBadge()
    {

    }

    public void ChangeGachaBadge()
    {
        // The badge shows when a rare gacha or an exchange reward counts as new since the last
        // saved check, or when the ticket-get key is stored at all; the key's value is not read.
        bool isEnableBetGachaReward = CheckActiveStartRareGacha() || CheckActiveStartExchangeReward() || DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey) == true;
        BottomBadgeData.GachaBadgeObj.SetActive(isEnableBetGachaReward);
    }

    /// <summary>
    /// Returns true as soon as one active paid gacha table gives false from IsActive for the saved
    /// last-check date. It also returns true when that date is missing or will not parse and at
    /// least one table exists. An empty list returns false. Example: with a date that parses and
    /// tables A and B, if A passes and B's IsActive(date) is false, the loop stops at B and returns
    /// true.
    /// </summary>
    public bool CheckActiveStartRareGacha()
    {
        bool isSucceed = false;
        // Copies the manager's list, so the scan walks a fixed snapshot.
        List<DRDataGachaTable> paidGachaTableList = new List<DRDataGachaTable>(DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList);
        // When the key is missing, TryParse fails and the loop treats the first table as new.
        string lastGachaCheckDateStr = DRPlayerPrefs.HasKey(DRCommonUIUtility.LastRareGachaCheckDateSaveKey) ? DRPlayerPrefs.GetString(DRCommonUIUtility.LastRareGachaCheckDateSaveKey) : string.Empty;
        DateTime lastGachaCheckDateTime;
        bool isDateConvertSuccess = DateTime.TryParse(lastGachaCheckDateStr, out lastGachaCheckDateTime);

        for (int i = 0; i < paidGachaTableList.Count; i++)
        {
            if (isDateConvertSuccess && paidGachaTableList[i].IsActive(lastGachaCheckDateTime))
                continue;
            else
            {
                isSucceed = true;
                break;
            }
        }

        return isSucceed;
    }

    /// <summary>
    /// Applies the same rule as CheckActiveStartRareGacha to the hero soul-exchange list and then
    /// the hero ring-exchange list, using one shared saved date. Each break leaves only its own
    /// loop, so the ring list is still scanned after a soul hit; that scan can only set the result
    /// to true, never back to false.
    /// </summary>
    public bool CheckActiveStartExchangeReward()
    {
        bool isSucceed = false;
        List<DRDataFragmentSoulExchangeReward> soulDatas = DRDataManager.Instance.EconomyManager.GetFragmentSoulExchangeRewardList(EExchangeType.Hero, false);
        List<DRDataRingExchangeReward> ringDatas = DRDataManager.Instance.EconomyManager.GetRingExchangeRewardList(EExchangeType.Hero, false);
        string lastExchangeCheckDateStr = DRPlayerPrefs.HasKey(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey) ? DRPlayerPrefs.GetString(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey) : string.Empty;
        DateTime lastExchangeCheckDateTime;
        bool isDateConvertSuccess = DateTime.TryParse(lastExchangeCheckDateStr, out lastExchangeCheckDateTime);

        for (int i = 0; i < soulDatas.Count; i++)
        {
            if (isDateConvertSuccess && soulDatas[i].IsActive(lastExchangeCheckDateTime))
                continue;
            else
            {
                isSucceed = true;
                break;
            }
        }

        for (int i = 0; i < ringDatas.Count; i++)
        {
            if (isDateConvertSuccess && ringDatas[i].IsActive(lastExchangeCheckDateTime))
                continue;
            else
            {
                isSucceed = true;
                break;
            }
        }

        return isSucceed;
    }



    #region 결과 데이터

    /// <summary>
    /// Returns the live instance, not a copy, so changes made through it show up on the next
    /// HeaderDataUpdate while result mode is on.
    /// </summary>
    public HeaderUIData GetHeaderResultData()
    {
        return ResultData;
    }

    /// <summary>
    /// Only switches which source HeaderDataUpdate reads. The cache still holds the last shown
    /// values, so on the switch a field redraws only where the two sources differ.
    /// </summary>
    public void SwitchHeaderStatus(bool isEnableResultMode)
    {
        IsResultMode = isEnableResultMode;
    }
    /// <summary>
    /// Snapshot of the header numbers in which -1 marks a value not yet set. The cache depends on
    /// this to force the first redraw.
    /// </summary>
    public class HeaderUIData
    {
        public int Gold = -1;
        public int MagicStone = -1;
        public int MagicCoin = -1;
        public int Rank = -1;
        public int Exp = -1;
        public int Stamina = -1;
        public int MaxStamina = -1;
        public int UnitNum = -1;
        public int UnitMaxNum = -1;
        public int EquipmentNum = -1;
        public int EquipmentMaxNum = -1;
        public int FragmentSoul = -1;
    }
    #endregion

    #region 내부 함수 UI
    /// <summary>
    /// Hiding first makes activeInHierarchy false, so a hide request falls through to
    /// SetActive(false) with no tween. The tap ranges are set on every call, even when the panel is
    /// already shown. A show request on a panel already active in the hierarchy returns early, so
    /// the slide-in is not replayed.
    /// </summary>
    private void EnableUpsideUI(bool upsideUI, bool ignoreMoveUI, bool upsideTapRange)
    {
        if (!upsideUI)
        {
            UpsideUIObj.SetActive(false);
        }

        RankData.UpsideTapRangeObj.SetActive(upsideTapRange);
        StaminaData.UpsideTapRangeObj.SetActive(upsideTapRange);

        //UpsideUI가 이미 켜져있으면 다른 처리를 해줄필요 없다고 판단
        if (UpsideUIObj.activeInHierarchy == true)
            return;

        UpsideUIObj.SetActive(upsideUI);
        if (upsideUI && !ignoreMoveUI)
        {
            // ResetToBeginning before Play(true) restarts the slide from its start position, even
            // if an earlier run was left partway through.
            TweenPosition tweenPosition = UpsideUIObj.GetComponent<TweenPosition>();
            tweenPosition.enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);
        }
    }
    /// <summary>
    /// Uses the same show and hide rules as EnableUpsideUI, without the tap-range step.
    /// </summary>
    private void EnableBottomUI(bool bottomUI, bool ignoreMoveUI)
    {
        if (!bottomUI)
        {
            BottomUIObj.SetActive(false);
        }

        //BottomUI가 이미 켜져있으면 다른 처리를 해줄필요 없다고 판단
        if (BottomUIObj.activeInHierarchy == true)
            return;

        BottomUIObj.SetActive(bottomUI);
        if (bottomUI && !ignoreMoveUI)
        {
            TweenPosition tweenPosition = BottomUIObj.GetComponent<TweenPosition>();
            tweenPosition.enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);
        }
    }
    private void EnableScrollMessageUI(bool scrollMessageUI)
    {
        ScrollMessageUIObj.SetActive(scrollMessageUI);
    }

    /// <summary>
    /// First leg of the help-message scroll: after 0.5 s the message eases from x=400 to x=-314
    /// over 0.8 s. Only a label at least 634 wide chains to SlowTweenMoveScrollMessage. A narrower
    /// label gets no callback and stays at -314 until StartScrollMessageMove is called again.
    /// </summary>
    private void FastTweenMoveScrollMessage()
    {
        TweenPosition tween = ScrollMessageData.ScrollMessageObj.GetComponent<TweenPosition>();
        UILabel scrollMessageLabel = ScrollMessageData.ScrollMessageObj.GetComponent<UILabel>();

        tween.method = UITweener.Method.EaseInOut;
        tween.style = UITweener.Style.Once;
        tween.delay = 0.5f;
        tween.duration = 0.8f;
        tween.from = new Vector3(400f, -4f, 0f);
        tween.to = new Vector3(-314f, -4f, 0f);
        // callWhenFinished holds a method name that is sent to eventReceiver, so renaming
        // SlowTweenMoveScrollMessage or FastTweenMoveScrollMessage breaks the chain without any
        // error.
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = scrollMessageLabel.width >= 634 ? "SlowTweenMoveScrollMessage" : string.Empty;

        tween.ResetToBeginning();
        tween.Play(true);
    }
    /// <summary>
    /// Second leg: after a 3 s pause the message moves linearly from -314 until its right edge
    /// passes -350, then calls FastTweenMoveScrollMessage to start over. The duration grows with
    /// width: a label 800 wide runs 9 + 800/80 = 19 s and ends at x=-1150.
    /// </summary>
    private void SlowTweenMoveScrollMessage()
    {
        float labelWidth = ScrollMessageData.ScrollMessageObj.GetComponent<UILabel>().width;
        TweenPosition tween = ScrollMessageData.ScrollMessageObj.GetComponent<TweenPosition>();

        tween.method = UITweener.Method.Linear;
        tween.style = UITweener.Style.Once;
        tween.delay = 3f;
        tween.duration = 9f + (labelWidth / 80f);
        tween.from = new Vector3(-314f, -4f, 0f);
        tween.to = new Vector3(-350f - labelWidth, -4f, 0f);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "FastTweenMoveScrollMessage";

        tween.ResetToBeginning();
        tween.Play(true);
    }
    #endregion

    #region 내부 함수 데이터 갱신
    /// <summary>
    /// Runs every frame but does nothing unless the header object exists, the user manager is
    /// loaded, the header is active and the utility allows upside updates. The name and element
    /// sprite are always written from live data, bypassing the cache. Every other value comes from
    /// ResultData in result mode and from the managers otherwise.
    /// </summary>
    private void HeaderDataUpdate()
    {
        if (UpsideUIObj == null || DRDataManager.Instance.UserManager == null)
            return;
        if (!UpsideUIObj.activeSelf || !DRSharedUIUtility.GetIsUpdateUpsideData())
            return;

        UserData.UserNameLabel.text = DRDataManager.Instance.UserManager.Player.Name;
        UserData.UserElementSprite.spriteName = DRCommonUIUtility.GetElementSpriteName((EElement)DRDataManager.Instance.UserManager.Player.SecretType, true, false);

        SettingMoneyData        (IsResultMode ? ResultData.Gold                 : DRDataManager.Instance.EconomyManager.Gold);
        SettingMagicStoneData   (IsResultMode ? ResultData.MagicStone           : DRDataManager.Instance.EconomyManager.MagicStones);
        SettingMagicCoinData    (IsResultMode ? ResultData.MagicCoin            : DRDataManager.Instance.EconomyManager.MagicCoins);
        SettingRankAndExpData   (IsResultMode ? ResultData.Rank                 : DRDataManager.Instance.UserManager.Player.Level,
                                 IsResultMode ? ResultData.Exp                  : DRDataManager.Instance.UserManager.Player.Experience);
        SettingStaminaData      (IsResultMode ? ResultData.Stamina              : DRSharedUIUtility.GetNowUserStamina());
        // Runs after SettingStaminaData, which decides whether the recovery label is shown. When
        // that label is hidden, the countdown returns at once.
        SettingStaminaRemainderTimeLabel();
        SettingUnitNumData      (IsResultMode ? ResultData.UnitNum              : DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count);
        SettingEquipmentNumData (IsResultMode ? ResultData.EquipmentNum         : DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF));
    }

    /// <summary>
    /// Writes only when the value differs from the last one drawn. The label shows
    /// CheckValueCountStop's result, and the count-stop label appears only when money is strictly
    /// above CountStopGoldValue.
    /// </summary>
    private void SettingMoneyData(int money)
    {
        if (money == cachedHeaderUIData.data.Gold)
            return;

        cachedHeaderUIData.data.Gold = money;
        MoneyData.MoneyLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Gold, money).ToString();
        MoneyData.CountStopLabel.gameObject.SetActive(money > DRCommonUIUtility.CountStopGoldValue);
    }

    /// <summary>
    /// Follows the same cache-and-cap rule as SettingMoneyData, with the magic-stone threshold.
    /// </summary>
    private void SettingMagicStoneData(int magicStone)
    {
        if (magicStone == cachedHeaderUIData.data.MagicStone)
            return;

        cachedHeaderUIData.data.MagicStone = magicStone;
        MagicStoneData.MagicStoneNumLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, magicStone).ToString();
        MagicStoneData.CountStopLabel.gameObject.SetActive(magicStone > DRCommonUIUtility.CountStopMagicStoneValue);
    }

    /// <summary>
    /// Follows the same cache-and-cap rule as SettingMoneyData, with the magic-coin threshold.
    /// </summary>
    private void SettingMagicCoinData(int magicCoin)
    {
        if (magicCoin == cachedHeaderUIData.data.MagicCoin)
            return;

        cachedHeaderUIData.data.MagicCoin = magicCoin;
        MagicCoinData.MagicCoinNumLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicCoin, magicCoin).ToString();
        MagicCoinData.CountStopLabel.gameObject.SetActive(magicCoin > DRCommonUIUtility.CountStopMagicCoinValue);
    }

    /// <summary>
    /// Only the rank label is cached. The experience text and gauge are rebuilt on every call
    /// because they also depend on the next level's table row. Example: a current row with Exp 100,
    /// a next row with Exp 250 and nowExp 160 give 90 still needed and a gauge of
    /// (160-100)/(250-100) = 0.4.
    /// </summary>
    private void SettingRankAndExpData(int userRank, int nowExp)
    {
        if (userRank != cachedHeaderUIData.data.Rank)
        {
            cachedHeaderUIData.data.Rank = userRank;
            RankData.RankNumLabel.text = userRank.ToString();
        }

        cachedHeaderUIData.data.Exp = nowExp;
        DRDataLevelUp cachedLevelUpData = DRDataManager.Instance.TableManager.GetLevelUp(userRank);
        DRDataLevelUp nextLevelUpData = DRDataManager.Instance.TableManager.GetLevelUp(userRank + 1);

        //다음 레벨업 정보가 있으면 데이터를 갱신
        if (nextLevelUpData != null)
        {
            int needExpNum = nextLevelUpData.Exp - nowExp;
            RankData.NeedExpNumLabel.text = string.Format(Localization.Get("Common_Remainder"), needExpNum.ToString());
            RankData.ExpGauge.value = Mathf.InverseLerp(cachedLevelUpData.Exp, nextLevelUpData.Exp, nowExp);
        }
        else
        {//다음 레벨업 정보가 없다면 0을 넣어주고 빈 텍스트를 만들어줌
            RankData.NeedExpNumLabel.text = string.Empty;
            RankData.ExpGauge.value = 0;
        }
    }

    /// <summary>
    /// Skips while the stamina drop effect owns the labels; otherwise it redraws when either the
    /// stamina or the maximum has changed. The excess gauge uses the same scale as the main gauge.
    /// With max 100 and stamina 130, the text reads 130/100, the main gauge clamps at 1 and the
    /// excess gauge reads 0.3. The recovery countdown is shown only below the maximum.
    /// </summary>
    private void SettingStaminaData(int nowStamina)
    {
        if (DRSharedUIUtility.GetNowConsumptionStaminaDirection())
            return;

        if (nowStamina == cachedHeaderUIData.data.Stamina && DRDataManager.Instance.UserManager.Player.StaminaMax == cachedHeaderUIData.data.MaxStamina)
            return;

        cachedHeaderUIData.data.Stamina = nowStamina;
        cachedHeaderUIData.data.MaxStamina = DRDataManager.Instance.UserManager.Player.StaminaMax;

        bool isLessThanMaxStamina = nowStamina < DRDataManager.Instance.UserManager.Player.StaminaMax;
        int excessStamina = nowStamina > DRDataManager.Instance.UserManager.Player.StaminaMax ? nowStamina - DRDataManager.Instance.UserManager.Player.StaminaMax : 0;

        StaminaData.StaminaRecoveryLabel.gameObject.SetActive(isLessThanMaxStamina);
        StaminaData.StaminaNumLabel.text = nowStamina.ToString() + "/" + DRDataManager.Instance.UserManager.Player.StaminaMax.ToString();
        StaminaData.StaminaGauge.value = Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, nowStamina);
        StaminaData.ExcessStaminaGauge.value = Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, excessStamina);
    }

    /// <summary>
    /// Shows the time left in the current recovery period: the seconds elapsed since the last
    /// stamina update, taken modulo the recovery interval and subtracted from it. Example: an
    /// interval of 300 s and 1000 s elapsed give 1000 % 300 = 100, so 200 s are left, shown as
    /// 3:20. An exact multiple shows the full interval, such as 5:00.
    /// </summary>
    private void SettingStaminaRemainderTimeLabel()
    {
        if (!StaminaData.StaminaRecoveryLabel.gameObject.activeSelf)
            return;

        TimeSpan elapsedTime = DRServerTime.Time - DRDataManager.Instance.UserManager.Player.StaminaLastUpdate;
        int remainedTimeSeconds = DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond - (int)(elapsedTime.TotalSeconds % DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond);

        int remainedTimeMinutes = remainedTimeSeconds / 60;
        int remainedTimeExceptRemainedTimeMinutesHours = remainedTimeSeconds - (remainedTimeMinutes * 60);

        //시간 계산에 사용한 초가 변경되지 않았으니 데이터는 갱신할 필요가 없음
        if (remainedTimeExceptRemainedTimeMinutesHours == cachedHeaderUIData.staminaComparisonTimeSeconds)
            return;

        cachedHeaderUIData.staminaComparisonTimeSeconds = remainedTimeExceptRemainedTimeMinutesHours;

        // D2 pads the seconds to two digits, so 3 minutes 5 seconds reads 3:05; the minutes are
        // not padded.
        string remainderTimeStr = remainedTimeMinutes.ToString() + ":" + remainedTimeExceptRemainedTimeMinutesHours.ToString("D2");

        StaminaData.StaminaRecoveryLabel.text = string.Format(Localization.Get("Common_Remainder"), remainderTimeStr);
    }

    /// <summary>
    /// Redraws when the owned count or the cap changes. At or above the cap, the count is wrapped
    /// in NGUI color tags to show in red: 50 of 50 gives [c][FF0000]50[-][/c]/50.
    /// </summary>
    private void SettingUnitNumData(int unitNum)
    {
        if (unitNum == cachedHeaderUIData.data.UnitNum && DRDataManager.Instance.UnitManager.UnitCountMyMax == cachedHeaderUIData.data.UnitMaxNum)
            return;

        cachedHeaderUIData.data.UnitNum = unitNum;
        cachedHeaderUIData.data.UnitMaxNum = DRDataManager.Instance.UnitManager.UnitCountMyMax;

        string cardCount = unitNum >= DRDataManager.Instance.UnitManager.UnitCountMyMax ? "[c][FF0000]" + unitNum.ToString() + "[-][/c]" : unitNum.ToString();
        CardData.CardNumLabel.text = cardCount + "/" + DRDataManager.Instance.UnitManager.UnitCountMyMax.ToString();
    }

    /// <summary>
    /// Works like SettingUnitNumData, except that the cap is nullable, so the red marking applies
    /// only when a cap exists.
    /// </summary>
    private void SettingEquipmentNumData(int equipmentNum)
    {
        if (equipmentNum == cachedHeaderUIData.data.EquipmentNum && DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax == cachedHeaderUIData.data.EquipmentMaxNum)
            return;

        cachedHeaderUIData.data.EquipmentNum = equipmentNum;
        // A missing maximum is stored as -1, the same value the cache starts with.
        cachedHeaderUIData.data.EquipmentMaxNum = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.GetValueOrDefault(-1);

        string equipmentCount = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.HasValue && equipmentNum >= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value ? "[c][FF0000]" + equipmentNum.ToString() + "[-][/c]" : equipmentNum.ToString();
        EquipmentData.EquipmentNumLabel.text = equipmentCount + "/" + DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.ToString();
    }
    #endregion

    /// <summary>
    /// Maps the per-button flag from SetUpGlobalButtonSlideFadeData: true gives SlideFade, false
    /// gives DarkFade.
    /// </summary>
    private DRFadeManager.FadeType GetFadeType(bool isSlide)
    {
        if (isSlide)
            return DRFadeManager.FadeType.SlideFade;
        else
            return DRFadeManager.FadeType.DarkFade;
    }

    //스태미나 게이지 연출
    private void DirectionConsumptionStaminaGauge()
    {
        // Animates a stamina drop from the old value down by the consumed amount, one step per
        // Update call, so its length is DirectionFrame frames rather than seconds. Example: with
        // old 50, consumption 10, DirectionFrame 20 and the default straight curve, frame 10 shows
        // 45. At frame 20 the curve gives 1, the shown value is no longer above 40, and the effect
        // ends.
        if (!DRSharedUIUtility.GetNowConsumptionStaminaDirection())
            return;

        StaminaGaugeNowDirectionFrame++;
        float lerpvalue = StaminaData.DirectionAnimation.Evaluate(Mathf.InverseLerp(0f, StaminaData.DirectionFrame, StaminaGaugeNowDirectionFrame));
        float realOldStamina = DRSharedUIUtility.GetOldUserStamina() - DRSharedUIUtility.GetConsumptionStamina();
        float directionedStamina = DRSharedUIUtility.GetOldUserStamina() - (DRSharedUIUtility.GetConsumptionStamina() * lerpvalue);
        // The effect stops when the shown value reaches the target or when the frame count passes
        // DirectionFrame, whichever comes first; the target value is then shown. A zero
        // consumption ends it on the first frame.
        bool isDirectionNowFrame = directionedStamina > realOldStamina && StaminaGaugeNowDirectionFrame <= StaminaData.DirectionFrame;
        float nowStamina = isDirectionNowFrame ? directionedStamina : realOldStamina;

        // Flooring makes the text count down in whole steps while the gauge below still moves
        // smoothly.
        StaminaData.StaminaNumLabel.text = Mathf.FloorToInt(nowStamina).ToString() + "/" + DRDataManager.Instance.UserManager.Player.StaminaMax.ToString();

        int excessStamina = Mathf.FloorToInt(nowStamina) > DRDataManager.Instance.UserManager.Player.StaminaMax ? Mathf.FloorToInt(nowStamina) - DRDataManager.Instance.UserManager.Player.StaminaMax : 0;
        
        // Above the maximum, the main gauge stays full and only the excess gauge moves, matching
        // the layout SettingStaminaData uses.
        if (excessStamina > 0)
        {
            StaminaData.StaminaGauge.value = 1;
            StaminaData.ExcessStaminaGauge.value = Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, excessStamina);
        }
        else
        {
            StaminaData.StaminaGauge.value = Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, nowStamina);
            StaminaData.ExcessStaminaGauge.value = 0;
        }

        // The final value has already been drawn on this frame. The utility is now told the effect
        // is over, and the counter is reset for the next drop.
        if (!isDirectionNowFrame)
        {
            DRSharedUIUtility.EndConsumptionStamina();
            StaminaGaugeNowDirectionFrame = 0;
        }
    }
    #region 헤더 하단 버튼 관련
    private void ChangeGlobalButtonSelectIcon(bool isHome, bool isFormation, bool isQuest, bool isGacha, bool isFriend, bool isOther)
    {
        BottomButtonIconData.HomeButtonIcon.gameObject.SetActive(isHome);
        BottomButtonIconData.FormationButtonIcon.gameObject.SetActive(isFormation);
        BottomButtonIconData.QuestButtonIcon.gameObject.SetActive(isQuest);
        BottomButtonIconData.GachaButtonIcon.gameObject.SetActive(isGacha);
        BottomButtonIconData.FriendButtonIcon.gameObject.SetActive(isFriend);
        BottomButtonIconData.OtherButtonIcon.gameObject.SetActive(isOther);
    }

    
    /// <summary>
    /// ResetToBeginning before enabling and playing forward restarts the fade-in from its start
    /// value each time a category is newly selected.
    /// </summary>
    private void StartGlobalButtonSelectAlpha(GameObject buttonSelectIcon)
    {
        TweenAlpha alpha = buttonSelectIcon.GetComponent<TweenAlpha>();
        alpha.ResetToBeginning();
        alpha.enabled = true;
        alpha.Play(true);
    }
    
    #endregion
}
