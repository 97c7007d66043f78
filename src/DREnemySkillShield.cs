/*
 * Runs an enemy shield skill that gives elemental shield icons to enemies. Initialize plays the
 * support animation, sets a 0.5 wait and copies the skill's element flags into TargetAttribute.
 * Update then plays a send effect colored by the first flagged element and waits 1.0, after which
 * Take selects targets and creates the icons. It then waits 1.5 for a coop parent or 0.6 otherwise
 * before Finish. TargetAttribute is used up by CreateIcon, which clears the element it applies.
 */
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillShield : DREnemySkillBase
{
    /// <summary>
    /// シールドスキルのデータ
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyShield SkillShieldData { get; protected set; }
    //属性の番号取得リスト
    private bool[] TargetAttribute = new bool[6];

    /// <summary>
    /// 待機状態のタイプ
    /// </summary>
    private enum WaitType
    {
        InSendEffect,       // シールド送付エフェクト開始設定
        InReceiveEffect,    // シールド受けエフェクト後の硬直
        SkillEnd            // スキル終了時
    }

    // Update is called once per frame
    void Update()
    {
        //待機動作なら抜ける
        if (IsOtherStaticSkill)
        {
            return;
        }

        //終了条件を満たしているか
        if (CheckSkillEnd())
        {
            Finish();
            return;
        }

        ActTime += DeltaTime;

        switch (State)
        {
            // State 0 shows the send effect after the 0.5 start-up and moves to state 1 with a 1.0
            // wait.
            case 0:
                //送りエフェクト作成
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();

                    SetWaitTime(WaitType.InReceiveEffect);
                    ActTime = 0.0f;
                    State++;
                }
                break;
            case 1:
                //ダメージエフェクト後の分岐の位置へ
                if (ActTime >= WaitTime)
                {
                    // Take switches State to SkillEndState, so this branch runs once.
                    Take();
                }
                break;
            case SkillEndState:
                //スキル終了に通常状態に戻して処理を終了
                if (ActTime >= WaitTime)
                {
                    Finish();
                }
                break;
        }
    }

    /// <summary>
    /// スキルの対象を決める
    /// </summary>
    void SelectTarget(int[] targetId = null)
    {
        //ターゲットリストのインスタンスを作成
        TargetList = new List<DRCharacterCtrlBase>();

        // With explicit ids, only matched living enemies are added, and the early return also
        // skips the TargetCount trimming below.
        if (targetId != null)
        {
            for (var i = 0; i < targetId.Length; ++i)
            {
                foreach (var enemyCtrlInfo in DREnemyManager.Inst.WaveInfo.AppearedInfos)
                {
                    if ((enemyCtrlInfo.Ctrl == null) || enemyCtrlInfo.Ctrl.IsDying)
                    {
                        continue;
                    }

                    if (targetId[i] == enemyCtrlInfo.Ctrl.MyNumber)
                    {
                        TargetList.Add(enemyCtrlInfo.Ctrl);
                        break;
                    }
                }
            }
            return;
        }
        else
        {
            //登場中の敵全体対象
            foreach (var enemyCtrlInfo in DREnemyManager.Inst.WaveInfo.AppearedInfos)
            {
                if ((enemyCtrlInfo.Ctrl == null) || enemyCtrlInfo.Ctrl.IsDying)
                {
                    continue;
                }

                TargetList.Add(enemyCtrlInfo.Ctrl);
            }
        }

        //対象数指定があったらランダムで対象リストから除外する
        if (SkillShieldData.TargetCount.Value != 0)
        {
            if (TargetList.Count > SkillShieldData.TargetCount.Value)
            {
                // ランダム抽出
                for (int i = 0; i < TargetList.Count; ++i)
                {
                    // Each position is swapped with a random position, which mixes the order
                    // before the front of the list is dropped.
                    int random = Random.Range(0, TargetList.Count);
                    var tmp = TargetList[i];
                    TargetList[i] = TargetList[random];
                    TargetList[random] = tmp;
                }

                //対象数以外は削除
                TargetList.RemoveRange(0, TargetList.Count - SkillShieldData.TargetCount.Value);
            }
        }
    }

    /// <summary>
    /// スキルの使用者のアニメーションを再生 
    /// </summary>
    void PlayAnimation()
    {
        var anim = DRConstant.AnimType.Natual;

        var motion = SkillShieldData.Motion;
        //シールドはモーションがサポートのみです
        anim = DRConstant.AnimType.SkillActionSupport;

        //アニメーション再生
        PlaySkillUserAnim(anim, true);

        //ボイス再生
        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);

        //待機モーションの状態を上書き
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);

        //連携中なら全メンバーのスキル演出も行う
        if (SkillUser.IsCoopParent)
        {
            PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
        }
    }

    /// <summary>
    /// 送りエフェクトを作成
    /// </summary>
    void CreateSendEffect()
    {
        //属性の番号取得
        int attribute = 0;
        // Uses the first flagged element only, and falls back to index 0 when none is flagged.
        // Example: flags false, false, true give 2, which becomes element 3 below.
        for (int i = 0; i < SkillShieldData.ShieldElementFlags.Length; ++i)
        {
            if (SkillShieldData.ShieldElementFlags[i])
            {
                attribute = i;
                break;
            }
        }

        DRTime.Group? group = DRTime.Group.EnemyUnit;
        //カウンター中ならCounterUnitになってしまうのをここで防ぐ
        if (SkillUser.IsUseCounterSkill)
        {
            // With a null group, a counter skill does not set up the effect under the EnemyUnit
            // group.
            group = null;
        }

        //送りエフェクト作成
        var sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShieldSendNormal);
        sendEffect.Setup(group, SkillUserTransform, SkillUserTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
        sendEffect.SetLayer(IsStaticSkill ? 11 : 10);
        //エフェクトサイズをモデルサイズから調整
        sendEffect.SetParticleStartSize(
            GetEffectSize(SkillUser.EnemyUnitData.Size)
        );

        //属性の色を設定
        sendEffect.EffectColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute(attribute + 1));

        sendEffect.Play();

        // SE
        SysGame.Sound.PlaySE("SE_Btl_Skill_Shield", sendEffect.Effect);
    }

    /// <summary>
    /// 受けエフェクトの作成、再生
    /// </summary>
    /// <param name="id"></param>
    void CreateReceiveEffect(int id)
    {
        // SE
        SysGame.Sound.PlaySE("SE_Btl_Skill_Shield_FX", null);

        //属性
        var color = DRUtility.AttributeToColor(DRUtility.IntToAttribute(id + 1));

        //レイヤー
        int layer = (IsStaticSkill ? 11 : 10);

        DRObjectRecycleManager objMgr = DRObjectRecycleManager.Inst;

        for (int i = 0; i < TargetList.Count; ++i)
        {
            if (TargetList[i] == null)
            {
                continue;
            }
            var enemy = (DREnemyCtrlBase)TargetList[i];

            DRTime.Group? group = DRTime.Group.EnemyUnit;
            //カウンター中ならCounterUnitになってしまうのをここで防ぐ
            if (SkillUser.IsUseCounterSkill)
            {
                group = null;
            }

            // 受けエフェクトの再生
            DRRecycleEffect recvEffect = objMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShieldReceive);
            recvEffect.Setup(group, enemy.MyTransform, enemy.MyTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
            recvEffect.SetLayer(layer);
            //エフェクトサイズをモデルサイズから調整
            recvEffect.SetParticleStartSize(
                GetEffectSize(enemy.EnemyUnitData.Size)
            );

            recvEffect.EffectColor = color;
            recvEffect.Play();

            //待機動作なら装飾
            if (IsStaticSkill)
            {
                // Static skills make each target ignore time scale and move its model layer;
                // unlike healing, no HP slider is moved, so Finish has nothing of this to undo.
                enemy.IsIgnoreTimeScale = true;
                SetLayer(enemy.ModelTrans, true);
            }
        }
    }

    /// <summary>
    /// 属性の配列からどの属性のシールドが使われるかを調べる
    /// </summary>
    void SetTargetAttributeNum()
    {
        // With null flags, TargetAttribute stays all false and CreateIcon later grants no shield.
        if (SkillShieldData.ShieldElementFlags == null)
        {
            return;
        }

        for (int i = 0; i < SkillShieldData.ShieldElementFlags.Length; ++i)
        {
            // Flags are copied by position into the six-entry array, so index i here is element i
            // + 1.
            TargetAttribute[i] = SkillShieldData.ShieldElementFlags[i];
        }
    }

    /// <summary>
    /// シールドスキルアイコンを作成
    /// </summary>
    bool CreateIcon(float lag = 0.0f)
    {
        //シールド耐久値
        float shieldValue = SkillUser.IsCoopParent ? DRDamageUtility.EnemyCoopSkillShield(SkillShieldData, DREnemyManager.Inst.GetNowCoopMemberCount()) : SkillShieldData.AmountChainless;

        //実効時間を計算
        float viewTime = shieldValue - lag;

        //アニメーションの種類
        var influenceAnimType = DRConstant.AnimType.SkillInfluencePositive;

        var shieldSkillIns = DRShieldSkillManager.Inst;

        // シールドスキルを発動する属性の回数分実行
        int maxValue = TargetAttribute.Length;
        // Only the first flagged element is applied, because the loop returns after it. Example:
        // with indexes 1 and 3 flagged, every target gets an element 2 icon, and index 3 remains
        // for another call.
        for (int i = 0; i < maxValue; ++i)
        {
            //属性の判定
            if (!TargetAttribute[i])
            {
                continue;
            }

            //ターゲット全員に耐久値付与
            for (int j = 0; j < TargetList.Count; ++j)
            {
                if (TargetList[j] == null)
                {
                    continue;
                }
                var enemy = (DREnemyCtrlBase)TargetList[j];

                //耐久アイコン
                shieldSkillIns.CreateEnemyShieldIcon(enemy, (DRData.EElement)(i + 1), viewTime, SkillShieldData.ShieldAmount, IsStaticSkill);
            }

            //発動したら消す
            TargetAttribute[i] = false;

            //受けのエフェクトを再生
            CreateReceiveEffect(i);

            //被弾アニメーションの再生
            PlaySkillTargetAnim(influenceAnimType, false);

            //攻撃を受けた時の笑顔モーションの状態を上書き
            for (int j = 0; j < TargetList.Count; ++j)
            {
                TargetList[j].FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Laugh, DRFacialAnimationCtrl.MostPriorityRank.Low, TargetList[j].AnimCtrl.RefAnim[TargetList[j].AnimCtrl.NowAnimName].length);
            }
            // Returns true once one element is applied, and false when no flag was set and no
            // icon, effect or animation ran.
            return true;
        }

        return false;
    }

    /// <summary>
    /// スキルの処理
    /// </summary>
    protected override void Take()
    {
        //ドロップアイテムキャンセル
        ItemDropCancel();

        // Targets are chosen only now, after the send effect, so the enemies present at this
        // moment are the ones shielded.
        SelectTarget();

        //アイコン作成
        CreateIcon();

        //スキル終了状態へ
        SetWaitTime(WaitType.SkillEnd);
        ActTime = 0.0f;
        State = SkillEndState;
    }

    /// <summary>
    /// 硬直時間の設定
    /// </summary>
    /// <param name="type"></param>
    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.InSendEffect:            // シールド送付エフェクト開始時
                WaitTime = 0.5f;
                break;
            case WaitType.InReceiveEffect:         // シールド受けエフェクト後の硬直
                WaitTime = 1.0f;
                break;
            case WaitType.SkillEnd:                // スキル終了時
                // The coop parent waits 1.5 before Finish; other users wait 0.6.
                WaitTime = SkillUser.IsCoopParent ? 1.5f : 0.6f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="skill"></param>
    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        base.Setting(skill, user, isStatic);

        //シールドスキル情報
        SkillShieldData = skill as DRData.DRDataActiveSkillActionEnemyShield;
    }

    public override void Initialize(bool isResume = false)
    {
        // スキルのアニメーション
        PlayAnimation();

        // 送りエフェクト開始設定
        SetWaitTime(WaitType.InSendEffect);

        // シールドを使用するターゲットの番号取得
        SetTargetAttributeNum();
    }
}
