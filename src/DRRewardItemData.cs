using UnityEngine;

/// <summary>
/// 報酬アイテムデータ.
/// </summary>
public class DRRewardItemData : MonoBehaviour
{
	/// <summary>
	/// 報酬獲得アイテムのアイコン
	/// </summary>
	public UITexture RefGetItemIconTexture;

	/// <summary>
	/// アイテムデータセット.
	/// </summary>
	/// <param name="rewardData">報酬</param>
	/// <param name="panel">表示用のパネル</param>
	/// <param name="nowLine">現在の行</param>
	/// <param name="startWidth">開始位置の幅</param>
	/// <param name="startHeight">開始位置の高さ</param>
	public void SettingRewardItemData(DRData.DRReward rewardData, UIPanel panel, int nowLine, float startWidth, float startHeight)
	{
		// ItemIconTexture更新.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, rewardData, this.RefGetItemIconTexture, null, false);
	}
}
