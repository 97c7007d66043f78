/*
 * Fills one reward row of the special point reward popup: the points needed, the reward's name and
 * icon, and the markers for a reward already got and for the next reward. SettingItemData fills
 * the row from one point reward. SettingLayer puts the row and all its children on the layer of
 * the popup root that matches the popup's priority.
 */
using UnityEngine;

/// <summary>
/// 特殊ポイント報酬ポップアップの報酬1件の表示
/// </summary>
public class DRCountUpRewardItemData : MonoBehaviour
{
	/// <summary>報酬アイコンのテクスチャ</summary>
	public UITexture RefItemIconTexture;

	/// <summary>必要ポイントのラベル</summary>
	public UILabel RefPointLabel;

	/// <summary>報酬名のラベル</summary>
	public UILabel RefRewardNameLabel;

	/// <summary>獲得済み表示のオブジェクト</summary>
	public GameObject RefGetRewardObj;

	/// <summary>次の報酬表示のオブジェクト</summary>
	public GameObject RefNextRewardObj;

	/// <summary>
	/// 報酬データを設定します
	/// </summary>
	/// <param name="pointReward">特殊ポイント報酬</param>
	/// <param name="isRewardEnable">報酬獲得済みか</param>
	/// <param name="isNextRewardMessageEnable">次の報酬として表示するか</param>
	public void SettingItemData(DRData.DRDataQuestGroupSpecialPointTable.PointReward pointReward, bool isRewardEnable, bool isNextRewardMessageEnable)
	{
		// Only the first entry of the reward set is shown; the name and the icon both come from
		// it.
		DRData.DRReward reward = pointReward.RewardSet.RewardList[0];

		// Each reference is checked on its own, so a row whose prefab lacks a label or marker
		// still fills the parts it has.
		if (this.RefPointLabel != null)
		{
			this.RefPointLabel.text = pointReward.Points.ToString();
		}
		if (this.RefRewardNameLabel != null)
		{
			this.RefRewardNameLabel.text = DRCommonUIUtility.GetRewardDataName(reward);
		}
		if (this.RefGetRewardObj != null)
		{
			this.RefGetRewardObj.SetActive(isRewardEnable);
		}
		if (this.RefNextRewardObj != null)
		{
			this.RefNextRewardObj.SetActive(isNextRewardMessageEnable);
		}
		if (this.RefItemIconTexture != null)
		{
			// The icon is loaded from the TexItem bundle without waiting, so the texture can
			// appear after this method returns.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, reward, this.RefItemIconTexture, null, false);
		}
	}

	/// <summary>
	/// ポップアップの表示階層のレイヤーに合わせます
	/// </summary>
	/// <param name="priorityLevel">ポップアップの優先度</param>
	public void SettingLayer(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		DRPopUpUIManager manager = DRPopUpUIManager.Inst;
		if (manager == null)
		{
			// With no popup manager, the layers are left as they are.
			return;
		}

		// Priorities other than System and Communication use the game popup root.
		Transform root = manager.RefPopupRootGame;
		if (priorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System)
		{
			root = manager.RefPopupRootSystem;
		}
		else if (priorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Communication)
		{
			root = manager.RefPopupRootCommunication;
		}

		// Inactive children are included, so a got or next marker that is shown later already has
		// the right layer; the row's own transform is among the results too.
		Transform[] allChild = this.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < allChild.Length; ++i)
		{
			allChild[i].gameObject.layer = root.gameObject.layer;
		}
	}
}
