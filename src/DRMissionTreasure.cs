/*
 * Represents one treasure icon in a mission row. Tapping it works out a balloon position from the
 * row's place in the scrolled list. An unreceived treasure opens a quest balloon and a received
 * one opens a simpler received balloon. The tap also stores the treasure and its quest as the
 * current selection. The quest balloon is wired in order: quest data, mission treasure,
 * back-reference to the balloon, labels, group icon and, last, the lock check, because the quest
 * panel reads QuestData in those later steps.
 */
using UnityEngine;
using DRData;
using static DRConstant;

public class DRMissionTreasure : MonoBehaviour
{
    /// <summary>
    /// 報酬アイコン
    /// </summary>
    public UISprite RefTreasureIcon;

    /// <summary>
    /// ドラッグスクロール
    /// </summary>
    public UIDragScrollView RefDragContets;

    /// <summary>
    /// ミッションの宝箱設定
    /// </summary>
    public GameObject RefMissionTreasureObj;

    /// <summary>
    /// 宝箱ポップアップ吹き出し上向き
    /// </summary>
    public GameObject RefTreasurePopUpBalloonUp;

    /// <summary>
    /// 宝箱ポップアップ吹き出し下向き
    /// </summary>
    public GameObject RefTreasurePopUpBalloonDown;

    /// <summary>
    /// 宝箱受け取り済みポップアップ吹き出し上向き
    /// </summary>
    public GameObject RefGetTreasurePopUpBalloonUp;

    /// <summary>
    /// 宝箱受け取り済みポップアップ吹き出し下向き
    /// </summary>
    public GameObject RefGetTreasurePopUpBalloonDown;

    /// <summary>
    /// ミッションデータ
    /// </summary>
    public DRMissionDataWindow MissionData;

    /// <summary>
    /// 報酬登録情報
    /// </summary>
    public DRData.DRDataTreasure TreasureData;

    /// <summary>
    /// 報酬受け取り済み
    /// </summary>
    private bool IsCompletedTreasure = false;

    /// <summary>
    /// 報酬の高さ
    /// </summary>
    private float TreasureHeight = 64f;

    /// <summary>
    /// 報酬受け取り済みか
    /// </summary>
    public bool IsCompleted
    {
        // Set only through ChangeTreasureIcon.
        get { return IsCompletedTreasure; }
    }

    /// <summary>
    /// 報酬を押した時の処理
    /// </summary>
    public void OnPushTreasure()
    {
        // This is the same offset sum used by DRMissionReward, so the y includes the current
        // scroll position.
        float scrollY = MissionData.ListManager.RefListParentTransform.localPosition.y;
        scrollY += MissionData.ListManager.RefMissionDataScrollListData.WrapContent.transform.localPosition.y;
        scrollY += MissionData.ListManager.RefMissionDataScrollListData.ListScrollView.panel.transform.localPosition.y + MissionData.gameObject.transform.localPosition.y;
        scrollY += MissionData.RefRootTransform.localPosition.y;
        
        Vector3 pos = new Vector3(gameObject.transform.localPosition.x, scrollY, 0);

        // 吹き出し高さ調整
        pos.y += ((gameObject.transform.localPosition.y >= 0) ? TreasureHeight / 2 : -(TreasureHeight / 2));

        //吹き出し設定
        if (IsCompletedTreasure == true)
        {
            // The direction comes from pos.y after the half-height shift. With TreasureHeight 64,
            // a treasure at local y 10 gains 32, and a y above 0 selects the upward balloon; at y
            // −5 it loses 32.
            CreateGetTreasurePopUp(pos, ((pos.y > 0) ? true : false));
        }
        else
        {
            CreateTreasureQuestPopUp(pos, ((pos.y > 0) ? true : false));
        }

        // The selection is stored on both paths, after the balloon is created.
        DRTemporaryGameData.SelectTreasureData.SelectTreasure = TreasureData;
        DRTemporaryGameData.SelectTreasureData.SelectTreasureQuest = TreasureData.Quest;
    }

    /// <summary>
    /// 宝箱アイコンテクスチャ変更
    /// </summary>
    public void ChangeTreasureIcon(bool completed)
    {
        // The flag must be set first, because IsCompleted reads it when the sprite name is chosen.
        IsCompletedTreasure = completed;
        RefTreasureIcon.spriteName = DRCommonUIUtility.GetTreasureSpriteName(TreasureData.Quest.QuestGroup.Element, IsCompleted);
    }

