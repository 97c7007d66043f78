/*
 * Zeroes TimeCounter on every DRDecorateSimpleUpdate under the parent, this one included, then
 * deactivates the parent.
 */
using UnityEngine;
/// <summary>
/// エフェクトの親オブジェクトを非アクティブにするエフェクト.
/// </summary>
public class DRDecorateInvalidatedParentObject : DRDecorateSimpleUpdate
{
	private bool IsParentDecoratorTimeSetZero = true;
	
	protected override void LatterAction ()
	{
		GameObject parentObj = transform.parent.gameObject;
		if(IsParentDecoratorTimeSetZero)
		{
			foreach(DRDecorateSimpleUpdate decorateScr in parentObj.GetComponentsInChildren<DRDecorateSimpleUpdate>())
			{
				decorateScr.TimeCounter = 0f;
			}
		}
		parentObj.SetActive(false);
	}
}
