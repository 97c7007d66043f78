/*
 * Detects that the in-game day has rolled over since the current screen was opened, and then
 * pushes the date change scene. SceneOpenTime is either set from outside or refreshed to server
 * time. CheckDateChange compares it with today's reset hour, taken from the active login bonus
 * table, and a debug flag forces the change. The scene push waits in a coroutine while any popup
 * is open.
 */
using UnityEngine;
using System.Collections;
using System;


public class DRDateChangeCheck : MonoBehaviour {

    private static DRDateChangeCheck Instance;

    /// <summary>画面を開いた時刻</summary>
    DateTime SceneOpenTime;

    public static DRDateChangeCheck Inst
    {
        get
        {
            if (Instance == null)
            {
                // The singleton is created lazily as a component on the scene root object, so the
                // first access adds it.
                Instance = DRSceneManager.SceneRootObj.AddComponent<DRDateChangeCheck>();
            }
            return Instance;
        }
    }
		
	/// <summary>
	/// 日付チェック
	/// </summary>
    public bool CheckDateChange()
    {
        // No date change is reported before the tutorial is finished.
        if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return false;
        }

        bool changeDate = false;

        DateTime NowDate = DRServerTime.Time;   // 現在時刻を取得

        if ( DRTemporaryGameData.DateChangeCheck.DebugDateChange == false ) {
	        //出現時刻オーバー？本日のリセット時刻より前に開いたか
	        DateTime resetTime = NowDate.Date.AddHours(DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.DateRange.StartDate.Hour);
	        // Example with a reset hour of 5 and a screen opened yesterday at 23:00: at 06:00 the
	        // open time is before today's 05:00 reset and hour 6 is at least 5, so the day has
	        // changed; at 04:00 the hour check fails.
	        if ( SceneOpenTime < resetTime )
	        {
	            //出現時刻チェック(時分秒)　
	            if (NowDate.Hour >= DRData.DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.DateRange.StartDate.Hour)
	            {
	                changeDate = true;
	                // Refreshing the open time to now puts it past today's reset, so later checks
	                // on the same day do not fire again.
	                UpdateSceneOpenTime();
	                ChangeDate();
	            }
			}
		}
		else {
	        changeDate = true;
	        UpdateSceneOpenTime();
	        ChangeDate();
		}
		return changeDate;
    }

    public void SetSceneOpenTime(DateTime sceneOpenTime)
    {
        SceneOpenTime = sceneOpenTime;
    }

    public void UpdateSceneOpenTime()
    {
        SceneOpenTime = DRServerTime.Time;    // 画面を開いた時刻を現在時刻で更新する
    }
	
	/// <summary>
	/// 日付変更処理
	/// </summary>
    private void ChangeDate()
    {
        if (DRPopUpUtility.IsCreatedPopUp)
        {
            StartCoroutine(WaitPopUpClose());
        }
        else
        {
            DRSceneTransCtrl.Inst.PushScene("DateChangeScene", DRFadeManager.FadeType.DarkFade, true, false);
        }
    }

    IEnumerator WaitPopUpClose()
    {
        while (DRPopUpUtility.IsCreatedPopUp)
        {
            // Polls once per frame until no popup remains.
            yield return 0;
        }
        DRSceneTransCtrl.Inst.PushScene("DateChangeScene", DRFadeManager.FadeType.DarkFade, true, false);

    }
}
