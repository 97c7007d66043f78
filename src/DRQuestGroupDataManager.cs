/*
 * Drives the quest group list scene. It fetches the active groups of one quest type and remembers
 * the list's scroll value every frame. When no groups exist, it fades in a warning and slides in a
 * navigation object. After the party list tween ends, OnFinishedSortiePartyListTween opens at most
 * one pending popup, and the close callbacks chain on to the next tips or achievement popup. Quest
 * and category lists are always empty here, so only groups are listed.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using SpicyPixel;
using SpicyPixel.Threading;
using System.Linq;

/// <summary>
/// QuestGroupシーンでのリストの管理
/// </summary>
public class DRQuestGroupDataManager : DRQuestDataListManagerBase
{
	#region Public Attribute

	/// <summary>
	/// Chooses which group list GetDataQuestGroupList fetches. Special also sets where a finished
	/// quest returns to.
	/// </summary>
	public EQuestType RefQuestGroupType = EQuestType.Main;

	public GameObject RefNoQuestWarningObj;
	public GameObject RefNaviObj;

	#endregion


	#region Protected Attribute

	/// <summary>
	/// True when the last fetched group list was empty; it is assigned only in
	/// GetDataQuestGroupList.
	/// </summary>
	protected bool IsNoneQuest;

	[SerializeField]
	private DRGateQuestSortiePartyListManager RefGateQuestSortiePartyListManager;

	[SerializeField]
	private GameObject RefQuestTipsPopUpObj;

	#endregion


	#region Protected Functions

	protected override void Update()
	{
		base.Update();

		// Saves the current scroll value each frame under the QuestGroup slot, so the position can
		// be restored when this scene is entered again.
		SettingPreviousScrollValue( DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup );
		// Keeps the clip region at x 0 with the current y, taking width and height from
		// ListClippingRange.
		RefQuestPanel.baseClipRegion = new Vector4( 0.0f, RefQuestPanel.baseClipRegion.y, this.ListClippingRange.z, this.ListClippingRange.w );
	}

	protected override void OnStartScene()
	{
		// Clears any treasure quest chosen earlier so it does not carry into this list.
		DRTemporaryGameData.SelectTreasureData.SelectTreasureQuest = null;

		DRBackgroundUIUtility.EnableMapFocusArrow( false );
		DRBackgroundUIUtility.MoveBackGroundUI( DRBackgroundUIUtility.GetBackgroundPos(), Vector3.zero, null, string.Empty );

		// IsNoneQuest is read below, after the list is initialised here.
		InitializeQuestList();

		if( this.RefNoQuestWarningObj != null )
		{
			TweenAlpha _Alpha = this.RefNoQuestWarningObj.GetComponent<TweenAlpha>();
			// The warning fades in to 0.7 alpha; OnSwitchQuestList plays the reverse, from 0.7 to
			// 0.
			_Alpha.from = 0.0f;
			_Alpha.to = 0.7f;
			_Alpha.ResetToBeginning();
			_Alpha.Play( true );

			this.RefNoQuestWarningObj.SetActive( IsNoneQuest );
			// With no quests, the navigation object also slides from x -800 to 0 along with the
			// other UI once StartMoveUI runs.
			if( IsNoneQuest ) this.RefSlideFadeUIData.AddMoveUI( this.RefNaviObj, false, new Vector3( -800.0f, 0.0f, 0.0f ), new Vector3( 0.0f, 0.0f, 0.0f ), 0.0f );
		}

		RefSlideFadeUIData.StartMoveUI();

		// For special groups, the current scene is stored as the scene to come back to after a
		// quest ends.
		if( this.RefQuestListType == QuestDataListType.QuestGroup && this.RefQuestGroupType == EQuestType.Special )
		{
			DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		}

		Resources.UnloadUnusedAssets();
	}

	protected override void OnSwitchQuestList()
	{
		if( this.RefNoQuestWarningObj != null )
		{
			TweenAlpha _Alpha = this.RefNoQuestWarningObj.GetComponent<TweenAlpha>();
			_Alpha.from = 0.7f;
			_Alpha.to = 0.0f;
			_Alpha.Play( true );
		}

		base.OnSwitchQuestList();
	}

	public override void SetQuestDataOutMove()
	{
		base.SetQuestDataOutMove();

		// After the base out move is set up, the navigation object is added to the slide data
		// again with the same -800 to 0 path.
		if( IsNoneQuest ) this.RefSlideFadeUIData.AddMoveUI( this.RefNaviObj, false, new Vector3( -800.0f, 0.0f, 0.0f ), new Vector3( 0.0f, 0.0f, 0.0f ), 0.0f );
	}

	public void OnFinishedSortiePartyListTween()
	{
		// Each step returns as soon as one popup is created. The order is tips, then achievement
		// missions, then gate reward, then party report. The two gate steps need
		// RefGateQuestSortiePartyListManager to be set.
		if( CreateQuestTipsPopUp( RefQuestTipsPopUpObj, OnQuestTipsPopUpClose ) ) return;
		if( CreateAchievementMissionPopUp( OnAchievementMissionPopUpClose ) ) return;


		if( this.RefGateQuestSortiePartyListManager == null )
		{
			return;
		}

		if( this.RefGateQuestSortiePartyListManager.CreateBattleClearPartySortieGateQuestRewardPopUp() )
		{
			return;
		}

		if( this.RefGateQuestSortiePartyListManager.CreateReturnPartyReportPopUp() )
		{
			return;
		}

	}

	/// <summary>
	/// Closing a tips popup opens the next tips popup if there is one, and otherwise moves on to
	/// achievement popups. Gate popups are not reached from here.
	/// </summary>
	void OnQuestTipsPopUpClose()
	{
		if( CreateQuestTipsPopUp( RefQuestTipsPopUpObj, OnQuestTipsPopUpClose ) ) return;
		CreateAchievementMissionPopUp( OnAchievementMissionPopUpClose );
	}

	/// <summary>
	/// Passes itself as the close callback, so achievement popups open one after another until none
	/// is created.
	/// </summary>
	void OnAchievementMissionPopUpClose()
	{
		CreateAchievementMissionPopUp( OnAchievementMissionPopUpClose );
	}

	protected override List<DRDataQuestGroup> GetDataQuestGroupList()
	{
		List<DRDataQuestGroup> resultList = new List<DRDataQuestGroup>();

		// Main and Gate groups are filtered by the selected category ID, Special groups are not,
		// and any other type leaves the list empty.
		switch( this.RefQuestGroupType )
		{
			case EQuestType.Main:
				{
					resultList = DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList( DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.ID );
				}
				break;

			case EQuestType.Special:
				{
					resultList = DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList();
				}
				break;

			case EQuestType.Gate:
				{
					resultList = DRDataManager.Instance.QuestManager.GetActiveGateQuestGroupList( DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.ID );
				}
				break;
		}
		
		// An empty result, for example no active Gate groups in the selected category, sets
		// IsNoneQuest, which shows the warning.
		IsNoneQuest = resultList.Count <= 0;
		return resultList;
	}

	protected override List<DRDataQuest> GetDataQuestList()
	{
		return new List<DRDataQuest>();
	}

	protected override List<DRDataQuestCategory> GetDataQuestCategoryList()
	{
		return new List<DRDataQuestCategory>();
	}

	#endregion
}
