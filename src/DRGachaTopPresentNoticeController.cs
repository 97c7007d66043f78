/*
 * Shows the notices waiting for the gacha top screen when the scene starts: first the achieved
 * mission popups, then one summary of gacha presents. CreateAchievementMissionPopUp passes itself
 * to DRCommonUIUtility as the callback, so each call re-checks AchievedMissionIDs and moves on to
 * presents once the list is empty. The present summary is broadcast as a NoticeData message, and
 * the stored presents are removed right after.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRGachaTopPresentNoticeController : DRUIMonoBehaviour 
{
	/// <summary> 達成ミッションポップアップオブジェ. </summary>
	public GameObject RefAchievementMissionPopUpObj;

	#region イベント: Unity標準
	#endregion

	#region イベント: システム

	/// <summary>シーン開始.</summary>
	private void OnStartScene()
	{
		CreateAchievementMissionPopUp();
	}

	#endregion

	#region メソッド

	/// <summary> 達成ミッションポップアップ生成 </summary>
	private void CreateAchievementMissionPopUp()
	{
		if( DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0 )
		{
			CreateGachaPresentPopUp();
			return;
		}
		
		DRCommonUIUtility.CreateAchievementMissionPopUp( RefAchievementMissionPopUpObj , transform , CreateAchievementMissionPopUp );
	}
	
	/// <summary> ガチャのプレゼントポップアップを生成 </summary>
	private void CreateGachaPresentPopUp()
	{
		if (DRTemporaryGameData.GachaResultData.Presents.Count <= 0)
		{
			return;
		}
		
		DRUIMonoBehaviour.BroadcastMessage( this , DRGachaSceneConstants.AcquiredPresentMessage , new NoticeData(DRTemporaryGameData.GachaResultData.Presents) , SendMessageOptions.DontRequireReceiver );		
		// Removed after the broadcast so the same presents are not announced again; NoticeData
		// already holds their text.
		DRTemporaryGameData.GachaResultData.RemovePresents();
	}
	
	#endregion

	#region 内部クラス

	/// <summary>
	/// Present notice message.
	/// </summary>
	public class NoticeData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DRGachaTopPresentNoticeController.NoticeData"/> class.
		/// </summary>
		/// <param name="presents">Presents.</param>
		public NoticeData(List<DRData.DRDataPresent> presents)
		{
			
			if (presents == null)
			{
				throw new System.ArgumentNullException("presents", "presents is Null.");
			}

			var builder = new System.Text.StringBuilder();
			
			// Each present adds one line with its name and amount; an empty list leaves the outer
			// message with an empty body.
			for (int i = 0, presentsCount = presents.Count; i < presentsCount; i++)
			{
				// メッセージ要素　ガチャ入手報酬.
				builder.AppendLine(Localization.Format( "Gacha_PopUpPresent_Message_Element", presents[i].Reward.Name, presents[i].Reward.Amount ));
			}
							
			Message = Localization.Format( "Gacha_PopUpPresent_Message", builder.ToString());		
		}
		
		/// <summary>
		/// メッセージを取得します
		/// </summary>
		public string Message
		{
			get;
			private set;
		}
	}

	#endregion
}
