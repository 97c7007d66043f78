/*
 * Shows one event banner with its end date and a countdown that refreshes every ten seconds.
 * SettingEventInfoData stores the event, loads the banner and builds the fixed end-date text.
 * CheckEventBannerTime then appends the remaining time, measured against DRServerTime. A banner
 * click hands the event URL to the owning DREventInformationManager.
 */
using System;
using System.Text;
using UnityEngine;

public class DREventInfoData : MonoBehaviour
{
	public UITexture RefEventBanner;

	public UILabel RefCountDownLabel;

	private DRData.DRDataEvent EventData;

	private DREventInformationManager EventInformationManager;

	private Transform MyTransform;

	private string EventEndDateString = string.Empty;

	private void Start()
	{
		// The first repeat fires after ten seconds, so the direct call below fills the label at
		// once.
		InvokeRepeating("CheckEventBannerTime", 10f, 10f);
		CheckEventBannerTime();
	}

	private void OnDestroy()
	{
		if (IsInvoking("CheckEventBannerTime"))
		{
			CancelInvoke("CheckEventBannerTime");
		}
	}

	public void SettingEventInfoData(DRData.DRDataEvent eventData, DREventInformationManager eventInformationManager)
	{
		MyTransform = base.gameObject.transform;
		EventData = eventData;
		EventInformationManager = eventInformationManager;
		if (eventData.IsHideTime)
		{
			RefCountDownLabel.gameObject.SetActive(false);
		}
		else
		{
			RefCountDownLabel.gameObject.SetActive(true);
		}
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEvent, EventData, RefEventBanner);
		DateTime dateTime = EventData.GetEndDate();
		dateTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(dateTime);
		// An end time on an exact minute is pulled back two seconds, so an end of 12:00:00 is
		// shown as 11:59.
		if (dateTime.Second == 0)
		{
			dateTime = dateTime.AddSeconds(-2.0);
		}
		EventEndDateString = Localization.Get("Event_Period").Replace("{0}", dateTime.ToString("MM/dd HH:mm"));
	}

	public void OnEventBannerButtonClick()
	{
		EventInformationManager.ClosePopUp(EventData.URL);
	}

	private void CheckEventBannerTime()
	{
		// Each tick pins the banner's local x to 0 and keeps its y and z.
		if (MyTransform != null)
		{
			MyTransform.localPosition = new Vector3(0f, MyTransform.localPosition.y, MyTransform.localPosition.z);
		}
		if (EventData != null)
		{
			// Remaining time uses the raw end date, not the value shifted by LocalOffsetTimeAppend
			// for display.
			TimeSpan timeSpan = EventData.GetEndDate() - DRServerTime.Time;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(EventEndDateString);
			stringBuilder.Append(" ");
			if (timeSpan.Days > 0)
			{
				stringBuilder.Append(string.Format(Localization.Get("Event_RemainingTime"), timeSpan.Days, timeSpan.Hours));
				RefCountDownLabel.text = stringBuilder.ToString();
			}
			else if (timeSpan.Hours > 0)
			{
				stringBuilder.Append(string.Format(Localization.Get("Event_RemainingTimeHour"), timeSpan.Hours));
				RefCountDownLabel.text = stringBuilder.ToString();
			}
			else
			{
				// Under an hour, minutes are floored at 1, so 40 seconds left, or an end time
				// already passed, still reads as 1 minute.
				int minutes = (timeSpan.Minutes < 1) ? 1 : timeSpan.Minutes;
				stringBuilder.Append(string.Format(Localization.Get("Event_RemainingTimeMinute"), minutes));
				RefCountDownLabel.text = stringBuilder.ToString();
			}
		}
	}
}
