/*
 * Drives the legacy Animation component of one unit model on a UI view with three priority tiers:
 * normal clips, high-priority clips that temporarily override them, and a most-priority clip that
 * also blocks high-priority requests until it ends. Clip names are built from the owner's skeleton
 * ID, class and weapon types plus the requested type, so Init must set OwnerCtrl before any play
 * call. Update must be called each frame by its user; it ends finished overrides by replaying the
 * last normal type kept in LowPriorityCurrentType, and counts down the half-speed slowdown started
 * by StartDelayAnimSpeed.
 */
using UnityEngine;

public class DRUIViewUnitAnimationCtrl
{
    /// <summary>
    /// オーバーライドした際の　低優先度モーションタイプ
    /// 基本的には　通常状態なため　Noting
    /// 優先度の高いモーションから帰ってきたときに最後にオーバーライドした低優先度のモーションを復帰させたくてつけた　
    /// </summary>
    protected DRConstant.AnimType LowPriorityCurrentType = DRConstant.AnimType.Noting;

    /// <summary>
    /// 親要素
    /// </summary>
    public DRUnitModelUIViewControlBase OwnerCtrl { get; protected set; }

    /// <summary>
    /// ユニットの　クラスタイプ
    /// </summary>
    public DRData.EClass ClassType { get; protected set; }

    /// <summary>
    /// ユニットの　サイズタイプ
    /// </summary>
    public DRData.EUnitSize UnitSize { get; protected set; }

    /// <summary>
    /// ユニットの　属性タイプ
    /// </summary>
    public int Type { get; protected set; }

    /// <summary>
    ///  現在の　モーションタイプ
    /// </summary>
    public DRConstant.AnimType CurrentType { get; protected set; }

    /// <summary>
    /// 現在の　高優先度モーションタイプ
    /// </summary>
    public DRConstant.AnimType HighPriorityCurrentType { get; protected set; }

    /// <summary>
    /// モーション再生速度を　遅くしている最中か
    /// </summary>
    public bool IsWhileDelayCoroutine { get; protected set; }

    /// <summary>
    /// カウントしている　コルーチン用の　時間
    /// </summary>
    public float DelayCoroutineTime { get; protected set; }

    /// <summary>
    /// これ以下にモーション再生命令すべてを無視する、最高優先度モーション再生中かどうか
    /// </summary>
    public bool IsMostPriority { get; protected set; }

    /// <summary>
    /// 低優先度のモーションを復帰させるためのタイプ
    /// </summary>
    public DRConstant.AnimType RefLowPriorityCurrentType 
    {
        get { return LowPriorityCurrentType; }
        set { LowPriorityCurrentType = value; }
    }

    /// <summary>
    /// アニメーションコンポーネント
    /// </summary>
    protected Animation Anim { get; set; }

    /// <summary>
    /// アニメーションコンポーネント
    /// </summary>
    public Animation RefAnim
    {
        get
        {
            // The component is looked up on first use under OwnerCtrl, so Init must have run;
            // AlwaysAnimate keeps clips playing even when none of the model's renderers is
            // visible.
            if ( Anim == null )
            {
                Anim = OwnerCtrl.GetComponentInChildren<Animation>();
                Anim.cullingType = AnimationCullingType.AlwaysAnimate;
            }

            return Anim;
        }
    }

    /// <summary>
    /// 再生速度のスケール
    /// </summary>
    private float _playSpeedScale = 1f;

    /// <summary>
    /// 再生速度
    /// </summary>
    public float PlaySpeed { get; set; }

    /// <summary>
    /// 再生速度のスケール
    /// </summary>
    public float PlaySpeedScale
    {
        get { return _playSpeedScale; }
        set 
        { 
            // Equal values return early, so the loop only runs on a real change. Each state gets
            // scale times PlaySpeed; for example a scale of 2 with PlaySpeed 0.5 gives speed 1.
            // PlaySpeed is 0 until StartDelayAnimSpeed or StopDelayAnimSpeed first sets it.
            if ( _playSpeedScale == value ) return;

            _playSpeedScale = value;

            foreach ( AnimationState state in RefAnim )
            {
                state.speed = _playSpeedScale * PlaySpeed;
            }
        }
    }

