/*
 * Popup shown when a treasure is collected. It closes from its close button or the Android back
 * button, and its balloon arrow is placed 9 units left of the given x.
 */
using UnityEngine;

/// <summary>
/// トレジャーを取得したときのポップアップ
/// </summary>
public class DRMissionPopUpGetTreasure : DRPopUpWindowBase {
	public GameObject	RefBalloonArrow;
	public UILabel		RefTreasurNameLabel;
	
	private void Update() {
		if(this.IsPushingAndroidBackButton()) {
			this.OnPushCloseButton();
		}
	}
	
	/// <summary>
	/// バルーンの矢印位置を設定
	/// </summary>
	/// <param name="PosX">Position x.</param>
	public void SetBalloonArrowPos(float PosX) {
		Vector3		ArrowPos = this.RefBalloonArrow.transform.localPosition;
		
		ArrowPos.x = PosX - 9.0f;
		this.RefBalloonArrow.transform.localPosition = ArrowPos;
	}
	
	public void OnPushCloseButton() {
		this.ClosePopUpWindow();
	}
}
