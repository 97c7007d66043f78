/*
 * Fills the unit detail screen's equipment section from the unit chosen in
 * DRTemporaryGameData.SelectDetailUnitData, and sends the player to the equipment select or attach
 * scene from its buttons. OnEnable and OnStartScene both run Initialize first, which loads the
 * unit and hides the status indicators when equipment can't be checked. They then run
 * InitializeEquipmentData, which reads that loaded unit to set the name, rarity, indicator labels
 * and equipment window. The second step sets again several indicators the first one hid, so the
 * order matters.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;

public class DRUnitDetailEquipmentDataUI : MonoBehaviour
{
    [SerializeField]
    UILabel RefEquipmentNameLabel;
    [SerializeField]
    UILabel RefNoEquipmentLabel;
    [SerializeField]
    DREquipmentWindowData RefEquipmentWindowData;
    [SerializeField]
    UIPanel RefShotNamePanel;
    [SerializeField]
    GameObject RefNoEquipmentDataObj;
    [SerializeField]
    UISprite RefRarityIconSprite;
    [SerializeField]
    UILabel RefImpossibleEquipLabel;
    [SerializeField]
    UILabel RefNowSortieLabel;
    [SerializeField]
    GameObject RefDiscardEquipmentButtonObj;
    [SerializeField]
    DRSceneChange RefSceneChange;

    /// <summary>
    /// When null, InitializeEquipmentData shows an empty equipment window and hides the discard
    /// button.
    /// </summary>
    DRDataPlayerUnitInstance PlayerUnitData;
    DRDataPlayerUnitBase PictorialBookUnitData;

    Vector4 ShotMessageRange = new Vector4(267.0f, 0.0f, 532.0f, 22.0f);

    void OnEnable()
    {
        Initialize();
        InitializeEquipmentData();
    }

    void OnStartScene()
    {
        Initialize();
        InitializeEquipmentData();
    }

    /// <summary>
    /// Makes this unit the attach target, clears any earlier selection and saves the current
    /// previous scene as the way back, then sets up the select list before changing to
    /// EquipmentSelectScene.
    /// </summary>
    public void OnNoEquipmentIconClick()
    {
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = this.PlayerUnitData;
        DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();

        DRTemporaryGameData.FormationEquipmentData.SetBackSceneData(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName);

        DRDataManager.Instance.EquipmentManager.CheckedUserEquipments( DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase );
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "FormationTopScene", "Formation_EquipmentSelect_Select");

        RefSceneChange.NextSceneName = "EquipmentSelectScene";
        RefSceneChange.OnFlagCheckSceneChange();
    }

    /// <summary>
    /// Same hand-off as the empty icon, but with the selected equipment set to null and
    /// AttachEquipScene as the next scene.
    /// </summary>
    public void OnDiscardEquipmentButtonClick()
    {
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = this.PlayerUnitData;
        DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData = null;

        DRTemporaryGameData.FormationEquipmentData.SetBackSceneData(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName);

        RefSceneChange.NextSceneName = "AttachEquipScene";
        RefSceneChange.OnFlagCheckSceneChange();
    }

    private void Initialize()
    {
        RefShotNamePanel.baseClipRegion = ShotMessageRange;
        PlayerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        PictorialBookUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();

        // Equipment can't be checked for an owned unit with no equipment, one in a party with a
        // sortie status, or a friend's unit. The same holds for any pictorial book unit, or
        // otherwise when the screen was reached from ItemAcquisitionScene.
        bool cannotCheckEquipment = false;
        if(PlayerUnitData != null)
        {// 編成中のユニットのステータス表示
            if(PlayerUnitData.UserEquipment == null || (PlayerUnitData.PartyList.Count > 0 && PlayerUnitData.PartyList.Find(data => { return data.SortieStatus != null; }) != null) || DRTemporaryGameData.SelectDetailUnitData.IsFriendUnit)
            {
                cannotCheckEquipment = true;
            }
        }

        if(PictorialBookUnitData != null)
        {// 図鑑ユニットのステータス表示
            cannotCheckEquipment = true;
        }
        else if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene")
        {// ガチャ時のステータス表示
            cannotCheckEquipment = true;
        }

        if(cannotCheckEquipment)
        {// 編成中など装備しているものを確認できない場合
            RefEquipmentNameLabel.text = string.Empty;
            // Only a friend's unit keeps the no-equipment label. For an owned unit,
            // InitializeEquipmentData later sets the name, the no-equipment object and both status
            // labels again.
            RefNoEquipmentLabel.gameObject.SetActive(DRTemporaryGameData.SelectDetailUnitData.IsFriendUnit);
            RefNoEquipmentDataObj.SetActive(false);
            RefImpossibleEquipLabel.gameObject.SetActive(false);
            RefNowSortieLabel.gameObject.SetActive(false);
            RefRarityIconSprite.gameObject.SetActive(false);
        }
    }

    private void InitializeEquipmentData()
    { 
        // With no owned unit, the window gets null equipment and an empty button list.
        if(PlayerUnitData == null)
        {
            List<DRCommonUIUtility.IconButtonData> _iconButtonList = new List<DRCommonUIUtility.IconButtonData>();

            RefEquipmentWindowData.SettingEquipmentData(null, _iconButtonList);
            RefEquipmentWindowData.RefreshEquipmentUI();

            RefDiscardEquipmentButtonObj.SetActive(false);
            return;
        }

        RefEquipmentNameLabel.text = (PlayerUnitData.UserEquipment != null) ? PlayerUnitData.UserEquipment.MasterEquipMent.EquipmentName : string.Empty;

        if (PlayerUnitData.UserEquipment != null)
        {
            RefNoEquipmentLabel.gameObject.SetActive(false);
            RefRarityIconSprite.gameObject.SetActive(true);
            // The width grows 23 per rarity step, so rarity 4 gives 92. The no-equipment label and
            // this sprite are only changed here when equipment exists.
            RefRarityIconSprite.width = PlayerUnitData.UserEquipment.MasterEquipMent.Rarity * 23;
        }

        // Searched by ID below, so the select shortcut only appears for a unit the player
        // currently owns.
        List<DRDataPlayerUnitInstance> _playerUnitList = new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);

        // パーティー所属数
        bool _isOrganizationMember = PlayerUnitData.PartyList.Count > 0 && PlayerUnitData.PartyList.Find(data => { return data.SortieStatus != null; }) != null;

        // コスト0ならサポートユニットと見なす
        bool _isBlankCost = (PlayerUnitData.Cost <= 0 || PlayerUnitData.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support);

        // Shown only after the tutorial, for an owned, unequipped unit that is neither zero-cost
        // nor support type and is in no party with a sortie status.
        RefNoEquipmentDataObj.SetActive(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial &&  
                                        PlayerUnitData.UserEquipment == null &&
                                        !_isBlankCost &&
                                        _playerUnitList.Find(data => { return data.ID == PlayerUnitData.ID; }) != null &&
                                        (_isOrganizationMember != true)
                                        );

        // Coming from ItemAcquisitionScene hides the shortcut whatever the checks above gave.
        if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene")
        {
            RefNoEquipmentDataObj.SetActive(false);
        }

        // Both labels need an unequipped unit, and one needs _isBlankCost while the other needs
        // its opposite, so at most one shows.
        RefImpossibleEquipLabel.gameObject.SetActive(PlayerUnitData.UserEquipment == null && _isBlankCost == true);
        RefNowSortieLabel.gameObject.SetActive(PlayerUnitData.UserEquipment == null && !_isBlankCost && _isOrganizationMember == true);

        List<DRCommonUIUtility.IconButtonData> _iconButtonDataList = new List<DRCommonUIUtility.IconButtonData>();
        // Only an equipped unit gets a detail button on its icon.
        if(PlayerUnitData.UserEquipment != null)
        {
            _iconButtonDataList.Add(DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonClick", UIButtonMessage.Trigger.OnClick));
        }

        RefEquipmentWindowData.SettingEquipmentData(PlayerUnitData.UserEquipment, _iconButtonDataList);
        RefEquipmentWindowData.RefreshEquipmentUI();

        RefDiscardEquipmentButtonObj.SetActive(PlayerUnitData.UserEquipment != null);
    }
}
