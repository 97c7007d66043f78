/*
 * Handles pausing during battle. Once the tutorial is finished, Escape resumes play if this script
 * stopped it, or otherwise opens the UI pause when the menu button is active. When the app goes to
 * the background during the active phase with time running, OnStopPlayButton shows a dark overlay,
 * pauses battle sound and sets the time scale to 0, and OnRestartButton undoes all three.
 */
using UnityEngine;
using DRData;

public class DRStopPlay : MonoBehaviour {
	public DRPauseCtrl RefPauseCtrl;
	public GameObject RefStopPlayDarkFadeObj;

	/// <summary>
	/// This flag is set by OnStopPlayButton and cleared by OnRestartButton, and Escape uses it to
	/// decide whether to resume.
	/// </summary>
	private bool IsStopPlay;		//	ゲームストップ中

	//	バトル中のキー入力関連
	void Update () {
		if ( ! DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ) {
			return;
		}

		// Escape is ignored while a popup exists or during the Continue phase.
		if ( Input.GetKeyUp( KeyCode.Escape ) && ! DRPopUpUtility.IsCreatedPopUp ) {
			
			if ( DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue ) {
				return;
			}
			
			if ( IsStopPlay ) {
				OnRestartButton();
			} else if(DRBattleMenuButtonActiveCtrl.Inst.IsButtonActive()) {
				RefPauseCtrl.OnUIPause();
			}


		}

	}

	/// <summary>
	/// ポーズ処理
	/// </summary>
	void OnApplicationPause ( bool isPause )
	{
		// Returning to the foreground does nothing here, because resuming is left to the player.
		if ( isPause == false ){
			return;
		}
		
		//  バトル：プリパレーション（待機）期間中かどうか
		if ( DRPhaseManager.Inst == null )
		{
			return;
		}

		//  バトル：アクティブ（有効）期間でないなら
		if ( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active )
		{
			return;
		}

		//  タイムスケールが最小値ならば
		if ( DRTime.GetTimeScale( DRTime.Group.PlayerUnit ) <= 0.0f )
		{
			return;
		}

		// ゲームが止まっているならば
		if ( Time.timeScale <= 0.0f )
		{
			// Play that is already frozen is not stopped a second time.
			return;
		}

		OnStopPlayButton();
	}

	//	機能用メソッド
	/// <summary>
	/// 停止ボタンを押したとき
	/// </summary>
	public void OnStopPlayButton () {
		// The stop only happens after all tutorials are finished.
		if ( DRTutorialUtility.IsEndAllTutorial() ) {

			RefStopPlayDarkFadeObj.SetActive( true );
            SysGame.Sound.PauseBattle();
            Time.timeScale = 0f;
			IsStopPlay = true;

			
		}
	}

	public void OnRestartButton() {
		RefStopPlayDarkFadeObj.SetActive( false );
        SysGame.Sound.ResumeBattle();
        // The time scale is set back to 1, whatever it was before the stop.
        Time.timeScale = 1f;
		IsStopPlay = false;
	}
}
