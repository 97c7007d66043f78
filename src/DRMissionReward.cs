/*
 * Shows one mission reward. SettingMissionRewardData stores the reward, starts an asynchronous
 * icon load that is retried on a timer until a texture arrives, and caches the item name. Tapping
 * the icon opens a balloon with that name. The receive button sends PutTreasureGroupComplete for
 * the mission's treasure set. On success a popup appears, and closing it rebuilds the mission
 * list.
 */
using UnityEngine;
using DRData;
using static DRConstant;
using System.Collections.Generic;

/// <summary>
/// ミッション報酬の処理
/// </summary>
public class DRMissionReward : MonoBehaviour
{
	/// <summary>
	/// 報酬のアイテムイメージ
	/// </summary>
	public UITexture RefItemIcon;
	
	/// <summary>
	/// 報酬を受け取るボタン
	/// </summary>
	public UIButton RefRewardButton;
	
	/// <summary>
	/// 報酬ポップアップ吹き出し上向き
	/// </summary>
	public GameObject RefRewardPopUpBalloonUp;
	
	/// <summary>
	/// 報酬ポップアップ吹き出し下向き
	/// </summary>
	public GameObject RefRewardPopUpBalloonDown;

	/// <summary>
	/// ポップアップ表示設定
	/// </summary>
	DRCommonPopUpMessageBox.Settings ItemReceivePopUpSetting;

	public DRMissionDataWindow MissionData;
	public DRData.DRReward MissionRewardData;

	/// <summary>
	/// 吹き出しの高さ
	/// </summary>
	private float ItemHeight = 100f;

	/// <summary>
	/// 報酬名
	/// </summary>
	private string ItemName = string.Empty;

	/// <summary>
	/// シーン終了処理
	/// </summary>
	private void OnFinishScene()
	{
		// アイコン読み込み
		if(IsInvoking("CheckFinishedItemIconLoad") == true)
		{
			// Stops the icon-load polling when the scene finishes.
			CancelInvoke("CheckFinishedItemIconLoad");
		}
	}

	/// <summary>
	/// 押した場合の報酬ポップアップ
	/// </summary>
	public void OnPushReward()
	{
		// Sums the local y offsets of the list parent, wrap content, scroll panel, the mission row
		// and its root. The panel offset is included, so the sum changes with scrolling.
		float scrollY = MissionData.ListManager.RefListParentTransform.localPosition.y;
		scrollY += MissionData.ListManager.RefMissionDataScrollListData.WrapContent.transform.localPosition.y;
		scrollY += MissionData.ListManager.RefMissionDataScrollListData.ListScrollView.panel.transform.localPosition.y + MissionData.gameObject.transform.localPosition.y;
		scrollY += MissionData.RefRootTransform.localPosition.y;
		
		Vector3 pos = new Vector3(RefRewardButton.gameObject.transform.localPosition.x, scrollY, 0);

		GameObject balloonObj;
		// 報酬の表示位置
		// A button above zero gets a balloon that hangs below it and one at or below zero gets a
		// balloon above it, so the balloon stays on screen. With ItemHeight 100 the shift is −63
		// or +37.
		if (pos.y > 0)
		{
			// The balloon is instantiated as a child of this reward object.
			balloonObj = DRUtility.Instantiate(RefRewardPopUpBalloonUp, gameObject.transform);
			pos.y += -(ItemHeight / 2) - 13;
		}
		else
		{
			balloonObj = DRUtility.Instantiate(RefRewardPopUpBalloonDown, gameObject.transform);
			pos.y += (ItemHeight / 2) - 13;
		}

		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = balloonObj.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0, pos.y);
		settings.UseDarkFade = true;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRMissionPopUpReward popUpWindow = balloonObj.GetComponent<DRMissionPopUpReward>();
		popUpWindow.Settings = settings;
		// DRMissionPopUpReward subtracts 21 from the value, so the arrow lands at button x minus
		// 11. For example, a button at x 200 puts the arrow at 189.
		popUpWindow.SetBalloonArrowPos(pos.x + 10);

