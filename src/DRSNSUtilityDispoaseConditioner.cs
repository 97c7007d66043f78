/*
 * Lets a scene decide whether the SNS singleton is dropped when it ends, by comparing the next
 * scene's name with an inspector list.
 */
using UnityEngine;
using System.Collections.Generic;

//
// 基底
//
public abstract class DRSNSUtilityDispoaseConditionBase : MonoBehaviour{
	public abstract bool IsDispose();
}

//
// 遷移先のシーンを指定
//
public class DRSNSUtilityDisposeConditionNextSceneSpecify : DRSNSUtilityDispoaseConditionBase{

	[SerializeField]private List<string> sceneNameList;

	private static System.Predicate<string> bsm;
	[SerializeField]private bool isDisposeWhenContains;

	// オーバーライド
	public override bool IsDispose(){
		// "Name in list" is compared with isDisposeWhenContains. With list ["A"] and the flag
		// true, moving to A disposes. With the flag false, moving to any scene except A disposes.
		return this.sceneNameList.FindIndex( (string s) =>{ return s == DRSceneTransCtrl.Inst.NextSceneName; } ) != -1 == isDisposeWhenContains;
	}
}
