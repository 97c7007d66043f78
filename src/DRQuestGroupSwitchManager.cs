/*
 * Sets up a button that switches to the quest group scene for another quest type. At scene start
 * it picks the background sprite for that type, using "th" variants when CurrentLang is "th". It
 * also shows a New icon when an active group of that type has New status. Pressing the button
 * changes to TargetSceneName through the shared scene change helper.
 */
using UnityEngine;
using System.Collections.Generic;
using SpicyPixel;
using SpicyPixel.Threading;
using DRData;

/// <summary>
/// クエストグループ変更シーンのマネージャー
/// </summary>
public class DRQuestGroupSwitchManager : MonoBehaviour
{
	#region Public Attribute

	/// <summary>
	/// 背景
	/// </summary>
	public UISprite RefBackgroundSprite = null;

	/// <summary>
	/// ターゲットのクエストグループ
	/// </summary>
	public EQuestType TargetQuestGroupType = EQuestType.Main;

	/// <summary>
	/// ターゲットのシーン名
	/// </summary>
	public string TargetSceneName = string.Empty;

	/// <summary>
	/// 切り替えボタンのNewアイコン
	/// </summary>
	public TweenAlpha RefChangeGroupNewIconTweenAlpha = null;

	public DRUIMoveSceneStart RefSlideFadeUIData;

	#endregion


	#region Private Functions

	private void OnStartScene()
	{
		RefChangeGroupNewIconTweenAlpha.gameObject.SetActive( CheckTargetGroupNewIcon() );
	}

	#endregion


	#region Public Functions

	/// <summary>
	/// ターゲットのシーンに切り替える
	/// </summary>
	public void OnSwitchTargetScene()
	{
		// An empty target name makes the button do nothing.
		if( string.IsNullOrEmpty( TargetSceneName ) )
		{
			return;
		}

		DRCommonUIUtility.ChangeScene( TargetSceneName, RefSlideFadeUIData );
	}

	#endregion


	#region Protected Functions

	private bool CheckTargetGroupNewIcon()
	{
		bool result = false;

		// Gate returns before the check, so it never shows the New icon. Main groups are fetched
		// without a category filter.
		List<DRData.DRDataQuestGroup> QuestGroupList = new List<DRData.DRDataQuestGroup>();
		switch( TargetQuestGroupType )
		{
			case EQuestType.Main:
				{
					RefBackgroundSprite.spriteName = ( GARVONO.JALMEVIODataObject.CurrentLang == "th" ) ? "Quest_Change_Main_th" : "Quest_Change_Main";
					QuestGroupList = DRData.DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList();
				} break;

			case EQuestType.Special:
				{
					RefBackgroundSprite.spriteName = ( GARVONO.JALMEVIODataObject.CurrentLang == "th" ) ? "Quest_Change_Special_th" : "Quest_Change_Special";
					QuestGroupList = DRData.DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList();
				} break;

			case EQuestType.Gate:
				{
					RefBackgroundSprite.spriteName = ( GARVONO.JALMEVIODataObject.CurrentLang == "th" ) ? "Quest_Change_Friend_th" : "Quest_Change_Friend";
					return false;
				}

			default:
				{
					RefBackgroundSprite.spriteName = ( GARVONO.JALMEVIODataObject.CurrentLang == "th" ) ? "Quest_Change_Main_th" : "Quest_Change_Friend";
					return result;
				}
		}

		for( int i = 0; i < QuestGroupList.Count; ++i )
		{
			// Stops at the first group of the target type whose status is New.
			if( QuestGroupList[i].Type == TargetQuestGroupType && QuestGroupList[i].Status == EQuestStatus.New )
			{
				result = true;
				break;
			}
		}

		if( result )
		{
			// The icon's tween is rewound only when the icon will be shown.
			RefChangeGroupNewIconTweenAlpha.ResetToBeginning();
		}

		return result;
	}

	#endregion
}
