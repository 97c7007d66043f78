/*
 * Holds the effect prefabs, animation assets and the fever spotlight that are assigned in the
 * Unity inspector, and hands them out to other scripts through the static Inst reference. Most
 * getters cast an enum value to int and use it as a direct list index. Because of that, each
 * inspector list must be filled in the same order as the enum that indexes it, and a value past
 * the list's end throws ArgumentOutOfRangeException. Inst is only set in Start, so a caller that
 * runs earlier in the same scene sees null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREffectUtility : MonoBehaviour
{
    /// <summary>
    /// Serializable so that Unity draws these fields as one collapsible group in the inspector, and
    /// other scripts read them directly through CommonEffectData.
    /// </summary>
    [System.Serializable]
    public class CommonEffect
    {
        [Header("シールド抵抗成功時エフェクト")]
        public GameObject ShieldResistEffect;
        [Header("キャラ死亡エフェクト小")]
        public GameObject CharacterDeadEffectS;
        [Header("キャラ死亡エフェクト中")]
        public GameObject CharacterDeadEffectM;
        [Header("キャラ死亡エフェクト大")]
        public GameObject CharacterDeadEffectL;
        /// <summary>
        /// A fourth death-effect size, separate from the small, medium and large variants above.
        /// </summary>
        [Header("キャラ死亡エフェクト大\n黒死鳥")]
        public GameObject CharacterDeadEffectLL;

        [Header("スキル発動エフェクト")]
        public GameObject SkillActiveEffect;

        [Header("キャラの汗エフェクト小")]
        public GameObject Sweat01Effect;
        [Header("キャラの汗エフェクト中")]
        public GameObject Sweat02Effect;
        [Header("キャラの汗エフェクト大")]
        public GameObject Sweat03Effect;

        [Header("背景ループエフェクトAnimationClip")]
        public AnimationClip BGEffectLoopAnm;
        [Header("背景ループエフェクトAnimatorController")]
        public RuntimeAnimatorController BGEffectLoopAnmCtrl;
    }

    /// <summary>
    /// Hit and defeat meshes shared by all shot types. No getter wraps them, so callers reach them
    /// through CommonShotEffectData.
    /// </summary>
    [System.Serializable]
    public class CommonShotEffect
    {
        [Header("ヒット時ブラストエフェクトメッシュ")]
        public GameObject HitEffectBlast;
        [Header("ArD撃破エフェクトテキストメッシュ")]
        public GameObject DeathEffectText;
    }

    /// <summary>
    /// Foretaste effects play before a laser, one for the player and one for enemies, next to the
    /// enemy's own laser mesh.
    /// </summary>
    [System.Serializable]
    public class LaserShotEffect
    {
        [Header("自機レーザー予兆エフェクトメッシュ")]
        public GameObject PlayerLaserForetaste;
        [Header("敵レーザー予兆エフェクトメッシュ")]
        public GameObject EnemyLaserForetaste;
        [Header("敵レーザーエフェクトメッシュ")]
        public GameObject EnemyLaser;
    }

    /// <summary>
    /// Serializable wrapper so the spotlight shows under the fever header.
    /// SwitchFeverSpotlightEffectEnable and OnStartScene both dereference it, so it must be
    /// assigned.
    /// </summary>
    [System.Serializable]
    public class FeverEffect
    {
        public GameObject FeverSpotlightEffect;
    }

    /// <summary>
    /// Set in Start. If more than one instance exists, whichever runs Start last wins.
    /// </summary>
    public static DREffectUtility Inst;

    ///<summary>共通エフェクトのインスペクタ制御用</summary>
    public CommonEffect CommonEffectData;

    ///<summary>共通ショットエフェクトのインスペクタ制御用</summary>
    public CommonShotEffect CommonShotEffectData;

    ///<summary>レーザーショットエフェクトのインスペクタ制御用</summary>
    public LaserShotEffect LaserShotEffectData;

    ///<summary>敵予兆エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyForetasteEffectList;

    ///<summary>ノーマルショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> NormalShotEffectList;

    ///<summary>ノーマルショット消滅エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> NormalShotBulletDestroyEffectList;

    ///<summary>ノーマルショット射撃エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> NormalShotMuzzleFireList;

    ///<summary>属性レーザーショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> LaserShotEffectList;

    ///<summary>サムライレーザーショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> SamuraiLaserShotEffectList;

    ///<summary>デーモンレーザーショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> DemonLaserShotEffectList;

    ///<summary>ロックレーザーショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> LockLaserShotEffectList;

    ///<summary>ブーメランショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> BoomerangShotEffectList;

    ///<summary>ホーミングレーザーショットエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> HomingLaserShotEffectList;


    ///<summary>爆発弾エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> ExplosionBulletEffectList;

    ///<summary>爆発弾の消滅エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> ExplosionDestroyEffectList;

    ///<summary>爆発弾の着弾エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> ExplosionHitEffectList;

    ///<summary>爆発の予兆エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> ExplosionForetasteEffectList;

    ///<summary>ドラゴン爆発エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> ExplosionDragonEffectList;

    ///<summary>小さい爆発エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> SmallExplosionShotEffectList;

    ///<summary>中くらいの爆発エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> MiddleExplosionShotEffectList;

    ///<summary>おおきい爆発エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> LargeExplosionShotEffectList;

    /// <summary>
    /// Indexed by element in GetDragonExplosionEffect, so its order must follow DRData.EElement.
    /// </summary>
    [SerializeField]
    public List<GameObject> DragonExplosionShotEffectList;

    ///<summary>敵爆発弾エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyExplosionBulletEffectList;

    ///<summary>敵爆発弾の消滅エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyExplosionDestroyEffectList;

    ///<summary>敵爆発弾の着弾エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyExplosionHitEffectList;

    ///<summary>敵爆発の予兆エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyExplosionForetasteEffectList;

    ///<summary>敵爆発エフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> EnemyExplosionShotEffectList;

    ///<summary>バレットタイムエフェクトのリスト</summary>
    [SerializeField]
    public List<GameObject> BulletTimeEffectList;

    ///<summary>ショットオプションのエフェクトリスト</summary>
    [SerializeField]
    public List<GameObject> ShotOptionEffectList;

    ///<summary>ショットフィールドのエフェクトリスト</summary>
    [SerializeField]
    public List<GameObject> ShotFieldEffectList;

    ///<summary>グレードショットのエフェクトリスト</summary>
    [SerializeField]
    public List<GameObject> GreadShotEffectList;

    ///<summary>コンボショット射撃エフェクト</summary>
    public GameObject ComboShotMuzzleFire;

    ///<summary>コンボショットのチャージエフェクト</summary>
    public GameObject ComboChargeEffect;

    ///<summary>コンボショットのMAXチャージエフェクト</summary>
    public GameObject ComboMaxChargeEffect;

    ///<summary>コンボショットのヒットエフェクト</summary>
    public GameObject ComboShotHitEffect;

    ///<summary>スキル崩し演出エフェクト</summary>
    public GameObject SkillBreakEffect;

    [Header("フィーバー用エフェクト")]
    public FeverEffect FeverEffectData;

    /// <summary>
    /// No getter is defined for this object, so it is read as a public field.
    /// </summary>
    public GameObject FeverPlayerAttackEffect;

    ///<summary>フィーバー開始演出のエフェクトルート</summary>
    [SerializeField]
    public GameObject FeverEffectParent;

    public GameObject GetEnemyForetasteEffect(DRConstant.EnemyForetasteEffect effect) { return EnemyForetasteEffectList[(int)effect]; }
    /// <summary>
    /// EShotNormalEffect indexes this list, the destroy list on the next line and
    /// NormalShotMuzzleFireList. All three lists must line up entry for entry.
    /// </summary>
    public GameObject GetNormalShotEffect(DRData.EShotNormalEffect effect) { return NormalShotEffectList[(int)effect]; }
    public GameObject GetNormalShotDestroyEffect(DRData.EShotNormalEffect effect) { return NormalShotBulletDestroyEffectList[(int)effect]; }

    /// <summary>
    /// ロックレーザーショットエフェクトの取得.
    /// </summary>
    public GameObject GetLockLaserShotEffect(DRData.EShotLockLaserEffect effect)
    {
        // The enum value is the list position. For example, an enum member with value 2 returns
        // the third prefab in the list.
        return LockLaserShotEffectList[(int)effect];
    }

    /// <summary>
    /// ブーメランショットエフェクトの取得.
    /// </summary>
    public GameObject GetBoomerangShotEffect(DRData.EShotBoomerangEffect effect)
    {
        return BoomerangShotEffectList[(int)effect];
    }

    /// <summary>
    /// ホーミングレーザーショットエフェクトの取得.
    /// </summary>
    public GameObject GetHomingLaserShotEffect(DRData.EShotHomingLaserEffect effect)
    {
        return HomingLaserShotEffectList[(int)effect];
    }

    /// <summary>
    /// ショットオプションのエフェクトを取得.
    /// </summary>
    public GameObject GetShotOptionEffect(int effect)
    {
        // Takes a raw int instead of an enum. Any integer from 0 to Count-1 is accepted, and
        // nothing else is checked.
        return ShotOptionEffectList[effect];
    }

    /// <summary>
    /// ショットフィールドのエフェクトを取得.
    /// </summary>
    public GameObject GetShotFieldEffect(int effect)
    {
        return ShotFieldEffectList[effect];
    }

    public GameObject GetBulletTimeEffect(DRData.EShotBulletTimeEffect effect) { return BulletTimeEffectList[(int)effect]; }
    public GameObject GetNormalShotMuzzleFireEffect(DRData.EShotNormalEffect effect) { return NormalShotMuzzleFireList[(int)effect]; }

    /// <summary>
    /// Uses the element, not an effect kind, as the index, so LaserShotEffectList follows EElement
    /// order.
    /// </summary>
    public GameObject GetAttributeLaserEffect(DRData.EElement element) { return LaserShotEffectList[(int)element]; }

    public GameObject GetDemonLaserEffect(DRData.EDeamonShotLaserEffect element) { return DemonLaserShotEffectList[(int)element]; }

    public GameObject GetSamuraiLaserEffect(DRData.ESamuraiShotLaserEffect element) { return SamuraiLaserShotEffectList[(int)element]; }

    /// <summary>
    /// EShotExplosiveEffect indexes these three lists and ExplosionDestroyEffectList, so all four
    /// must share its order.
    /// </summary>
    public GameObject GetExplosionBulletEffect(DRData.EShotExplosiveEffect effect) { return ExplosionBulletEffectList[(int)effect]; }
    public GameObject GetExplosionHitEffect(DRData.EShotExplosiveEffect effect) { return ExplosionHitEffectList[(int)effect]; }
    public GameObject GetExplosionForetasteEffect(DRData.EShotExplosiveEffect effect) { return ExplosionForetasteEffectList[(int)effect]; }
    /// <summary>
    /// Raw int index, like the shot option and shot field getters.
    /// </summary>
    public GameObject GetExplosionDragonEffect(int effect)
    {
        return ExplosionDragonEffectList[effect];
    }

    public GameObject GetExplosionDestroyEffect(DRData.EShotExplosiveEffect effect)
    {
        return ExplosionDestroyEffectList[(int)effect];
    }

    /// <summary>
    /// Two-level lookup. The effect picks which size list is used, and the element picks the entry
    /// inside it. For example, MediumExplosion with an element whose value is 1 returns
    /// MiddleExplosionShotEffectList[1]. Every size list is therefore ordered by EElement, not by
    /// the effect enum.
    /// </summary>
    public GameObject GetExplosionEffect(DRData.EShotExplosiveEffect effect, DRData.EElement element)
    {
        switch (effect)
        {
            case DRData.EShotExplosiveEffect.SmallExplosion: return SmallExplosionShotEffectList[(int)element];
            case DRData.EShotExplosiveEffect.MediumExplosion: return MiddleExplosionShotEffectList[(int)element];
            case DRData.EShotExplosiveEffect.LargeExplosion: return LargeExplosionShotEffectList[(int)element];
            // Any other EShotExplosiveEffect value falls back to the small list instead of
            // throwing.
            default:
                return SmallExplosionShotEffectList[(int)element];
        }
    }

    public GameObject GetDragonExplosionEffect(DRData.EElement element)
    {
        return DragonExplosionShotEffectList[(int)element];
    }

    /// <summary>
    /// These enemy lists reuse the player's EShotExplosiveEffect as their index, so they follow
    /// that enum's order.
    /// </summary>
    public GameObject GetEnemyExplosionBulletEffect(DRData.EShotExplosiveEffect effect) { return EnemyExplosionBulletEffectList[(int)effect]; }
    public GameObject GetEnemyExplosionHitEffect(DRData.EShotExplosiveEffect effect) { return EnemyExplosionHitEffectList[(int)effect]; }
    public GameObject GetEnemyExplosionForetasteEffect(DRData.EShotExplosiveEffect effect) { return EnemyExplosionForetasteEffectList[(int)effect]; }

    public GameObject GetEnemyExplosionEffect(DRData.EShotExplosiveEffect effect) { return EnemyExplosionShotEffectList[(int)effect]; }

    /// <summary>
    /// The combo-shot grade enum is the index into GreadShotEffectList.
    /// </summary>
    public GameObject GetGreadShotEffect(DRData.EComboShotEffect Gread)
    {
        return GreadShotEffectList[(int)Gread];
    }

    public void SwitchFeverSpotlightEffectEnable(bool enable)
    {
        // Disabling only stops the particles and leaves the object active, so running particles
        // can finish instead of vanishing at once.
        if (enable == false)
        {
            //アクティブがfalseの時にエミッタを変更するとめんどくさいエラーが出る。
            FeverEffectData.FeverSpotlightEffect.GetComponentInChildren<ParticleSystem>().Stop();
        }
        else
        {
            // The object is activated before the lookup below. GetComponentInChildren without
            // includeInactive skips inactive objects, so searching first could return null.
            FeverEffectData.FeverSpotlightEffect.SetActive(enable);
            FeverEffectData.FeverSpotlightEffect.GetComponentInChildren<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Hides the spotlight until the enable path of SwitchFeverSpotlightEffectEnable reactivates
    /// it.
    /// </summary>
    private void OnStartScene()
    {
        FeverEffectData.FeverSpotlightEffect.SetActive(false);
    }

    void Start()
    {
        Inst = this;
    }
}
