/*
 * Drives one slot of an item formation area. SetUpItemData fills the slot's icon, amount label and
 * cool-time label from a cached formation entry, or switches the slot to its empty look when the
 * entry is null. OnItemIconButtonClick later reports that cached entry's item and this slot's
 * position to whoever set OnItemSelectDelegate. Until SetUpItemData has stored an entry, a click
 * reports a null item.
 */
using UnityEngine;
using DRData;

/// <summary>
/// アイテムデータにキャッシュして保存しておくデータ
/// リスト受け渡し用
/// </summary>
public class DRFormationItemData : MonoBehaviour
{
	/// <summary>
	/// 編成エリアで使用するスロットのタイプ
	/// </summary>
	public enum SlotType
	{
		Left,
		Center,
		Right,
	}
	/// <summary>
	/// アイテム決定した場合のデリゲート
	/// </summary>
	public delegate void ItemSelectDelegate(DRData.DRDataBattleItem itemData, SlotType slotType);

    /// <summary>
    /// Set per instance in the inspector. It is the only value that tells listeners which of the
    /// three slots was pressed.
    /// </summary>
    [SerializeField]
	private SlotType RefSlotType;
    [SerializeField] 
	private UITexture RefItemIconTexture;
    [SerializeField] 
	private GameObject RefNoItemDataObj;
    [SerializeField] 
	private UILabel RefBringingItemNumLabel;
    [SerializeField] 
	private UILabel RefReuseTimeValueLabel;
    [SerializeField]
    private UISprite RefFrameSprite;

	/// <summary>
	/// 持ち込みアイテム
	/// </summary>
	private DRData.DRDataBattleItemManager.FormationItem FormationItemData;
	
	/// <summary>
	/// Optional listener. A click with no listener assigned does nothing.
	/// </summary>
	public ItemSelectDelegate OnItemSelectDelegate;

	/// <summary>
	/// アイテムデータのセットアップ
	/// </summary>
	/// <param name="formationItemData">持ち込みアイテムデータ</param>
	/// <param name="isSelectFrameEnable">選択枠を表示するか</param>
    public void SetUpItemData(DRData.DRDataBattleItemManager.FormationItem formationItemData, bool isSelectFrameEnable)
	{
		FormationItemData = formationItemData;

		// A null entry stands for an empty slot.
		if(FormationItemData != null)
		{
            RefBringingItemNumLabel.text = Localization.Format("Common_Multiplier_Value", FormationItemData.Amount);
		    RefReuseTimeValueLabel.text = Localization.Format("Common_Seconds_Small", FormationItemData.Item.CoolTime);
            // Colors the amount label by where Amount sits in the range from 0 to the item's
            // MaxFormationAmount.
            DRCommonUIUtility.SwitchMinMaxLabelColor(RefBringingItemNumLabel, FormationItemData.Amount, 0, FormationItemData.Item.MaxFormationAmount);
            RefItemIconTexture.gameObject.SetActive(true);
            RefNoItemDataObj.SetActive(false);
			// The icon object is activated before the load so the texture has a visible target.
			// The empty-slot object is hidden in the same step.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBattleItem, FormationItemData.Item, RefItemIconTexture);
        }
		else 
        {
            // Both labels are cleared so no numbers from a previous entry stay on an empty slot.
            RefBringingItemNumLabel.text = string.Empty;
            RefReuseTimeValueLabel.text = string.Empty;
            RefItemIconTexture.gameObject.SetActive(false);
            RefNoItemDataObj.SetActive(true);
        }

        // The frame sprite is optional, so a slot without one skips the selection frame entirely.
        if(RefFrameSprite != null)
        {
            RefFrameSprite.gameObject.SetActive(isSelectFrameEnable);
        }
	}

    /// <summary>
    /// アイテム選択した場合のアクション
    /// </summary>
    public void OnItemIconButtonClick()
    {
        // An empty slot still fires the callback, with a null item, so listeners also hear about
        // clicks on empty slots.
        DRData.DRDataBattleItem itemData = (FormationItemData != null ? FormationItemData.Item : null);
        if(null != OnItemSelectDelegate)
        {
            OnItemSelectDelegate(itemData, RefSlotType);
        }
        
    }
    /// <summary>
    /// アイテムアイコンのテクスチャを取得
    /// </summary>
    /// <returns>アイテムアイコンのテクスチャ</returns>
    public Texture GetItemIconTexture()
    {
        // Returns whatever texture the icon UITexture currently holds.
        return RefItemIconTexture.mainTexture;
    }

    /// <summary>
    /// スロットのタイプを取得
    /// </summary>
    /// <returns>スロットのタイプ</returns>
    public SlotType GetSlotType()
    {
        return RefSlotType;
    }
}
