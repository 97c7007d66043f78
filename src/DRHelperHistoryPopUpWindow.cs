/*
 * Shows the assist history. Initialize reads the friend and non-friend assist counts from the
 * temporary bonus data and works out the friend points they earned. It also shows the current
 * friend points and how many friend-point gacha draws those points cover. The close button or the
 * Android back key closes the window.
 */
using UnityEngine;
using System;
using DRData;

/// <summary>
/// 応援の履歴ポップアップ
/// </summary>
public class DRHelperHistoryPopUpWindow:DRPopUpWindowBase
{
	/// <summary>
	/// 応援の履歴ラベル(現在の日数も含む)
	/// </summary>
	public UILabel RefHelpUserNumLabel;

	/// <summary>
	/// 獲得友情ポイントラベル
	/// </summary>
	public UILabel RefRewardFriendPointLabel;

	/// <summary>
	/// 現在の友情ポイントラベル
	/// </summary>
	public UILabel RefNowFriendPointLabel;

	/// <summary>
	/// 友情ポイントで回せるガチャの回数ラベル
	/// </summary>
	public UILabel RefFriendGachaCountLabel;

	#region START, UPDATE ------------------------------------------------------------------------
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update ()
	{
        // Androidのバックキー受付処理
        if (IsPushingAndroidBackButton())
        {
            OnCloseButtonClick();
        }
	}

	#endregion START, UPDATE ------------------------------------------------------------------------

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // 応援回数
        int helperFriendCount = DRTemporaryGameData.BonusData.AssistFriendCount;
        int helperOtherCount = DRTemporaryGameData.BonusData.AssistOtherCount;
        // The format receives the friend count first, then the other count, both as strings.
        RefHelpUserNumLabel.text = string.Format(Localization.Get("Helper_History_Help_User_Num"), helperFriendCount.ToString(), helperOtherCount.ToString());

        // 友情ポイント
        int rewardFriendPoint = (helperFriendCount * DRData.DRDataManager.Instance.ParameterManager.UserParameters.FriendPointHelperFriend) + (helperOtherCount*DRData.DRDataManager.Instance.ParameterManager.UserParameters.FriendPointHelperNoFriend);
        // The reward is each count times its per-assist rate. Three friends at a rate of 10 plus
        // two others at a rate of 5 gives 40.
        RefRewardFriendPointLabel.text = String.Format(Localization.Get("Helper_History_Reward"), rewardFriendPoint.ToString());

        // 現在のポイント
        RefNowFriendPointLabel.text = String.Format(Localization.Get("Helper_History_NowPoint"), DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString());

        // ガチャを回せる回数
        int gachaLimitCount = 0;
        // Both values must be non-zero before dividing, so a zero draw cost never reaches the
        // division. Either value being zero leaves the count at 0.
        if (DRData.DRDataManager.Instance.EconomyManager.FriendPoints != 0 && DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount != 0)
        {
            // Integer division drops the remainder, so 250 points at 100 per draw gives 2 draws.
            gachaLimitCount = DRData.DRDataManager.Instance.EconomyManager.FriendPoints / DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount;
        }
        RefFriendGachaCountLabel.text = String.Format(Localization.Get("Helper_History_Friend_Gacha"), gachaLimitCount.ToString());
    }

    #region 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

	/// <summary>
	/// ×ボタンでポップアップを閉じる
	/// </summary>
	public void OnCloseButtonClick ()
	{
        ClosePopUpWindow();
	}

	#endregion 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
}
