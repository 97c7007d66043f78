using UnityEngine;


/// <summary>
/// インターバルフェイズ制御クラス
/// </summary>
public class DRIntervalPhaseCtrl : DRPhaseCtrlBase {

	/// <summary>
	/// 敵カットイン表示ラベル
	/// </summary>
	public UILabel	RefEnemyCutInLabel;


	/// <summary>
	/// 有効化時処理
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();

		DRBattleUtility.Inst.BroadcastMessageForControllers("OnIntervalStarted");
	}

	/// <summary>
	/// 無効化時処理
	/// </summary>
	protected override void OnDisable() {
		base.OnDisable();

		// Only hides the UI; OnEnable does not show it, so it must already have been shown
		// elsewhere.
		NGUITools.SetActive(RefPhaseUIObj, false);
	}
}