		// アイテム名
		popUpWindow.SetItemNameLabel(ItemName);

		DRPopUpUtility.Add(settings);
	}

    /// <summary>
    /// 報酬ボタンを押したときの処理
    /// </summary>
    public void OnReceiveButtonClick()
    {
        // 通信設定
        DRPutTreasureGroupCompleteNetworkCtrl setupNetwork = DRCommunicationManager.StartCommunication(ECommunicationType.PutTreasureGroupComplete, false, false) as DRPutTreasureGroupCompleteNetworkCtrl;
		DRNetworkEvent<List<DRData.DRDataPresent>> onCallbackEvent = new DRNetworkEvent<List<DRData.DRDataPresent>>();
        // Only success is handled, and the returned present list is not used.
        onCallbackEvent.OnSuccess = OnPutTreasureGroupCompleteSuccess;

        // 通信開始
        setupNetwork.Init(MissionData.TreasureSetData.ID, onCallbackEvent);
    }

	/// <summary>
	/// 報酬データの設定
	/// </summary>
	public void SettingMissionRewardData (DRData.DRReward rewardData)
	{
		MissionRewardData = rewardData;
		SettingItemIconAssetBundle();
	}

    /// <summary>
    /// 報酬を受け取った時の処理
    /// </summary>
	private void OnPutTreasureGroupCompleteSuccess(List<DRData.DRDataPresent> result)
    {
        // 受け取りポップアップ作成
        CreateItemReceivePopUp();
    }

    /// <summary>
    /// 報酬受け取りポップアップを閉じるときの処理
    /// </summary>
    public void OnItemRecievePopUpClose()
    {
        // Rebuilding through MissionData refreshes the list once the receive popup closes.
        MissionData.ReCreateMissionDataList();
    }

	/// <summary>
	/// アイテムのアイコンを設定
	/// </summary>
	private void SettingItemIconAssetBundle ()
	{
		// アイコンテクスチャ設定
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, MissionRewardData, RefItemIcon);
		
		// アイコン読み込み
		if(IsInvoking("CheckFinishedItemIconLoad") == false)
		{
			// The first check runs after 0.2 s and then every 3 s. The IsInvoking guard stops
			// repeated calls from stacking duplicate timers.
			InvokeRepeating("CheckFinishedItemIconLoad", 0.2f, 3f);
		}
		
		// アイテム名
		ItemName = DRCommonUIUtility.GetRewardDataName(MissionRewardData);
	}
	
	/// <summary>
	/// 報酬のアイテムアイコン読み込みを確認
	/// </summary>
	private void CheckFinishedItemIconLoad ()
	{
		if(RefItemIcon.mainTexture != null)
		{
			if(IsInvoking("CheckFinishedItemIconLoad") == true)
			{
				// A loaded texture ends the polling.
				CancelInvoke("CheckFinishedItemIconLoad");
			}
			
			return;
		}

		if(MissionRewardData == null)
		{
			// Without reward data the timer keeps running but no load is retried.
			return;
		}

		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, MissionRewardData, RefItemIcon);
	}

    /// <summary>
    /// 報酬受け取り時のポップアップ表示
    /// </summary>
    private void CreateItemReceivePopUp()
    {
        // ポップアップ表示
        ItemReceivePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        ItemReceivePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        ItemReceivePopUpSetting.Message = string.Format(Localization.Get("Mission_ItemRecieve_Message"), ItemName);
        ItemReceivePopUpSetting.Button1Text = Localization.Get("Mission_RecievePopUp_Btn");
        ItemReceivePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        ItemReceivePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        ItemReceivePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        // Closing this popup leads to OnItemRecievePopUpClose, which rebuilds the list.
        ItemReceivePopUpSetting.OnCloseDelegate = OnItemRecievePopUpClose;
        DRPopUpUtility.Add(ItemReceivePopUpSetting);
    }
}
