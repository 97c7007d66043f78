/*
 * Plays the Natual animation with its second argument true when the command starts; each frame
 * then just runs the base Update.
 */
using UnityEngine;

public class DRPlayerIdleCmd : DRPlayerCmdBase
{
    //説明：非戦闘シーンにてプレイヤーのアニメーションを処理するクラス??
	public override void OnStartCmd (DRCharacterCtrlBase ctrl) {
		base.OnStartCmd (ctrl);
		
		// 待機
        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
	}
	
	protected override void Update () {
		base.Update ();
	}
}
