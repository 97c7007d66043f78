/*
 * Fills one row of the evolution-pattern list: the target unit's face icon, one slot per required
 * material with how many matching units the player owns, the gold cost, and whether the select
 * button is usable. SetUpUnitData does all of this and stores the pattern.
 * OnUnitDetailButtonClick, OnPatternSelectButtonClick and the per-frame money check read that
 * stored pattern later, so SetUpUnitData must run first. Picking a pattern copies its ID, target
 * unit and material list into the shared evolution temp data before moving to the synthesis scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// 進化シーンのUIマネージャ
/// </summary>
public class DREvolutionPatternData : MonoBehaviour
{
    /// <summary>
    /// Serializable view of the target unit's icon, dark overlay, question icon and button
    /// collider, wired in the inspector.
    /// </summary>
    [System.Serializable]
    public class UnitData
    {
        public UITexture UnitIconTexture;
        public UISprite DarkFadeSprite;
        public UISprite QuestionIconSprite;
        public BoxCollider2D SelectButtonCollider;
        public long UnitInstanceID = -1L;
    }

    /// <summary> ユニット情報 </summary>
    public UnitData EvolutionUnitData;

    /// <summary> 進化に必要なゴールド </summary>
    public UILabel RefEvolutionMoneyLabel;

    public GameObject RefSelectButtonObj;

    /// <summary> 進化する先のユニットデータ </summary>
    public DREvolutionPatternBaseUnitData RefEvolutionBaseUnitData;

    public Transform RefTweenParentTransform;

    /// <summary> UI管理クラス </summary>
    private DRUIMoveSceneStart SlideFadeUIData = null;

    /// <summary> ユニット進化データ </summary>
    private DRData.DRDataEvolution EvolutionData = null;

    /// <summary>
    /// One UI slot per required material; slots beyond the pattern's material count are reset and
    /// left empty.
    /// </summary>
    public List<DRSelectEvolutionNeedMaterialUnitData> EvolutionNeedMaterialUnitDataList = new List<DRSelectEvolutionNeedMaterialUnitData>();

    /// <summary>
    /// Instance IDs of the owned units chosen to cover the materials, at most one per slot; its
    /// count decides whether evolving is allowed.
    /// </summary>
    private List<long> MaterialUnitIdList = new List<long>();
    private List<long> LockUnitIdList = new List<long>();
    /// <summary>
    /// Number of owned units matching the current slot's material, restarted at zero for each slot.
    /// </summary>
    private int HaveUnitCount = 0;

    /// <summary>
    /// 毎フレーム毎の更新
    /// </summary>
    private void Update()
    {
        UpdateMoneyLabelTween();
    }

    /// <summary>
    /// 進化画面のセットアップを行います
    /// </summary>
    /// <param name="evolutionData">進化のデータ</param>
    /// <param name="slideFadeUIData">UI管理クラス</param>
    public void SetUpUnitData(DRData.DRDataEvolution evolutionData, DRUIMoveSceneStart slideFadeUIData)
    {
        EvolutionData = evolutionData;
        SlideFadeUIData = slideFadeUIData;

        // 現在ユニットを設定
        if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData != null)
        {
            // The base unit row is refreshed whenever temp data holds one, even when the pattern
            // or UI manager is null and the rest is skipped.
            RefEvolutionBaseUnitData.SetUpUnitData(DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData, slideFadeUIData);
        }

        if ((null == evolutionData) || (slideFadeUIData == null))
        {
            return;
        }

        // 進化ユニットを設定
        DRUtility.AsyncLoadAssetBundle(
            DRConstant.DetailedAssetBundleType.TexUnitFace,
            EvolutionData.EvolutionUnit,
            EvolutionUnitData.UnitIconTexture);

        // Cleared so a row reused by the scroll list starts with no chosen materials.
        MaterialUnitIdList.Clear();
        LockUnitIdList.Clear();

        // 素材ユニットを設定
        for (int i = 0; i < this.EvolutionNeedMaterialUnitDataList.Count; i++)
        {
            this.HaveUnitCount = 0;
            // Every slot is reset first; slots past the pattern's material count stop there.
            this.EvolutionNeedMaterialUnitDataList[i].ResetUnitData(this.SlideFadeUIData);
            if (EvolutionData.MaterialUnitList.Count <= i)
            {
                continue;
            }

            // Becomes true once a unit has been chosen for this slot, so at most one unit per slot
            // is recorded.
            bool isLimitOver = false;

            // 使用可能なクラスかがチェック
            bool isUsableClass = DRCommonUIUtility.CheckUsableUnitClass(this.EvolutionData.MaterialUnitList[i].Class);

            foreach (DRData.DRDataPlayerUnitInstance unitData in DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values)
            {
                // 合成先のインスタンスIDを除く
                if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID == unitData.ID)
                {
                    continue;
                }

                // 素材ユニットだったら
                if (EvolutionData.MaterialUnitList[i].ID == unitData.PlayerUnitBase.ID)
                {
                    // Every matching unit counts toward the owned number, including ones in a
                    // party, favorited, or already chosen for an earlier slot.
                    this.HaveUnitCount++;

                    // A unit is chosen only if no earlier slot took it and it is in no party, no
                    // support party and not favorited. Example: material A fills slots 0 and 1,
                    // and owned A units are X (favorited), Y and Z. Slot 0 counts 3 and chooses
                    // the first free one met, say Y. Slot 1 also counts 3, skips Y as already
                    // taken and chooses Z.
                    if (false == isLimitOver)
                    {
                        // すでに素材となっているなら
                        if (MaterialUnitIdList.Contains(unitData.ID))
                        {
                        }
                        else
                        {
                            // パーティ所属、お気に入りだったら
                            if ((unitData.PartyList.Count > 0) ||
                                (unitData.SupportUnitPartyList.Count > 0) ||
                                (unitData.Favorite == true))
                            {
                            }
                            else
                            {
                                // 素材ユニット登録
                                MaterialUnitIdList.Add(unitData.ID);
                                isLimitOver = true;
                            }
                        }
                    }
                }
            }

            // 図鑑ステータスが未取得なら暗くする
            EvolutionUnitData.DarkFadeSprite.gameObject.SetActive(!(EvolutionData.EvolutionUnit.EncyclopediaEntry.CollectionStatus == DRData.ECollectionStatus.Owned));
            // ハテナアイコンは表示しない
            EvolutionUnitData.QuestionIconSprite.gameObject.SetActive(false);
            EvolutionUnitData.SelectButtonCollider.enabled = true;

            // Passes the slot index, the owned count, whether a unit was chosen and whether the
            // class is usable.
            this.EvolutionNeedMaterialUnitDataList[i].SetUpUnitData(this.EvolutionData.MaterialUnitList[i], i, this.HaveUnitCount, isLimitOver, isUsableClass, true);
        }

        // The cost comes from a table keyed by the target unit's rank.
        int needGoldNum = DRData.DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue(this.EvolutionData.EvolutionUnit.Rank);

        // Enough gold turns the label white. Otherwise the color is left to UpdateMoneyLabelTween,
        // which applies the shared insufficient-money tween color every frame.
        if (needGoldNum <= DRData.DRDataManager.Instance.EconomyManager.Gold)
        {
            RefEvolutionMoneyLabel.color = Color.white;
        }

        RefEvolutionMoneyLabel.text = needGoldNum.ToString();

        // Evolving needs one chosen unit per required material: 2 chosen of 2 enables the button,
        // while 1 of 2 grays it out.
        bool bCanEvolve = MaterialUnitIdList.Count >= EvolutionData.MaterialUnitList.Count;
        DRCommonUIUtility.ChangeButtonGrayOut(!bCanEvolve, bCanEvolve, RefSelectButtonObj.gameObject);
    }

    /// <summary>
    /// ユニット詳細ボタンが押下された時の挙動。
    /// </summary>
    public void OnUnitDetailButtonClick()
    {
        DRCommonUIUtility.ChangePictorialBookScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, this.EvolutionData.EvolutionUnit);
    }

    /// <summary>
    /// 進化先ユニット選択ボタンがクリックされた時の挙動。
    /// </summary>
    public void OnPatternSelectButtonClick()
    {
        // The pattern ID is narrowed to int for the temp data.
        DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId = (int)EvolutionData.ID;

        DRTemporaryGameData.EvolutionData.EvolutionUnitData = this.EvolutionData.EvolutionUnit;
        // Cleared first so materials from an earlier pick are not carried over.
        DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Clear();

        for (int i = 0; i < EvolutionData.MaterialUnitList.Count; i++)
        {
            DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Add(EvolutionData.MaterialUnitList[i]);
        }

        DRCommonUIUtility.ChangeScene("EvolutionSyntheticScene", SlideFadeUIData);
    }

    /// <summary>
    /// お金が足りない時にラベルの色を動的に変化させる
    /// </summary>
    private void UpdateMoneyLabelTween()
    {
        // 初回生成時に落ちないように
        if (null == DRGlobalCalculateManager.Inst) { return; }

        // A row that was never set up has no pattern to price, so nothing is done.
        if (null == this.EvolutionData) { return; }

        int needGoldNum = DRData.DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue(this.EvolutionData.EvolutionUnit.Rank);
        if (needGoldNum > DRData.DRDataManager.Instance.EconomyManager.Gold)
        {
            RefEvolutionMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
        }
    }
}
