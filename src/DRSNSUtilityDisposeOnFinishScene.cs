/*
 * On scene finish, disposes the existing SNS singleton unless an assigned conditioner says no.
 * With no conditioner, it always disposes.
 */
using UnityEngine;

public class DRSNSUtilityDisposeOnFinishScene : MonoBehaviour {

	[SerializeField]private DRSNSUtilityDispoaseConditionBase refConditioner;

	private void OnFinishScene(){
		if( !DRSNSUtility.IsExist ) return;
		if( refConditioner != null && !refConditioner.IsDispose() ) return;
		DRSNSUtility.Inst.Dispose();
	}
}
