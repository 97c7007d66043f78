/*
 * Shows the banner for the equipment selection scene, with a sale section used when selling.
 * Initialize keeps the DREquipmentSelectManager and shows the sale section only for the
 * EquipmentSale list type. SettingSaleEquipmentDataBanner totals the price and fragment values of
 * the equipment in FormationEquipmentData.SaleEquipmentDataList. It also writes the chosen count
 * against the manager's selectable limit and grays out the sale button while nothing is chosen. It
 * needs Initialize to have run first, because it reads the stored manager.
 */
using System;
using UnityEngine;

using DRData;

/// <summary>
/// 装備選択時表示バナー
/// </summary>
public class DRSelectedEquipmentDataBanner : MonoBehaviour
{
    /// <summary>
    /// データモデル
    /// </summary>
    [Serializable]
    public class SaleEquipmentDataBannerData
    {
        /// <summary>
        /// 売却オプション
        /// </summary>
        public GameObject SaleOptionObj;

        /// <summary>
        /// 売却ボタン
        /// </summary>
        public GameObject SaleButtonObj;

        /// <summary>
        /// リセットボタン
        /// </summary>
        public GameObject ResetButtonObj;

        /// <summary>
        /// 売却金額ラベル
        /// </summary>
        public UILabel SellingPriceLabel;

        /// <summary>
        /// 売却対象装備選択数ラベル
        /// </summary>
        public UILabel SelectNumLabel;

        /// <summary>
        /// 獲得かけら石数ラベル
        /// </summary>
        public UILabel FragmentNumLabel;
    }

    //============================================================
    // インスペクタ 
    //============================================================

    /// <summary>
    /// データ
    /// </summary>
    public SaleEquipmentDataBannerData RefSaleEquipmentDataBannerData;

    //============================================================
    // メンバ変数
    //============================================================

    /// <summary>
    /// 装備一覧管理オブジェクト
    /// </summary>
    private DREquipmentSelectManager EquipmentSelectManager;

    //============================================================
    // 公開メソッド
    //============================================================
		
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="equipmentSelectManager"></param>
    public void Initialize(DREquipmentSelectManager equipmentSelectManager)
    {
        EquipmentSelectManager = equipmentSelectManager;

        var isSaleOpt = false;
        // ListType is set beforehand by DREquipmentSelectUIUtility.SetUpEquipmentSelectUI.
        // SelectAttachEquipment, PossessionEquipment and any other value all leave isSaleOpt
        // false.
        switch (DREquipmentSelectUIUtility.ListType)
        {
            case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
                //装備選択の場合は、売却オプションは非表示
                break;
            case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
                //売却の場合は、売却オプションは可視状態にする
                isSaleOpt = true;
                break;
            case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
                break;
        }

        RefSaleEquipmentDataBannerData.SaleOptionObj.SetActive(isSaleOpt);
    }

    /// <summary>
    /// バナーデータ設定
    /// </summary>
    public void SettingSaleEquipmentDataBanner()
    {
        //売却価格処理
        var Price = 0;
        var FragmentSoulValue = 0;
        // Sums master data over each chosen item. For example, two items priced 100 and 250 with
        // fragment values 3 and 5 show 350 and 8.
        for (var i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
        {
            Price += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Price;
            FragmentSoulValue += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.FragmentSoulValue;
        }

        RefSaleEquipmentDataBannerData.SellingPriceLabel.text = Price.ToString();                                                                       //売却金額
        RefSaleEquipmentDataBannerData.FragmentNumLabel.text = FragmentSoulValue.ToString();                                                            //獲得かけら石数
        // Shown as chosen over limit, for example "2/10" when two items are chosen and
        // PossibleSelectEquipmentNum is 10.
        RefSaleEquipmentDataBannerData.SelectNumLabel.text = DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count.ToString() + "/" + EquipmentSelectManager.PossibleSelectEquipmentNum.ToString(); //売却対象

        //装備売却対象が0の時は、売却ボタンをグレーアウト
        var isGrayOut = DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count <= 0 ? true : false;
        // Called with isGrayOut and its opposite, so the button state follows whether any item is
        // chosen.
        DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, RefSaleEquipmentDataBannerData.SaleButtonObj);
    }
}
