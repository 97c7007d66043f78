/*
 * Sends GodSummonDemoEnd to the parent's components once. IsCalled blocks repeat sends on later
 * triggers.
 */
using UnityEngine;
/// <summary>
/// 召喚神のデモ終了を知らせるエフェクト.
/// </summary>
public class DRDecorateGodSummonDemoEnd : DRDecorateSimpleUpdate 
{
	private bool IsCalled;		// Messageを送ったかどうかのフラグ.
	
	protected override void LatterAction () 
	{
		if(IsCalled)
		{
			return;
		}
		
		transform.parent.SendMessage("GodSummonDemoEnd");
		IsCalled = true;
	}
}
