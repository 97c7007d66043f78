/*
 * Builds per-player skill cut-in data and plays the cut-in. Init fills one entry per player
 * controller with the skill name, skill texture material and two voice lists, and loads four
 * prefabs. PlayCutin spawns an effect and a cut-in object under the shared 2D foreground, tints
 * the effect by the active player's element and plays a random voice. Update removes the effect
 * once the cut-in object is gone. DestroyObject removes the spawned objects, while
 * DestroyMaterials removes the entries and their materials.
 */
using UnityEngine;
using System.Collections.Generic;

/* スキルカットイン生成クラス.
 DRActivePhaseCtrlのPreparePhaseの中でインスタンスを生成すること */
public class DRSkillCutinCreator : MonoBehaviour
{
    public class SkillCutinObjectElem
    {
        // 生成されたオブジェクトにセットするマテリアル
        public Material SkillCutinMaterial = null;
        // 生成されたオブジェクトにセットするテキスト
        public string SkillCutinLabel = string.Empty;
        // カットイン再生時に使うボイスリスト
        public List<DRData.DRDataVoice> SkillCutinVoiceList = new List<DRData.DRDataVoice>();
        // 奥義カットイン再生時に使うボイスリスト
        public List<DRData.DRDataVoice> SuperSkillCutinVoiceList = new List<DRData.DRDataVoice>();
    } // SkillCutinObjectElem


    // freak星3
    GameObject SkillCutinDemoPref = null;
    // freak星5
    GameObject SuperSkillCutinDemoPref = null;

    // SkillCutin用のカットインエフェクト.
    GameObject BaseEffect = null;
    // SuperSkillCutin用のカットインエフェクト.
    GameObject SuperEffect = null;

    /// <summary>
    /// These hold the latest pair from PlayCutin. Each call overwrites both, so DestroyObject and
    /// Update only see the most recent pair.
    /// </summary>
    GameObject CreatedObj = null;
    GameObject CreatedEff = null;

    /// <summary>
    /// One entry per player controller, in controller order; players without an active skill get an empty entry.
    /// </summary>
    List<SkillCutinObjectElem> CutinObjectList = new List<SkillCutinObjectElem>();

