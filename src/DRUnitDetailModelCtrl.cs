/*
 * Shows the 3D model on a unit detail screen for either an owned unit instance or a base
 * encyclopedia unit. Each Setting method records the model type, destroys the previous model,
 * clears the command stack and loads the new character. OnGenerateFinished then sets up the model
 * on the 2DDefault layer and applies the ClassModelTransformList entry whose 1-based position
 * equals the unit's class value. Update keeps the animation controller ticking and restarts the
 * looping natural animation whenever nothing is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// DRUnitDetailModelCtrlクラス.
/// UnitDetailシーンでのモデル用Ctrl
/// </summary>
public class DRUnitDetailModelCtrl : DRUnitModelUIViewControlBase
{
    /// <summary>
    /// Entry i holds the transform for class value i + 1, so the list order must follow the class
    /// numbering.
    /// </summary>
    public List<ModelTransform> ClassModelTransformList = new List<ModelTransform>();

	private void Update()
    {

        if (AnimCtrl != null)
        {
            AnimCtrl.Update();

            // The controller is updated before the model check, so it keeps ticking even while no
            // model exists.
            if (Model == null)
                return;

            if (!AnimCtrl.IsPlayingAnim())
            {
                //ナチュラルアニメーションを再生する.
                PlayAnimation(DRConstant.AnimType.Natual, true);
            }
        }
    }

    //シーン開始.
    private void OnStartScene()
    {
        // The parent object becomes CtrlsObj and is put on the 2DDefault layer, the same layer
        // that OnGenerateFinished passes for the model.
        CtrlsObj = gameObject.transform.parent.gameObject;
        CtrlsObj.layer = LayerMask.NameToLayer("2DDefault");
    }

    //シーン終了.
    private void OnFinishScene()
    {
        ModelDestroy();
    }

    //ユーザーユニットのモデルを生成.
    public void SettingUserUnitModel(DRDataPlayerUnitInstance unitData)
    {
        // The type is set before loading because OnGenerateFinished uses it to choose between
        // UnitData and UnitBaseData.
        UnitModelType = UnitModelTypeID.InstanceUnitData;

        //生成前に破棄する
        ModelDestroy();

        UnitData = unitData;

        CmdList = new Stack<DRCharacterCmdBase>();

        //現在の装備品情報からモデルをロード.
        LoadCharacter(UnitData);
    }

    //図鑑ユニットのモデルを生成.
    public void SettingPictorialBookUnitModel(DRDataPlayerUnitBase unitData)
    {
        UnitModelType = UnitModelTypeID.BaseUnitData;

        //生成前に破棄する
        ModelDestroy();

        UnitBaseData = unitData;

        CmdList = new Stack<DRCharacterCmdBase>();

        //現在の装備品情報からモデルをロード.
        LoadCharacter(UnitBaseData);
    }

    //モデルの生成終了処理
    protected void OnGenerateFinished(GameObject playerModelObj)
    {
        SetUpModelData(playerModelObj, "2DDefault", DRConstant.AnimType.Natual);

        //ミドルクラスセットアップ
        for (int i = 0; i < ClassModelTransformList.Count; i++)
        {
            //ユーザーユニットのモデル.
            if (UnitModelType == UnitModelTypeID.InstanceUnitData)
            {
                // The fields are copied into a new ModelTransform, so the Golem scale change below
                // applies to the copy and leaves the list entry unchanged.
                ModelTransform modelTransform = new ModelTransform();
                modelTransform.ModelPosition = ClassModelTransformList[i].ModelPosition;
                modelTransform.ModelRotation = ClassModelTransformList[i].ModelRotation;
                modelTransform.ModelScale = ClassModelTransformList[i].ModelScale;

                //Golem Large
                if (UnitData.Class == EClass.Golem && UnitData.SkeletonID == 11)
                    modelTransform.ModelScale = modelTransform.ModelScale * 1.1f;

                // Every entry is tried, but SetUpUserUnitTransform passes only the one where i + 1
                // equals the unit's class value. If no index matches, no transform is applied.
                SetUpUserUnitTransform(i + 1, modelTransform);
            }
            //図鑑ユニットのモデル.
            else if (UnitModelType == UnitModelTypeID.BaseUnitData)
            {
                SetUpPictorialBookUnitTransform(i + 1, ClassModelTransformList[i]);
            }
        }
    }

    //ユーザーユニットのモデルトランスフォームパラメーターのセットアップ.
    private void SetUpUserUnitTransform(int classID, ModelTransform modelTransform)
    {
        // A missing unit leaves the model transform as SetUpModelData set it.
        if (UnitData == null)
        {
            return;
        }

        if (classID != (int)UnitData.Class)
        {
            return;
        }

        SetUpModelTransform(modelTransform);
    }
    //図鑑ユニットのモデルトランスフォームパラメーターのセットアップ.
    private void SetUpPictorialBookUnitTransform(int classID, ModelTransform modelTransform)
    {
        if (UnitBaseData == null)
        {
            return;
        }

        if (classID != (int)UnitBaseData.Class)
        {
            return;
        }

        SetUpModelTransform(modelTransform);
    }
}
