/*
 * Manages the visuals of a dropped item: each Setting* call creates a pooled effect and, for
 * combo-shot, unit, equipment and reward drops, a 2D UI object. Catch removes that effect and UI,
 * then either spawns a catch effect whose despawn callback ends the item, ends it at once, or for
 * a fever item runs a player animation coroutine. Effect, CatchEffect, UiObj and ItemObject are
 * shared by every teardown path, and each path nulls the references it releases. A Setting* call
 * must come before Catch, because Catch reads RefItemMaster for non-fever items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

/// <summary>
/// ソウルをプレイヤーが取得した際の処理
/// </summary>
public class DRItemCreateComp : DRItemCompBase
{
    /// <summary>
    /// ソウルのエフェクト
    /// </summary>
    protected DRRecycleEffect Effect;
    /// <summary>
    /// ソウルの取得エフェクト
    /// </summary>
    protected DRRecycleEffect CatchEffect;
    /// <summary>
    /// コンボアイテムの制御
    /// </summary>
    protected DRUIComboItemCtrl ComboItemCtrl;
    /// <summary>
    /// ソウルの生成するゲームオブジェクト
    /// </summary>
    protected GameObject UiObj;

    /// <summary> プレイヤーの位置をDropItemに設定するのを強制的に停止する（開発用） </summary>
    public static bool IsUseSpecialPointDebug = false;
    /// <summary>ドロップポイントデバッグ用</summary>
    public static bool IsForceDropCopper = false;
    /// <summary>ドロップポイントデバッグ用</summary>
    public static bool IsForceDropSilver = false;
    /// <summary>ドロップポイントデバッグ用</summary>
    public static bool IsForceDropGold = false;
    /// <summary>ドロップポイントデバッグ用</summary>
    public static bool IsForceDropSilverGot = false;
    /// <summary>ドロップポイントデバッグ用</summary>
    public static bool IsForceDropGoldGot = false;
    /// <summary>
    /// ドロップアイテムのオブジェクト（3D）
    /// </summary>
    public DRRecycleItem ItemObject { get; set; }

    /// <summary>
    /// 破棄時
    /// </summary>
    protected void OnDestroy()
    {

        // エフェクト
        if (this.Effect != null)
        {
            // Each released reference is set to null, so a later teardown path such as UseEnd or
            // CatchEffectFinished skips it.
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 取得エフェクト
        if (this.CatchEffect != null)
        {
            // The despawn callback is cleared first, so despawning here does not run
            // CatchEffectFinished on an object that is being destroyed.
            this.CatchEffect.OnDespawnedDelegate = null;
            this.CatchEffect.Despawn();
            this.CatchEffect = null;
        }

        // 3Dモデル
        if (this.ItemObject != null
            && this.ItemObject.Item != null
            && this.ItemObject.Item.activeSelf)
        {
            // This is the only teardown path that null-checks ItemObject and its Item before
            // despawning the 3D model.
            this.ItemObject.Despawn();
        }

        // UI
        if (this.UiObj != null)
        {
            // UiObj is destroyed rather than despawned, because it comes from new GameObject or
            // Instantiate and not from the pool.
            Destroy(this.UiObj);
            this.UiObj = null;
        }
    }

    /// <summary>
    /// Stops PlayGetFeverSoulAnim if it is still running, so its delayed CatchEffectFinished call
    /// does not run after the scene ends.
    /// </summary>
    void OnFinishScene()
    {
        this.StopAllCoroutines();
    }

    /// <summary>
    /// ユニットUIに到着したときの処理をする
    /// </summary>
    /// <param name="createPos">Create position.</param>
    protected void OnArriveUnitUI(Vector3 createPos)
    {
        // Effect制御
        if (this.Effect != null)
        {
            // The drop effect is removed as soon as the item reaches the icon, before the icon's
            // pulse plays.
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 接触処理
        TweenScale tweenScale = DRBattleUtility.Inst.RefUnitSoulIconObj.GetComponent<TweenScale>();
        // The icon is optional; if it has no TweenScale, only the cleanup runs.
        if (tweenScale)
        {
            // The tween is enabled and rewound before Play, so it restarts from the beginning even
            // if an earlier pulse is still running.
            tweenScale.enabled = true;
            tweenScale.ResetToBeginning();
            tweenScale.Play(true);
        }

        // CatchEffectFinished finds Effect already null, so it only releases the catch effect and
        // the 3D model.
        this.CatchEffectFinished();
    }

    /// <summary>
    /// 装備UIに到着したときの処理をする
    /// </summary>
    /// <param name="createPos">Create position.</param>
    protected void OnArriveEquipUI(Vector3 createPos)
    {
        // Effect制御
        if (this.Effect != null)
        {
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 接触処理
        TweenScale tweenScale = DRBattleUtility.Inst.RefEquipItemIconObj.GetComponent<TweenScale>();
        if (tweenScale)
        {
            tweenScale.enabled = true;
            tweenScale.ResetToBeginning();
            tweenScale.Play(true);
        }

        // Same teardown as the unit case; only the icon whose tween is replayed differs.
        this.CatchEffectFinished();
    }

    /// <summary>
    /// 報酬UIに到着したときの処理をする
    /// </summary>
    /// <param name="createPos">Create position.</param>
    protected void OnArriveRewardUI(Vector3 createPos)
    {
        // Effect制御
        if (this.Effect != null)
        {
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 接触処理
        TweenScale tweenScale = DRBattleUtility.Inst.RefEquipItemIconObj.GetComponent<TweenScale>();
        if (tweenScale)
        {
            tweenScale.enabled = true;
            tweenScale.ResetToBeginning();
            tweenScale.Play(true);
        }

        // Plays the pulse on the same icon object as the equipment case, then ends the item the
        // same way.
        this.CatchEffectFinished();
    }

    /// <summary>
    /// Create the effect.
    /// </summary>
    /// <returns>The effect.</returns>
    /// <param name="parentTransform">Parent transform.</param>
    /// <param name="id">Identifier.</param>
    /// <param name="type">Type.</param>
    protected DRRecycleEffect CreateEffect(Transform parentTransform, int id, DRObjectRecycleManager.ItemType type, DRRecycleEffect.OnDespawnedDelegateFunc func = null)
    {
        // Takes an effect of the given kind and id from the recycle manager; the caller owns it
        // and must Despawn it.
        DRRecycleEffect recycleEffect = DRObjectRecycleManager.Inst.GetItemEffect(id, type);
        recycleEffect.MyTransform.parent = parentTransform;
        recycleEffect.MyTransform.position = parentTransform.transform.position;
        // Setup attaches the effect to the Item time group and places it at the parent's position
        // and rotation.
        recycleEffect.Setup(DRTime.Group.Item, parentTransform, parentTransform.position, parentTransform.rotation);
        // The scale is reset after Setup so the pooled effect starts at unit scale under its new
        // parent.
        recycleEffect.MyTransform.localScale = Vector3.one;
        recycleEffect.Play(false);

        // When func is null the delegate is not assigned, so only the catch effect created in
        // Catch gets a despawn callback.
        if (func != null)
        {
            recycleEffect.OnDespawnedDelegate = func;
        }
        return recycleEffect;
    }

    /// <summary>
    /// 取得エフェクト終了時の処理
    /// </summary>
    private void CatchEffectFinished()
    {
        // Effect
        if (this.Effect != null)
        {
            // Runs as the catch effect's despawn callback, from the fever coroutine, from the
            // OnArrive handlers, or directly from Catch, so every step first checks what is still
            // alive.
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 取得エフェクト
        if (this.CatchEffect != null)
        {

            // This method is the callback that was stored on CatchEffect, so the callback is
            // cleared before Despawn to keep it from calling itself again.
            this.CatchEffect.OnDespawnedDelegate = null;
            this.CatchEffect.Despawn();
            this.CatchEffect = null;
        }

        // The 3D model is despawned only while it is active, so a second call does nothing to it.
        if (this.ItemObject.Item.activeSelf)
        {
            ItemObject.Despawn();
        }
    }

    /// <summary>
    /// フィーバーソウル取得時のアニメーションを再生する
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayGetFeverSoulAnim(DRPlayerCtrl playerCtrl)
    {
        // Loop sounds fade out over 0.25 s while the catching player is reset to the neutral
        // animation and then forced into the fever shout with its voice line.
        SysGame.Sound.MuteLoopSE(0.25f);
        yield return new WaitForSeconds(0.1f);
        playerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, false);

        playerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.FeverShout, false);
        SysGame.Sound.PlayVoicePlayer("VO_Ply_Fever_Start", playerCtrl.RefPlayerObj, playerCtrl.UnitData);
        yield return new WaitForSeconds(0.333333f);


        // After about a third of a second, every other player plays the co-op start animation; the
        // catching player is skipped by reference comparison.
        DRPlayerManager playerManager = this.PlayerManager;
        for (int i = 0; i < playerManager.RefPlayerCtrls.Length; ++i)
        {
            if (playerManager.RefPlayerCtrls[i] == playerCtrl)
                continue;

            playerManager.RefPlayerCtrls[i].AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, false);
            playerManager.RefPlayerCtrls[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillStartEnemyCoop, false);
        }
        SysGame.Sound.UnMuteLoopSE(0.25f);
        // With the reduction option set, the catch effect's despawn callback ends the item
        // instead, so this coroutine only ends it when that option is off, once the shout has
        // finished.
        if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            // Polls once per frame until the catching player's animation stops.
            while (playerCtrl.AnimCtrl.IsPlayingAnim())
            {
                yield return new WaitForEndOfFrame();
            }
            this.CatchEffectFinished();
        }
        yield break;
    }

    /// <summary>
    /// ドロップ確認のためにIDを書き換える
    /// </summary>
    /// <returns></returns>
    private int GetGoldEffectIdDebug()
    {
        // Returns -1 when no debug flag is set; otherwise the first flag found in the order
        // copper, silver, gold, silver-got, gold-got decides the id (15 to 19).
        int id = -1;

        if (IsForceDropCopper)
        {
            id = 15;
        }
        else if (IsForceDropSilver)
        {
            id = 16;
        }
        else if (IsForceDropGold)
        {
            id = 17;
        }
        else if (IsForceDropSilverGot)
        {
            id = 18;
        }
        else if (IsForceDropGoldGot)
        {
            id = 19;
        }

        return id;
    }

    /// <summary>
    /// アイテム用データの設定
    /// </summary>
    /// <param name="master">Master.</param>
    public override void SettingItemMaster(DRDataDrop master)
    {
        // The base call runs first, so the master data is stored before the type is checked.
        base.SettingItemMaster(master);

        if (master.Type == EDropType.ComboShot)
        {
            // 作成オブジェクトの生成
            UiObj = new GameObject("ComboItem");
            // The combo-shot UI object sits under the default 2D root; its scale is reset so the
            // child effect has unit scale.
            Transform uiTransform = UiObj.transform;
            uiTransform.parent = DRBattleUtility.Inst.RefTemp2DDefaultObj.transform;
            uiTransform.localPosition = Vector3.zero;
            uiTransform.localScale = Vector3.one;

            // Effect生成
            Effect = this.CreateEffect(uiTransform, master.EffectID + 9, DRObjectRecycleManager.ItemType.Item);
            // The effect is re-zeroed against the UI transform after CreateEffect, which placed it
            // at the parent's world position. The effect id is EffectID + 9; for example, EffectID
            // 3 selects effect 12.
            Effect.MyTransform.localPosition = Vector3.zero;
            Effect.MyTransform.localScale = Vector3.one;

            //3DのMyTransformの位置をNGUIに合わせて設定
            uiTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this._myTransform.position);


            // The controller gets both the 3D item transform and the effect, which lets it keep
            // the 2D object in step with the 3D item after the one-time screen projection above.
            ComboItemCtrl = UiObj.gameObject.AddComponent<DRUIComboItemCtrl>();
            if (ComboItemCtrl)
            {
                ComboItemCtrl.AttachTransform(_myTransform);
                ComboItemCtrl.AttachEffect(Effect);
            }

            NGUITools.SetLayer(Effect.Effect, 12); // ※UICameraCommonの下に入るように見えるが、12に設定すれば手前に来る
        }
        else
        {
            // Effect生成
            int effectId = master.EffectID - 1;
            // A gold drop in a Special quest that has a SpecialPointTable uses id EffectID + 14
            // instead of EffectID - 1; for example, EffectID 2 gives 16 instead of 1.
            bool isSpecialPoint = DRPhaseManager.Inst.QuestGroupData.Type == EQuestType.Special
                && DRPhaseManager.Inst.QuestGroupData.SpecialPointTable != null;
            if (isSpecialPoint == true &&
                master.Type == EDropType.Gold)
            {
                effectId = master.EffectID + 15 - 1;
            }
            // Non-combo effects are parented directly to the item's 3D transform, with no UI
            // object.
            Effect = this.CreateEffect(_myTransform, effectId, DRObjectRecycleManager.ItemType.Item);

            NGUITools.SetLayer(Effect.Effect, 10); // ※UICameraCommonの下に入るように見えるが、10に設定すれば手前に来る
        }
    }

    /// <summary>
    /// 召喚士用データの設定
    /// </summary>
    /// <param name="master">Unit.</param>
    public override void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
    {
        // A null argument returns before the base call, so the base is never given a null unit.
        if (dropUnitData == null)
        {
            return;
        }

        base.SettingUnitMaster(dropUnitData);

        // The unit icon is created under the middle 2D root. The rank table maps ranks 0 to 2 to
        // effect 0, 3 to 1, 4 to 2 and 5 to 3, and only ranks 0 to 5 can be indexed.
        UiObj = DRUtility.Instantiate(DRObjectRecycleManager.Inst.RefUnitSoulIcon, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);

        // ソウルランクに応じてエフェクトを振り分ける
        int effIndex = new int[] { 0, 0, 0, 1, 2, 3 }[dropUnitData.UnitData.Rank];

        Effect = this.CreateEffect(UiObj.transform, effIndex, DRObjectRecycleManager.ItemType.Unit);

        DRUIDropUnitCtrl controller = UiObj.GetComponent<DRUIDropUnitCtrl>();
        // The controller gets this item's GameObject and the owner's position projected to the
        // screen, which is where the icon starts.
        controller.Init(this.gameObject, DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Owner.MyTransform.position));

        //ドープドソウルにのみ表示するUIを消す
        UILabel uiLabel = UiObj.gameObject.GetComponentInChildren<UILabel>();
        if (uiLabel)
        {
            // The label stays enabled only when the owner's drop unit type is Doped.
            uiLabel.enabled = (Owner.EnemyBattleInfo.DropUnitType == DREnemyBattleInfo.EDropUnitType.Doped);
        }
    }

    /// <summary>
    /// 装備用データの設定
    /// </summary>
    /// <param name="master">Equip.</param>
    public override void SettingEquipMaster(DRDataEquipment dropEquipData)
    {
        if (dropEquipData == null)
        {
            return;
        }

        base.SettingEquipMaster(dropEquipData);

        // Same pattern as units: the rarity table maps rarity 0 to 2 to effect 0 and 3 to 5 to
        // effects 1 to 3.
        UiObj = DRUtility.Instantiate(DRObjectRecycleManager.Inst.RefEquipIcon, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);

        // レアリティに応じてエフェクトを振り分ける
        int effIndex = new int[] { 0, 0, 0, 1, 2, 3 }[dropEquipData.Rarity];

        Effect = this.CreateEffect(UiObj.transform, effIndex, DRObjectRecycleManager.ItemType.Equip);

        DRUIDropEquipmentCtrl controller = UiObj.GetComponent<DRUIDropEquipmentCtrl>();
        controller.Init(this.gameObject, DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Owner.MyTransform.position));
    }

    /// <summary>
    /// 報酬用データの設定
    /// </summary>
    /// <param name="master">Equip.</param>
    public override void SettingRewardMaster(DRDataRewardSet dropRewardData)
    {
        if (dropRewardData == null)
        {
            return;
        }
        base.SettingRewardMaster(dropRewardData);

        UiObj = DRUtility.Instantiate(DRObjectRecycleManager.Inst.RefRewardIcon, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);

        // Reward drops always use reward effect 0, whatever the data.
        Effect = this.CreateEffect(UiObj.transform, 0, DRObjectRecycleManager.ItemType.Reward);

        DRUIDropRewardCtrl controller = UiObj.GetComponent<DRUIDropRewardCtrl>();
        controller.Init(this.gameObject, DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Owner.MyTransform.position));
    }

    /// <summary>
    /// Sets 5combo fever.
    /// </summary>
    public override void SettingFever()
    {
        base.SettingFever();

        // Fever drops always use item effect 9 on the 3D transform; the broadcast does not require
        // a receiver.
        Effect = this.CreateEffect(_myTransform, 9, DRObjectRecycleManager.ItemType.Item);

        NGUITools.SetLayer(Effect.Effect, 10); // ※UICameraCommonの下に入るように見えるが、10に設定すれば手前に来る

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnFeverSoulSpawned", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sets Create Animation.
    /// </summary>
    public void Catch(DRPlayerCtrl playerCtrl)
    {
        // Effect
        if (this.Effect != null)
        {
            // The drop effect and icon are released first, so only the catch effect can remain
            // afterwards.
            this.Effect.Despawn();
            this.Effect = null;
        }

        // アイコン
        if (this.UiObj != null)
        {
            Destroy(this.UiObj);
            this.UiObj = null;
        }
        int effectID;
        // Fever items always catch with effect id 4; other items use ObtainEffectID - 1, so
        // ObtainEffectID 5 gives 4 as well.
        if (IsFever)
        {
            effectID = 4;
        }
        else
        {
            effectID = RefItemMaster.ObtainEffectID - 1;
        }

        // キャッチ
        if (playerCtrl != null)
        {
            // With the reduction option set, the item ends when the catch effect despawns. Without
            // it, a normal item ends at once, and a fever item waits for PlayGetFeverSoulAnim.
            if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
            {
                this.CatchEffect = this.CreateEffect(playerCtrl.MyTransform, effectID, DRObjectRecycleManager.ItemType.ItemCatch, CatchEffectFinished);
            }
            else if (!IsFever)
            {
                this.CatchEffectFinished();
            }

            // CatchEffect is non-null only when the reduction option branch created it.
            if (this.CatchEffect != null)
                NGUITools.SetLayer(this.CatchEffect.Effect, 10); // 上だけだとFeverのとき効かないので、ここでもLayer設定

            //Voice
            if (IsFever)
            {
                // The fever sound is tied to the catch effect object when one exists, and
                // otherwise is passed null.
                GameObject catchEffectObj = (this.CatchEffect != null) ? this.CatchEffect.Effect : null;

                SysGame.Sound.PlaySE("SE_Btl_Get_Item_Fever", catchEffectObj);

                // The coroutine runs on this component, so OnFinishScene's StopAllCoroutines can
                // cut it short.
                this.StartCoroutine(this.PlayGetFeverSoulAnim(playerCtrl));

                DRBattleUtility.Inst.BroadcastMessageForControllers("OnFeverSoulCaught", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        // Only the icon and combo controller are released here; Effect and CatchEffect are left to
        // the other teardown paths.
        base.Reset();

        // アイコン
        if (this.UiObj != null)
        {
            Destroy(this.UiObj);
            this.UiObj = null;
        }

        // The controller component is destroyed explicitly as well as UiObj, which owns it.
        if (this.ComboItemCtrl != null)
        {
            Destroy(this.ComboItemCtrl);
            this.ComboItemCtrl = null;
        }
    }

    /// <summary>
    /// Does the same teardown as CatchEffectFinished, but is public.
    /// </summary>
    public void UseEnd()
    {
        // Effect
        if (this.Effect != null)
        {
            this.Effect.Despawn();
            this.Effect = null;
        }

        // 取得エフェクト
        if (this.CatchEffect != null)
        {
            this.CatchEffect.OnDespawnedDelegate = null;
            this.CatchEffect.Despawn();
            this.CatchEffect = null;
        }

        if (this.ItemObject.Item.activeSelf)
        {
            ItemObject.Despawn();
        }
    }
}
