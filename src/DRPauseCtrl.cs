/*
 * Toggles the battle pause UI and keeps battle sound and DRTime.Paused in step: pausing sets the
 * flag, and unpausing, giving up and resetting all clear it.
 */
using UnityEngine;


public class DRPauseCtrl : MonoBehaviour {

	public GameObject	RefPauseUI;

	/// <summary>
	/// ポーズ
	/// </summary>
	public void OnUIPause() {
		RefPauseUI.SetActive(true);

		SysGame.Sound.PauseBattle();

		DRTime.Paused	= true;
	}

	/// <summary>
	/// ポーズ解除
	/// </summary>
	public void OnUIUnpause() {
		RefPauseUI.SetActive(false);
		
		SysGame.Sound.ResumeBattle();

		DRTime.Paused	= false;
	}

	/// <summary>
	/// 中断
	/// </summary>
	public void OnUIGiveup() {
		RefPauseUI.SetActive(false);
		
		SysGame.Sound.GiveupBattle();

		DRTime.Paused	= false;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void OnUIReset() {
		SysGame.Sound.ResumeBattle();
		
		DRTime.Paused	= false;

		// Sound and the pause flag are restored before the game resets.
		SysGame.Reset();
	}


}
