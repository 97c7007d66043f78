/*
 * Creates the pre-sortie talk for the player's current quest route at most once per managed talk
 * ID, and reports to the bottom menu whether it can start and whether it has ended. When no talk
 * is due, no talk system exists, so CanStart is false and IsEndTalk is true.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

public class DRQuestSortieTalkController : MonoBehaviour
{
	[SerializeField]
	DRTalkSystemController prefabTalkSystem;
	
	DRTalkSystemController currentTalkSystem;
	
	long talkManagedId;

	public void CreateTalkSystem()
	{
		Initialize();
	}

	/// <summary>
	/// Needs a created talk system; the bottom menu checks CanStart before calling it.
	/// </summary>
	public void End()
	{
		Destroy(currentTalkSystem.gameObject);
	}

	public bool IsEndTalk
	{
		get
		{
			if (currentTalkSystem == null)
			{
				return true;
			}
			else
			{
				return currentTalkSystem.IsEnd;
			}
		}
	}

	public bool CanStart
	{
		get
		{
			if (currentTalkSystem == null)
			{
				return false;
			}
			else
			{
				return _CanStart(currentTalkSystem.TalkTimeLineList);
			}
		}
	}

	private bool _CanStart(List<DRDataTalkTimeline> list)
	{
		return list.Count != 0;
	}

	/// <summary>
	/// Stops without a talk system when the route has no talk data, its timeline is empty or the
	/// managed ID is already saved as played. Otherwise it instantiates the prefab under this
	/// object and saves the ID as played.
	/// </summary>
	private void Initialize()
	{
		long sortieRouteID = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.ID;
		if (!DRDataManager.Instance.TalkManager.HasKey(ETalkPurposeType.QuestRouteId, sortieRouteID))
		{
			return;
		}

		// ※注意してタイムライン取得
		List<DRDataTalkTimeline>  timelineList 
			= DRDataManager.Instance.TalkManager.GetTalkTimelineData(ETalkPurposeType.QuestRouteId, sortieRouteID);
		this.talkManagedId 
			= DRDataManager.Instance.TalkManager.GetTalkManagedID(ETalkPurposeType.QuestRouteId, sortieRouteID);
		
		// 出撃はそのルートに対して会話がひとつなので弾いてOK
		if (!_CanStart(timelineList))
		{
			return;
		}

		// 再生済みかどうかのチェック
		if (DRTalkSystemPlayerPrefs.HasKey(this.talkManagedId))
		{
			return;
		}

		// 会話初期化
		this.currentTalkSystem = DRUtility.Instantiate(prefabTalkSystem.gameObject, transform).GetComponent<DRTalkSystemController>();
		this.currentTalkSystem.Initialize(timelineList);

		// 再生済みとしてセーブ
		DRTalkSystemPlayerPrefs.Save(talkManagedId);
	}
}