    /* 情報のロード、プレハブのロードを行う. */
    public void Init()
    {
        // CutinObjectListにデータを追加する。
        int loop = DRPlayerManager.Inst.RefPlayerCtrls.Length;
        // Players without an active skill get an empty entry, so list indexes match controller
        // indexes.
        for (int i = 0; i < loop; ++i)
        {
            var unitData = DRPlayerManager.Inst.RefPlayerCtrls[i].UnitData;

            if (unitData.ActiveSkill == null)
            {
                CutinObjectList.Add(new SkillCutinObjectElem());
                continue;
            }

            string skillCutinText = unitData.ActiveSkill.Name;
            Material loadMaterial = null;
            // The returned material is kept in the entry and later destroyed by DestroyMaterials.
            // Entries for players without a skill keep a null material.
            loadMaterial = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitSkill, unitData, loadMaterial, null, false);

            // リストにデータ登録.
            SkillCutinObjectElem elements = new SkillCutinObjectElem();
            elements.SkillCutinLabel = skillCutinText;
            elements.SkillCutinMaterial = loadMaterial;
            elements.SkillCutinVoiceList = unitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SkillCutin);
            elements.SuperSkillCutinVoiceList = unitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SuperSkillCutin);
            // Entries are only appended. A second Init without DestroyMaterials first leaves the
            // old entries at the front and adds duplicates after them.
            CutinObjectList.Add(elements);
        }

        // Each prefab is loaded only while its field is null, so repeated Init calls reuse the
        // prefabs already loaded.
        if (SkillCutinDemoPref == null)
        {
            SkillCutinDemoPref = Resources.Load("UI/Battle/DRD/UiBattleSkillCutInDemo_01") as GameObject;
        }
        if (SuperSkillCutinDemoPref == null)
        {
            SuperSkillCutinDemoPref = Resources.Load("UI/Battle/DRD/UiBattleSkillCutInDemo_02") as GameObject;
        }
        if (BaseEffect == null)
        {
            BaseEffect = Resources.Load("UI/Battle/Prefabs/UiBattleSkillCutInDemo_02_effect") as GameObject;
        }
        if (SuperEffect == null)
        {
            SuperEffect = Resources.Load("UI/Battle/Prefabs/UiBattleSkillCutInDemo_03_effect") as GameObject;
        }

        IsLoaded = true;
    }

    public bool IsLoaded
    {
        get;
        protected set;
    }

    void Update() {
        if (!IsLoaded) {
            return;
        }

        // Unity reports destroyed objects as null. Once the cut-in object has been destroyed, the
        // leftover effect is removed here too. CreatedEff is not reset, but afterwards it compares
        // equal to null, so this branch stops firing.
        if (CreatedObj == null && CreatedEff != null)
        {
            Destroy(CreatedEff);
        }
    }

    /// <summary>
    /// index must fall within CutinObjectList, so Init has to run first. isSuper switches the
    /// prefab, effect and voice list together. Returns the chosen voice's skip flag, or false when
    /// the list is empty.
    /// </summary>
    public bool PlayCutin(int index, bool isSuper = false) // index : PlayerCtrllの要素数を入れる.ATTACK_TYPE(Skill,Support)は関係ない.
    {
        // カットイン時のボイスの再生.
        bool isSkip = false;
        if (isSuper)
        {
            CreatedEff = DRUtility.Instantiate(SuperEffect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
            CreatedObj = DRUtility.Instantiate(SuperSkillCutinDemoPref, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
            isSkip = this.PlayCutinVoice(CutinObjectList[index].SuperSkillCutinVoiceList);
        }
        else
        {
            CreatedEff = DRUtility.Instantiate(BaseEffect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
            CreatedObj = DRUtility.Instantiate(SkillCutinDemoPref, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
            isSkip = this.PlayCutinVoice(CutinObjectList[index].SkillCutinVoiceList);
        }
        ChangeEffectColor(CreatedEff);

        // スキップ判定
        return isSkip;
    }

    //カットインで使うオブジェクトの情報を返す.
    public SkillCutinObjectElem GetCutinInfo(int index) {
        // Returns the stored entry itself, so edits made through it are seen by later readers.
        return CutinObjectList[index];
    }

    public void ChangeCutinLabelName(int index, string name) {
        CutinObjectList[index].SkillCutinLabel = name;
    }

    // スキルカットインで使用していたマテリアルの破棄.
    public void DestroyMaterials()
    {
        // Materials are destroyed and the list is emptied. GetCutinInfo and PlayCutin need a new
        // Init after this.
        foreach (SkillCutinObjectElem element in CutinObjectList)
        {
            Destroy(element.SkillCutinMaterial);
            element.SkillCutinMaterial = null;
        }
        CutinObjectList.Clear();
    }

    // 生成したオブジェクト群の削除
    public void DestroyObject()
    {
        // Only the spawned objects are removed here. Entries and materials stay until
        // DestroyMaterials.
        if (CreatedEff != null)
        {
            Destroy(CreatedEff);
            CreatedEff = null;
        }

        if (CreatedObj != null)
        {
            Destroy(CreatedObj);
            CreatedObj = null;
        }

        IsLoaded = false;
    }

    // カットインエフェクトの色を変更.
    private void ChangeEffectColor(GameObject eff)
    {
        // アクティブなキャラの属性を取得する。
        var activePlayerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
        // The tint comes from the currently active player, not from the index passed to PlayCutin.
        // The element goes to int and back through IntToAttribute before it is mapped to a color.
        int partyMemberElement = (int)activePlayerCtrl.UnitData.Element;

        // パーティクルの色
        ParticleSystem[] particleSystems = eff.GetComponentsInChildren<ParticleSystem>();
        // Every ParticleSystem in the effect and its children gets the same start color.
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.startColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute(partyMemberElement));
        }
    }

    /*--------------------------------------------------------*/
    // カットイン再生時のボイス再生（SEではなくVOICE再生）.
    /*--------------------------------------------------------*/
    private bool PlayCutinVoice(List<DRData.DRDataVoice> voiceList)
    {
        // Random.Range with int bounds excludes the upper bound, so with 3 voices the pick is
        // index 0, 1 or 2. An empty list gives null, and no voice plays.
        DRData.DRDataVoice dataVoice = voiceList.Count <= 0 ? null : voiceList[Random.Range(0, voiceList.Count)];
        if (dataVoice != null)
        {
            SysGame.Sound.PlayUnitVoice(dataVoice.VoiceID);
        }

        return dataVoice == null ? false : dataVoice.IsSkipSkillAttackVoice;
    }
}
