using System.Collections.Generic;
using UnityEngine;

public class DRHomeTopEventBannerManager : MonoBehaviour
{
	public DRScrollListData RefScrollListData;

	public UICenterOnChild RefUICenterOfChild;

	public GameObject RefArrowIconObj;

	public GameObject RefDotIconObj;

	public Transform RefDotIconParentTransform;

	public UISprite RefDotIconBackgroundSprite;

	public List<DRHomeTopEventBannerData> RefEventBannerDataElementList = new List<DRHomeTopEventBannerData>();

	private int BannerItemListCount;

	private List<DRData.DRDataHomeEvent> TopEventDataList = new List<DRData.DRDataHomeEvent>();

	private List<UISprite> PageDotList = new List<UISprite>();

	private float AutoScrollRepeatTime = 7f;

	private float CheckActiveEventRepeatTime = 5f;

	private bool IsLoopStart;

	private int DotIconWidthInterval = 35;

	private int DotIconBackgroundWidth = 206;

	private void OnEnable()
	{
		RefScrollListData.AddDragNotification();
		RefUICenterOfChild.onFinished += OnBannerScrollMoveFinish;
	}

	private void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
		RefUICenterOfChild.onFinished -= OnBannerScrollMoveFinish;
	}

	private void Update()
	{
		RefreshPageUI();
	}

	private void OnStartScene()
	{
		IsLoopStart = false;
		EndAutoScroll();
		StartCheckActiveEvent();
		// Reset the scroll view only when there are active events to show.
		bool flag = (DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 0) ? true : false;
		if (flag)
		{
			InitializeListData();
			RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
			// Move the clip region back to the origin, keeping its size, so the list starts at the
			// first banner.
			RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0f, 0f, RefScrollListData.ListScrollView.panel.baseClipRegion.z, RefScrollListData.ListScrollView.panel.baseClipRegion.w);
			RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;
			RefUICenterOfChild.Recenter();
		}
	}

	private void OnFinishScene()
	{
		IsLoopStart = false;
		EndAutoScroll();
		EndCheckActiveEvent();
	}

	public void OnBannerScrollMoveFinish()
	{
		if (IsLoopStart)
		{
			StartAutoScroll();
		}
	}

	public void StartLoopList()
	{
		IsLoopStart = true;
		StartAutoScroll();
	}

	public void OnLeftButtonClick()
	{
		if (!RefScrollListData.ListScrollView.isDragging)
		{
			// Previous banner, wrapping from first to last.
			int num = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int num2 = num - 1;
			if (num2 < 0)
			{
				num2 = RefEventBannerDataElementList.Count - 1;
			}
			EndAutoScroll();
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[num2].transform);
		}
	}

	public void OnRightButtonClick()
	{
		if (!RefScrollListData.ListScrollView.isDragging)
		{
			// Next banner, wrapping from last to first.
			int num = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int num2 = num + 1;
			if (num2 >= RefEventBannerDataElementList.Count)
			{
				num2 = 0;
			}
			EndAutoScroll();
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[num2].transform);
		}
	}

	private void InitializeListData()
	{
		TopEventDataList = DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents();
		BannerItemListCount = TopEventDataList.Count;
		// Flag for no events, used to skip refreshing the list.
		bool flag = BannerItemListCount <= 0;
		float num = 0f;
		for (int i = 0; i < PageDotList.Count; i++)
		{
			DRPoolSystemUtility.DespawnObject("UIDataPool", PageDotList[i].gameObject);
		}
		PageDotList.Clear();
		for (int j = 0; j < RefEventBannerDataElementList.Count; j++)
		{
			// Show only as many element objects as there are events; the rest stay hidden.
			bool flag2 = j <= BannerItemListCount - 1;
			RefEventBannerDataElementList[j].gameObject.transform.localPosition = new Vector3(num, 0f, 0f);
			RefEventBannerDataElementList[j].gameObject.SetActive(flag2);
			num += RefScrollListData.WrapContent.itemSize;
		}
		// Center the dots on zero, e.g. 3 dots at 35 spacing sit at -35, 0, 35.
		float num2 = (TopEventDataList.Count > 0) ? (-((float)DotIconWidthInterval / 2f * (float)(TopEventDataList.Count - 1))) : 0f;
		foreach (DRData.DRDataHomeEvent item in TopEventDataList)
		{
			Transform transform = DRPoolSystemUtility.SpawnObject("UIDataPool", RefDotIconObj.transform, RefDotIconParentTransform);
			transform.localPosition = new Vector3(num2, -3f, -10f);
			transform.localScale = Vector3.one;
			transform.GetComponent<UISprite>().SetDimensions(14, 14);
			// Toggle active so a pooled dot starts fresh.
			transform.gameObject.SetActive(false);
			transform.gameObject.SetActive(true);
			PageDotList.Add(transform.gameObject.GetComponent<UISprite>());
			num2 += (float)DotIconWidthInterval;
		}
		if (!flag)
		{
			RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, BannerItemListCount, OnBannerElementVisible);
		}
		// Arrows and auto-scroll appear only when there is more than one banner.
		RefArrowIconObj.SetActive(BannerItemListCount > 1);
		if (BannerItemListCount > 1)
		{
			StartLoopList();
		}
		int num3 = DotIconBackgroundWidth;
		// The background fits five dots; each extra dot adds one interval of width.
		if (PageDotList.Count > 5)
		{
			num3 += (PageDotList.Count - 5) * DotIconWidthInterval;
		}
		RefDotIconBackgroundSprite.width = num3;
	}

	private void OnBannerElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		DRHomeTopEventBannerData component = elementObject.GetComponent<DRHomeTopEventBannerData>();
		if (component != null)
		{
			// Map the wrapped index to an event, e.g. with 3 events, -1 gives 2 and 4 gives 1.
			int num = (realIndex == 0) ? realIndex : (realIndex % TopEventDataList.Count);
			if (num < 0)
			{
				num = TopEventDataList.Count - Mathf.Abs(num);
			}
			if (num <= TopEventDataList.Count - 1)
			{
				component.SettingBannerData(TopEventDataList[num], num);
			}
		}
	}

	private void StartAutoScroll()
	{
		// Cancel first so repeated calls never stack timers.
		EndAutoScroll();
		if (DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 1)
		{
			// The count is checked against live data, so auto-scroll stops once events drop to
			// one.
			InvokeRepeating("BannerRightScroll", AutoScrollRepeatTime, AutoScrollRepeatTime);
		}
	}

	private void EndAutoScroll()
	{
		if (IsInvoking("BannerRightScroll"))
		{
			CancelInvoke("BannerRightScroll");
		}
	}

	private void StartCheckActiveEvent()
	{
		EndCheckActiveEvent();
		InvokeRepeating("CheckActiveEventData", CheckActiveEventRepeatTime, CheckActiveEventRepeatTime);
	}

	private void EndCheckActiveEvent()
	{
		if (IsInvoking("CheckActiveEventData"))
		{
			CancelInvoke("CheckActiveEventData");
		}
	}

	private void BannerRightScroll()
	{
		if (!RefScrollListData.ListScrollView.isDragging)
		{
			int num = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int num2 = num + 1;
			if (num2 >= RefEventBannerDataElementList.Count)
			{
				num2 = 0;
			}
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[num2].transform);
		}
	}

	protected void RefreshPageUI()
	{
		int num = 0;
		for (int i = 0; i < RefEventBannerDataElementList.Count; i++)
		{
			// Find the centered element and take its event index for the dot highlight; 0 is the
			// default.
			if (RefEventBannerDataElementList[i].gameObject == RefUICenterOfChild.centeredObject)
			{
				bool flag = false;
				for (int j = 0; j < TopEventDataList.Count; j++)
				{
					if (j != RefEventBannerDataElementList[i].GetNowIndex())
					{
						flag = true;
						num = RefEventBannerDataElementList[i].GetNowIndex();
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
		}
		UpdatePageDotIcon(num);
	}

	private void UpdatePageDotIcon(int index)
	{
		for (int i = 0; i < PageDotList.Count; i++)
		{
			PageDotList[i].spriteName = ((i == index) ? "Cmn_PageDot_On" : "Cmn_PageDot_Off");
		}
	}
}
