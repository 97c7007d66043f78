/*
 * Drives the login bonus screen. OnStartScene reads the last reward index, lays out stamps and
 * rewards for the day slots, hides the close button and plays the slide-in. OnFinishInAnimation
 * stamps today's slot, and that slot's scale tween calls OnFinishStampAnimation on this object,
 * which scales the bonus text in. OnFinishLabelScaleAnim then shows the received item message and
 * the close button. Every step shares UnlockedItemNum, a 1-based day index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

/// <summary>
/// ログインボーナスの受け取り管理クラス
/// </summary>
public class DRHomeLoginBonusManager : MonoBehaviour 
{
	/// <summary>
	/// ログインボーナスの個別データリスト
	/// </summary>
    public List<DRHomeLoginBonusItem> ItemList;
	
	/// <summary>
	/// アイテムスタンプの拡大倍率
	/// </summary>
	public float RefPushStampScale = 3f;
	
	/// <summary>
	/// ボーナス文字ゲームオブジェクト
    /// </summary>
	public GameObject RefBonusObj;

	/// <summary>
	/// 獲得メッセージゲームオブジェクト
	/// </summary>
	public GameObject RefItemMessageObj;
	
	/// <summary>
	/// 閉じるボタンゲームオブジェクト
	/// </summary>
	public GameObject RefCloseButton;

	/// <summary>
	/// 開催中のログインボーナスの月を表示する画像ゲームオブジェクト
	/// </summary>
	public UISprite RefMonthIconSprite;

	/// <summary>
	/// 現在まで確定したアイテムの個数
	/// </summary>
	private int UnlockedItemNum;
	
	#region START, UPDATE ------------------------------------------------------------------------
	
	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	private void OnStartScene()
	{
		DRDateChangeCheck.Inst.UpdateSceneOpenTime();
		
		// ボーナスの受け取り個数
		UnlockedItemNum = 1;

		var economyMgr = DRData.DRDataManager.Instance.EconomyManager;
		
		if (economyMgr.ActiveLoginBonusTable.LastRewardIndex.HasValue)
		{
			// With no LastRewardIndex the index stays 1, so the first slot is treated as today's
			// reward.
			UnlockedItemNum = economyMgr.ActiveLoginBonusTable.LastRewardIndex.Value;
		}

		// 報酬アイテムの初期化
		SetUpItemListData();

		// 閉じるボタンオフ
		RefCloseButton.SetActive(false);
		
		// イン
		TweenPosition tweenAni = gameObject.GetComponent<TweenPosition>();
		// The in tween restarts from its start pose. The bonus text and message tweens are only
		// reset here and are played later in the chain.
		tweenAni.ResetToBeginning();
		tweenAni.Play();
	
		// ボーナス文字アニメリセット
		TweenScale tweenAniScale = RefBonusObj.GetComponent<TweenScale>();
		tweenAniScale.ResetToBeginning();
		
		// 獲得メッセージアニメリセット
		tweenAni = RefItemMessageObj.GetComponent<TweenPosition>();
		tweenAni.ResetToBeginning();

		// ログインボーナスの月画像
		DateTime startDateTime = economyMgr.ActiveLoginBonusTable.DateRange.StartDate;
		// D2 pads the start month, so March picks the sprite Login_month03.
		RefMonthIconSprite.spriteName = "Login_month" + startDateTime.Month.ToString("D2");
        RefMonthIconSprite.MakePixelPerfect();
    }
	
	#endregion START, UPDATE ------------------------------------------------------------------------

	#region ログインボーナスのアニメーション処理 - - - - - - - - - - - - - - - - - - - - - - - - - - -


    /// <summary>
    /// ログインボーナスのイン終了処理
    /// </summary>
	public void OnFinishInAnimation()
	{
		bool isStartAnimation = false;
        var economyMgr = DRData.DRDataManager.Instance.EconomyManager;

        // UnlockedItemNum is 1-based, so day 5 maps to ItemList[4]. An index of 0, or one past the
        // list, gives no item.
        DRHomeLoginBonusItem item = (UnlockedItemNum >= 1 && UnlockedItemNum <= ItemList.Count) ? ItemList[UnlockedItemNum - 1] : null;
		// The stamp plays only when the day also exists in RewardSetDict and the item still has a
		// stamp. Otherwise isStartAnimation stays false and the close button appears at once.
		if(item && UnlockedItemNum <= economyMgr.ActiveLoginBonusTable.RewardSetDict.Count && item.StartPushStampAnimation(RefPushStampScale, gameObject, "OnFinishStampAnimation"))
		{
			//効果音
			SysGame.Sound.PlaySE("SE_UI_LoginBonus_Stamp",null);
			
			isStartAnimation = true;
		}
		
		// 次のアニメーションがない場合は、ログインボーナスアニメ終了処理
		if(!isStartAnimation)
		{
            RefCloseButton.SetActive(true);
		}
    }
	
    /// <summary>
	/// スタンプ拡大終了処理
    /// </summary>
	public void OnFinishStampAnimation()
    {
		// 文字拡大
        RefBonusObj.SetActive(true);
        TweenScale tweenAniScale = RefBonusObj.GetComponent<TweenScale>();
        tweenAniScale.ResetToBeginning();
		tweenAniScale.Play();
		
		//効果音
		SysGame.Sound.PlaySE("SE_UI_LoginBonus",null);
	}
	
	/// <summary>
	/// ボーナス拡大終了処理
	/// </summary>
	public void OnFinishLabelScaleAnim()
	{
		// SettingItemData reads today's reward by the key UnlockedItemNum, so that key must be
		// present in RewardSetDict.
		SettingItemData();
		
		RefCloseButton.SetActive(true);
		
		var tweenEvent = RefItemMessageObj.transform.GetComponent<TweenPosition>();
		tweenEvent.Play();
	}

	/// <summary>
	/// 遷移
	/// </summary>
	public void OnChangeScene()
	{
		// Dequeue consumes the scheduled scene, so each queued scene is shown once. An empty queue
		// goes to HomeScene.
		if(DRTemporaryGameData.SceneSchedule.Scenes.Count>0)
		{
			DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue());
		}
		else
		{			
			DRCommonUIUtility.ChangeScene("HomeScene");
		}
	}

	#endregion ログインボーナスのアニメーション処理 - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region アイテムデータの生成処理 - - - - - - - - - - - - - - - - - - - - - - - - - - -

    /// <summary>
    /// ログインボーナスの個別データの初期化
    /// </summary>
    private void SetUpItemListData()
    {
        var economyMgr = DRData.DRDataManager.Instance.EconomyManager;
        // Slot i pairs with the i-th value of RewardSetDict, in the dictionary's enumeration
        // order.
        List<DRDataRewardSet> rewardSet = new List<DRDataRewardSet>(economyMgr.ActiveLoginBonusTable.RewardSetDict.Values) ;
        for (int i = 0; i < ItemList.Count; i++ )
        {
            ItemList[i].RefStamp.SetActive(false);
            // 報酬が該当月にない場合は表示しない
            if (i > rewardSet.Count -1)
            {
                // Slots beyond the month's reward count are hidden.
                ItemList[i].gameObject.SetActive(false);
            }
            else
            {
                // Days before today get a stamp and lose their number, and so does every day once
                // the index passes the reward count. With an index of 3, slots 0 and 1 are stamped
                // and slot 2 is left for the animation.
                if (i < UnlockedItemNum - 1 || UnlockedItemNum > rewardSet.Count)
                {
                   ItemList[i].RefNoLabel.gameObject.SetActive(false);
                   ItemList[i].RefStamp.SetActive(true);
                }
                  // ボーナスでもらうアイテムの描画
                  if (i < rewardSet.Count)
                  {
                      ItemList[i].SetUpRewardData(rewardSet[i].RewardList[0], i + 1);

                  }  
                else
                {
                     ItemList[i].RefNoLabel.gameObject.SetActive(false);
                }
            }
        }
    }

	/// <summary>
	/// ログインボーナスの個別データの初期化(下部のボーナス情報更新)
	/// </summary>
	private void SettingItemData()
	{
        bool isAllComplete = (UnlockedItemNum > ItemList.Count);
        var economyMgr = DRData.DRDataManager.Instance.EconomyManager;
        DRReward rewardData = economyMgr.ActiveLoginBonusTable.RewardSetDict[UnlockedItemNum].RewardList[0]; 
		
        RefItemMessageObj.GetComponent<DRHomeLoginBonusItemMessage>().UpdateItemMessageLabel(DRCommonUIUtility.GetRewardDataName(rewardData), isAllComplete);
    }
	
	#endregion アイテムデータの生成処理 - - - - - - - - - - - - - - - - - - - - - - - - - - -
}
