/*
 * Base for a synthesis demo scene that dresses icon objects already placed in the hierarchy with
 * materials loaded beforehand into DRSyntheticDirectionMaterialData. Start runs the overridable
 * Init and then Create, which sets up the base unit icon and then the material unit icons. The
 * base and material data must be set through SetBaseUnitData and SetMaterialUnitData before Create
 * runs, since a missing base unit or an empty material list makes the matching step do nothing.
 * Icons are found by name with a recursive search, and material icons beyond the selected count,
 * or beyond the loaded materials, are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public abstract class DRSyntheticDemoInitializer : MonoBehaviour
{
    //-----------------
    //protected メンバ変数
    //-----------------
    protected DRDataPlayerUnitInstance SelectBaseUnitData;
    protected List<DRDataPlayerUnitInstance> SelectMaterialUnitDataList;
    /// <summary>
    /// Collects the material icon objects that were shown; the list only grows.
    /// </summary>
    protected List<GameObject> DemoObjArray = new List<GameObject>();

    //----------------
    //Unity関係処理
    //----------------
    protected virtual void Start()
    {
        Init();
        Create();
    }

    //----------------
    //protected メソッド
    //----------------
    //毎回呼ばれると面倒なInit()を分割して毎変換呼ばれるやつ
    protected virtual void Init(){

    }

    //一連のInit()Create()を1回呼べば生成できるやつ
    protected void Create()
    {
        CreateUnitIconPrefab();
        CreateMaterialUnitIconPrefab();
    }

    //生成するベースユニットのアイコン情報
    protected void SetBaseUnitData(DRDataPlayerUnitInstance inst)
    {
        SelectBaseUnitData = inst;
    }

    //生成する素材ユニットのアイコン情報
    protected void SetMaterialUnitData(List<DRDataPlayerUnitInstance> inst)
    {
        SelectMaterialUnitDataList = inst;
    }

    protected virtual void CreateUnitIconPrefab()
    {
        if (SelectBaseUnitData == null)
        {
            return;
        }
        //元となるユニットアイコンはInspector上であらかじめ配置したものから探索
        GameObject obj = SearchUnitObj(this.gameObject, "MainUnit00");
        if (obj == null)
        {
            return;
        }
        SetBaseUnitIconData(obj);
    }

    protected virtual void CreateMaterialUnitIconPrefab()
    {
        if (SelectMaterialUnitDataList == null)
        {
            return;
        }
        if (SelectMaterialUnitDataList.Count == 0)
        {
            return;
        }

        //選ばれているユニットの数Unit_??のアイコンのみ生成(体力ゲージ周囲とかはここで設定、見た目のみの生成なので情報の引用のみ)
        int activeNum = SelectMaterialUnitDataList.Count;

        // Up to five slots named Unit_00 to Unit_04 are checked, since D2 pads the index to two
        // digits; a slot missing from the hierarchy is skipped.
        for (int i = 0; i < 5; ++i)
        {
            //元となるユニットアイコンはInspector上であらかじめ配置したものから探索
            GameObject obj = SearchUnitObj(this.gameObject, "Unit_" + i.ToString("D2"));
            if (obj == null)
            {
                continue;
            }

            // Slots at or past the number of selected materials are hidden; for example with three
            // materials, Unit_03 and Unit_04 are hidden and Unit_00 to Unit_02 are dressed.
            if (i > activeNum - 1)
            {
                if (obj.activeSelf == true)
                {
                    obj.SetActive(false);
                }
            }
            else
            {
                SetMaterialUnitIconData(obj, i);
                DemoObjArray.Add(obj);
            }
        }
    }

    //複数の名前交じりのユニットアイコンを検索するという独自メソッド
    protected GameObject SearchUnitObj(GameObject obj, string ObjName)
    {
        // Tries a direct child with the given name first, then searches each child's subtree depth
        // first and returns the first match, or null if none is found.
        if (obj.transform.Find(ObjName) != null)
        {
            return obj.transform.Find(ObjName).gameObject;
        }
        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            if (obj.transform.GetChild(i) != null)
            {
                GameObject o = SearchUnitObj(obj.transform.GetChild(i).gameObject, ObjName);
                if (o != null)
                {
                    return o;
                }
            }
        }
        return null;
    }

    //ベースユニットアイコンの見た目を設定
    protected void SetBaseUnitIconData(GameObject IconObj)
    {
        // A UITexture in the icon or its children gets the base unit material; without one, a
        // MeshRenderer on the icon itself is used if present.
        UITexture IconTexture = IconObj.GetComponentInChildren<UITexture>();
        if (IconTexture == null)
        {
            MeshRenderer IconRenderer = IconObj.GetComponent<MeshRenderer>();
                    if (IconRenderer)
                    {
                        IconRenderer.material = DRSyntheticDirectionMaterialData.BaseUnitFullTex;
                    }
        }
        else
        {
            IconTexture.material = DRSyntheticDirectionMaterialData.BaseUnitFullTex;
        }
    }

    //素材ユニットアイコンの見た目を設定
    protected void SetMaterialUnitIconData(GameObject IconObj, int Num)
    {
        // A slot with no loaded material at its index is hidden instead of dressed.
        if (Num >= DRSyntheticDirectionMaterialData.MaterialUnitIcons.Count)
        {
            if (IconObj.activeSelf == true)
            {
                IconObj.SetActive(false);
            }
            return;
        }

        MeshRenderer IconRenderer = IconObj.GetComponent<MeshRenderer>();
        IconRenderer.material = DRSyntheticDirectionMaterialData.MaterialUnitIcons[Num];
    }
}