    /// <summary>
    /// アニメーションコントローラのアップデート
    /// </summary>
    public void Update()
    {
        // During a most-priority clip only its end check runs; the slowdown countdown and the
        // high-priority check pause until it ends.
        if ( IsMostPriority ) 
        {
            CheckStopMostPriorityAnim();
            return;
        }

        CheckStopDelayAnimSpeed();
        CheckStopHighPriorityAnim();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="ctrl">親要素</param>
    public void Init( DRUnitModelUIViewControlBase ctrl )
    {
        OwnerCtrl = ctrl;
        
        // ClassType comes from whichever data source the owner uses; size and type are fixed to M
        // and 0 here.
        if ( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.InstanceUnitData )
        {
            ClassType = OwnerCtrl.UnitData.Class;
        }
        else if ( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData )
        {
            ClassType = OwnerCtrl.UnitBaseData.Class;
        }

        UnitSize = DRData.EUnitSize.M;
        Type     = 0;
    }

    /// <summary>
    /// アニメーション再生中かどうか
    /// </summary>
    /// <returns>アニメーション再生中かどうか</returns>
    public bool IsPlayingAnim()
    {
        return ( RefAnim != null ) ? RefAnim.isPlaying : false;
    }

    /// <summary>
    /// モーション再生
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <param name="cross">クロスするかどうか</param>
    public void PlayAnim( DRConstant.AnimType animType, bool cross = false )
    {
        var animName = GetAnimName( animType );
        // A clip missing from the component is ignored before any state changes, so the current
        // clip keeps running.
        if( RefAnim[ animName ] == null ) 
        {
            return;
        }

        // The slowdown is reset on CurrentType, the clip about to be replaced.
        StopDelayAnimSpeed();
        // While a high-priority clip plays, the request is only recorded as the clip to resume,
        // and nothing plays yet.
        if( HighPriorityCurrentType != DRConstant.AnimType.Noting )
        {
            LowPriorityCurrentType = animType;
            return;
        }

        // CrossFade blends from the current clip; otherwise Stop resets every state so Play starts
        // the clip from its beginning.
        if ( cross ) { RefAnim.CrossFade( animName ); }
        else
        {
            RefAnim.Stop();
            RefAnim.Play( animName );
        }

        CurrentType            = animType;
        LowPriorityCurrentType = animType;
        // Called again so the speed reset also reaches the new clip's state, now that CurrentType
        // names it.
        StopDelayAnimSpeed();
    }

    /// <summary>
    /// 高優先度モーション再生
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <param name="cross">クロスするかどうか</param>
    public void PlayHighPriorityAnim( DRConstant.AnimType animType, bool cross = false )
    {
        // High-priority requests are dropped while a most-priority clip runs; they are not queued.
        if( IsMostPriority )
        {
            return;
        }

        var animName = GetAnimName( animType );
        if ( RefAnim[ animName ] == null )
        {
            return;
        }

        StopDelayAnimSpeed();

        if ( cross ) { RefAnim.CrossFade( animName ); }
        else
        {
            RefAnim.Stop();
            RefAnim.Play( animName );
        }

        CurrentType = animType;
        // LowPriorityCurrentType is left untouched so the clip that was playing before can be
        // resumed when this one ends.
        HighPriorityCurrentType = animType;
        StopDelayAnimSpeed();
    }

    /// <summary>
    /// 最高優先度のモーション再生
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <param name="cross">クロスするか</param>
    public void PlayMostPriorityAnim( DRConstant.AnimType animType, bool cross = false )
    {
        // Unlike the high-priority call there is no IsMostPriority guard, so a new most-priority
        // clip can replace a running one.
        var animName = GetAnimName( animType );
        if ( RefAnim[ animName ] == null )
        {
            return;
        }

        StopDelayAnimSpeed();

        if ( cross ) { RefAnim.CrossFade( animName ); }
        else
        {
            RefAnim.Stop();
            RefAnim.Play( animName );
        }

        CurrentType = animType;
        HighPriorityCurrentType = animType;
        StopDelayAnimSpeed();
        // Set last; from the next Update on, only CheckStopMostPriorityAnim runs.
        IsMostPriority = true;
    }

    /// <summary>
    /// 再生速度の遅延を開始
    /// </summary>
    /// <param name="delayTime">遅延する時間</param>
    public void StartDelayAnimSpeed( float delayTime )
    {
        // Slowdowns apply only to normal clips; during an override the request is dropped.
        if ( HighPriorityCurrentType != DRConstant.AnimType.Noting )
        {
            return;
        }

        var animName = GetAnimName( CurrentType );
        if ( RefAnim[ animName ] == null )
        {
            return;
        }

        // Any running slowdown is reset first, so a new call restarts the timer instead of
        // extending it.
        StopDelayAnimSpeed();
        // Half speed touches only the current clip's state; with the default scale of 1 it plays
        // at 0.5.
        PlaySpeed = 0.5f;
        RefAnim[ animName ].speed = PlaySpeedScale * PlaySpeed;

        IsWhileDelayCoroutine = true;
        DelayCoroutineTime = delayTime;
    }

    /// <summary>
    /// 再生速度の遅延を終了
    /// </summary>
    public void StopDelayAnimSpeed() 
    {
        // With no type played yet there is no state to reset, and the flag and timer are left as
        // they are.
        if ( CurrentType == DRConstant.AnimType.Noting )
        {
            return;
        }

        var animName = GetAnimName( CurrentType );
        if ( RefAnim[ animName ] == null )
        {
            return;
        }

        PlaySpeed = 1f;
        RefAnim[ animName ].speed = PlaySpeedScale * PlaySpeed;

        IsWhileDelayCoroutine = false;
        DelayCoroutineTime = 0;
    }

    /// <summary>
    /// アニメーション名の文字列取得
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <returns>アニメーション名</returns>
    public string GetAnimName( DRConstant.AnimType animType )
    {
        // Stays 0 if the owner's model type matches neither data source.
        int skeletonID = 0;

        // ユニットデータ
        if ( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.InstanceUnitData )
        {
            skeletonID = OwnerCtrl.UnitData.SkeletonID;
        }
        // ユニットベースデータ
        else if ( OwnerCtrl.NowUnitModelType == DRUnitModelUIViewControlBase.UnitModelTypeID.BaseUnitData )
        {
            skeletonID = OwnerCtrl.UnitBaseData.SkeletonID;
        }

        // 武器の属性
        string type = ( animType == DRConstant.AnimType.SkillActionAttack ) ? OwnerCtrl.AttackWeaponType : OwnerCtrl.ShotWeaponType;

		// D3 pads the ID to at least three digits. Example: skeleton 5, class Attack, type Walk
		// gives "anm_s005_bsc_walk"; skeleton 11 with Shot gives "anm_s011_" plus ShotWeaponType
		// plus "_shot_atk".
		return "anm_s" + skeletonID.ToString( "D3" ) + "_" + GetAnimNameWeaponString( animType, ClassType, type, skeletonID ) + "_" + GetAnimNameSuffix( animType );
    }

    /// <summary>
    /// 遅延を停止するか
    /// </summary>
    protected void CheckStopDelayAnimSpeed()
    {
        if ( IsWhileDelayCoroutine ) 
        {
            // Counts down with Time.deltaTime; a delay of 1 at 60 frames per second ends after
            // about 61 frames, once the value drops below zero.
            DelayCoroutineTime -= Time.deltaTime;
            if ( DelayCoroutineTime < 0 ) 
            {
                StopDelayAnimSpeed();
                // Cleared here too because StopDelayAnimSpeed returns without clearing it when
                // CurrentType is Noting or its clip is missing.
                IsWhileDelayCoroutine = false;
            }
        }
    }

    /// <summary>
    /// 高優先度のモーションを停止するか
    /// </summary>
    protected void CheckStopHighPriorityAnim()
    {
        if ( HighPriorityCurrentType == DRConstant.AnimType.Noting )
        {
            return;
        }

        // With no normal clip to resume, both types are cleared and the high-priority clip is left
        // to run on its own.
        if ( LowPriorityCurrentType == DRConstant.AnimType.Noting )
        {
            CurrentType = DRConstant.AnimType.Noting;
            HighPriorityCurrentType = DRConstant.AnimType.Noting;
            return;
        }

        var animName = GetAnimName( CurrentType );
        var anim = RefAnim[ animName ];
        // The override counts as finished when its time reaches its length or the component no
        // longer reports it as playing.
        if ( anim.length <= anim.time || !RefAnim.IsPlaying( animName ) )
        {
            // Cleared before PlayAnim, which would otherwise only record the type instead of
            // playing it.
            HighPriorityCurrentType = DRConstant.AnimType.Noting;

            PlayAnim( LowPriorityCurrentType, true );
            CurrentType = LowPriorityCurrentType;
        }
    }

    /// <summary>
    /// アニメーションの武器名取得
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <param name="classType">クラスタイプ</param>
    /// <param name="type">属性</param>
    /// <param name="skeletonID">骨格ID</param>
    /// <returns>アニメーションの武器名</returns>
    static public string GetAnimNameWeaponString( DRConstant.AnimType animType, DRData.EClass classType, string type, int skeletonID )
    {
        var weaponString = "bsc";

        // Skeleton 11 skips the class check; for any other skeleton the classes from Golem to
        // EvolutionSacrificeD return bsc whatever the animation type.
        switch ( skeletonID )
        {
            case 11:
                break;
            default:
                switch ( classType )
                {
                    case DRData.EClass.Golem:
                    case DRData.EClass.Dragon:
                    case DRData.EClass.ReinforcementSacrifice:
                    case DRData.EClass.EvolutionSacrificeA:
                    case DRData.EClass.EvolutionSacrificeB:
                    case DRData.EClass.EvolutionSacrificeC:
                    case DRData.EClass.EvolutionSacrificeD:
                        return weaponString;
                    case DRData.EClass.Ray:
                    case DRData.EClass.Balance:
                    case DRData.EClass.Speed:
                    case DRData.EClass.Defense:
                    case DRData.EClass.Attack:
                    case DRData.EClass.Almighty:
                    case DRData.EClass.Hp:
                    default:
                        break;
                }
                break;
        }

        // Only Shot and SkillActionAttack take the weapon string passed in; every other type uses
        // bsc.
        switch ( animType )
        {
            case DRConstant.AnimType.Shot: // 突撃こうげき
            case DRConstant.AnimType.SkillActionAttack: // アクションスキル発動攻撃
                weaponString = type;
                break;
            default: // その他
                weaponString = "bsc";
                break;
        }

        return weaponString;
    }

    /// <summary>
    /// アニメーション名の接尾字を取得
    /// </summary>
    /// <param name="animType">アニメーションタイプ</param>
    /// <returns>アニメーション名の接尾字</returns>
    static public string GetAnimNameSuffix( DRConstant.AnimType animType )
    {
        var animName = string.Empty;
        // Types not listed, Noting among them, give an empty suffix, so the built name ends in an
        // underscore. Several types share a suffix and so a clip, for example FeverSkillWalk and
        // NextWaveMove both use run_wav.
        switch ( animType )
        {
            case DRConstant.AnimType.Natual:                    animName = "nutral";        break; // 待ち
            case DRConstant.AnimType.Walk:                      animName = "walk";          break; // 移動
            case DRConstant.AnimType.SkillWalk:                 animName = "walk_skl";      break; // スキル発動時移動
            case DRConstant.AnimType.FeverWalk:                 animName = "walk_fev";      break; // フィーバー残量MAX時歩く
            case DRConstant.AnimType.FeverSkillWalk:            animName = "run_wav";       break; // フィーバー状態で歩く
            case DRConstant.AnimType.Run:                       animName = "run";           break; // 敵の出現演出の走る
            case DRConstant.AnimType.NextWaveMove:              animName = "run_wav";       break; // ウェーブ切り替えの際の奥への移動
            case DRConstant.AnimType.NextWaveAccent00:          animName = "run_emo_0";     break; // ウェーブ切り替えの際の視線切り替え 0
            case DRConstant.AnimType.NextWaveAccent01:          animName = "run_emo_1";     break; // ウェーブ切り替えの際の視線切り替え 1
            case DRConstant.AnimType.NextWaveAccent02:          animName = "run_emo_2";     break; // ウェーブ切り替えの際の視線切り替え 2
            case DRConstant.AnimType.Shot:                      animName = "shot_atk";      break; // 敵に近づいて攻撃
            case DRConstant.AnimType.ShotDamage:                animName = "shot_dmg";      break; // 被ダメ (最初に表示するモーション)
            case DRConstant.AnimType.SkillEnemyAttackInCount:   animName = "skill_cou";     break; // ゴーレムが攻撃してくる時のカウンター
            case DRConstant.AnimType.SkillEnemySupportInCount:  animName = "skill_cou";     break; // ドラゴンが回復してくるのカウンター
            case DRConstant.AnimType.SkillStartCritical:        animName = "skill_tri_spc"; break; // プレイヤースキル発動の構え+アニメ
            case DRConstant.AnimType.SkillStartEnemyCoop:       animName = "skill_tri_coo"; break; // 敵からのスキル発動の構え+アニメ
            case DRConstant.AnimType.SkillActionAttack:         animName = "skill_act_atk_a"; break; // 攻撃スキル発動のぶん投げ
            case DRConstant.AnimType.SkillActionSupport:
            case DRConstant.AnimType.SkillActionShotChange:
            case DRConstant.AnimType.SkillActionSummon:         animName = "skill_act_sup_a"; break; // 回復、遠距離への切り替え、召喚へ発動の両手を掲げて掲げる
            case DRConstant.AnimType.SkillInfluenceDamage:      animName = "skill_inf_dmg"; break; // 遠くダメージ食らってスキル
            case DRConstant.AnimType.SkillInfluencePositive:    animName = "skill_inf_sup"; break; // 遠くから支援スキルを食らってアクション

            case DRConstant.AnimType.SkillEnemyFeverInCount:    animName = "fever_cou";     break; // 敵からのフィーバーカウンター
            case DRConstant.AnimType.SkillStartEnemyFever:      animName = "fever_tri";     break; // 敵からフィーバー発動
            case DRConstant.AnimType.FeverShout:                animName = "fbf_tri";       break; // プレイヤーのフィーバー発動
            case DRConstant.AnimType.EnemyLaugh:                animName = "enemy_win_0";   break; // ドヤりモーション
            case DRConstant.AnimType.EnemyWinAccentL:           animName = "enemy_win_0";   break; // 視線を左
            case DRConstant.AnimType.EnemyWinAccentR:           animName = "enemy_win_0";   break; // 視線を右
            case DRConstant.AnimType.ShotDie00:                 animName = "die_siz_s";     break; // 死亡 種族が小型
            case DRConstant.AnimType.ShotDie01:                 animName = "die_siz_m";     break; // 死亡 種族が中型
            case DRConstant.AnimType.ShotDie02:                 animName = "die_siz_l";     break; // 死亡 種族が大型
            case DRConstant.AnimType.ShotDie03:                 animName = "die_siz_ll";    break; // 死亡 種族が特大型
            case DRConstant.AnimType.Rare:                      animName = "rare";          break; // ガチャでレアだった
        }
        return animName;
    }

    /// <summary>
    /// 最高優先度のモーションを停止するか
    /// </summary>
    protected void CheckStopMostPriorityAnim()
    {
        // Same end test as the high-priority check, but this one also clears IsMostPriority and
        // resumes LowPriorityCurrentType even when it is Noting.
        var animName = GetAnimName( CurrentType );

        var anim = RefAnim[ animName ];
        if ( anim.length <= anim.time || !RefAnim.IsPlaying( animName ) )
        {
            HighPriorityCurrentType = DRConstant.AnimType.Noting;

            PlayAnim( LowPriorityCurrentType, true );
            // Set again because PlayAnim leaves CurrentType unchanged when the resumed clip is
            // missing.
            CurrentType = LowPriorityCurrentType;

            IsMostPriority = false;
        }
    }
}
