/*
 * Runs the home screen's looping carousel of event banners. OnStartScene lays out the banner
 * elements and pooled page dots for the active home events and starts periodic
 * CheckActiveEventData calls. With more than one event, the carousel scrolls right every seven
 * seconds. Arrow clicks stop that timer, and OnBannerScrollMoveFinish, hooked to the centering
 * component while enabled, restarts it once IsLoopStart is set. Update re-lights the centered
 * banner's page dot every frame.
 */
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

	/// <summary>
	/// Set once looping starts; it lets a finished centering move restart auto-scroll.
	/// </summary>
	private bool IsLoopStart;

	/// <summary>
	/// Horizontal spacing between page dots, also added to the background width for each dot beyond
	/// five.
	/// </summary>
	private int DotIconWidthInterval = 35;

	private int DotIconBackgroundWidth = 206;

	private void OnEnable()
	{
		RefScrollListData.AddDragNotification();
		// The subscription is paired with OnDisable, so a disabled carousel gets no centering
		// callbacks.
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
		// Pending timers are cleared first, so repeated scene starts don't stack repeating
		// invokes.
		IsLoopStart = false;
		EndAutoScroll();
		StartCheckActiveEvent();
		bool hasActiveEvents = (DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 0) ? true : false;
		if (hasActiveEvents)
		{
			InitializeListData();
			// Clip offset, clip origin and scroll position are reset so the carousel starts at its
			// first element, and then it is recentered.
			RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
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
			// Steps back through the element list and wraps from the first to the last; ignored
			// while dragging.
			int centeredIndex = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int prevIndex = centeredIndex - 1;
			if (prevIndex < 0)
			{
				prevIndex = RefEventBannerDataElementList.Count - 1;
			}
			// With the timer stopped here, the next auto-scroll comes a full interval after the
			// manual move finishes.
			EndAutoScroll();
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[prevIndex].transform);
		}
	}

	public void OnRightButtonClick()
	{
		if (!RefScrollListData.ListScrollView.isDragging)
		{
			int centeredIndex = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int nextIndex = centeredIndex + 1;
			if (nextIndex >= RefEventBannerDataElementList.Count)
			{
				nextIndex = 0;
			}
			EndAutoScroll();
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[nextIndex].transform);
		}
	}

	private void InitializeListData()
	{
		TopEventDataList = DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents();
		BannerItemListCount = TopEventDataList.Count;
		bool noEvents = BannerItemListCount <= 0;
		float elementX = 0f;
		// Dots from an earlier build go back to the pool before new ones are spawned.
		for (int i = 0; i < PageDotList.Count; i++)
		{
			DRPoolSystemUtility.DespawnObject("UIDataPool", PageDotList[i].gameObject);
		}
		PageDotList.Clear();
		for (int j = 0; j < RefEventBannerDataElementList.Count; j++)
		{
			// Elements sit at multiples of itemSize, and only those with a matching event stay
			// active, so 2 events leave elements 0 and 1 on.
			bool hasEvent = j <= BannerItemListCount - 1;
			RefEventBannerDataElementList[j].gameObject.transform.localPosition = new Vector3(elementX, 0f, 0f);
			RefEventBannerDataElementList[j].gameObject.SetActive(hasEvent);
			elementX += RefScrollListData.WrapContent.itemSize;
		}
		// Dots are centered on 0, so with 3 events they sit at -35, 0 and 35.
		float dotX = (TopEventDataList.Count > 0) ? (-(DotIconWidthInterval / 2f * (TopEventDataList.Count - 1))) : 0f;
		foreach (DRData.DRDataHomeEvent item in TopEventDataList)
		{
			Transform dotTransform = DRPoolSystemUtility.SpawnObject("UIDataPool", RefDotIconObj.transform, RefDotIconParentTransform);
			dotTransform.localPosition = new Vector3(dotX, -3f, -10f);
			dotTransform.localScale = Vector3.one;
			dotTransform.GetComponent<UISprite>().SetDimensions(14, 14);
			dotTransform.gameObject.SetActive(false);
			dotTransform.gameObject.SetActive(true);
			PageDotList.Add(dotTransform.gameObject.GetComponent<UISprite>());
			dotX += DotIconWidthInterval;
		}
		if (!noEvents)
		{
			RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, BannerItemListCount, OnBannerElementVisible);
		}
		RefArrowIconObj.SetActive(BannerItemListCount > 1);
		if (BannerItemListCount > 1)
		{
			StartLoopList();
		}
		// The background is 206 wide for up to five dots, plus 35 for each extra dot, so 7 dots
		// give 276.
		int backgroundWidth = DotIconBackgroundWidth;
		if (PageDotList.Count > 5)
		{
			backgroundWidth += (PageDotList.Count - 5) * DotIconWidthInterval;
		}
		RefDotIconBackgroundSprite.width = backgroundWidth;
	}

	private void OnBannerElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		DRHomeTopEventBannerData bannerData = elementObject.GetComponent<DRHomeTopEventBannerData>();
		if (bannerData != null)
		{
			// Maps the wrap content's unbounded realIndex onto an event and wraps negatives. With
			// 3 events, realIndex 5 gives 2, and -4 gives -1, which becomes 2.
			int eventIndex = (realIndex == 0) ? realIndex : (realIndex % TopEventDataList.Count);
			if (eventIndex < 0)
			{
				eventIndex = TopEventDataList.Count - Mathf.Abs(eventIndex);
			}
			if (eventIndex <= TopEventDataList.Count - 1)
			{
				bannerData.SettingBannerData(TopEventDataList[eventIndex], eventIndex);
			}
		}
	}

	private void StartAutoScroll()
	{
		// Cancels first so repeated starts keep a single repeating timer. Events are recounted
		// here, so a drop to one event stops auto-scroll.
		EndAutoScroll();
		if (DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 1)
		{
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
		// Active events are rechecked every five seconds, starting after the first five.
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
		// Uses the same wrap as the right arrow, but the timer keeps running.
		if (!RefScrollListData.ListScrollView.isDragging)
		{
			int centeredIndex = RefEventBannerDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());
			int nextIndex = centeredIndex + 1;
			if (nextIndex >= RefEventBannerDataElementList.Count)
			{
				nextIndex = 0;
			}
			RefUICenterOfChild.CenterOn(RefEventBannerDataElementList[nextIndex].transform);
		}
	}

	protected void RefreshPageUI()
	{
		// Starts at dot 0 and, when a centered element is found, uses its NowIndex.
		int centeredEventIndex = 0;
		for (int i = 0; i < RefEventBannerDataElementList.Count; i++)
		{
			if (RefEventBannerDataElementList[i].gameObject == RefUICenterOfChild.centeredObject)
			{
				bool found = false;
				for (int j = 0; j < TopEventDataList.Count; j++)
				{
					if (j != RefEventBannerDataElementList[i].GetNowIndex())
					{
						found = true;
						centeredEventIndex = RefEventBannerDataElementList[i].GetNowIndex();
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
		}
		UpdatePageDotIcon(centeredEventIndex);
	}

	private void UpdatePageDotIcon(int index)
	{
		for (int i = 0; i < PageDotList.Count; i++)
		{
			// Exactly one dot is on; an index outside the list leaves all dots off.
			PageDotList[i].spriteName = ((i == index) ? "Cmn_PageDot_On" : "Cmn_PageDot_Off");
		}
	}
}
