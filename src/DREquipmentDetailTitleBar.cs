/*
 * Shows the selected equipment's name and rarity in the detail title bar and handles the back
 * button. On scene start it reads the equipment chosen in DRTemporaryGameData, then sets the name
 * label and the width of a rarity sprite. The back handler takes one of two paths. It either sends
 * the player to EquipmentOverScene, storing where to return afterwards, or flags the previous list
 * scroll for restoring and goes back to the scene the detail was opened from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DRData;

/// <summary>
/// 装備詳細タイトルバー
/// </summary>
public class DREquipmentDetailTitleBar : MonoBehaviour
{
    //============================================================
    // インスペクタ 
    //============================================================

    /// <summary>
    /// 装備名ラベル参照
    /// </summary>
    public UILabel RefEquipmentNameLabel;
    
    /// <summary>
    /// 装備レア度アイコンスプライト参照
    /// </summary>
    public UISprite RefRarityIconSprite;
    
    //============================================================
    // メンバ変数
    //============================================================

    /// <summary>
    /// レア度アイコンリスト
    /// </summary>
    private List<GameObject> RarityIconList = new List<GameObject>();
	
    //============================================================
    // UnityメソッドをOverriede
    //============================================================
	
    /// <summary>
    /// シーン表示ができたら
    /// </summary>
    private void OnStartScene()
    {
        InitializeEquipmentDetail();
    }
    
    //============================================================
    // パブリックメソッド
    //============================================================

    /// <summary>
    /// 戻るボタンクリック
    /// </summary>
    public void OnSceneChange()
    {
        // Both conditions must hold: the count for EEquipmentState.OFF is at or above
        // EquipmentCountMyMax, and the previous scene is ItemAcquisitionScene. Otherwise the
        // normal return path runs, even when the count is over the limit.
        if (DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) >= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value && DRTemporaryGameData.DRSceneNameHistory.PrevSceneName.Equals("ItemAcquisitionScene"))
        {
            //装備所持数超過
            DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = DRTemporaryGameData.SelectDetailEquipmentData.PreviousSceneName;
            // The UnitOverNextSceneName set just above is what DRPopUpEquipmentOverManager later
            // reads when leaving the over-limit screen.
            DRCommonUIUtility.ChangeScene("EquipmentOverScene");
        }
        else
        {
            // Flags the UnitDetail scroll position for restoring before leaving.
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SelectDetailEquipmentData.PreviousSceneName);        
		}
    }
    
    //============================================================
    // プライベートメソッド
    //============================================================
	
    /// <summary>
    /// 装備データを詳細画面に設定
    /// </summary>
    private void InitializeEquipmentDetail()
    {
        var equipmentData = DRTemporaryGameData.SelectDetailEquipmentData.GetEquipmentDetail();
        if (equipmentData == null)
        {
            // 装備ないので何もしない
            return;
        }
        
        SettingEquipmentData(equipmentData.MasterEquipMent.EquipmentName, equipmentData.MasterEquipMent.Rarity); //装備データを設定
    }

    /// <summary>
    /// 装備データを設定
    /// </summary>
    /// <param name="equipmentName">装備名称</param>
    /// <param name="equipmentRank">装備のレア度</param>
    private void SettingEquipmentData(string equipmentName, int equipmentRank)
    {
        RefEquipmentNameLabel.text = equipmentName;
        RarityIconList.Clear();
        // Width grows by 23 per rarity step, so rarity 5 gives a 115-wide sprite and rarity 0
        // gives width 0.
        RefRarityIconSprite.width = (equipmentRank * 23);
    }
}
