/*
 * When triggered, destroys the parent object, which removes this object and its siblings along
 * with it.
 */
using UnityEngine;
/// <summary>
/// エフェクトアセットを破棄するScript.
/// </summary>
public class DRDecorateDestroyParentObject : DRDecorateSimpleUpdate
{
	protected override void LatterAction ()
	{
		// エフェクトの親オブジェクトを破棄する.
		Destroy(transform.parent.gameObject);
	}
}
