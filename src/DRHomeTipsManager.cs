/*
 * Drives the home navi icon and its fading tips window. OnStartScene resets all state, then shows
 * a returned-party notice if any party is back, or otherwise a pending-yell notice. Each notice
 * also shakes the icon after 0.7 seconds. Clicking the icon toggles the window, and every click
 * opens with the next advice tip. SettingTipsWindow is the single path for opening and closing: it
 * ignores calls while a fade runs, flips IsActiveTipsWindow, fills the label by TipsType, and
 * starts the alpha tween. The tween's finish callback clears IsTweenPlaying. Update auto-closes
 * the window after TipsDrawTime seconds by simulating a click.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;

public class DRHomeTipsManager : MonoBehaviour
{
	public enum TipsTypeID
	{
		Advice,			// 小ネタ.
		PresentNotice,	// エール受け取り.
		ReturnedPartyNotice,	// リターンパーティ.
	};

	public GameObject RefNaviIconObj;
	public UILabel RefTipsLabel;
	public TweenAlpha RefTipsTweenAlpha;
	public float TipsDrawTime = 10.0f;
	
	/// <summary>
	/// Must be set before SettingTipsWindow is called. It chooses the label text and the tween
	/// delay.
	/// </summary>
	private TipsTypeID TipsType;
	// 自動で閉じるようにする時に使う.
	private bool IsActiveTipsWindow;
	private bool IsTweenPlaying;

	/// <summary>
	/// Index into the values of TipDict. It advances on each advice display and wraps back to 0.
	/// </summary>
	private int NowTipsID;
	private float TipsTimerCount;	// 自動消去のためのタイマー.
	private int ReturnedPartyNum;
	private int StaminaRecoveryItemNum;

	void Update()
	{
		// シーンを抜けるときに Navi を終了させる.
		if (DRFadeUtility.CheckFadeOutStarted() && IsInvoking("OnShakeNaviIcon"))
		{
			CancelInvoke("OnShakeNaviIcon");
		}

		// 表示状態なら.
		if (IsActiveTipsWindow == false)
			return;
		else
		{
			// 規定の時間でオートクローズ.
			if (TipsTimerCount >= TipsDrawTime)
			{
				// The window is active here, so the simulated click closes it. If a fade is still
				// running, SettingTipsWindow returns before resetting the timer, so this call
				// repeats on each frame until the fade ends.
				OnNaviIconClick();
				return;
			}
			else
				TipsTimerCount += Time.deltaTime;
		}
	}

	public void OnStartScene()
	{
		// Setting alpha directly hides the window at once, with no tween and no finish callback.
		RefTipsTweenAlpha.value = 0.0f;
		IsActiveTipsWindow = false;
		IsTweenPlaying = false;

		if (IsInvoking("TipsWindowWaitEnd"))
			CancelInvoke("TipsWindowWaitEnd");
		if (IsInvoking("OnShakeNaviIcon"))
			CancelInvoke("OnShakeNaviIcon");
		
		if (TalkReturnedParty())
			return;
		if (TalkPresentBoxYell())
			return;
	}

	public void OnFinishScene()
	{
		RefTipsTweenAlpha.value = 0.0f;
		IsActiveTipsWindow = false;
		IsTweenPlaying = false;

		if (IsInvoking("TipsWindowWaitEnd"))
			CancelInvoke("TipsWindowWaitEnd");
		if (IsInvoking("OnShakeNaviIcon"))
			CancelInvoke("OnShakeNaviIcon");
	}

	public void OnNaviIconClick()
	{
		// Every click uses Advice, so a notice window also closes with the zero-delay fade.
		TipsType = TipsTypeID.Advice;
		// 演出とナビクリック時の処理.
		SettingTipsWindow();
	}

	//!< ナビが揺れるタイミングで呼んで、制御をわかりやすく起動と終了で統一したかった.
	public void OnShakeNaviIcon()
	{
		TweenRotation tween = RefNaviIconObj.GetComponent<TweenRotation>();
		
		// Resetting first makes a repeated shake start over from the beginning rather than
		// continue a finished tween.
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.Play(true);
		
		// SE.
		if (IsActiveTipsWindow == true)
		{
			SysGame.Sound.StopSE("SE_Cmn_Hide_Tips", SysSound.FadeTimeType.None);
			SysGame.Sound.PlaySE("SE_Cmn_Show_Tips", null);
		}
		else
		{
			SysGame.Sound.StopSE("SE_Cmn_Show_Tips", SysSound.FadeTimeType.None);
			SysGame.Sound.PlaySE("SE_Cmn_Hide_Tips", null);
		}
	}

	private void SettingTipsWindow()
	{
		if (IsTweenPlaying == true)
			return;

		TipsTimerCount = 0.0f;
		if (IsActiveTipsWindow == true)
		{
			// 閉じる処理（終了時のTweenに入る前にState変更していることに注意）.
			TweenTipsWindowAlpha(1.0f, 0.0f, this.gameObject, "FinishedTipsTweenAlpha");
			IsActiveTipsWindow = false;
			IsTweenPlaying = true;

			return;
		}

		IsActiveTipsWindow = true;
		IsTweenPlaying = true;
		RefTipsTweenAlpha.value = 0;

		switch (TipsType)
		{
		case TipsTypeID.Advice:
		{
			// 普通に表示する場合はこちら.
			List<DRDataTip> tipsDataList = new List<DRDataTip>(DRDataManager.Instance.MiscManager.TipDict.Values);
			// Literal backslash-n sequences in the description become real line breaks, and the
			// text is wrapped in label markup tags.
			RefTipsLabel.text = "[c]" + "[510000]" + tipsDataList[NowTipsID].Description.Replace("\\n", "\n") + "[-]" + "[/c]";
			NowTipsID++;
			if (NowTipsID >= DRDataManager.Instance.MiscManager.TipDict.Values.Count)
				NowTipsID = 0;
			break;
		}
		case TipsTypeID.PresentNotice:
		{
			RefTipsLabel.text = string.Format(Localization.Get("Tips_Message_StaminaRecovery"), StaminaRecoveryItemNum.ToString());
			break;
		}
		case TipsTypeID.ReturnedPartyNotice:
		{
			RefTipsLabel.text = string.Format(Localization.Get("Tips_Message_ReturnedParty"), ReturnedPartyNum.ToString());
			break;
		}
		}

		// 開く処理.
		TweenTipsWindowAlpha(0.0f, 1.0f, this.gameObject, "FinishedTipsTweenAlpha");
	}

	private void TweenTipsWindowAlpha(float fromValue, float toValue, GameObject eventReceiverObj, string functionName)
	{
		// Notices fade in after 0.7 seconds, the same delay as the icon shake invoked by the
		// notice paths.
		RefTipsTweenAlpha.delay = TipsType == TipsTypeID.Advice ? 0.0f : 0.7f;
		RefTipsTweenAlpha.from = fromValue;
		RefTipsTweenAlpha.to = toValue;
		RefTipsTweenAlpha.eventReceiver = eventReceiverObj;
		// The tween calls FinishedTipsTweenAlpha on this object when it ends, and that is the only
		// place IsTweenPlaying is cleared.
		RefTipsTweenAlpha.callWhenFinished = functionName;
		RefTipsTweenAlpha.ResetToBeginning();
		RefTipsTweenAlpha.enabled = true;
		RefTipsTweenAlpha.Play(true);
	}

	private void FinishedTipsTweenAlpha()
	{
		IsTweenPlaying = false;
	}

	//!< 帰還していたら発電する.
	private bool TalkReturnedParty()
	{
		List<DRDataParty> playerPartyOrderedList = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;

		ReturnedPartyNum = 0;
		for (int i = 0; i < playerPartyOrderedList.Count; ++i)
		{
			// Only parties with a SortieStatus are checked. One counts as returned when
			// CheckLimitTime reports its FeedbackScheduledTime reached against server time.
			if (playerPartyOrderedList[i].SortieStatus != null)
			{
				bool isReturned = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, playerPartyOrderedList[i].FeedbackScheduledTime.Value);
				if (isReturned)
				{
					ReturnedPartyNum += 1;
				}
			}
		}
		
		// Returning false lets OnStartScene fall through to the yell check. A returned-party
		// notice takes priority over yells.
		if (ReturnedPartyNum <= 0)
			return false;
		
		TipsType = TipsTypeID.ReturnedPartyNotice;
		SettingTipsWindow();
		Invoke("OnShakeNaviIcon", 0.7f);

		return true;
	}

	//!< 届いているエールが有るかを確認して、発電する.
	private bool TalkPresentBoxYell()
	{
		// The pending yell count comes from the network data. A positive count is shown in the
		// stamina-recovery message.
		StaminaRecoveryItemNum = DRTemporaryGameData.Network.YellCount;
		
		if (StaminaRecoveryItemNum <= 0)
			return false;
		
		// 表示を行う.
		TipsType = TipsTypeID.PresentNotice;
		SettingTipsWindow();
		Invoke("OnShakeNaviIcon", 0.7f);
		return true;
	}
}
