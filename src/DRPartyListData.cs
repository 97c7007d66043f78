/*
 * Drives one party card in a party list. It fills the unit slots, the support-slot counters and a
 * sortie countdown from a party record, and it handles bringing back a party that is out on a
 * sortie. A caller must first run SettingFormationPartyData or SettingQuestPartyData. Either one
 * stores the party, its index and the owning list manager, and records which mode is active.
 * Update then keeps the countdown current and sets IsAlreadyReturn from a limit check against the
 * scheduled feedback time. That flag decides whether the return button opens a reward pop-up or
 * sends the return request, and both paths end in the result scene or a list refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPartyListData : MonoBehaviour
{
    /// <summary>
    /// Inspector-set pair: the object that is shown only while the party has a sortie status, and
    /// the label that shows the time left.
    /// </summary>
    [System.Serializable]
    public class SortieData
    {
        public GameObject SortieDataObj;
        public UILabel CountDownLabel;
    }

    /// <summary>
    /// One entry per unit slot, indexed in step with PartyData.SupportSlots.
    /// RefreshSetSupportUnitNumData writes the label and grays out or enables the button.
    /// </summary>
    [System.Serializable]
    public class SupportUnitNumData
    {
        public GameObject SupportUnitNumButtonObj;
        public UILabel SupportUnitNumLabel;
    }

    /// <summary>
    /// Unit slot objects. In formation mode each one must carry DRFormationTopPartyUnitData, and
    /// PartyData.SupportSlots needs at least as many entries as this list. In quest mode each one
    /// must carry DRQuestPartyUnitData.
    /// </summary>
    [SerializeField]
    private List<GameObject> RefPartyUnitDataList = new List<GameObject>();
    [SerializeField]
    private List<SupportUnitNumData> RefSupportUnitNumDataList = new List<SupportUnitNumData>();
    [SerializeField]
    private SortieData RefSortieData;
    [SerializeField]
    private GameObject QuestHelperUnitData;
    [SerializeField]
    private UISprite RefPartyOrderSprite;
    [SerializeField]
    private GameObject RefGateQuestRewardPopUpObj;

    private DRPartyListManager PartyListManager;
    private DRQuestPartyListManager QuestPartyListManager;
    /// <summary>
    /// Set by either setup method. CheckCountDown returns early while this is null, so Update does
    /// nothing before setup.
    /// </summary>
    private DRData.DRDataParty PartyData;
    private DRUIMoveSceneStart SlideFadeUIData;
    private DRPopUpOriginalBox.Settings PopUpSetting;

    private bool IsNowSortie;
    /// <summary>
    /// Reset to false on each setup and set by CheckCountDown. Once it is true, the countdown stops
    /// updating and the return button takes the network path.
    /// </summary>
    private bool IsAlreadyReturn;

    /// <summary>
    /// Index into UnitManager.PlayerPartyOrderedList, used to refocus this party after a return.
    /// </summary>
    private int PartyIndex;

    public enum PartyDataType
    {
        Home,
        Formation,
        Quest,
    }

    private PartyDataType NowPartyDataType;

    public List<GameObject> PartyUnitDataList
    {
        get
        {
            return RefPartyUnitDataList;
        }
    }

    /// <summary>
    /// Polled every frame because the countdown follows server time rather than any event.
    /// </summary>
    private void Update()
    {
        CheckCountDown();
    }

    public void SettingFormationPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRPartyListManager manager,  int partyIndex)
    {
        NowPartyDataType = PartyDataType.Formation;
        IsAlreadyReturn = false;
        PartyData = partyData;
        SlideFadeUIData = slideFadeUIData;
        PartyListManager = manager;
        QuestPartyListManager = null;
        PartyIndex = partyIndex;
        // Order is zero-padded to two digits, so order 3 selects the sprite Card_Add_PT03.
        RefPartyOrderSprite.spriteName = "Card_Add_PT" + PartyData.Order.ToString("D2");
        IsNowSortie = (PartyData.SortieStatus != null);

        for (int i = 0; i < RefPartyUnitDataList.Count; i++)
        {
            // Slots past the party's unit count get null. For example, 2 units and 5 slots give
            // units at 0 and 1 and null at 2 to 4.
            var unitData = (i <= (PartyData.PlayerUnitList.Count - 1))
                ? PartyData.PlayerUnitList[i]
                : null;

            RefPartyUnitDataList[i].GetComponent<DRFormationTopPartyUnitData>().SetUpUnitData(unitData, SlideFadeUIData, PartyData.SupportSlots[i], manager, this, IsNowSortie);
        }

        // The sortie panel is optional. When it is assigned, it is shown only while the party has
        // a sortie status.
        if (RefSortieData.SortieDataObj != null)
        {
            RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus != null);
        }

        // Run once here so the label is correct before the first Update.
        CheckCountDown();
        RefreshSetSupportUnitNumData();
    }

    public void SettingQuestPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRQuestPartyListManager manager, int partyIndex)
    {
        NowPartyDataType = PartyDataType.Quest;
        IsAlreadyReturn = false;
        PartyData = partyData;
        PartyListManager = null;
        QuestPartyListManager = manager;
        PartyIndex = partyIndex;
        RefPartyOrderSprite.spriteName = "Card_Add_PT" + PartyData.Order.ToString("D2");
        IsNowSortie = (PartyData.SortieStatus != null);

        for (int i = 0; i < RefPartyUnitDataList.Count; i++)
        {
            var unitData = (i <= (PartyData.PlayerUnitList.Count - 1))
                ? PartyData.PlayerUnitList[i]
                : null;

            RefPartyUnitDataList[i].GetComponent<DRQuestPartyUnitData>().SetUpUnitData(unitData, manager, slideFadeUIData, PartyIndex, i, IsNowSortie, false);
        }

        // The helper slot is filled only when a helper player has been selected. It passes false
        // for the sortie flag and true for the final flag.
        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null)
        {
            QuestHelperUnitData.GetComponent<DRQuestPartyUnitData>().SetUpUnitData(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData, manager, slideFadeUIData, PartyIndex, 5, false, true);
        }

        if (RefSortieData.SortieDataObj != null)
        {
            RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus != null);
        }

        CheckCountDown();
        RefreshSetSupportUnitNumData();
    }

    public DRData.DRDataParty GetPartyData()
    {
        return PartyData;
    }

    /// <summary>
    /// Until the countdown check has flagged the return, this opens the reward pop-up. After that,
    /// it sends a PutUserPartyPossession request with the Complete feedback type, and only a
    /// success callback is attached.
    /// </summary>
    public void OnSortiePartyReturnButtonClick()
    {
        if (!IsAlreadyReturn)
        {
            CreateSortieRewardPopUp();
        }
        else
        {
            DRPutUserPartyPossessionNetworkCtrl sendData = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPartyPossession, false, false) as DRPutUserPartyPossessionNetworkCtrl;
            DRNetworkEvent<DRPutQuestResultNetworkData> networkEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
            networkEvent.OnSuccess = OnSuccessReturnedPartyCommunication;
            sendData.Init(PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, networkEvent);
        }
    }

    public bool IsReturnedParty()
    {
        return IsAlreadyReturn;
    }

    public int GetPartyIndex()
    {
        return PartyIndex;
    }

    /// <summary>
    /// Each counter reads equipped over released. A slot counts as released when IsReleased is
    /// true, and as equipped when it also holds a player unit. So 3 released slots with 2 units
    /// give 2 over 3.
    /// </summary>
    private void RefreshSetSupportUnitNumData()
    {
        // With no units at all, every counter is still filled in, but every button stays grayed
        // out.
        if (PartyData.PlayerUnitList.Count <= 0)
        {
            for (int i = 0; i < RefSupportUnitNumDataList.Count; i++)
            {
                var releasedCount = PartyData.SupportSlots[i].FindAll(slot => { return slot.IsReleased == true; }).Count;
                var equippedCount = PartyData.SupportSlots[i].FindAll(slot => { return slot.IsReleased && slot.DBData.PlayerUnit != null; }).Count;

                RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), equippedCount.ToString(), releasedCount.ToString());
                DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
            }
        }
        else
        {
            // Only counters up to the unit count are touched here, so RefSupportUnitNumDataList
            // needs at least that many entries.
            for(int i=0; i< PartyData.PlayerUnitList.Count; i++)
            {
                var releasedCount = PartyData.SupportSlots[i].FindAll(slot => { return slot.IsReleased == true; }).Count;
                var equippedCount = PartyData.SupportSlots[i].FindAll(slot => { return slot.IsReleased && slot.DBData.PlayerUnit != null; }).Count;

                RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), equippedCount.ToString(), releasedCount.ToString());

                // An empty unit slot, or a unit with no released and no equipped support slots,
                // keeps its button grayed out.
                if (PartyData.PlayerUnitList[i] == null || (releasedCount == 0 && equippedCount == 0))
                {
                    DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
                }
                else
                {
                    // Yellow marks a counter whose released slots are all filled, such as 3 over
                    // 3. Otherwise the label is white.
                    if (releasedCount == equippedCount)
                    {
                        DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
                        RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = new Color(1, 1, 0, 1);
                    }
                    else
                    {
                        DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
                        RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = Color.white;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each guard returns without touching the label: after the return is flagged, before setup,
    /// when the party has no sortie status or no scheduled time, or when the sortie panel or label
    /// is not assigned.
    /// </summary>
    private void CheckCountDown()
    {
        if (IsAlreadyReturn == true)
        {
            return;
        }

        if (PartyData == null)
        {
            return;
        }

        if (PartyData.SortieStatus == null || PartyData.FeedbackScheduledTime == null)
        {
            return;
        }

        if (RefSortieData.SortieDataObj == null || RefSortieData.CountDownLabel == null)
        {
            return;
        }

        IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value);

        // Hours include whole days, so 1 day, 2 hours, 5 minutes and 9 seconds shows as 26, 05,
        // 09.
        System.TimeSpan timeRemaining = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;

        RefSortieData.CountDownLabel.text =Localization.Format("Common_CountDown_Time", new object[]
            { (timeRemaining.Days*24+ timeRemaining.Hours).ToString("D2"),
            timeRemaining.Minutes.ToString("D2"), timeRemaining.Seconds.ToString("D2") });

        // Once the limit check flags the return, the computed remaining time is replaced with
        // zeros.
        if(IsAlreadyReturn)
        {
            RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", new object[]
                { "00", "00", "00" });
        }
    }

    /// <summary>
    /// The result is stored in the shared clear data before branching. When Cleared is false, the
    /// party is refocused and the list manager for the current mode is refreshed. Otherwise the
    /// current scene name is saved as the place to come back to, and the result scene is loaded.
    /// </summary>
    private void OnSuccessReturnedPartyCommunication(DRPutQuestResultNetworkData resultData)
    {
        DRTemporaryGameData.BattleClearResultData.ClearData = resultData;

        if (DRTemporaryGameData.BattleClearResultData.ClearData.Cleared == false)
        {
            switch (NowPartyDataType)
            {
                case PartyDataType.Formation:
                    // The refocused party is taken fresh from PlayerPartyOrderedList by PartyIndex
                    // rather than reusing PartyData.
                    DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
                    PartyListManager.RefreshAllPartyData();
                    PartyListManager.ChangeFormationButtonState();
                    break;
                case PartyDataType.Quest:
                    DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
                    QuestPartyListManager.RefreshAllPartyData();
                    QuestPartyListManager.RefreshSortieButton(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex]);
                    break;
            }
            return;
        }
        
        //リザルト画面から戻ったときの画面を保持しておく
        DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;

        //リザルト画面へ
        DRCommonUIUtility.ChangeScene("BattleResultScene");
    }

    /// <summary>
    /// Creates the reward pop-up as a child of this card, places it off-center and registers it.
    /// The close callback checks the pop-up's IsGetResultData: if it is set, the flow goes to the
    /// result scene, and if not, the list is refreshed the same way as an uncleared network result.
    /// </summary>
    private void CreateSortieRewardPopUp()
    {
        // The pop-up object is a new copy of RefGateQuestRewardPopUpObj, so a fresh one is made on
        // each click.
        GameObject createGateQuestRewardPopUpObj = DRUtility.Instantiate(RefGateQuestRewardPopUpObj, gameObject.transform);
        PopUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        var TempGateQuestRewardPopUp = createGateQuestRewardPopUpObj.GetComponent<DRSortieGateQuestRewardPopUp>();

        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = () =>
        {
            if (TempGateQuestRewardPopUp.IsGetResultData)
            {
                //リザルト画面から戻ったときの画面を保持しておく
                DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;

                DRCommonUIUtility.ChangeScene("BattleResultScene");
            }
            else
            {
                switch (NowPartyDataType)
                {
                    case PartyDataType.Formation:
                        DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
                        PartyListManager.RefreshAllPartyData();
                        PartyListManager.ChangeFormationButtonState();
                        break;
                    case PartyDataType.Quest:
                        DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
                        QuestPartyListManager.RefreshAllPartyData();
                        QuestPartyListManager.RefreshSortieButton(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex]);
                        break;
                }
            }
        };

        PopUpSetting.Panel = createGateQuestRewardPopUpObj.GetComponent<UIPanel>();
        PopUpSetting.CenterPanel = false;
        PopUpSetting.Location = new Vector2(0.0f, 15.0f);
        PopUpSetting.OnCloseDelegate = closeDelegate;

        TempGateQuestRewardPopUp.Settings = PopUpSetting;
        TempGateQuestRewardPopUp.SettingGateQuestRewardCondition(PartyData, false);

        // Registered only after the settings, including the close callback, are complete.
        DRPopUpUtility.Add(PopUpSetting);
    }
}