    /// <summary>
    /// 吹き出し生成(クエスト受注)
    /// </summary>
    /// <param name="SpawnPos">吹き出し生成位置</param>
    private void CreateTreasureQuestPopUp(Vector3 SpawnPos, bool isBalloonUp)
    {
        // 吹き出し生成
        GameObject balloonObj = isBalloonUp ? DRUtility.Instantiate(RefTreasurePopUpBalloonUp, gameObject.transform) :
                                                DRUtility.Instantiate(RefTreasurePopUpBalloonDown, gameObject.transform);

        // 吹き出し設定
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = balloonObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0, SpawnPos.y);
        settings.UseDarkFade = true;
        // This balloon uses Game priority, while the received balloon uses System.
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        DRMissionPopUpTreasure popUpWindow = balloonObj.GetComponent<DRMissionPopUpTreasure>();
        
        // If the prefab has no DRMissionPopUpTreasure, the wiring is skipped but the settings are
        // still added below.
        if (popUpWindow)
        {
            popUpWindow.Settings = settings;
            popUpWindow.ListManager = MissionData.ListManager;
            popUpWindow.RefSceneChanager.SlideFadeUIData = MissionData.ListManager.RefSlideFadeUIData;
            // DRMissionPopUpTreasure subtracts 9, so the arrow sits at SpawnPos.x minus 9.
            popUpWindow.SetBalloonArrowPos(SpawnPos.x);
            
            // The quest group selection is overwritten only when the list is not a quest-treasure
            // mission.
            if (MissionData.ListManager.IsQuestTreasureMission == false)
            {
                DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData = TreasureData.Quest.QuestGroup;
            }

            DRTemporaryGameData.DRQuestSelectData.SelectQuestData = TreasureData.Quest;
            // SetQuestData must come before SettingMissionData, which reads
            // QuestData.TreasureList.
            popUpWindow.RefQuestData.SetQuestData(TreasureData.Quest);
            popUpWindow.RefQuestData.SettingMissionData(TreasureData);
            // This back-reference lets the quest panel close this balloon from its exit paths.
            popUpWindow.RefQuestData.PopUpWindow = popUpWindow;
            popUpWindow.RefTreasureNameLabel.text = TreasureData.Name;
            popUpWindow.RefQuestGroupNameLabel.text = DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Name;
            
            // クエストグループアイコンの設定
            if (DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == DRData.EQuestType.Main)
            {
                // Main, Gate and Special each set their own icon. Any other type leaves the
                // prefab's sprite unchanged.
                popUpWindow.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Main";
            }

            else if (DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == DRData.EQuestType.Gate)
            {
                popUpWindow.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Friend";
            }

            else if (DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == DRData.EQuestType.Special)
            {
                popUpWindow.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Special";
            }

            // The lock check runs last, after the quest data is in place.
            popUpWindow.RefQuestData.CheckLockQuest();
        }

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
	/// 吹き出し生成(報酬受け取り)
	/// </summary>
	/// <param name="SpawnPos">吹き出し生成位置</param>
	private void CreateGetTreasurePopUp (Vector3 SpawnPos, bool isBalloonUp)
	{
		// 吹き出し生成
		GameObject balloonObj = isBalloonUp ? DRUtility.Instantiate(RefGetTreasurePopUpBalloonUp, gameObject.transform) :
                                                DRUtility.Instantiate(RefGetTreasurePopUpBalloonDown, gameObject.transform);
		
		// 宝箱名
		balloonObj.GetComponent<DRMissionPopUpGetTreasure>().RefTreasurNameLabel.text = TreasureData.Name;
		
		// 吹き出し設定
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = balloonObj.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0, SpawnPos.y);
		settings.UseDarkFade = true;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRMissionPopUpGetTreasure popUpWindow = balloonObj.GetComponent<DRMissionPopUpGetTreasure>();
		
		if(popUpWindow)
		{
			popUpWindow.Settings = settings;
			// The arrow offset here is left to DRMissionPopUpGetTreasure.
			popUpWindow.SetBalloonArrowPos(SpawnPos.x);
		}

		DRPopUpUtility.Add(settings);
	}
}
