/*
 * Keeps a vertical stack of event banners in step with the active events reported by MiscManager.
 * Start schedules the first build after 0.2 seconds and a poll every second after that.
 * CheckEventData rebuilds whenever the active list differs from the snapshot taken at the last
 * build. A rebuild returns every banner to the pool and spawns one per event. ClosePopUp stores a
 * URL and then closes the popup described by Settings.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using DRData;
using PathologicalGames;

public class DREventInformationManager : MonoBehaviour
{
	public GameObject RefEventBannerDataObj;

	public DRCommonPopUpUIBase.Settings Settings { get; set; }
	public string WebPageURL { get; protected set; }

	public float StartHeight = 295.0f;
	public float ListHeight = 153.0f;
	/// <summary>
	/// Reset to StartHeight on every build. With the defaults, the third banner (HeightCount 2)
	/// lands at y = 295 - 153 * 2 = -11.
	/// </summary>
	private float NowHeight = 295.0f;
	private int HeightCount = 0;
	private List<Transform> EventBannerList = new List<Transform>();
	/// <summary>
	/// Filled in step with EventBannerList, index for index. This is the snapshot CheckEventData
	/// compares the live event list against.
	/// </summary>
	private List<DRDataEvent> EventInfoDataList = new List<DRDataEvent>();

	// Use this for initialization
	void Start ()
	{
		WebPageURL = string.Empty;
		// The first build runs after a short delay, and the poll starts a second after that. The
		// list is empty until the first build.
		this.Invoke("CreateEventBannerData", 0.2f);
		this.InvokeRepeating("CheckEventData", 1.0f, 1.0f);
	}

	void OnDestroy()
	{
		if (this.IsInvoking("CheckEventData") == true)
		{
			this.CancelInvoke("CheckEventData");
		}
	}

	// イベントのバナーを生成する.
	public void CreateEventBannerData()
	{
		SpawnPool EventBannerDataPool = PoolManager.Pools["EventBannerDataPool"];

		// Previous banners go back to the pool before the lists are cleared, so repeated rebuilds
		// reuse instances rather than piling them up.
		for (int i = 0; i < EventBannerList.Count; ++i)
			EventBannerDataPool.Despawn(EventBannerList[i]);
		EventBannerList.Clear();
		EventInfoDataList.Clear();

		NowHeight = StartHeight;
		HeightCount = 0;
		Transform bannerTransform;
		List<DRDataEvent> eventDataList = DRDataManager.Instance.MiscManager.GetActiveEvents();
		for (int i = 0; i < eventDataList.Count; ++i)
		{
			// prefab生成.
			bannerTransform = EventBannerDataPool.Spawn(RefEventBannerDataObj.transform);
			DREventInfoData eventInfoData = bannerTransform.gameObject.GetComponent<DREventInfoData>();
			// Each banner receives its event and a reference to this manager.
			eventInfoData.SettingEventInfoData(eventDataList[i], this);
			
			// 位置の調整.
			bannerTransform.localPosition = new Vector3(0.0f, NowHeight - ListHeight * HeightCount, 0.0f);

			EventBannerList.Add(bannerTransform);
			EventInfoDataList.Add(eventDataList[i]);
			HeightCount += 1;
		}
	}

	public void ClosePopUp(string webPageURL)
	{
		// The URL is stored before the popup closes, so anything that reads WebPageURL once the
		// popup is gone sees it. Start resets it to empty.
		WebPageURL = webPageURL;
		DRPopUpUtility.Close(Settings);
	}

	private void CheckEventData()
	{
		bool isChanged = false;
		List<DRDataEvent> activeEvents = DRDataManager.Instance.MiscManager.GetActiveEvents();
		// The comparison is by position. The same IDs in a different order still count as a change
		// and force a full rebuild.
		if (this.EventInfoDataList.Count == activeEvents.Count)
		{
			for (int i = 0; i < this.EventInfoDataList.Count; ++i)
			{
				if (this.EventInfoDataList[i].ID != activeEvents[i].ID)
				{
					isChanged = true;
					break;
				}
			}
		}
		else
		{
			isChanged = true;
		}

		if (isChanged == true)
		{
			this.CreateEventBannerData();
		}
	}
}
