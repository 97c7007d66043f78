/*
 * Drives one exchange list node. Initialize stores its ExchangeData in refObserver and sets the
 * exchange button's gray-out from the exchange count and cap. The node turns off its colliders
 * when a tab change starts and turns them on again after the list's visible-move message. Its
 * button handlers broadcast the node's data for an exchange or open the picture book for its
 * reward unit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所の作成ノードの処理をするクラス
/// </summary>
public class DRGachaTopExchangeDataListNodeController : DRUIMonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// リソース監視クラス
	/// </summary>
	[SerializeField]
	private DRExchangeRewardsObserver refObserver;

	/// <summary>
	/// These are disabled while the list is moving and enabled once it is visible, so a node cannot
	/// be tapped in mid-slide.
	/// </summary>
	[SerializeField]
	private List<Collider2D> refColliderList;

	/// <summary>
	/// 交換ボタン
	/// </summary>
	[SerializeField]
	private GameObject refExchangeButtonObj;
	#endregion

	private void OnModifiedExchangeTabType()
	{
		this.refColliderList.ForEach(c => c.enabled = false);
		this.CheckExchangeButton();
	}

	/// <summary>
	/// 移動演出終了時
	/// </summary>
	private void OnCompleteExchangeDataListVisibleMove()
	{
		this.refColliderList.ForEach(c => c.enabled = true);
		this.CheckExchangeButton();
	}

	/// <summary>
	/// 交換ボタン押下時
	/// </summary>
	public void _OnClickExchangeButton()
	{
		// Sends the node's own ExchangeData as the message argument, so the receiver knows which
		// reward to exchange.
		BroadcastMessage(this.gameObject, DRGachaSceneConstants.ClickExchangeButtonMessage, refObserver.Content, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 欠片交換所 ユニット詳細ボタン押下時
	/// </summary>
	public void _OnClickFragmentSoulDetailUnitButton()
	{
		// Only the first reward of the set is used, cast as DRRewardUnit. Its unit ID opens the
		// picture book, with "GachaTopScene" passed as the scene name.
		DRData.DRRewardUnit reward = refObserver.Content.RewardSet.RewardList[0] as DRData.DRRewardUnit;
		DRCommonUIUtility.ChangePictorialBookScene("GachaTopScene", new DRData.DRDataPlayerUnitBase(reward.Unit.ID));
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="listPanel">リストのパネル</param>
	/// <param name="data">交換所のデータ</param>
	public void Initialize(UIPanel listPanel, DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		//データセット
		this.refObserver.Content = data;

		//交換ボタンが押せるかどうかチェックして表示変更をする
		this.CheckExchangeButton();
	}

	/// <summary>
	/// 交換ボタンの表示チェック
	/// </summary>
	private void CheckExchangeButton()
	{
		// The content is null until Initialize runs, so the tab and move messages may arrive
		// before any data is set.
		if (this.refObserver.Content == null)
		{
			return;
		}

		//最大交換数を超えていないかどうか
		bool isGrayOut = false;
		// The fragment cap is checked first, and the ring cap only when there is no fragment data
		// or it has no cap. With no cap the button is never grayed; with ExchangeCount 3 and
		// MaxExchangeCount 3 it is grayed out.
		if (this.refObserver.Content.FragmentSoulData != null && this.refObserver.Content.FragmentSoulData.MaxExchangeCount.HasValue)
		{
			isGrayOut = this.refObserver.Content.FragmentSoulData.ExchangeCount >= this.refObserver.Content.FragmentSoulData.MaxExchangeCount.Value;
		}
		else if (this.refObserver.Content.RingData != null && this.refObserver.Content.RingData.MaxExchangeCount.HasValue)
		{
			isGrayOut = this.refObserver.Content.RingData.ExchangeCount >= this.refObserver.Content.RingData.MaxExchangeCount.Value;
		}

		// The two flags are always opposite: a grayed-out button is the same as a disabled one.
		DRCommonUIUtility.ChangeButtonGrayOut(isGrayOut, !isGrayOut, this.refExchangeButtonObj);
	}
}
