/*
 * Displays a recommended unit's model in a UI view. SettingRecommendModel destroys the previous
 * model, shows a loading object and loads the new unit. Update ticks the animation controller and
 * hides the loading object once Model exists. Each call to OnModelAnimationPlay plays the next
 * entry in PlayAnimationList, wrapping around and skipping entries the model has no clip for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRRecommendUnitModelCtrl : DRUnitModelUIViewControlBase {

	public ModelTransform UnitModelTransform;

	public List<DRConstant.AnimType> PlayAnimationList = new List<DRConstant.AnimType>();
	private int AnimationPlayCount = 0;

	public GameObject RefModelLoadingObj;

	public void OnStartScene() {
		// The parent object becomes CtrlsObj and is moved to the 2DDefault layer, the same layer
		// OnGenerateFinished gives the model.
		CtrlsObj = base.gameObject.transform.parent.gameObject;

		CtrlsObj.layer = LayerMask.NameToLayer("2DDefault");
	}

	public void Update() {
		if(AnimCtrl != null) {
			AnimCtrl.Update();
		}

		if(Model != null) {
			if(RefModelLoadingObj.activeSelf) {
				RefModelLoadingObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// モデルの生成と再生するアニメーションリストを作成する
	/// </summary>
	public void SettingRecommendModel(DRData.DRDataPlayerUnitBase recommendUnitData) {
		// Resetting the index makes a newly set unit start from the first animation in the list.
		AnimationPlayCount = 0;
		RefModelLoadingObj.SetActive(true);
		ModelDestroy();

			UnitModelType = DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData;
			UnitBaseData = recommendUnitData;

		//摸られたコマンド
		CmdList = new Stack<DRCharacterCmdBase>();
		LoadCharacter(UnitBaseData);
	}

	/// <summary>
	/// アニメーションの再生、再生タイプによって何度かタッチすれば違うアニメーション再生
	/// </summary>
	public void OnModelAnimationPlay() {
		if(Model == null) {
			return;
		}

		if(PlayAnimationList.Count <= 0) {
			return;
		}

		PlayAnimation(PlayAnimationList[AnimationPlayCount], false);

		// The index advances with wrap-around. In a list of 3, index 2 becomes 0.
		AnimationPlayCount++;
		if(AnimationPlayCount >= PlayAnimationList.Count) {
			AnimationPlayCount = 0;
		}

		//再生ができないアニメーションならインデックスをスルーさせる
		int skipCount = 0;
		// skipCount limits the loop to one pass over the list, so it stops even when no clip can
		// be played. For example, with [A, B, C], if the index lands on B and the model has no
		// clip for B, it moves on to C.
		while(skipCount < PlayAnimationList.Count && AnimCtrl.RefAnim[AnimCtrl.GetAnimName(PlayAnimationList[AnimationPlayCount])] == null) {
			skipCount++;
			AnimationPlayCount++;
			if(AnimationPlayCount >= PlayAnimationList.Count) {
				AnimationPlayCount = 0;
			}
		}
	}

	protected void OnGenerateFinished(GameObject playerModelObj)
	{
		// The model is set up on the 2DDefault layer with the Natual animation, and then
		// UnitModelTransform is applied to it.
		SetUpModelData(playerModelObj, "2DDefault", DRConstant.AnimType.Natual);

		SetUpModelTransform(UnitModelTransform);
	}
}
