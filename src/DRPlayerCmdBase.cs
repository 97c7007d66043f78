/*
 * Base for player commands: on start it stores the character controller as DRPlayerCtrl and caches
 * its PlayerObjTrans for subclasses.
 */
using UnityEngine;

public abstract class DRPlayerCmdBase : DRCharacterCmdBase
{
	public DRPlayerCtrl PlayerCtrl { get; protected set; }
	public Transform PlayerTrans { get; protected set; }

    public override void OnStartCmd (DRCharacterCtrlBase ctrl)
    {
		base.OnStartCmd (ctrl);
		// ctrl must be a DRPlayerCtrl. Otherwise the cast yields null and the next line throws.
		PlayerCtrl = ctrl as DRPlayerCtrl;
        PlayerTrans = PlayerCtrl.PlayerObjTrans;
    }

    public override void OnFinishCmd ()
    {
		base.OnFinishCmd ();
    }
}
