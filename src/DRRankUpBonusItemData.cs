/*
 * Shows one rank's reward icons and rank label, cycling through the rewards when there are
 * several. SettingItemData stores the list and starts the first icon. Each call to
 * StartItemIconView loads the icon at ViewListId, plays the TweenAlpha whose end calls
 * FinishItemIconView by name, and advances the index. The owning window polls SwitchViewFinish and
 * calls StartItemIconView again once every multi-reward slot has finished, so the icons switch
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// ランクアップボーナスのアイテムデータ.
/// </summary>
public class DRRankUpBonusItemData : MonoBehaviour
{
	/// <summary>
	/// アイテムのアイコンのテクスチャーオブジェクト.
	/// </summary>
	public GameObject ItemIconTextureObj;

	/// <summary>
	/// ランクラベル.
	/// </summary>
	public UILabel RankLabel;

	/// <summary>
	/// RewardNameListPopUpWindow.
	/// </summary>
	public GameObject RefRewardNameListPopUpObj;

	/// <summary>
	/// LvUp報酬アイテムリスト.
	/// </summary>
	public List<DRData.DRReward> LevelUpRewardList;

	/// <summary>
	/// 表示するカウンター.
	/// </summary>
	private int ViewListId;

	/// <summary>
	/// Rank.
	/// </summary>
	private int RankNum;

	/// <summary>
	/// view切り替え終了フラグ.
	/// </summary>
	public bool SwitchViewFinish = true;

	/// <summary>
	/// アイテムデータセット.
	/// </summary>
	/// <param name="levelUpRewardTableList">報酬TableList</param>
	/// <param name="rankNum">ランク番号</param>
	public void SettingItemData(List<DRData.DRReward> levelUpRewardTableList, int rankNum)
	{
		this.LevelUpRewardList = levelUpRewardTableList;
		this.ViewListId = 0;

		this.RankNum = rankNum;

		this.ItemIconTextureObj.SetActive(true);

		this.SettingRankLabel();

		this.StartItemIconView();
	}

	/// <summary>
	/// ランク数セット.
	/// </summary>
	/// <param name="rankNum">ランク番号</param>
	public void SetRankNum(int rankNum)
	{
		this.RankNum = rankNum;
		this.SettingRankLabel();
	}

	/// <summary>
	/// アイテムデータ削除.
	/// </summary>
	public void ClearItemData()
	{
		// Clears the list object that was passed to SettingItemData, not a copy, so that list is
		// emptied as well.
		this.LevelUpRewardList.Clear();
		this.ViewListId = 0;

		this.RankNum = 0;

		this.ItemIconTextureObj.SetActive(false);

		this.SwitchViewFinish = true;
	}

	/// <summary>
	/// ItemIconView開始.
	/// </summary>
	public void StartItemIconView()
	{
		// 報酬アイテムなしならreturn.
		if (this.LevelUpRewardList.Count <= 0)
		{
			return;
		}

		// アセットバンドル読み込み.
		this.SettingItemIconAssetBundle();

		// Only with two or more rewards is there a fade and an index advance; a single reward
		// shows a still icon.
		if (this.LevelUpRewardList.Count > 1)
		{
			// 切り替え中.
			this.SwitchViewFinish = false;

			// 表示アイテム切り替え.
			this.SwitchItemIcon("FinishItemIconView");

			this.ViewListId++;
			// Wraps around: with 3 rewards the loaded index goes 0, 1, 2, 0, and the icon loaded
			// in this call is the one before the increment.
			if (this.ViewListId >= this.LevelUpRewardList.Count)
			{
				this.ViewListId = 0;
			}
		}
		else
		{
			// 1秒ごとに切り替えは不要.
			if (this.ItemIconTextureObj.GetComponent<TweenAlpha>() != null)
			{
				// Turns off the tween so a lone icon is not faded.
				this.ItemIconTextureObj.GetComponent<TweenAlpha>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Item情報ボタンクリック.
	/// </summary>
	public void OnRewardIconButtonClick()
	{
		// The popup is parented under this item at first; the layer stack's Add then hides it, and
		// the original box reparents it when its box is built.
		GameObject obj = DRUtility.Instantiate(this.RefRewardNameListPopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = obj.GetComponent<UIPanel>();
		// System layer, so its box gets depth 601, above Game popups; it is placed at (0, 5)
		// without centering.
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);

		var box = obj.GetComponent<DRRewardNameListPopUp>();
		box.Settings = settings;

		// Initialize runs before Add, so the reward list is on the popup before the layer stack
		// builds or queues its box.
		box.Initialize(this.LevelUpRewardList);

		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// Icon画像設定.
	/// </summary>
	private void SettingItemIconAssetBundle()
	{
		UITexture itemIconTexObj = this.ItemIconTextureObj.GetComponent<UITexture>();
		// Loads the texture for the current ViewListId into the icon's UITexture.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, this.LevelUpRewardList[this.ViewListId], itemIconTexObj, null, false);
	}

	/// <summary>
	/// Icon表示終了.
	/// </summary>
	private void FinishItemIconView()
	{
		this.SwitchViewFinish = true;
	}

	/// <summary>
	/// ランクラベルを設定する.
	/// </summary>
	private void SettingRankLabel()
	{
		// RankNum is inserted into the localized "RankUp_Rank" format string.
		this.RankLabel.text = string.Format(Localization.Get("RankUp_Rank"), this.RankNum.ToString());
	}

	/// <summary>
	/// 合図を鳴らして、Itemを切り替える(参照:制限時間のタイマーの秒数を切り替えとかと同じ仕様)
	/// </summary>
	/// <param name="callWhenFinished">EventReceiverによって呼ばれる関数名(TweenAlpha.callWhenFinished)</param>
	private void SwitchItemIcon(string callWhenFinished)
	{
		if (this.ItemIconTextureObj.GetComponent<TweenAlpha>() == null)
		{
			return;
		}

		TweenAlpha tweenAlpha = this.ItemIconTextureObj.GetComponent<TweenAlpha>();
		tweenAlpha.eventReceiver = this.gameObject;
		// The NGUI tween calls the method named by callWhenFinished on eventReceiver when it ends,
		// which is how FinishItemIconView sets SwitchViewFinish back to true.
		tweenAlpha.callWhenFinished = callWhenFinished;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		tweenAlpha.Play(true);
	}
}
