/*
 * Runs an enemy healing skill as a timed sequence driven by Update. Initialize plays the user's
 * support animation and sets a 0.5 wait. Update then plays the send effect and waits 1.0. After
 * that, Take picks the targets, heals them in CreateReceiveEffect and waits 1.5 before Finish.
 * TargetList, RecoverValue, State, ActTime and WaitTime are shared across these steps, and
 * SelectTarget must run before CreateReceiveEffect because both walk the same TargetList.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREnemySkillRecover : DREnemySkillBase
{
    /// <summary>
    /// Healing amounts aligned by index with TargetList; it is rebuilt only when
    /// CreateReceiveEffect is called without explicit values.
    /// </summary>
    private int[] RecoverValue;

    /// <summary>
    /// HPを回復させるスキルのデータ
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyHeal SkillHealData { get; protected set; }

    /// <summary>
    /// 待機状態のタイプ
    /// </summary>
    private enum WaitType
    {
        InStartAnim,        // HP回復の硬直(予備動作)
        InReceiveEffect,    // HP回復のエフェクト後の硬直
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

        // ActTime counts up from the moment the current state was entered; each state change
        // resets it to 0 so WaitTime is measured per step.
        ActTime += DeltaTime;

        switch (State)
        {
            // State 0 waits out the start-up pose, then shows the send effect and moves to state 1
            // with a 1.0 wait.
            case 0:
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();

                    SetWaitTime(WaitType.InReceiveEffect);
                    ActTime = 0.0f;
                    State++;
                }
                break;
            // State 1 does not change State itself; Take sets State to SkillEndState and restarts
            // the timer.
            case 1:
                if (ActTime >= WaitTime)
                {
                    Take();
                }
                break;
            case SkillEndState:
                if (ActTime >= WaitTime)
                {
                    Finish();
                }
                break;
            default:break;
        }
    }

    /// <summary>
    /// スキルの対象を決める
    /// </summary>
    /// <param name="targetId"></param>
    private void SelectTarget(int[] targetId = null)
    {
        var enemyMgr = DREnemyManager.Inst;

        //現在のターゲットリスト
        TargetList = new List<DRCharacterCtrlBase>();

        // With explicit ids, each id is matched against living appeared enemies, and the inner
        // break stops at the first match. An id listed twice therefore adds the same enemy twice.
        if (targetId != null)
        {
            for (var i = 0; i < targetId.Length; ++i)
            {
                foreach (var enemyCtrlInfo in enemyMgr.WaveInfo.AppearedInfos)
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
        }
        else
        {
            //全体が対象
            var decValueList = new List<int>();

            //対象数が0なら制限なしなら登場敵全て、制限ありなら最大HPに対して最も少なく回復されている敵を取得
            if (SkillHealData.TargetCount.GetValueOrDefault() == 0)
            {
                // A TargetCount of null or 0 selects every appeared enemy that is neither missing
                // nor dying, whatever its HP.
                foreach (var enemyCtrlInfo in enemyMgr.WaveInfo.AppearedInfos)
                {
                    if ((enemyCtrlInfo.Ctrl == null) || enemyCtrlInfo.Ctrl.IsDying)
                    {
                        continue;
                    }

                    TargetList.Add(enemyCtrlInfo.Ctrl);
                }
            }
            else
            {
                //現在体力が残っているユニットをリストに積む
                foreach (var enemyCtrlInfo in enemyMgr.WaveInfo.AppearedInfos)
                {
                    if ((enemyCtrlInfo.Ctrl == null) || enemyCtrlInfo.Ctrl.IsDying)
                    {
                        continue;
                    }

                    var enemy = enemyCtrlInfo.Ctrl;
                    // Only enemies below max HP are kept here. decValueList records each one's
                    // missing HP at the same index, so the two lists must be kept aligned.
                    if (enemy.InstanceData.Hp < enemy.MaxHp)
                    {
                        TargetList.Add(enemy);
                        decValueList.Add(enemy.MaxHp - enemy.InstanceData.Hp);
                    }
                }

                //対象数が制限ありかつ残っているユニットの数が対象数を超えているなら残っているユニットから対象数分だけ表に残す
                if (TargetList.Count > SkillHealData.TargetCount.Value)
                {
                    //減っているHPが少ない順にTargetListを並び変える
                    for (var i = 0; i < TargetList.Count - 1; ++i)
                    {
                        // Bubble sort by missing HP in ascending order, swapping entries in both
                        // lists together so each amount stays paired with its enemy.
                        for (var j = (TargetList.Count - 1); j > i; --j)
                        {
                            if (decValueList[j] < decValueList[j - 1])
                            {
                                var tmp = TargetList[j];
                                TargetList[j] = TargetList[j - 1];
                                TargetList[j - 1] = tmp;

                                var tmpValue = decValueList[j];
                                decValueList[j] = decValueList[j - 1];
                                decValueList[j - 1] = tmpValue;
                            }
                        }
                    }

                    // Dropping from the front keeps the TargetCount enemies with the most missing
                    // HP. Example: missing HP 30, 10, 50 with TargetCount 2 sorts to 10, 30, 50,
                    // removes 1 entry and keeps the enemies missing 30 and 50.
                    TargetList.RemoveRange(0, TargetList.Count - SkillHealData.TargetCount.Value);
                }
            }

            //一体もいなければランダム処理
            if (TargetList.Count == 0)
            {
                //対象書く分だけランダム処理 重複も可能
                var lesserList = new List<int>(enemyMgr.WaveInfo.AppearedLesserInfos.Count);
                // Fallback when no target qualified, for example when every enemy is at full HP.
                // It collects the indexes of living entries in AppearedLesserInfos.
                for (var i = 0; i < enemyMgr.WaveInfo.AppearedLesserInfos.Count; ++i)
                {
                    var enemy = enemyMgr.WaveInfo.AppearedLesserInfos[i].Ctrl;
                    if ((enemy == null) || enemy.IsDying)
                    {
                        continue;
                    }
                    lesserList.Add(i);
                }

                // Picks up to TargetCount entries at random; a null TargetCount picks none, and
                // the loop stops early once the candidates run out.
                for (int i = 0; SkillHealData.TargetCount.HasValue && (i < SkillHealData.TargetCount.Value); ++i)
                {
                    //対象がいなければ抜ける
                    if (lesserList.Count == 0)
                    {
                        break;
                    }

                    var rand = Random.Range(0, lesserList.Count);
                    TargetList.Add(enemyMgr.WaveInfo.AppearedLesserInfos[lesserList[rand]].Ctrl);
                    // Each picked index is removed, so a later draw cannot choose the same entry
                    // again.
                    lesserList.RemoveAt(rand);
                }
            }
        }
    }

    /// <summary>
    /// スキルの使用者のアニメーションを再生
    /// </summary>
    private void PlayAnimation()
    {
        var anim = DRConstant.AnimType.Natual;

        var motion = SkillHealData.Motion;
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
    /// スキルの送りエフェクトを作成、再生
    /// </summary>
    private void CreateSendEffect()
    {
        // A null group replaces EnemyUnit while a counter skill is in use, so the effect is not
        // set up under the counter group.
        DRTime.Group? group = DRTime.Group.EnemyUnit;
        //カウンター中ならCounterUnitになってしまうのをここで防ぐ
        if (SkillUser.IsUseCounterSkill)
        {
            group = null;
        }

        //発射エフェクト作成
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverSendNormal);
        // The effect is attached to the user's transform, and its X rotation is 360 minus the
        // enemy rotation's X angle.
        effect.Setup(group, SkillUserTransform, SkillUserTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
        // Layer 11 is used while the skill runs as a static skill and layer 10 otherwise; the
        // receive effect uses the same rule.
        effect.SetLayer(IsStaticSkill ? 11 : 10);
        //エフェクトサイズをモデルサイズから調整
        effect.SetParticleStartSize(GetEffectSize(SkillUser.EnemyUnitData.Size));
        effect.Play();

        // SE
        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal", effect.Effect);
    }

    /// <summary>
    /// 受けエフェクトの作成、再生
    /// </summary>
    private void CreateReceiveEffect(int[] val = null)
    {
        var mainPanel = DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        var parts2DPanel = DRBattleUtility.Inst.Ref2DForegroundUIPanel;

        var heroUITrans = DRBattleUtility.Inst.RefTemp2DForegroundObj.transform;

        // SE
        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal_FX", null);

        if (val == null)
        {
            // The array is sized to TargetList, so indexes stay aligned even when null entries are
            // skipped and left at 0.
            RecoverValue = new int[TargetList.Count];
        }

        //受けエフェクトの作成と回復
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

            //エフェクト作成
            var recvEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
            recvEffect.Setup(group, enemy.MyTransform, enemy.MyTransform.position, Quaternion.Euler(new Vector3(360 - DRConstant.EnemyRotation.eulerAngles.x, 0, 0)));
            recvEffect.SetLayer(IsStaticSkill ? 11 : 10);
            //エフェクトサイズをモデルサイズから調整
            recvEffect.SetParticleStartSize(GetEffectSize(enemy.EnemyUnitData.Size));
            recvEffect.Play();

            //回復値取得
            if (val == null)
            {
                // The coop parent's heal also takes the current coop member count. The amount is
                // passed negated to TakeDamageSkill, so healing goes through the damage path.
                RecoverValue[i] = SkillUser.IsCoopParent ? DRDamageUtility.EnemyCoopSkillRecovery(SkillHealData, enemy.MaxHp, DREnemyManager.Inst.GetNowCoopMemberCount()) : DRDamageUtility.EnemySkillRecovery(SkillHealData, enemy.MaxHp);

                //通常HPが回復する
                enemy.TakeDamageSkill(-RecoverValue[i]);
            }
            else
            {
                // Explicit values are applied as given, without negation; targets past the end of
                // val receive 0.
                enemy.TakeDamageSkill(i < val.Length ? val[i] : 0);
            }

            //待機動作なら装飾
            if (IsStaticSkill)
            {
                // Static skills make each target ignore time scale, move its model layer and move
                // its HP slider into the foreground panels; Finish moves the slider back.
                enemy.IsIgnoreTimeScale = true;

                SetLayer(enemy.ModelTrans, true);
                enemy.HpSlider.SetLayer(heroUITrans, mainPanel, parts2DPanel);
            }
        }
    }

    /// <summary>
    /// スキルの処理
    /// </summary>
    protected override void Take()
    {
        //ドロップアイテムキャンセル
        ItemDropCancel();

        // 対象の選択
        SelectTarget();

        // 受け演出作成
        CreateReceiveEffect();

        //被弾アニメーションの再生など
        var anim = DRConstant.AnimType.SkillInfluencePositive;
        // Played only after SelectTarget and CreateReceiveEffect, because it acts on the freshly
        // chosen TargetList.
        PlaySkillTargetAnim(anim, false);

        //攻撃を受けた時の笑顔モーションの状態を上書き
        for (int i = 0; i < TargetList.Count; ++i)
        {
            if (TargetList[i] == null)
            {
                continue;
            }
            TargetList[i].FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Laugh, DRFacialAnimationCtrl.MostPriorityRank.Low, TargetList[i].AnimCtrl.RefAnim[TargetList[i].AnimCtrl.NowAnimName].length);
        }

        //スキル終了状態へ
        SetWaitTime(WaitType.SkillEnd);
        ActTime = 0.0f;
        // Jumping to SkillEndState ends the sequence: Update calls Finish once the 1.5 wait set
        // just above has passed.
        State = SkillEndState;
    }

    /// <summary>
    /// スキル時の終了処理
    /// </summary>
    protected override void Finish()
    {
        //演出系をもとに戻す
        if (IsStaticSkill)
        {
            // Undoes the HP slider move done in CreateReceiveEffect for static skills, passing the
            // panels in the reverse order and using the enemy manager's slider parent.
            var parts2DPanel = DRBattleUtility.Inst.Ref2DForegroundUIPanel;
            var mainPanel = DRBattleUtility.Inst.Ref2DDefaultUIPanel;
            var enemyUITrans = DREnemyManager.Inst.RefHPSliderParentTrans;

            for (int i = 0; i < TargetList.Count; ++i)
            {
                if (TargetList[i] == null)
                {
                    continue;
                }
                var enemy = (DREnemyCtrlBase)TargetList[i];
                enemy.HpSlider.SetLayer(enemyUITrans, parts2DPanel, mainPanel);
            }
        }

        base.Finish();
    }

    /// <summary>
    /// 硬直時間の設定
    /// </summary>
    /// <param name="type"></param>
    private void SetWaitTime(WaitType type)
    {
        // These waits give the sequence its timing: 0.5 before the send effect, 1.0 before Take
        // and 1.5 before Finish, 3.0 in all.
        switch (type)
        {
            case WaitType.InStartAnim:            //HP回復の硬直
                WaitTime = 0.5f;
                break;
            case WaitType.InReceiveEffect:
                WaitTime = 1.0f;
                break;
            case WaitType.SkillEnd:               //スキル終了時
                WaitTime = 1.5f;
                break;
            default:break;
        }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="skill"></param>
    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        // The base setup runs first, and the cast afterwards yields null if the skill data is not
        // heal data.
        base.Setting(skill, user, isStatic);

        //回復スキル情報
        SkillHealData = skill as DRData.DRDataActiveSkillActionEnemyHeal;
    }

    public override void Initialize(bool isResume = false)
    {
        // スキルのアニメーション
        PlayAnimation();

        // No targets are chosen here; selection waits until Take, so enemies that die or take
        // damage during the start-up still count.
        SetWaitTime(WaitType.InStartAnim);
    }
}
