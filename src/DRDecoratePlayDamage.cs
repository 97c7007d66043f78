/*
 * Has the parent run CreateDamageEffect by message, requiring a receiver, then ends in the same
 * call.
 */
using static DRConstant;
using UnityEngine;

public class DRDecoratePlayDamage : DRDecorateSimpleUpdate
{
    protected override void LatterAction()
    {
		transform.parent.SendMessage("CreateDamageEffect", SendMessageOptions.RequireReceiver);
		End();
    }
}
