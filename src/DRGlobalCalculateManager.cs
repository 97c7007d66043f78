/*
 * Shared timing source for repeated UI blinking and label switching. It owns several tweens, and
 * before restarting each one it fires a matching static delegate, so icons elsewhere start their
 * own animations in the same frame. The unit level and sub-data labels alternate forever, each
 * tween finishing by calling the other start method by name, and the quest type icon tween
 * restarts itself the same way. It also runs an optional repeating garbage collection, and a
 * coroutine that runs the sort filter pre-check over owned units and encyclopedia entries across
 * several frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

public class DRGlobalCalculateManager : MonoBehaviour
{
	//----- ref フィールド -----
	public TweenAlpha RefBadgeSyncTweenAlpha;
	public TweenAlpha RefUnitDataSyncTweenAlpha;
	public TweenAlpha RefUnitSetIconSyncTweenAlpha;
	public TweenAlpha RefNewIconHighSpeedSyncTweenAlpha;
	public TweenAlpha RefNewIconLowSpeedSyncTweenAlpha;
	public TweenAlpha RefQuestTypeIconTweenAlpha;
	public TweenColor RefInsufficientMoneySyncTweenColor;
	public TweenAlpha RefMissionQuestTreasureEffectIconSyncTweenAlpha;
	public TweenAlpha RefFriendPointSyncTweenAlpha;

	//----- delegate -----
	public delegate void OnSwitchUnitDataTween();
	public delegate void OnUnitSetIconTween();
	public delegate void OnNewIconHighSpeedTween();
	public delegate void OnNewIconLowSpeedTween();
	public delegate void OnQuestTypeIconTween();
    public delegate void OnInsufficientMoneyTween();
	public delegate void OnMissionQuestTreasureEffectIconTween();

	//----- プロパティ -----
	public static DRGlobalCalculateManager Inst 	{get{return Instance;}}

	//----- フィールド -----
	private	static	DRGlobalCalculateManager	Instance;
	/// <summary>
	/// These delegates are static, so registrations outlive any one manager instance until
	/// ResetRegistrationDelegate clears them.
	/// </summary>
	public 	static	OnSwitchUnitDataTween		OnUnitLevelTweenStart	= null;
	public 	static	OnSwitchUnitDataTween		OnUnitSubDataTweenStart	= null;
	public 	static	OnUnitSetIconTween			OnUnitSetIconTweenStart	= null;
	public 	static	OnNewIconHighSpeedTween		OnNewIconHighSpeedTweenStart	= null;
	public 	static	OnNewIconLowSpeedTween		OnNewIconLowSpeedTweenStart	= null;
	public 	static	OnQuestTypeIconTween		OnQuestTypeIconTweenStart	= null;
    public 	static	OnInsufficientMoneyTween	OnInsufficientMoneyTweenStart	= null;
	public 	static	OnMissionQuestTreasureEffectIconTween	OnMissionQuestTreasureEffectIconTweenStart	= null;
	
	private bool IsStopGarbageCollection;

	//----- メソッド -----
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Awake()
	{
		// The most recent instance to wake becomes Inst.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{	
		StartUnitDataLabelSyncTweenAlpha();
		StartQuestTypeIconTween();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// These two tweens restart themselves from their finish callbacks; a disabled one is
		// switched back on here every frame so the cycle keeps going.
		if (RefUnitDataSyncTweenAlpha.enabled == false)
		{
			RefUnitDataSyncTweenAlpha.enabled = true;
		}

		if (RefQuestTypeIconTweenAlpha.enabled == false)
		{
			RefQuestTypeIconTweenAlpha.enabled = true;
		}
		
	}

	private void FixedUpdate()
	{
		// The shared rotation timer grows by 500 per second of game time, so at two seconds it
		// reads 1000.
		DRCommonUIUtility.BadgeIconEffectRotateTimer = Time.time * 500;
	}
	/// <summary>
	/// ユニットデータのラベル表示するタイミングをキャスト
	/// </summary>
	public void StartUnitDataLabelSyncTweenAlpha()	// ユニットデータのラベル表示するタイミングをキャスト
	{
		StartUnitLevelLabel();
	}

	/// <summary>
	/// ユニットのセットフラグのタイミングをキャスト
	/// </summary>
	public void StartUnitSetIconTweenAlpha()
	{
		// Listeners fire first; with none registered, only the tween is restarted.
		if (OnUnitSetIconTweenStart != null)
		{
			OnUnitSetIconTweenStart();
		}		

		RefUnitSetIconSyncTweenAlpha.value = 1.0f;
		RefUnitSetIconSyncTweenAlpha.ResetToBeginning();
		RefUnitSetIconSyncTweenAlpha.Play(true);
	}


	/// <summary>
	/// NEWアイコンの高速点滅のタイミングをキャスト
	/// </summary>
	public void StartNewIconHighSpeedTweenAlpha()
	{
		if (OnNewIconHighSpeedTweenStart != null)
		{
			OnNewIconHighSpeedTweenStart();
		}		

		RefNewIconHighSpeedSyncTweenAlpha.value = 1.0f;
		RefNewIconHighSpeedSyncTweenAlpha.ResetToBeginning();
		RefNewIconHighSpeedSyncTweenAlpha.Play(true);
	}

	/// <summary>
	/// NEWアイコンの低速点滅のタイミングをキャスト
	/// </summary>
	public void StartNewIconLowSpeedTweenAlpha()
	{
		if (OnNewIconLowSpeedTweenStart != null)
		{
			OnNewIconLowSpeedTweenStart();
		}	

		RefNewIconLowSpeedSyncTweenAlpha.value = 1.0f;
		RefNewIconLowSpeedSyncTweenAlpha.ResetToBeginning();
		RefNewIconLowSpeedSyncTweenAlpha.Play(true);
	}

	/// <summary>
	/// お金不足のタイミングをキャスト
	/// </summary>
	public void StartInsufficientMoneyTweenColor()
	{
        if( OnInsufficientMoneyTweenStart != null )
        {
            OnInsufficientMoneyTweenStart();
        }

        RefInsufficientMoneySyncTweenColor.value = Color.white;
        RefInsufficientMoneySyncTweenColor.ResetToBeginning();
        RefInsufficientMoneySyncTweenColor.Play(true);
	}

	/// <summary>
	/// ミッションクエスト報酬効果点滅のタイミングをキャスト
	/// </summary>
	public void StartMissionQuestTreasureEffectIconTweenAlpha()
	{
		if (OnMissionQuestTreasureEffectIconTweenStart != null)
		{
			OnMissionQuestTreasureEffectIconTweenStart();
		}		

		RefMissionQuestTreasureEffectIconSyncTweenAlpha.value = 1.0f;
		RefMissionQuestTreasureEffectIconSyncTweenAlpha.ResetToBeginning();
		RefMissionQuestTreasureEffectIconSyncTweenAlpha.Play(true);
    }

	public void StartGarbageCollection(bool isCallGC, float rate)
	{
		// Any earlier schedule is cancelled first, so calling again replaces the interval instead
		// of stacking a second one; passing false only cancels.
		CancelInvoke("CallGarbageCollection");
		if( isCallGC == false )
		{
			return;
		}
		
		// The first collection comes after rate seconds, then one every rate seconds; with rate 30
		// they run at 30, 60, 90 and so on.
		InvokeRepeating("CallGarbageCollection", rate, rate);
	}
	
	public void PauseGarbageCollection(bool isStop)
	{
		// While true, collections are skipped without cancelling the schedule, so clearing it
		// resumes at the next tick.
		IsStopGarbageCollection = isStop;
	}

	public void ResetRegistrationDelegate()
	{
		OnUnitLevelTweenStart = null;
		OnUnitSubDataTweenStart = null;
		OnUnitSetIconTweenStart = null;
		OnNewIconHighSpeedTweenStart = null;
		OnNewIconLowSpeedTweenStart = null;
		OnQuestTypeIconTweenStart = null;
		OnInsufficientMoneyTweenStart = null;
		OnMissionQuestTreasureEffectIconTweenStart = null;
	}
	
	public void StartPreCheckFileterUnits()
	{
	    // Started by name so that StopPreCheckFileterUnits can stop it with the string overload,
	    // which only matches coroutines started the same way.
	    StartCoroutine("PreCheckFilterUnits");
	}

	public void StopPreCheckFileterUnits()
	{
	    StopCoroutine("PreCheckFilterUnits");
	}

	/// <summary>
	/// ユニットレベルタイマー開始
	/// </summary>
	private void StartUnitLevelLabel()
	{
		if (OnUnitLevelTweenStart != null)
		{
			OnUnitLevelTweenStart();
		}
		
		// レベル再生
		SwitchUnitDataLabelTween("StartUnitSubData");
	}


	/// <summary>
	/// ユニットサブデータ表示開始
	/// </summary>
	private void StartUnitSubData()
	{
		if (OnUnitSubDataTweenStart != null)
		{
			OnUnitSubDataTweenStart();
		}

		// サブデータ再生
		SwitchUnitDataLabelTween("StartUnitLevelLabel");
	}

	/// <summary>
	/// ユニットラベルの切り替え時のトゥイーン制御
	/// </summary>
	private void SwitchUnitDataLabelTween(string callWhenFinished)
	{
		RefUnitDataSyncTweenAlpha.eventReceiver = this.gameObject;
		RefUnitDataSyncTweenAlpha.callWhenFinished = callWhenFinished;
		RefUnitDataSyncTweenAlpha.ResetToBeginning();
		RefUnitDataSyncTweenAlpha.enabled = true;
		RefUnitDataSyncTweenAlpha.Play(true);		
	}

	/// <summary>
	/// クエスト種別アイコン
	/// </summary>
	private void StartQuestTypeIconTween()
	{
		if (OnQuestTypeIconTweenStart != null)
		{
			OnQuestTypeIconTweenStart();
		}
		
		RefQuestTypeIconTweenAlpha.eventReceiver = this.gameObject;
		// Names this method itself, so the quest icon tween repeats for as long as the object
		// lives.
		RefQuestTypeIconTweenAlpha.callWhenFinished = "StartQuestTypeIconTween";
		RefQuestTypeIconTweenAlpha.ResetToBeginning();
		RefQuestTypeIconTweenAlpha.enabled = true;
		RefQuestTypeIconTweenAlpha.Play(true);		
	}
	
	private void CallGarbageCollection()
	{
		if( IsStopGarbageCollection == true )
		{
			return;
		}
		System.GC.Collect();
	}

	private IEnumerator PreCheckFilterUnits()
	{ 
		// Dictionary values are copied into a list when the coroutine starts, so units added
		// during the frames it spans are not checked.
		List< DRData.DRDataPlayerUnitInstance > InstanceUnitDataList = new List<DRData.DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
	    // The filter setting is initialised for the unit list before its entries are checked, and
	    // again for the encyclopedia list below.
	    DRSortUtility.InitializeFilterSetting(DRSortUtility.ListTypeID.UnitDataList);
	    for (int i = 0; i < InstanceUnitDataList.Count; i++)
		{
			DRSortUtility.PreCheckFilterUnits(InstanceUnitDataList[i].PlayerUnitBase);
			// Yields after items 0, 10, 20 and so on: the first unit is checked alone, then ten
			// more per frame.
			if (i % 10 == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		List< DRData.DRDataEncyclopediaEntry > PictorialUnitDataList = new List<DRData.DRDataEncyclopediaEntry>(DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values);
	    DRSortUtility.InitializeFilterSetting(DRSortUtility.ListTypeID.PictorialBookList);
	    for (int i = 0; i < PictorialUnitDataList.Count; i++)
	    {
	        DRSortUtility.PreCheckFilterUnits(PictorialUnitDataList[i].PlayerUnit);
			// Encyclopedia entries use a step of 15, so after the first entry fifteen are checked
			// per frame.
			if (i % 15 == 0)
			{
				yield return new WaitForEndOfFrame();
			}
	    }             
	}       
	
}
