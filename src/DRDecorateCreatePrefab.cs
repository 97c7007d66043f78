/*
 * Spawns its single configured prefab through the base Create, marking it as the last spawn.
 */
using UnityEngine;

/// <summary>
/// エフェクトを指示したTransformの子部分に生成するScript（3D向け）.
/// </summary>
public class DRDecorateCreatePrefab : DRDecorateCreatePrefabBase 
{
	[SerializeField]
	private SetData	Data;
	
	protected override void LatterAction () 
	{
		// Passing true schedules this object's own destruction and disables this component.
		Create(Data, true);
	}
}
