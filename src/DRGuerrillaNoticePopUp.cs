/*
 * Shows today's guerrilla event periods in a popup. Initialize runs from Start, fetches today's
 * schedule from the quest manager and appends one localized line per entry to RefPeriodLabel. The
 * close button or the Android back key closes the popup through the base window.
 */
using UnityEngine;
using System;

/// <summary>
/// ゲリラノティスのポップアップ
/// </summary>
public class DRGuerrillaNoticePopUp: DRPopUpWindowBase
{
    public UILabel RefPeriodLabel;

	#region START, UPDATE ------------------------------------------------------------------------

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		Initialize();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update ()
	{
        // Androidのバックキー受付処理
        if (IsPushingAndroidBackButton())
        {
            OnCloseButtonClick();
        }
	}

	#endregion START, UPDATE ------------------------------------------------------------------------

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize()
    {
        // 本日発生予定のゲリライベントを取得
        var today = DRData.DRDataManager.Instance.QuestManager.GetTodayGuerrillaSchedule();

        string groupLabel = string.Empty;
        // Lines are appended, not replaced, so any text already in the label stays in front. An
        // empty schedule list leaves the label unchanged.
        for(var i = 0; i < today.ScheduleList.Count; ++i)
        {
            if(null == today.ScheduleList[i].UserGroup)
            {
                groupLabel = Localization.Get("Home_Guerrilla_Group_All");
            }
            else
            {
                // A null group uses the all-users label. Otherwise the key is built from the
                // group's string form, so a group that prints as A reads Home_Guerrilla_Group_A.
                groupLabel = Localization.Get("Home_Guerrilla_Group_" + today.ScheduleList[i].UserGroup.ToString());
            }

            // D2 zero-pads each part, so 9 hours and 5 minutes formats as 09:05.
            string startHour = string.Format("{0:D2}:{1:D2}", today.ScheduleList[i].Start.Hours, today.ScheduleList[i].Start.Minutes);
            string endHour = string.Format("{0:D2}:{1:D2}", today.ScheduleList[i].End.Hours, today.ScheduleList[i].End.Minutes);

            RefPeriodLabel.text += String.Format(Localization.Get("Home_Guerrilla_Notice_Period"), startHour, endHour, groupLabel);
            RefPeriodLabel.text += "\n";
        }
    }

	#region 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

	/// <summary>
	/// ×ボタンでポップアップを閉じる
	/// </summary>
	public void OnCloseButtonClick ()
	{
        ClosePopUpWindow();
	}

	#endregion 画面遷移ハンドル - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -  
}
