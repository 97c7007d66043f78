/*
 * Builds a synthesis demo around the selected evolution base unit and up to five material icons.
 * Init runs the base setup first and then assigns the base unit from DRTemporaryGameData.
 * CreateMaterialUnitIconPrefab pairs child slots with the textures in
 * DRSyntheticDirectionMaterialData, hides any slot that has no texture, and adds the filled slots
 * to DemoObjArray.
 */
using UnityEngine;
using System;
using DRData;

public class DRRevolutionDemoInitializer : DRSyntheticDemoInitializer
{
    [SerializeField] private MeshRenderer RefUnitMeshRenderer;


    protected override void Init()
    {
        base.Init();

        this.SetBaseUnitData(DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData);
    }

    protected override void CreateMaterialUnitIconPrefab()
    {
        if (DRSyntheticDirectionMaterialData.MaterialUnitIcons == null || DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count == 0) { return; }
        int count = DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count;
        // The number of slots is fixed at five, named Unit_00 to Unit_04 because "D2" pads the
        // index. With 3 icons, slots 0 to 2 get materials and slots 3 and 4 are hidden.
        for (int i = 0; i < 5; i++) {
            GameObject Obj = this.SearchUnitObj(this.gameObject, "Unit_" + i.ToString("D2"));
            if (Obj == null) { continue; }

            if (i > count - 1) {
                if (Obj.activeSelf) { Obj.SetActive(false); }
                continue;
            }
            this.SetMaterial(Obj, i);

            DemoObjArray.Add(Obj);
        }
    }

    private void SetMaterial(GameObject IconObj, int Num)
    {
        if (Num >= DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count) {
            if (IconObj.activeSelf) { IconObj.SetActive(false); }
            return;
        }
        MeshRenderer IconRenderer = IconObj.GetComponent<MeshRenderer>();
        // Assigning .material gives this renderer its own material instance, so other icons
        // sharing the source material are unaffected.
        IconRenderer.material = DRSyntheticDirectionMaterialData.MaterialUnitIcons[Num];
    }
    
    // マテリアル素材のユニットアイコンがフェードアウトした時に呼ばれる
    public void OnFinishedUnitTextureTween()
    {
        // Only the reference unit's renderer object is hidden. The material icons stay as they
        // are.
        RefUnitMeshRenderer.gameObject.SetActive(false);
    }
}
