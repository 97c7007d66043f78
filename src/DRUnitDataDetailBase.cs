/*
 * Holds inspector links to the HP, attack and recovery parameter managers; its empty virtual
 * Update exists for subclasses to override.
 */
using UnityEngine;

public class DRUnitDataDetailBase : MonoBehaviour {
	public DRUnitParamterUIManager			RefHpData;//!< @REF HPのデータ管理オブジェクト
	public DRUnitParamterUIManager			RefAttackPowerData;//!< @REF 攻撃力のデータ管理オブジェクト
	public DRUnitParamterUIManager			RefRecoveryData;//!< @REF 回復力のデータ管理オブジェクト

	#region UnityMethod
	protected virtual void Update () {
	}
	#endregion
}
