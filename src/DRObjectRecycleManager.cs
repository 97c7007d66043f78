/*
 * Pools the visual effects and UI objects of a battle scene so that they are reused instead of
 * created on demand. When the scene starts, a coroutine waits until the enemy, player and
 * background managers report that they are initialized. It then sizes each effect's reserve count
 * from the players' guns and skills and fills one pool per effect category over many frames, with
 * each slot matching an index of a serialized data array. A second coroutine plays one instance of
 * each effect not yet prerendered for one frame in front of a temporary camera, and only then sets
 * IsEndInitializeSetting. Getters return an inactive pooled instance or grow the pool, and
 * OnFinishSceneAfter destroys every instance and clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Other code reaches this component through the static Inst. It should call the getters only after
/// IsEndInitializeSetting is true, because every pool list is null until CreateEffect has built it
/// and becomes null again after OnFinishSceneAfter.
/// </summary>
public class DRObjectRecycleManager : MonoBehaviour
{
    //================================================================================
    // 変数(static)
    //================================================================================
    public static DRObjectRecycleManager Inst { get; private set; }

    //================================================================================
    // 変数
    //================================================================================
    public bool IsEndInitializeSetting { get; private set; }

    // Inspectorで設定
    [SerializeField]
    private CommonEffectData[] RefCommonEffectData;
    /// <summary>
    /// Like every effect array here, this one is read by position: getters cast an enum to int and
    /// index the array, so the Inspector order must follow the enum (here CommonShotEffectID). The
    /// KEY field stored in each element is never consulted by the lookup.
    /// </summary>
    [SerializeField]
    private CommonShotEffectData[] RefCommonShotEffectData;
    [SerializeField]
    private LaserShotForetasteEffectData[] RefLaserShotForetasteEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyForetasteEffectData;
    [SerializeField]
    private EffectDataBase[] RefNormalShotEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyNormalShotEffectData;
    /// <summary>
    /// SetLaserShotReserveCount only raises entries 1 and 2 (LaserEffectIndex.Loop and End) of this
    /// array; entry 0 stays at the zero written by ResetShotEffectReserveCount and is filled only
    /// on demand.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefLaserShotEffectData;            // 照射型
    [SerializeField]
    private EffectDataBase[] RefSamuraiLaserShotEffectData;     // 0:点火 1:ループ 2:終了(tail)
    /// <summary>
    /// Non-looping, single-hit lasers reserve the EDeamonShotLaserEffect.Common entry of this
    /// array; the other entries are zeroed at scene start and grow only when requested.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDemonLaserShotEffectData;       // 0:点火 1:単発
    [SerializeField]
    private EffectDataBase[] RefLockLaserShotEffectData;
    /// <summary>
    /// Only the Shot and Shuriken entries are zeroed at scene start, while
    /// SetBoomerangShotReserveCount raises whichever index the shot's Effect names.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefBoomerangShotEffectData;        // 0:点火、1:ループ
    [SerializeField]
    private EffectDataBase[] RefHomingLaserShotEffectData;      // 1:予兆 2:着弾
    [SerializeField]
    private EffectDataBase[] RefExplosionBulletEffectData;
    [SerializeField]
    private EffectDataBase[] RefExplosionDestroyEffectData;
    [SerializeField]
    private EffectDataBase[] RefExplosionHitEffectData;
    [SerializeField]
    private EffectDataBase[] RefExplosionForetasteEffectData;
    [SerializeField]
    private EffectDataBase[] RefExplosionShotEffectData;
    /// <summary>
    /// For Dragon-class units the reservation pass raises entries 0, 2 and 3 of this array. Entry 1
    /// is zeroed and is created only when GetExplosionDragonEffect first asks for it.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionDragonEffectData;      // 0:予兆、1:玉、2:着弾、3:点火
    /// <summary>
    /// Only entry 1 is reserved for Dragon-class explosive guns, and GetDragonExplosionShotEffect
    /// always requests index 1.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDragonExplosionShotEffectData;  // 0:ドラゴン弾
    [SerializeField]
    private EffectDataBase[] RefDamageAreaBulletEffectData;
    [SerializeField]
    private EffectDataBase[] RefDamageAreaDestroyEffectData;
    [SerializeField]
    private EffectDataBase[] RefDamageAreaHitEffectData;
    [SerializeField]
    private EffectDataBase[] RefDamageAreaForetasteEffectData;
    /// <summary>
    /// Indexed by the Effect of a DRDataShotSlash, both when reserving and when GetSlashShotBullet
    /// fetches.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSlashShotBulletData;            // 小中大
    /// <summary>
    /// Every slash gun raises entries 1 to 3 of this array whatever its own Effect; entry 0 is
    /// zeroed and built only on request.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSlashShotEffectData;            // 0:ビックバン,1:小,2:中,3:大
    [SerializeField]
    private EffectDataBase[] RefContinuouslySlashBulletEffectData;
    [SerializeField]
    private EffectDataBase[] RefContinuouslySlashHitEffectData;
    [SerializeField]
    private EffectDataBase[] RefReflectionLaserEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionBulletEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionDestroyEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionHitEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionForetasteEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionShotEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialBulletEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialDestroyEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialForetasteEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialShootEffectData;
    [SerializeField]
    private EffectDataBase[] RefBulletTimeEffectData;
    /// <summary>
    /// SetOptionShotReserveCount reads entries 0 to 14, three consecutive entries per unit class,
    /// so this array needs at least fifteen elements whenever an Option gun of one of those classes
    /// is equipped.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefShotOptionEffectData;
    /// <summary>
    /// SetFieldShotReserveCount reads entries 0 to 7, four per field kind, so this array needs at
    /// least eight elements whenever a field gun is equipped.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefShotFieldEffectData;
    [SerializeField]
    private EffectDataBase[] RefGradeShotEffectData;
    [SerializeField]
    private ComboShotEffectData[] RefComboShotEffectData;
    /// <summary>
    /// Pools for this array are built and prerendered only when DRBattleUtility reports
    /// IsCreateEffectFromReductionOption; otherwise EnemyDieEffectList stays null.
    /// </summary>
    [SerializeField]
    private EnemyDieEffectData[] RefEnemyDieEffectData;
    [SerializeField]
    private EffectDataBase[] RefFeverPlayerAttackData;
    /// <summary>
    /// SetupItem leaves entries 0 to 4 without a pool when the quest is Special with a
    /// SpecialPointTable, and leaves entries 15 to 19 without a pool otherwise.
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefItemEffectData;
    [SerializeField]
    private EffectDataBase[] RefEquipEffectData;
    [SerializeField]
    private EffectDataBase[] RefRewardEffectData;
    [SerializeField]
    private EffectDataBase[] RefItemCatchEffectData;
    [SerializeField]
    private EffectDataBase[] RefUnitEffectData;
    [SerializeField]
    private EffectDataBase[] RefSkillEffectData;
    [SerializeField]
    private EffectDataBase[] RefEnemyBarrierEffectData;
    [SerializeField]
    private EffectDataBase[] RefVenomEffectData;
    [SerializeField]
    private EffectDataBase[] RefCurseEffectData;
    [SerializeField]
    private EffectDataBase[] RefEscapeEffectData;
    [SerializeField]
    private EffectDataBase[] RefWaterFieldEffectData;
    [SerializeField]
    private EffectDataBase[] RefDarkFieldEffectData;
    [SerializeField]
    private EffectDataBase[] RefLightFieldEffectData;
    [SerializeField]
    private EffectDataBase[] RefBuzzEffectData;
    /// <summary>
    /// Indexed by EnemyDamageID in GetEnemyDamageObject, so the element order must be Normal,
    /// Critical, Resist.
    /// </summary>
    [SerializeField]
    private EnemyDamageObjectData[] RefEnemyDamageObjectData;
    /// <summary>
    /// GetItemObject only ever hands out instances of element 0; later elements are
    /// pre-instantiated by CreateItemObject but not served by any getter shown here.
    /// </summary>
    [SerializeField]
    private ItemObjectData[] RefItemObjectData;
    public GameObject RefUnitSoulIcon;
    public GameObject RefEquipIcon;
    public GameObject RefRewardIcon;
    /// <summary>
    /// A single prefab and count; unlike the effect arrays there is no per-index pool, so every
    /// shield icon comes from one list.
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefShieldIconObjectData;
    [SerializeField]
    private ChargeSkillLabelObjectData RefChargeSkillLabelObjectData;
    /// <summary>
    /// Background loop animation assets are exposed for other code and are not touched by the
    /// pooling logic here.
    /// </summary>
    public AnimationClip RefBGEffectLoopAnm;
    public RuntimeAnimatorController RefBGEffectLoopAnmCtrl;
    /// <summary>
    /// GetCameraShakeAnimationClip indexes this array by the CameraShakeAnimID value, so its order
    /// must follow that enum.
    /// </summary>
    public CameraShakeAnimClipData[] RefCameraShakeAnimCip;
    /// <summary>
    /// Instantiated at the start of PreRender and destroyed after the last warm-up batch, so warmed
    /// effects are drawn by a camera that exists only while loading.
    /// </summary>
    public GameObject RefPreRenderCameraPf;
    /// <summary>
    /// Instantiated and destroyed by FirstPreRenderCreate, which runs only during the first
    /// PreRender of this component, together with EnemySkillCounterOutEffect.
    /// </summary>
    public GameObject EnemySkillCounterInEffect;
    public GameObject EnemySkillCounterOutEffect;

    // Code側で設定
    private List<List<DRRecycleEffect>> CommonEffectList;
    /// <summary>
    /// Without the reduction option Setup is never called for this list, so it stays null;
    /// DestroyList and PreRenderCreate both accept a null list, but GetCommonShotEffect does not.
    /// </summary>
    private List<List<DRRecycleEffect>> CommonShotEffectList;
    private List<List<DRRecycleEffect>> LaserShotForetasteEffectList;
    private List<List<DRRecycleEffect>> EnemyForetasteEffectList;
    private List<List<DRRecycleEffect>> NormalShotEffectList;
    private List<List<DRRecycleEffect>> EnemyNormalShotEffectList;
    private List<List<DRRecycleEffect>> LaserShotEffectList;             // 照射型
    private List<List<DRRecycleEffect>> SamuraiLaserShotEffectList;      // 0:点火 1:ループ 2:終了(tail)
    private List<List<DRRecycleEffect>> DemonLaserShotEffectList;        // 0:点火 1:単発
    private List<List<DRRecycleEffect>> LockLaserShotEffectList;
    private List<List<DRRecycleEffect>> BoomerangShotEffectList;         // 0:点火、1:ループ
    private List<List<DRRecycleEffect>> HomingLaserShotEffectList;
    private List<List<DRRecycleEffect>> ExplosionBulletEffectList;
    private List<List<DRRecycleEffect>> ExplosionDestroyEffectList;
    private List<List<DRRecycleEffect>> ExplosionHitEffectList;
    private List<List<DRRecycleEffect>> ExplosionForetasteEffectList;
    private List<List<DRRecycleEffect>> ExplosionShotEffectList;
    private List<List<DRRecycleEffect>> ExplosionDragonEffectList;
    private List<List<DRRecycleEffect>> DragonExplosionShotEffectList;
    private List<List<DRRecycleEffect>> DamageAreaBulletEffectList;
    private List<List<DRRecycleEffect>> DamageAreaDestroyEffectList;
    private List<List<DRRecycleEffect>> DamageAreaHitEffectList;
    private List<List<DRRecycleEffect>> DamageAreaForetasteEffectList;
    private List<List<DRRecycleEffect>> SlashShotBulletList;            // 小中大
    private List<List<DRRecycleEffect>> SlashShotEffectList;            // 0:ビックバン,1:小,2:中,3:大
    private List<List<DRRecycleEffect>> ContinuouslySlashBulletEffectList;
    private List<List<DRRecycleEffect>> ContinuouslySlashHitEffectList;
    private List<List<DRRecycleEffect>> ReflectionLaserEffectList;
    private List<List<DRRecycleEffect>> EnemyExplosionBulletEffectList;
    private List<List<DRRecycleEffect>> EnemyExplosionDestroyEffectList;
    private List<List<DRRecycleEffect>> EnemyExplosionHitEffectList;
    private List<List<DRRecycleEffect>> EnemyExplosionForetasteEffectList;
    private List<List<DRRecycleEffect>> EnemyExplosionShotEffectList;
    private List<List<DRRecycleEffect>> EnemySpecialBulletEffectList;
    private List<List<DRRecycleEffect>> EnemySpecialDestroyEffectList;
    private List<List<DRRecycleEffect>> EnemySpecialForetasteEffectList;
    private List<List<DRRecycleEffect>> EnemySpecialShootEffectList;
    private List<List<DRRecycleEffect>> BulletTimeEffectList;
    private List<List<DRRecycleEffect>> ShotOptionEffectList;
    private List<List<DRRecycleEffect>> ShotFieldEffectList;
    private List<List<DRRecycleEffect>> GradeShotEffectList;
    private List<List<DRRecycleEffect>> ComboShotEffectList;
    private List<List<DRRecycleEffect>> EnemyDieEffectList;
    private List<List<DRRecycleEffect>> FeverPlayerAttackEffectList;
    private List<List<DRRecycleEffect>> ItemEffectList;
    private List<List<DRRecycleEffect>> EquipEffectList;
    private List<List<DRRecycleEffect>> RewardEffectList;
    private List<List<DRRecycleEffect>> ItemCatchEffectList;
    private List<List<DRRecycleEffect>> UnitEffectList;
    private List<List<DRRecycleEffect>> SkillEffectList;
    private List<List<DRRecycleEffect>> EnemyBarrierEffectList;
    private List<List<DRRecycleEffect>> VenomEffectList;
    private List<List<DRRecycleEffect>> CurseEffectList;
    private List<List<DRRecycleEffect>> EscapeEffectList;
    private List<List<DRRecycleEffect>> WaterFieldEffectList;
    private List<List<DRRecycleEffect>> DarkFieldEffectList;
    private List<List<DRRecycleEffect>> LightFieldEffectList;
    private List<List<DRRecycleEffect>> BuzzEffectList;
    /// <summary>
    /// Each Load list holds, at the same index as its pool list, the prefab loaded from Resources
    /// for that entry, or null when nothing has been loaded yet; GetEffectData loads and caches on
    /// the first request.
    /// </summary>
    private List<GameObject> LoadCommonEffectList;
    private List<GameObject> LoadCommonShotEffectList;
    private List<GameObject> LoadLaserShotForetasteEffectList;
    private List<GameObject> LoadEnemyForetasteEffectList;
    private List<GameObject> LoadNormalShotEffectList;
    private List<GameObject> LoadEnemyNormalShotEffectList;
    private List<GameObject> LoadLaserShotEffectList;
    private List<GameObject> LoadSamuraiLaserShotEffectList;
    private List<GameObject> LoadDemonLaserShotEffectList;
    private List<GameObject> LoadLockLaserShotEffectList;
    private List<GameObject> LoadBoomerangShotEffectList;
    private List<GameObject> LoadHomingLaserShotEffectList;
    private List<GameObject> LoadExplosionBulletEffectList;
    private List<GameObject> LoadExplosionDestroyEffectList;
    private List<GameObject> LoadExplosionHitEffectList;
    private List<GameObject> LoadExplosionForetasteEffectList;
    private List<GameObject> LoadExplosionShotEffectList;
    private List<GameObject> LoadExplosionDragonEffectList;
    private List<GameObject> LoadDragonExplosionShotEffectList;
    private List<GameObject> LoadDamageAreaBulletEffectList;
    private List<GameObject> LoadDamageAreaDestroyEffectList;
    private List<GameObject> LoadDamageAreaHitEffectList;
    private List<GameObject> LoadDamageAreaForetasteEffectList;
    private List<GameObject> LoadSlashShotBulletList;
    private List<GameObject> LoadSlashShotEffectList;
    private List<GameObject> LoadContinuouslySlashBulletEffectList;
    private List<GameObject> LoadContinuouslySlashHitEffectList;
    private List<GameObject> LoadReflectionLaserEffectList;
    private List<GameObject> LoadEnemyExplosionBulletEffectList;
    private List<GameObject> LoadEnemyExplosionDestroyEffectList;
    private List<GameObject> LoadEnemyExplosionHitEffectList;
    private List<GameObject> LoadEnemyExplosionForetasteEffectList;
    private List<GameObject> LoadEnemyExplosionShotEffectList;
    private List<GameObject> LoadEnemySpecialBulletEffectList;
    private List<GameObject> LoadEnemySpecialDestroyEffectList;
    private List<GameObject> LoadEnemySpecialForetasteEffectList;
    private List<GameObject> LoadEnemySpecialShootEffectList;
    private List<GameObject> LoadBulletTimeEffectList;
    private List<GameObject> LoadShotOptionEffectList;
    private List<GameObject> LoadShotFieldEffectList;
    private List<GameObject> LoadGradeShotEffectList;
    private List<GameObject> LoadComboShotEffectList;
    private List<GameObject> LoadEnemyDieEffectList;
    private List<GameObject> LoadFeverPlayerAttackEffectList;
    private List<GameObject> LoadItemEffectList;
    private List<GameObject> LoadEquipEffectList;
    private List<GameObject> LoadRewardEffectList;
    private List<GameObject> LoadItemCatchEffectList;
    private List<GameObject> LoadUnitEffectList;
    private List<GameObject> LoadSkillEffectList;
    private List<GameObject> LoadEnemyBarrierEffectList;
    private List<GameObject> LoadVenomEffectList;
    private List<GameObject> LoadCurseEffectList;
    private List<GameObject> LoadEscapeEffectList;
    private List<GameObject> LoadWaterFieldList;
    private List<GameObject> LoadDarkFieldList;
    private List<GameObject> LoadLightFieldList;
    private List<GameObject> LoadBuzzList;
    /// <summary>
    /// One inner list per non-null RefEnemyDamageObjectData entry, built by
    /// CreateEnemyDamageObject; OnFinishSceneAfter empties the inner lists but keeps this outer
    /// list.
    /// </summary>
    private List<List<DRRecycleEnemyDamage>> EnemyDamageObjectList;
    private List<List<DRRecycleItem>> ItemObjectList;
    /// <summary>
    /// Set to null by OnFinishSceneAfter and rebuilt by CreateShieldIconObject, so
    /// GetShieldIconObject is usable only between those two calls.
    /// </summary>
    private List<DRRecycleShieldIcon> ShieldIconObjectList;
    private List<DRRecycleChargeSkillLabel> ChargeSkillLabelObjectList;
    /// <summary>
    /// Cached in Start and used as the parent of every pooled clone, so Setup and the getters rely
    /// on Start having run before CreateEffect.
    /// </summary>
    private Transform MyTransform;
    /// <summary>
    /// Counts PreRenderCreate coroutines still running in the current PreRender batch; each batch
    /// sets it and each coroutine decrements it once.
    /// </summary>
    private int playCount;
    /// <summary>
    /// Current PreRender batch, from -1 before the first batch to 9 after the last.
    /// </summary>
    private int state;
    /// <summary>
    /// Starts true and is cleared by FirstPreRenderCreate; no code in this class sets it back to
    /// true.
    /// </summary>
    private bool IsFirstPreRender = true;

    //================================================================================
    // ランタイム関数
    //================================================================================

    #region ランタイム共通処理

    //................................................................................
    // 通常ライフサイクル
    //................................................................................
    /// <summary>初期化</summary>
    void Start()
    {
        // Only the first instance registers itself and caches its transform; a later instance
        // leaves Inst pointing at the first and keeps MyTransform unset.
        if (Inst == null)
        {
            Inst = this;
            MyTransform = transform;
        }
        else
        {
        }
    }

    #endregion

    #region ランタイム固有処理

    /// <summary>DoStart</summary>
    void OnStartScene()
    {
        // Initialization runs as a coroutine so that loading and instantiation can be spread over
        // many frames instead of blocking one.
        StartCoroutine(CreateEffect());
    }

    /// <summary>
    /// Tears down every pool built by CreateEffect. It expects EnemyDamageObjectList,
    /// ItemObjectList, ShieldIconObjectList and ChargeSkillLabelObjectList to exist, because their
    /// Count is read without a null check, so it should follow a completed CreateEffect.
    /// </summary>
    public void OnFinishSceneAfter()
    {
        // Each call destroys the pooled instances of one category and sets both its pool list and
        // prefab list to null through ref, so CreateEffect must rebuild them before any getter
        // runs again.
        DestroyList(ref CommonEffectList, ref LoadCommonEffectList);
        DestroyList(ref CommonShotEffectList, ref LoadCommonShotEffectList);
        DestroyList(ref LaserShotForetasteEffectList, ref LoadLaserShotForetasteEffectList);
        DestroyList(ref EnemyForetasteEffectList, ref LoadEnemyForetasteEffectList);
        DestroyList(ref NormalShotEffectList, ref LoadNormalShotEffectList);
        DestroyList(ref EnemyNormalShotEffectList, ref LoadEnemyNormalShotEffectList);
        DestroyList(ref LaserShotEffectList, ref LoadLaserShotEffectList);
        DestroyList(ref SamuraiLaserShotEffectList, ref LoadSamuraiLaserShotEffectList);
        DestroyList(ref DemonLaserShotEffectList, ref LoadDemonLaserShotEffectList);
        DestroyList(ref LockLaserShotEffectList, ref LoadLockLaserShotEffectList);
        DestroyList(ref BoomerangShotEffectList, ref LoadBoomerangShotEffectList);
        DestroyList(ref HomingLaserShotEffectList, ref LoadHomingLaserShotEffectList);
        DestroyList(ref ExplosionBulletEffectList, ref LoadExplosionBulletEffectList);
        DestroyList(ref ExplosionDestroyEffectList, ref LoadExplosionDestroyEffectList);
        DestroyList(ref ExplosionHitEffectList, ref LoadExplosionHitEffectList);
        DestroyList(ref ExplosionForetasteEffectList, ref LoadExplosionForetasteEffectList);
        DestroyList(ref ExplosionShotEffectList, ref LoadExplosionShotEffectList);
        DestroyList(ref ExplosionDragonEffectList, ref LoadExplosionDragonEffectList);
        DestroyList(ref DragonExplosionShotEffectList, ref LoadDragonExplosionShotEffectList);
        DestroyList(ref EnemyExplosionBulletEffectList, ref LoadEnemyExplosionBulletEffectList);
        DestroyList(ref EnemyExplosionDestroyEffectList, ref LoadEnemyExplosionDestroyEffectList);
        DestroyList(ref EnemyExplosionHitEffectList, ref LoadEnemyExplosionHitEffectList);
        DestroyList(ref EnemyExplosionForetasteEffectList, ref LoadEnemyExplosionForetasteEffectList);
        DestroyList(ref EnemyExplosionShotEffectList, ref LoadEnemyExplosionShotEffectList);
        DestroyList(ref EnemySpecialBulletEffectList, ref LoadEnemySpecialBulletEffectList);
        DestroyList(ref EnemySpecialDestroyEffectList, ref LoadEnemySpecialDestroyEffectList);
        DestroyList(ref EnemySpecialForetasteEffectList, ref LoadEnemySpecialForetasteEffectList);
        DestroyList(ref EnemySpecialShootEffectList, ref LoadEnemySpecialShootEffectList);
        DestroyList(ref BulletTimeEffectList, ref LoadBulletTimeEffectList);
        DestroyList(ref ShotOptionEffectList, ref LoadShotOptionEffectList);
        DestroyList(ref ShotFieldEffectList, ref LoadShotFieldEffectList);
        DestroyList(ref GradeShotEffectList, ref LoadGradeShotEffectList);
        DestroyList(ref ComboShotEffectList, ref LoadComboShotEffectList);
        DestroyList(ref EnemyDieEffectList, ref LoadEnemyDieEffectList);
        DestroyList(ref FeverPlayerAttackEffectList, ref LoadFeverPlayerAttackEffectList);
        DestroyList(ref ItemEffectList, ref LoadItemEffectList);
        DestroyList(ref EquipEffectList, ref LoadEquipEffectList);
        DestroyList(ref RewardEffectList, ref LoadRewardEffectList);
        DestroyList(ref ItemCatchEffectList, ref LoadItemCatchEffectList);
        DestroyList(ref UnitEffectList, ref LoadUnitEffectList);
        DestroyList(ref SkillEffectList, ref LoadSkillEffectList);
        DestroyList(ref EnemyBarrierEffectList, ref LoadEnemyBarrierEffectList);
        DestroyList(ref DamageAreaBulletEffectList, ref LoadDamageAreaBulletEffectList);
        DestroyList(ref DamageAreaDestroyEffectList, ref LoadDamageAreaDestroyEffectList);
        DestroyList(ref DamageAreaHitEffectList, ref LoadDamageAreaHitEffectList);
        DestroyList(ref DamageAreaForetasteEffectList, ref LoadDamageAreaForetasteEffectList);
        DestroyList(ref SlashShotBulletList, ref LoadSlashShotBulletList);
        DestroyList(ref SlashShotEffectList, ref LoadSlashShotEffectList);
        DestroyList(ref ContinuouslySlashBulletEffectList, ref LoadContinuouslySlashBulletEffectList);
        DestroyList(ref ContinuouslySlashHitEffectList, ref LoadContinuouslySlashHitEffectList);
        DestroyList(ref ReflectionLaserEffectList, ref LoadReflectionLaserEffectList);
        DestroyList(ref VenomEffectList, ref LoadVenomEffectList);
        DestroyList(ref CurseEffectList, ref LoadCurseEffectList);
        DestroyList(ref EscapeEffectList, ref LoadEscapeEffectList);
        DestroyList(ref WaterFieldEffectList, ref LoadWaterFieldList);
        DestroyList(ref DarkFieldEffectList, ref LoadDarkFieldList);
        DestroyList(ref LightFieldEffectList, ref LoadLightFieldList);
        DestroyList(ref BuzzEffectList, ref LoadBuzzList);

        // 敵ダメージObject
        for (int cntNum1 = EnemyDamageObjectList.Count - 1; cntNum1 >= 0; cntNum1--)
        {
            // Unlike the effect pools, the outer list is kept and only each inner list is emptied
            // after its instances are destroyed; the next CreateEnemyDamageObject replaces the
            // outer list with a new one.
            for (int cntNum2 = 0; cntNum2 < EnemyDamageObjectList[cntNum1].Count; cntNum2++)
            {
                if (EnemyDamageObjectList[cntNum1][cntNum2] == null)
                {
                    continue;
                }
                EnemyDamageObjectList[cntNum1][cntNum2].Destroy();
                EnemyDamageObjectList[cntNum1][cntNum2] = null;
            }
            if (null != EnemyDamageObjectList[cntNum1])
            {
                EnemyDamageObjectList[cntNum1].Clear();
            }
        }

        // アイテムObject
        for (int cntNum1 = ItemObjectList.Count - 1; cntNum1 >= 0; cntNum1--)
        {
            // Item objects follow the same pattern: each instance is destroyed and its slot
            // nulled, then the inner list is cleared while the outer list remains.
            for (int cntNum2 = 0; cntNum2 < ItemObjectList[cntNum1].Count; cntNum2++)
            {
                if (ItemObjectList[cntNum1][cntNum2] == null)
                {
                    continue;
                }
                ItemObjectList[cntNum1][cntNum2].Destroy();
                ItemObjectList[cntNum1][cntNum2] = null;
            }
            if (null != ItemObjectList[cntNum1])
            {
                ItemObjectList[cntNum1].Clear();
            }
        }

        // シールドアイコンObject
        for (int cnt = ShieldIconObjectList.Count - 1; cnt >= 0; cnt--)
        {
            if (ShieldIconObjectList[cnt] == null)
            {
                continue;
            }
            ShieldIconObjectList[cnt].Destroy();
            ShieldIconObjectList[cnt] = null;
        }
        // Nulling the list means GetShieldIconObject must not run until CreateShieldIconObject has
        // created a new list.
        ShieldIconObjectList = null;

        // チャージスキルアイコンObject
        for (int cnt = ChargeSkillLabelObjectList.Count - 1; cnt >= 0; cnt--)
        {
            if (ChargeSkillLabelObjectList[cnt] == null)
            {
                continue;
            }
            ChargeSkillLabelObjectList[cnt].Destroy();
            ChargeSkillLabelObjectList[cnt] = null;
        }
        // Likewise, GetChargeSkillLabelObject depends on CreateChargeSkillLabelObject running
        // again before it is called.
        ChargeSkillLabelObjectList = null;

        // Cleared so that code polling this flag treats the pools as unavailable until the next
        // PreRender finishes.
        IsEndInitializeSetting = false;
    }

    /// <summary>
    /// エフェクト生成
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateEffect()
    {
        // Polls once a frame until all three managers exist and report their own
        // IsEndInitializeSetting. The null check comes first because any of their Inst values may
        // still be unset, and the reservation pass below reads DRPlayerManager's controllers.
        while (true)
        {
            yield return 0;
            DREnemyManager enemy = DREnemyManager.Inst;
            DRPlayerManager player = DRPlayerManager.Inst;
            DRBGCtrl bg = DRBGCtrl.Inst;
            if (enemy == null || player == null || bg == null)
            {
                continue;
            }
            if (enemy.IsEndInitializeSetting && player.IsEndInitializeSetting && bg.IsEndInitializeSetting)
            {
                break;
            }
        }

        // Counts are zeroed and then raised, because the Set helpers only ever increase a count;
        // without the reset, a larger count from an earlier scene's party would carry over. This
        // must happen before Setup, which reads ReserveCount to decide how many instances to
        // clone.
        ResetShotEffectReserveCount();
        SetAllShotEffectReserveCount();

        ResetSkillEffectReserveCount();
        SetSkillEffectReserveCount();

        // Passed to DRPhaseManager.AddLoadedValue six times in this coroutine, adding about 5.0 in
        // total to the load progress.
        float AddValue = 0.8333333f;	// ロード値

        // Each Setup is followed by a one-frame yield, so the clones of one category are created
        // in their own frame instead of all in one.
        Setup(RefCommonEffectData, ref CommonEffectList, ref LoadCommonEffectList);
        yield return 0;

        // With IsCreateEffectFromReductionOption false, the common shot pools are never built and
        // stay null; state 0 of PreRender lowers its counter to match.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            Setup(RefCommonShotEffectData, ref CommonShotEffectList, ref LoadCommonShotEffectList);
            yield return 0;
        }

        Setup(RefLaserShotForetasteEffectData, ref LaserShotForetasteEffectList, ref LoadLaserShotForetasteEffectList);
        yield return 0;

        Setup(RefEnemyForetasteEffectData, ref EnemyForetasteEffectList, ref LoadEnemyForetasteEffectList);
        yield return 0;

        Setup(RefNormalShotEffectData, ref NormalShotEffectList, ref LoadNormalShotEffectList);
        yield return 0;

        Setup(RefEnemyNormalShotEffectData, ref EnemyNormalShotEffectList, ref LoadEnemyNormalShotEffectList);
        yield return 0;

        Setup(RefLaserShotEffectData, ref LaserShotEffectList, ref LoadLaserShotEffectList);
        yield return 0;

        Setup(RefSamuraiLaserShotEffectData, ref SamuraiLaserShotEffectList, ref LoadSamuraiLaserShotEffectList);
        yield return 0;

        Setup(RefDemonLaserShotEffectData, ref DemonLaserShotEffectList, ref LoadDemonLaserShotEffectList);
        yield return 0;

        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        Setup(RefLockLaserShotEffectData, ref LockLaserShotEffectList, ref LoadLockLaserShotEffectList);
        yield return 0;

        Setup(RefBoomerangShotEffectData, ref BoomerangShotEffectList, ref LoadBoomerangShotEffectList);
        yield return 0;

        Setup(RefHomingLaserShotEffectData, ref HomingLaserShotEffectList, ref LoadHomingLaserShotEffectList);
        yield return 0;

        Setup(RefExplosionBulletEffectData, ref ExplosionBulletEffectList, ref LoadExplosionBulletEffectList);
        yield return 0;

        Setup(RefExplosionDestroyEffectData, ref ExplosionDestroyEffectList, ref LoadExplosionDestroyEffectList);
        yield return 0;

        Setup(RefExplosionHitEffectData, ref ExplosionHitEffectList, ref LoadExplosionHitEffectList);
        yield return 0;

        Setup(RefExplosionForetasteEffectData, ref ExplosionForetasteEffectList, ref LoadExplosionForetasteEffectList);
        yield return 0;

        Setup(RefExplosionShotEffectData, ref ExplosionShotEffectList, ref LoadExplosionShotEffectList);
        yield return 0;

        Setup(RefExplosionDragonEffectData, ref ExplosionDragonEffectList, ref LoadExplosionDragonEffectList);
        yield return 0;
        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        Setup(RefDragonExplosionShotEffectData, ref DragonExplosionShotEffectList, ref LoadDragonExplosionShotEffectList);
        yield return 0;

        Setup(RefEnemyExplosionBulletEffectData, ref EnemyExplosionBulletEffectList, ref LoadEnemyExplosionBulletEffectList);
        yield return 0;

        Setup(RefEnemyExplosionDestroyEffectData, ref EnemyExplosionDestroyEffectList, ref LoadEnemyExplosionDestroyEffectList);
        yield return 0;

        Setup(RefEnemyExplosionHitEffectData, ref EnemyExplosionHitEffectList, ref LoadEnemyExplosionHitEffectList);
        yield return 0;

        Setup(RefEnemyExplosionForetasteEffectData, ref EnemyExplosionForetasteEffectList, ref LoadEnemyExplosionForetasteEffectList);
        yield return 0;

        Setup(RefEnemyExplosionShotEffectData, ref EnemyExplosionShotEffectList, ref LoadEnemyExplosionShotEffectList);
        yield return 0;

        Setup(RefBulletTimeEffectData, ref BulletTimeEffectList, ref LoadBulletTimeEffectList);
        yield return 0;

        Setup(RefShotOptionEffectData, ref ShotOptionEffectList, ref LoadShotOptionEffectList);
        yield return 0;

        Setup(RefShotFieldEffectData, ref ShotFieldEffectList, ref LoadShotFieldEffectList);
        yield return 0;
        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        Setup(RefGradeShotEffectData, ref GradeShotEffectList, ref LoadGradeShotEffectList);
        yield return 0;

        Setup(RefComboShotEffectData, ref ComboShotEffectList, ref LoadComboShotEffectList);
        yield return 0;

        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            Setup(RefEnemyDieEffectData, ref EnemyDieEffectList, ref LoadEnemyDieEffectList);
            yield return 0;

            Setup(RefFeverPlayerAttackData, ref FeverPlayerAttackEffectList, ref LoadFeverPlayerAttackEffectList);
            yield return 0;
        }

        // isEvent is true only for a Special quest that has a SpecialPointTable, and it decides
        // which block of item effect indexes SetupItem leaves without a pool.
        SetupItem(RefItemEffectData, ref ItemEffectList, ref LoadItemEffectList, DRPhaseManager.Inst.QuestGroupData.Type == DRData.EQuestType.Special && DRPhaseManager.Inst.QuestGroupData.SpecialPointTable != null);
        yield return 0;

        // The item catch pool shares the reduction option condition, and PreRender's state 5
        // starts its warm-up only under the same condition.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            Setup(RefItemCatchEffectData, ref ItemCatchEffectList, ref LoadItemCatchEffectList);
            yield return 0;
        }

        Setup(RefUnitEffectData, ref UnitEffectList, ref LoadUnitEffectList);
        yield return 0;

        Setup(RefSkillEffectData, ref SkillEffectList, ref LoadSkillEffectList);
        yield return 0;

        Setup(RefEquipEffectData, ref EquipEffectList, ref LoadEquipEffectList);
        yield return 0;
        Setup(RefRewardEffectData, ref RewardEffectList, ref LoadRewardEffectList);
        yield return 0;
        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        Setup(RefDamageAreaBulletEffectData, ref DamageAreaBulletEffectList, ref LoadDamageAreaBulletEffectList);
        yield return 0;

        Setup(RefDamageAreaDestroyEffectData, ref DamageAreaDestroyEffectList, ref LoadDamageAreaDestroyEffectList);
        yield return 0;

        Setup(RefDamageAreaHitEffectData, ref DamageAreaHitEffectList, ref LoadDamageAreaHitEffectList);
        yield return 0;

        Setup(RefDamageAreaForetasteEffectData, ref DamageAreaForetasteEffectList, ref LoadDamageAreaForetasteEffectList);
        yield return 0;

        Setup(RefEnemyBarrierEffectData, ref EnemyBarrierEffectList, ref LoadEnemyBarrierEffectList);
        yield return 0;

        Setup(RefEnemySpecialBulletEffectData, ref EnemySpecialBulletEffectList, ref LoadEnemySpecialBulletEffectList);
        yield return 0;

        Setup(RefEnemySpecialDestroyEffectData, ref EnemySpecialDestroyEffectList, ref LoadEnemySpecialDestroyEffectList);
        yield return 0;

        Setup(RefEnemySpecialForetasteEffectData, ref EnemySpecialForetasteEffectList, ref LoadEnemySpecialForetasteEffectList);
        yield return 0;

        Setup(RefEnemySpecialShootEffectData, ref EnemySpecialShootEffectList, ref LoadEnemySpecialShootEffectList);
        yield return 0;

        Setup(RefSlashShotBulletData, ref SlashShotBulletList, ref LoadSlashShotBulletList);
        yield return 0;

        Setup(RefSlashShotEffectData, ref SlashShotEffectList, ref LoadSlashShotEffectList);
        yield return 0;

        Setup(RefContinuouslySlashBulletEffectData, ref ContinuouslySlashBulletEffectList, ref LoadContinuouslySlashBulletEffectList);
        yield return 0;
        
        Setup(RefContinuouslySlashHitEffectData, ref ContinuouslySlashHitEffectList, ref LoadContinuouslySlashHitEffectList);
        yield return 0;

        Setup(RefReflectionLaserEffectData, ref ReflectionLaserEffectList, ref LoadReflectionLaserEffectList);
        yield return 0;

        Setup(RefVenomEffectData, ref VenomEffectList, ref LoadVenomEffectList);
        yield return 0;

        Setup(RefCurseEffectData, ref CurseEffectList, ref LoadCurseEffectList);
        yield return 0;

        Setup(RefEscapeEffectData, ref EscapeEffectList, ref LoadEscapeEffectList);
        yield return 0;

        Setup(RefWaterFieldEffectData, ref WaterFieldEffectList, ref LoadWaterFieldList);
        yield return 0;

        Setup(RefDarkFieldEffectData, ref DarkFieldEffectList, ref LoadDarkFieldList);
        yield return 0;

        Setup(RefLightFieldEffectData, ref LightFieldEffectList, ref LoadLightFieldList);
        yield return 0;

        Setup(RefBuzzEffectData, ref BuzzEffectList, ref LoadBuzzList);
        yield return 0;

        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        // Non-effect pools are built after every effect category. PreRender is then started
        // without waiting for it, so IsEndInitializeSetting turns true only when that second
        // coroutine ends.
        CreateEnemyDamageObject();
        yield return 0;

        CreateItemObject();
        yield return 0;

        CreateShieldIconObject();
        yield return 0;

        CreateChargeSkillLabelObject();
        DRPhaseManager.Inst.AddLoadedValue(AddValue);
        
        StartCoroutine(PreRender());

        yield break;
    }

    /// <summary>
    /// 射撃エフェクトのカウントを初期化します。
    /// </summary>
    void ResetShotEffectReserveCount()
    {
        // 通常弾
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Knight].ReserveCount = 0;
        // Normal shots are reset entry by entry, so any entry of RefNormalShotEffectData not named
        // here keeps its Inspector count.
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Wizard].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Samurai].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Ninja].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Beast].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Golem].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Dragon].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Angel].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.Devil].ReserveCount = 0;
        RefNormalShotEffectData[(int)DRData.EShotNormalEffect.WizardDeathBall].ReserveCount = 0;

        // 敵通常弾
        foreach (EffectDataBase InitData in RefEnemyNormalShotEffectData)
        {
            // Whole arrays are zeroed for the other shot categories, including entries that no Set
            // helper raises again, such as enemy normal shots and explosion destroy effects; those
            // start with an empty pool and grow only on demand in GetEffectData.
            InitData.ReserveCount = 0;
        }

        // ビーム
        foreach (EffectDataBase InitData in RefLaserShotEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefDemonLaserShotEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefSamuraiLaserShotEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefShotFieldEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefLockLaserShotEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // ホーミングレーザー
        foreach (EffectDataBase InitData in RefHomingLaserShotEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // ドラゴン追撃爆破
        foreach (EffectDataBase InitData in RefDragonExplosionShotEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // 炸裂
        foreach (EffectDataBase InitData in RefExplosionBulletEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefExplosionDestroyEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefExplosionDragonEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefExplosionForetasteEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefExplosionShotEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefExplosionHitEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // バレットタイム
        foreach (EffectDataBase InitData in RefBulletTimeEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // オプション
        foreach (EffectDataBase InitData in RefShotOptionEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // 範囲ダメージ
        foreach (EffectDataBase InitData in RefDamageAreaBulletEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefDamageAreaDestroyEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefDamageAreaForetasteEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefDamageAreaHitEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // 落雷
        foreach (EffectDataBase InitData in RefSlashShotBulletData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefSlashShotEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // 連続斬り
        foreach (EffectDataBase InitData in RefContinuouslySlashBulletEffectData)
        {
            InitData.ReserveCount = 0;
        }
        foreach (EffectDataBase InitData in RefContinuouslySlashHitEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // 反射レーザー
        foreach (EffectDataBase InitData in RefReflectionLaserEffectData)
        {
            InitData.ReserveCount = 0;
        }

        // ブーメラン
        RefBoomerangShotEffectData[(int)DRData.EShotBoomerangEffect.Shot].ReserveCount = 0;
        // Only the two named boomerang entries are zeroed, while SetBoomerangShotReserveCount may
        // raise any index given by a shot's Effect.
        RefBoomerangShotEffectData[(int)DRData.EShotBoomerangEffect.Shuriken].ReserveCount = 0;
    }

    /// <summary>
    /// 全射撃エフェクトのカウントを設定します。
    /// </summary>
    void SetAllShotEffectReserveCount()
    {
        // Each player controller contributes its equipped gun set. A ShotChange skill contributes
        // its replacement gun set in a separate pass, so the two sets are tallied apart and never
        // summed; the helpers keep the larger count.
        foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls)
        {
            SetShotEffectReserveCount(ctrl.UnitData.GunSetWithEquipmentData.GunList,
                ctrl.UnitData);

            if (ctrl.SkillData != null &&
                ctrl.SkillData.Type ==
                DRData.EPlayerSkillType.ShotChange)
            {
                DRData.DRDataActiveSkillActionPlayerShotChange Action =
                    ctrl.SkillData.Action
                    as DRData.DRDataActiveSkillActionPlayerShotChange;
                if (Action != null)
                {
                    SetShotEffectReserveCount(Action.GunSet.GunList, ctrl.UnitData);
                }
            }
        }
    }

    /// <summary>
    /// Builds a fresh tally for this gun list, merging guns whose shots share Element and Type,
    /// then reserves effects for each tally by shot type. Example: two Normal guns of one element
    /// with BurstCount 3 and 2 merge into a tally of 5, and the normal shot entry for the first
    /// gun's effect rises to at least 5. Types with no case here reserve nothing.
    /// </summary>
    void SetShotEffectReserveCount(List<DRData.DRDataGun> gunList,
        DRData.DRDataPlayerUnitInstance unit)
    {
        List<ShotCountData> ShotCountList = new List<ShotCountData>();

        foreach (DRData.DRDataGun Gun in gunList)
        {
            SetShotCount(ShotCountList, Gun);
        }

        for (int loop = 0; loop < ShotCountList.Count; loop++)
        {
            DRData.EShotType ShotType = ShotCountList[loop].Shot.Type;

            // ControllableField reserves exactly the same effects as Field.
            if (ShotType == DRData.EShotType.ControllableField)
            {
                ShotType = DRData.EShotType.Field;
            }

            switch (ShotType)
            {
                // 通常弾
                case DRData.EShotType.Normal:
                    SetNormalShotReserveCount(ShotCountList[loop]);
                    break;

                // ビーム
                case DRData.EShotType.Laser:
                    SetLaserShotReserveCount(ShotCountList[loop]);
                    break;

                // 炸裂
                case DRData.EShotType.Explosive:
                    SetExplosiveShotReserveCount(ShotCountList[loop], unit);
                    break;

                // ロックビーム
                case DRData.EShotType.LockLaser:
                    SetLockLaserShotReserveCount(ShotCountList[loop]);
                    break;

                // オプション
                case DRData.EShotType.Option:
                    SetOptionShotReserveCount(ShotCountList[loop], unit);
                    break;

                // フィールド
                case DRData.EShotType.Field:
                    SetFieldShotReserveCount(ShotCountList[loop]);
                    break;

                // ブーメラン
                case DRData.EShotType.Boomerang:
                    SetBoomerangShotReserveCount(ShotCountList[loop]);
                    break;

                // ホーミングレーザー
                case DRData.EShotType.HomingLaser:
                    SetHomingLaserShotReserveCount(ShotCountList[loop]);
                    break;

                // バレットタイム
                case DRData.EShotType.BulletTime:
                    SetBulletTimeShotReserveCount();
                    break;

                // 範囲ダメージ
                case DRData.EShotType.DamageArea:
                    SetDamageAreaShotReserveCount(ShotCountList[loop]);
                    break;

                // 落雷
                case DRData.EShotType.Slash:
                    SetSlashShotReserveCount(ShotCountList[loop]);
                    break;

                // 連続斬り
                case DRData.EShotType.ContinuouslySlash:
                    SetContinuouslySlashShotReserveCount(ShotCountList[loop]);
                    break;

                // 反射レーザー
                case DRData.EShotType.ReflectionLaser:
                    SetReflectionLaserShotReserveCount(ShotCountList[loop]);
                    break;

                // ContinuityExplosive reuses the explosive reservation, which casts to
                // DRDataShotExplosive and returns without reserving if the shot is not of that
                // class.
                case DRData.EShotType.ContinuityExplosive:
                    SetExplosiveShotReserveCount(ShotCountList[loop], unit);
                    break;
            }
        }
    }

    /// <summary>
    /// A non-option gun adds its BurstCount to its shot's tally. An option gun adds its option
    /// Count to its own tally, then every gun in its gun sets adds its BurstCount to that gun's
    /// tally, so option-carried shots are reserved as if equipped directly. A shot typed Option
    /// that is not a DRDataShotOption adds nothing.
    /// </summary>
    void SetShotCount(List<ShotCountData> shotCountList,
        DRData.DRDataGun gun)
    {
        ShotCountData CountData = null;

        if (gun.Shot.Type != DRData.EShotType.Option)
        {
            CountData = GetShotCountData(shotCountList, gun.Shot);
            CountData.Count += gun.BurstCount;
        }
        else
        {
            var ShotOption = gun.Shot as DRData.DRDataShotOption;
            if (ShotOption == null)
            {
                return;
            }
            CountData = GetShotCountData(shotCountList, gun.Shot);
            CountData.Count += ShotOption.Count;

            foreach (DRData.DRDataGunSet GunSet in ShotOption.GunSetList)
            {
                foreach (DRData.DRDataGun OptionGun in GunSet.GunList)
                {
                    CountData = GetShotCountData(shotCountList, OptionGun.Shot);
                    CountData.Count += OptionGun.BurstCount;
                }
            }
        }
    }

    /// <summary>
    /// 通常弾の設定をします。
    /// </summary>
    /// <param name="countData"></param>
    void SetNormalShotReserveCount(ShotCountData countData)
    {
        // Super variants are folded onto their base entries before indexing, matching what
        // GetNormalShotEffect does at fetch time, so the reservation lands on the pool that is
        // actually used.
        var data = countData.Shot as DRData.DRDataShotNormal;
        if (data == null)
        {
            return;
        }

        int EffectIndex = (int)CheckNormalShotEffectIdx(data.Effect);
        int CountNum = countData.Count;
        // Keeps the maximum over all tallies and players rather than the sum: with tallies of 4
        // and 6 for the same entry, the count ends at 6.
        if (RefNormalShotEffectData[EffectIndex].ReserveCount < CountNum)
        {
            RefNormalShotEffectData[EffectIndex].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// レーザーの設定をします。
    /// </summary>
    void SetLaserShotReserveCount(ShotCountData countData)
    {
        // Single-hit lasers reserve the demon laser Common entry; other lasers reserve the Loop
        // and End entries of the laser array, each up to the tally count. A Laser-typed shot that
        // is not a DRDataShotLaser reserves nothing.
        int CountNum = countData.Count;

        var data = countData.Shot as DRData.DRDataShotLaser;
        if (data != null)
        {
            if (data.IsSingleHitLaser)
            {
                if (RefDemonLaserShotEffectData[(int)DRData.EDeamonShotLaserEffect.Common].ReserveCount < CountNum)
                {
                    RefDemonLaserShotEffectData[(int)DRData.EDeamonShotLaserEffect.Common].ReserveCount = CountNum;
                }
            }
            else
            {
                if (RefLaserShotEffectData[(int)LaserEffectIndex.Loop].ReserveCount < CountNum)
                {
                    RefLaserShotEffectData[(int)LaserEffectIndex.Loop].ReserveCount = CountNum;
                }
                if (RefLaserShotEffectData[(int)LaserEffectIndex.End].ReserveCount < CountNum)
                {
                    RefLaserShotEffectData[(int)LaserEffectIndex.End].ReserveCount = CountNum;
                }
            }
        }
    }

    /// <summary>
    /// 炸裂弾の設定をします。
    /// </summary>
    /// <param name="countData"></param>
    void SetExplosiveShotReserveCount(ShotCountData countData,
        DRData.DRDataPlayerUnitInstance unit)
    {
        // EffectShot selects the entry in the non-dragon arrays below, so it must lie within the
        // bounds of each of those four arrays.
        var data = countData.Shot as DRData.DRDataShotExplosive;
        if (data == null)
        {
            return;
        }

        int EffectIndex = (int)data.EffectShot;
        int CountNum = countData.Count;

        // Dragon-class units reserve the dragon arrays whatever the shot's EffectShot. Every other
        // class reserves the bullet, foretaste, hit and shot entries at EffectShot and leaves the
        // destroy entry to grow on demand.
        if (unit.Class == DRData.EClass.Dragon)
        {
            if (RefExplosionDragonEffectData[0].ReserveCount < CountNum)
            {
                RefExplosionDragonEffectData[0].ReserveCount = CountNum;
            }
            if (RefExplosionDragonEffectData[2].ReserveCount < CountNum)
            {
                RefExplosionDragonEffectData[2].ReserveCount = CountNum;
            }
            if (RefExplosionDragonEffectData[3].ReserveCount < CountNum)
            {
                RefExplosionDragonEffectData[3].ReserveCount = CountNum;
            }
            if (RefDragonExplosionShotEffectData[1].ReserveCount < CountNum)
            {
                RefDragonExplosionShotEffectData[1].ReserveCount = CountNum;
            }
        }
        else
        {
            if (RefExplosionBulletEffectData[EffectIndex].ReserveCount < CountNum)
            {
                RefExplosionBulletEffectData[EffectIndex].ReserveCount = CountNum;
            }
            if (RefExplosionForetasteEffectData[EffectIndex].ReserveCount < CountNum)
            {
                RefExplosionForetasteEffectData[EffectIndex].ReserveCount = CountNum;
            }
            if (RefExplosionHitEffectData[EffectIndex].ReserveCount < CountNum)
            {
                RefExplosionHitEffectData[EffectIndex].ReserveCount = CountNum;
            }
            if (RefExplosionShotEffectData[EffectIndex].ReserveCount < CountNum)
            {
                RefExplosionShotEffectData[EffectIndex].ReserveCount = CountNum;
            }
        }
    }

    /// <summary>
    /// ロックレーザーの設定をします。
    /// </summary>
    /// <param name="countData"></param>
    void SetLockLaserShotReserveCount(ShotCountData countData)
    {
        // The same tally count is reserved for all six lock laser entries, so a lock laser gun
        // with a tally of 4 gives four instances of each.
        int CountNum = countData.Count;
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.LockShot].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.LockShot].ReserveCount = CountNum;
        }
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.ExtinguishLockShot].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.ExtinguishLockShot].ReserveCount = CountNum;
        }
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.StartLockOn].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.StartLockOn].ReserveCount = CountNum;
        }
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.LockOn].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.LockOn].ReserveCount = CountNum;
        }
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.Laser].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.Laser].ReserveCount = CountNum;
        }
        if (RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.Explosion].ReserveCount < CountNum)
        {
            RefLockLaserShotEffectData[(int)DRData.EShotLockLaserEffect.Explosion].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// オプションの設定をします。
    /// </summary>
    /// <param name="countData"></param>
    void SetOptionShotReserveCount(ShotCountData countData,
        DRData.DRDataPlayerUnitInstance unit)
    {
        // Each class owns three consecutive slots: Knight 0 to 2, Wizard 3 to 5, Ninja 6 to 8,
        // Angel 9 to 11, Demon 12 to 14. Classes without a case reserve nothing. The count is the
        // summed option Count collected in SetShotCount.
        int CountNum = countData.Count;

        switch (unit.Class)
        {
            case DRData.EClass.Knight:
                if (RefShotOptionEffectData[0].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[0].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[1].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[1].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[2].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[2].ReserveCount = CountNum;
                }
                break;

            case DRData.EClass.Wizard:
                if (RefShotOptionEffectData[3].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[3].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[4].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[4].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[5].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[5].ReserveCount = CountNum;
                }
                break;

            case DRData.EClass.Ninja:
                if (RefShotOptionEffectData[6].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[6].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[7].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[7].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[8].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[8].ReserveCount = CountNum;
                }
                break;

            case DRData.EClass.Angel:
                if (RefShotOptionEffectData[9].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[9].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[10].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[10].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[11].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[11].ReserveCount = CountNum;
                }
                break;

            case DRData.EClass.Demon:
                if (RefShotOptionEffectData[12].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[12].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[13].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[13].ReserveCount = CountNum;
                }
                if (RefShotOptionEffectData[14].ReserveCount < CountNum)
                {
                    RefShotOptionEffectData[14].ReserveCount = CountNum;
                }
                break;
        }
    }

    /// <summary>
    /// フィールドの設定をします。
    /// </summary>
    void SetFieldShotReserveCount(ShotCountData countData)
    {
        // Fields reserve a fixed count of 1 whatever the tally, so several field guns still share
        // one set of instances.
        int CountNum = 1;
        var data = countData.Shot as DRData.DRDataShotField;

        if (data == null)
        {
            return;
        }

        // Invalid fields use slots 0 to 3 and Imbibe fields use slots 4 to 7, as in DRPlayerFieldShot.
        if (data.Effect == DRData.EShotFieldEffect.Invalid)
        {
            if (RefShotFieldEffectData[0].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[0].ReserveCount = CountNum;
            }
            if (RefShotFieldEffectData[1].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[1].ReserveCount = CountNum;
            }

            // The third slot of each field group is reserved at three times the base count, which
            // is 3 here.
            if (RefShotFieldEffectData[2].ReserveCount < CountNum * 3)
            {
                RefShotFieldEffectData[2].ReserveCount = CountNum * 3;
            }
            if (RefShotFieldEffectData[3].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[3].ReserveCount = CountNum;
            }
        }
        else
        {
            if (RefShotFieldEffectData[4].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[4].ReserveCount = CountNum;
            }
            if (RefShotFieldEffectData[5].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[5].ReserveCount = CountNum;
            }
            if (RefShotFieldEffectData[6].ReserveCount < CountNum
                * 3)
            {
                RefShotFieldEffectData[6].ReserveCount = CountNum
                * 3;
            }
            if (RefShotFieldEffectData[7].ReserveCount < CountNum)
            {
                RefShotFieldEffectData[7].ReserveCount = CountNum;
            }
        }
    }

    /// <summary>
    /// ブーメランの設定をします。
    /// </summary>
    void SetBoomerangShotReserveCount(ShotCountData countData)
    {
        var data = countData.Shot as DRData.DRDataShotBoomerang;
        if (data == null)
        {
            return;
        }

        int CountNum = countData.Count;
        // The boomerang shot's Effect is the array index, so it must stay within
        // RefBoomerangShotEffectData.
        int EffIndex = (int)data.Effect;
        if (RefBoomerangShotEffectData[EffIndex].ReserveCount < CountNum)
        {
            RefBoomerangShotEffectData[EffIndex].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// ホーミングレーザーの設定をします。
    /// </summary>
    void SetHomingLaserShotReserveCount(ShotCountData countData)
    {
        // Only the Explosion and LockShot entries are reserved; other homing laser entries start
        // at zero and are created on request.
        int CountNum = countData.Count;
        if (RefHomingLaserShotEffectData[(int)DRData.EShotHomingLaserEffect.Explosion].ReserveCount < CountNum)
        {
            RefHomingLaserShotEffectData[(int)DRData.EShotHomingLaserEffect.Explosion].ReserveCount = CountNum;
        }
        if (RefHomingLaserShotEffectData[(int)DRData.EShotHomingLaserEffect.LockShot].ReserveCount < CountNum)
        {
            RefHomingLaserShotEffectData[(int)DRData.EShotHomingLaserEffect.LockShot].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// バレットタイムの設定をします。
    /// </summary>
    void SetBulletTimeShotReserveCount()
    {
        // Bullet time reserves one instance of each of its four phases regardless of how many guns
        // carry it, which is why no tally is passed in.
        int CountNum = 1;
        if (RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Start].ReserveCount < CountNum)
        {
            RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Start].ReserveCount = CountNum;
        }
        if (RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Loop].ReserveCount < CountNum)
        {
            RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Loop].ReserveCount = CountNum;
        }
        if (RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.End].ReserveCount < CountNum)
        {
            RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.End].ReserveCount = CountNum;
        }
        if (RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Coerce].ReserveCount < CountNum)
        {
            RefBulletTimeEffectData[(int)DRData.EShotBulletTimeEffect.Coerce].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// 範囲ダメージの設定をします。
    /// </summary>
    void SetDamageAreaShotReserveCount(ShotCountData countData)
    {
        var shot = countData.Shot as DRData.DRDataShotDamageArea;
        if (shot == null)
        {
            return;
        }

        // Bullet, foretaste and hit are reserved at EffectShot; the destroy entry is zeroed at
        // scene start and grows only on demand.
        int Index = (int)shot.EffectShot;
        int CountNum = countData.Count;
        if (RefDamageAreaBulletEffectData[Index].ReserveCount < CountNum)
        {
            RefDamageAreaBulletEffectData[Index].ReserveCount = CountNum;
        }
        if (RefDamageAreaForetasteEffectData[Index].ReserveCount < CountNum)
        {
            RefDamageAreaForetasteEffectData[Index].ReserveCount = CountNum;
        }
        if (RefDamageAreaHitEffectData[Index].ReserveCount < CountNum)
        {
            RefDamageAreaHitEffectData[Index].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// 落雷の設定をします。
    /// </summary>
    void SetSlashShotReserveCount(ShotCountData countData)
    {
        var shot = countData.Shot as DRData.DRDataShotSlash;
        if (shot == null)
        {
            return;
        }

        // The bullet is reserved at the shot's Effect, while the strike entries 1 to 3 are raised
        // for every slash gun; entry 0 is left at zero.
        int Index = (int)shot.Effect;
        int CountNum = countData.Count;
        if (RefSlashShotBulletData[Index].ReserveCount < CountNum)
        {
            RefSlashShotBulletData[Index].ReserveCount = CountNum;
        }

        if (RefSlashShotEffectData[1].ReserveCount < CountNum)
        {
            RefSlashShotEffectData[1].ReserveCount = CountNum;
        }
        if (RefSlashShotEffectData[2].ReserveCount < CountNum)
        {
            RefSlashShotEffectData[2].ReserveCount = CountNum;
        }
        if (RefSlashShotEffectData[3].ReserveCount < CountNum)
        {
            RefSlashShotEffectData[3].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// 連続斬りの設定をします。
    /// </summary>
    void SetContinuouslySlashShotReserveCount(ShotCountData countData)
    {
        var data = countData.Shot as DRData.DRDataShotContinuouslySlash;
        if (data == null)
        {
            return;
        }

        // Bullet and hit entries share the same Effect index, so both arrays must have an entry at
        // that position.
        int Index = (int)data.Effect;
        int CountNum = countData.Count;
        if (RefContinuouslySlashBulletEffectData[Index].ReserveCount < CountNum)
        {
            RefContinuouslySlashBulletEffectData[Index].ReserveCount = CountNum;
        }
        if (RefContinuouslySlashHitEffectData[Index].ReserveCount < CountNum)
        {
            RefContinuouslySlashHitEffectData[Index].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// 反射レーザーの設定をします。
    /// </summary>
    void SetReflectionLaserShotReserveCount(ShotCountData countData)
    {
        var data = countData.Shot as DRData.DRDataShotReflectionLaser;
        if (data == null)
        {
            return;
        }

        // Only entries 1 and 2 are reserved; entry 0 of the reflection laser array stays at zero
        // and is built on request.
        int CountNum = countData.Count;
        if (RefReflectionLaserEffectData[1].ReserveCount < CountNum)
        {
            RefReflectionLaserEffectData[1].ReserveCount = CountNum;
        }
        if (RefReflectionLaserEffectData[2].ReserveCount < CountNum)
        {
            RefReflectionLaserEffectData[2].ReserveCount = CountNum;
        }
    }

    /// <summary>
    /// Linear search by IsSame. A miss appends a new tally with Count 0 and returns it, so callers
    /// can add to the result unconditionally. Because only Element and Type are compared, the first
    /// shot seen for a pair decides the effect index used later in the dispatch.
    /// </summary>
    ShotCountData GetShotCountData(List<ShotCountData> list, DRData.DRDataShot shot)
    {
        for (int Loop = 0; Loop < list.Count; Loop++)
        {
            if (list[Loop].IsSame(shot))
            {
                return list[Loop];
            }
        }

        list.Add(new ShotCountData(shot));
        return list[list.Count - 1];
    }

    /// <summary>
    /// スキルエフェクトのカウントを初期化します。
    /// </summary>
    void ResetSkillEffectReserveCount()
    {
        // Only the skill entries that SetSkillEffectReserveCount can set are zeroed; every other
        // skill effect keeps its Inspector count.
        RefSkillEffectData[(int)SkillEffectID.RecoverSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ShieldSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ShotChange].ReserveCount = 0;
    }

    /// <summary>
    /// スキルエフェクトのカウントを設定します。
    /// </summary>
    void SetSkillEffectReserveCount()
    {
        // Assigns 1 instead of taking a maximum, which has the same result since nothing else
        // raises these entries. Players without a skill are skipped, and skill types with no case
        // reserve nothing.
        foreach (DRPlayerCtrl Ctrl in DRPlayerManager.Inst.RefPlayerCtrls)
        {
            if (Ctrl.SkillData == null)
            {
                continue;
            }

            switch (Ctrl.SkillData.Type)
            {
                case DRData.EPlayerSkillType.Recover:
                    RefSkillEffectData[(int)SkillEffectID.RecoverSendCritical].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.Shield:
                    RefSkillEffectData[(int)SkillEffectID.ShieldSendCritical].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.ShotChange:
                    RefSkillEffectData[(int)SkillEffectID.ShotChange].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.RecoverShotTime:
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeIconReceive].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.BreakSkillTime:
                    RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendCritical].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.ChargeSkill:
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillIconReceive].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.ReinforceAttack:
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillIconReceive].ReserveCount = 1;
                    break;

                case DRData.EPlayerSkillType.ReducedDefenseHalf:
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownReceive].ReserveCount = 1;
                    break;
            }
        }
    }

    /// <summary>スキル発動「敵の設定ダメージオブジェクト生成」</summary>
    void CreateEnemyDamageObject()
    {
        // Creates one inner list per non-null entry and pre-fills it with ReserveCount clones
        // parented under MyTransform; a count of zero leaves that inner list empty. Clones made
        // here pass false as the second constructor argument, while those made later in
        // GetEnemyDamageObject pass true.
        if (RefEnemyDamageObjectData == null)
        {
            return;
        }

        EnemyDamageObjectList = new List<List<DRRecycleEnemyDamage>>(RefEnemyDamageObjectData.Length);

        for (int cnt = 0; cnt < RefEnemyDamageObjectData.Length; cnt++)
        {
            if (RefEnemyDamageObjectData[cnt] == null)
            {
                continue;
            }

            EnemyDamageObjectList.Add(new List<DRRecycleEnemyDamage>(RefEnemyDamageObjectData[cnt].ReserveCount));
            for (int cntList = 0; cntList < RefEnemyDamageObjectData[cnt].ReserveCount; cntList++)
            {
                EnemyDamageObjectList[cnt].Add(new DRRecycleEnemyDamage(DRUtility.Instantiate(RefEnemyDamageObjectData[cnt].RefObject, MyTransform), false));
            }
        }
    }

    /// <summary>発動中のアイテム「アイテムObject生成」</summary>
    void CreateItemObject()
    {
        // Same layout as the enemy damage pools: one inner list per non-null entry, filled with
        // ReserveCount clones of RefObject.
        if (RefItemObjectData == null)
        {
            return;
        }

        ItemObjectList = new List<List<DRRecycleItem>>(RefItemObjectData.Length);

        for (int cnt = 0; cnt < RefItemObjectData.Length; cnt++)
        {
            if (RefItemObjectData[cnt] == null)
            {
                continue;
            }

            ItemObjectList.Add(new List<DRRecycleItem>(RefItemObjectData[cnt].ReserveCount));
            for (int cntList = 0; cntList < RefItemObjectData[cnt].ReserveCount; cntList++)
            {
                ItemObjectList[cnt].Add(new DRRecycleItem(DRUtility.Instantiate(RefItemObjectData[cnt].RefObject, MyTransform)));
            }
        }
    }

    /// <summary>「シールドアイコンObject生成」</summary>
    void CreateShieldIconObject()
    {
        // The list is created whenever the data exists, even with no prefab; a missing RefObject
        // only skips the pre-filling, leaving an empty but non-null list.
        if (RefShieldIconObjectData == null)
        {
            return;
        }

        ShieldIconObjectList = new List<DRRecycleShieldIcon>(RefShieldIconObjectData.ReserveCount);
        if (RefShieldIconObjectData.RefObject == null)
        {
            return;
        }

        for (int cntList = 0; cntList < RefShieldIconObjectData.ReserveCount; cntList++)
        {
            ShieldIconObjectList.Add(new DRRecycleShieldIcon(DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform)));
        }
    }

    /// <summary>「チャージスキルアイコンObject生成」</summary>
    void CreateChargeSkillLabelObject()
    {
        if (RefChargeSkillLabelObjectData == null)
        {
            return;
        }

        // As with the shield icons, the list exists even without a prefab. Clones made here pass
        // false as the second argument, and GetChargeSkillLabelObject passes true.
        ChargeSkillLabelObjectList = new List<DRRecycleChargeSkillLabel>(RefChargeSkillLabelObjectData.ReserveCount);
        if (RefChargeSkillLabelObjectData.RefObject == null)
        {
            return;
        }

        for (int cntList = 0; cntList < RefChargeSkillLabelObjectData.ReserveCount; cntList++)
        {
            ChargeSkillLabelObjectList.Add(new DRRecycleChargeSkillLabel(DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform), false));
        }
    }

    /// <summary>
    /// Rebuilds the pool list and prefab list from scratch with one slot per data entry, so an enum
    /// index addresses the same slot in all three. A null entry puts null in both, and a
    /// ReserveCount of 0 leaves an empty pool with no prefab loaded, deferring Resources.Load to
    /// the first GetEffectData call. If data is null the caller's lists are left unchanged.
    /// </summary>
    void Setup(EffectDataBase[] data, ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList)
    {
        if (data == null)
        {
            return;
        }

        list = new List<List<DRRecycleEffect>>(data.Length);
        loadList = new List<GameObject>(data.Length);

        for (int cnt = 0; cnt < data.Length; cnt++)
        {
            if (data[cnt] == null)
            {
                list.Add(null);
                loadList.Add(null);
                continue;
            }

            list.Add(new List<DRRecycleEffect>(data[cnt].ReserveCount));
            loadList.Add(null);

            for (int cntList = 0; cntList < data[cnt].ReserveCount; cntList++)
            {
                // An empty path stores a single null placeholder in the pool and stops filling;
                // PreRenderCreate stops at that placeholder, and GetEffectData treats a null slot
                // as one to refill.
                if (data[cnt].RefEffectPath == string.Empty)
                {
                    list[cnt].Add(null);
                    break;
                }
                // The prefab is loaded from Resources only for the first instance and cached in
                // loadList, and later instances clone the cached prefab. Example: ReserveCount 3
                // gives one load and three instantiations.
                if (list[cnt].Count == 0)
                {
                    GameObject obj = (GameObject)Resources.Load(data[cnt].RefEffectPath);
                    loadList[cnt] = obj;
                }
                list[cnt].Add(new DRRecycleEffect(DRUtility.Instantiate(loadList[cnt], MyTransform)));
            }
        }
    }

    /// <summary>
    /// Same as Setup, plus one skipped index block. When isEvent is true, entries 0 to 4 get null
    /// slots; otherwise entries 15 to 19 do. GetEffectData reads list[id] without a null check, so
    /// item effects must be requested only from the block that matches the current quest.
    /// </summary>
    void SetupItem(EffectDataBase[] data, ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList, bool isEvent)
    {
        if (data == null)
        {
            return;
        }

        list = new List<List<DRRecycleEffect>>(data.Length);
        loadList = new List<GameObject>(data.Length);

        for (int cnt = 0; cnt < data.Length; cnt++)
        {
            if (data[cnt] == null)
            {
                list.Add(null);
                loadList.Add(null);
                continue;
            }
            if (isEvent)
            {
                if (cnt >= 0 && cnt <= 4)
                {
                    list.Add(null);
                    loadList.Add(null);
                    continue;
                }
            }
            if (!isEvent)
            {
                if (cnt >= 15 && cnt <= 19)
                {
                    list.Add(null);
                    loadList.Add(null);
                    continue;
                }
            }

            list.Add(new List<DRRecycleEffect>(data[cnt].ReserveCount));
            loadList.Add(null);

            for (int cntList = 0; cntList < data[cnt].ReserveCount; cntList++)
            {
                if (data[cnt].RefEffectPath == string.Empty)
                {
                    list[cnt].Add(null);
                    break;
                }
                if (list[cnt].Count == 0)
                {
                    GameObject obj = (GameObject)Resources.Load(data[cnt].RefEffectPath);
                    loadList[cnt] = obj;
                }
                list[cnt].Add(new DRRecycleEffect(DRUtility.Instantiate(loadList[cnt], MyTransform)));
            }
        }
    }

    /// <summary>メモリ開放</summary>
    void DestroyList(ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList)
    {
        // Calls Destroy on every pooled wrapper, then empties the lists and sets them to null
        // through the ref parameters, so the caller's fields become null too. Entries that are
        // already null, such as skipped item blocks or empty-path placeholders, are skipped.
        if (null != list)
        {
            for (int cnt = list.Count - 1; cnt >= 0; cnt--)
            {
                if (null == list[cnt])
                {
                    continue;
                }

                for (int cntList = 0; cntList < list[cnt].Count; cntList++)
                {
                    if (list[cnt][cntList] == null)
                    {
                        continue;
                    }
                    list[cnt][cntList].Destroy();
                    list[cnt][cntList] = null;
                }

                if (null != list[cnt])
                {
                    list[cnt].Clear();
                    list[cnt] = null;
                }
            }

            list.Clear();
            list = null;
        }

        if (null != loadList)
        {
            // Cached prefabs are only dropped from the list; no Destroy is called on them.
            for (int cnt = loadList.Count - 1; cnt >= 0; cnt--)
            {
                if (null == loadList[cnt])
                {
                    continue;
                }

                loadList[cnt] = null;
            }

            loadList.Clear();
            loadList = null;
        }
    }

    /// <summary>
    /// Warms up effects in nine batches by playing each one once while a temporary camera exists.
    /// Each state sets playCount to the number of PreRenderCreate coroutines it starts, each
    /// coroutine decrements it once on exit, and the loop advances only when it reaches zero.
    /// Example: state 1 sets 5 and starts five coroutines, so state 2 begins in the frame after the
    /// fifth one ends.
    /// </summary>
    IEnumerator PreRender()
    {
        // カメラを作る
        GameObject PreCamObj = (GameObject)Instantiate(RefPreRenderCameraPf);
        PreCamObj.transform.position = Vector3.zero;

        // Added five times in this coroutine: inside states 1, 3, 4 and 6, and once after the
        // loop.
        float AddValue = 1.0f;		// ロード値

        // state starts at -1 so that the first increment selects case 0, and playCount starts at
        // zero so that the first batch is not held back.
        state = -1;
        playCount = 0;

        while (true)
        {
            yield return 0;

            // While any batch coroutine is still running, the loop keeps waiting. This test comes
            // before the exit test so that the last batch finishes before the loop ends.
            if (playCount > 0)
            {
                continue;
            }

            // State 8 is the last batch. After it drains, state becomes 9, which has no case, and
            // the next frame exits here.
            if (state >= 9)
            {
                break;
            }

            playCount = 0;
            state++;

            switch (state)
            {
                case 0:
                    playCount = 6;

                    StartCoroutine(PreRenderCreate(RefCommonEffectData, CommonEffectList));

                    if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
                    {
                        StartCoroutine(PreRenderCreate(RefCommonShotEffectData, CommonShotEffectList));
                    }
                    else
                    {
                        // Without the reduction option the common shot pools were never built, so
                        // one fewer coroutine is started and the counter is lowered to match.
                        --playCount;
                    }

                    StartCoroutine(PreRenderCreate(RefLaserShotForetasteEffectData, LaserShotForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyForetasteEffectData, EnemyForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefNormalShotEffectData, NormalShotEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyNormalShotEffectData, EnemyNormalShotEffectList));
                    break;

                case 1:
                    playCount = 5;

                    // ビーム
                    StartCoroutine(PreRenderCreate(RefLaserShotEffectData, LaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefSamuraiLaserShotEffectData, SamuraiLaserShotEffectList));

                    DRPhaseManager.Inst.AddLoadedValue(AddValue);

                    StartCoroutine(PreRenderCreate(RefDemonLaserShotEffectData, DemonLaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefLockLaserShotEffectData, LockLaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefBoomerangShotEffectData, BoomerangShotEffectList));
                    break;

                case 2:
                    playCount = 6;

                    StartCoroutine(PreRenderCreate(RefHomingLaserShotEffectData, HomingLaserShotEffectList));

                    // 炸裂
                    StartCoroutine(PreRenderCreate(RefExplosionBulletEffectData, ExplosionBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionDestroyEffectData, ExplosionDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionHitEffectData, ExplosionHitEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionForetasteEffectData, ExplosionForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionShotEffectData, ExplosionShotEffectList));
                    break;

                case 3:
                    playCount = 6;

                    DRPhaseManager.Inst.AddLoadedValue(AddValue);

                    // 炸裂
                    StartCoroutine(PreRenderCreate(RefExplosionDragonEffectData, ExplosionDragonEffectList));
                    StartCoroutine(PreRenderCreate(RefDragonExplosionShotEffectData, DragonExplosionShotEffectList));
                    
                    // EnemyBulletExplosion
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionBulletEffectData, EnemyExplosionBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionDestroyEffectData, EnemyExplosionDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionHitEffectData, EnemyExplosionHitEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionForetasteEffectData, EnemyExplosionForetasteEffectList));
                    break;

                case 4:
                    playCount = 6;

                    StartCoroutine(PreRenderCreate(RefEnemyExplosionShotEffectData, EnemyExplosionShotEffectList));

                    // バレットタイム
                    StartCoroutine(PreRenderCreate(RefBulletTimeEffectData, BulletTimeEffectList));

                    // オプション
                    StartCoroutine(PreRenderCreate(RefShotOptionEffectData, ShotOptionEffectList));

                    DRPhaseManager.Inst.AddLoadedValue(AddValue);

                    // フィールド
                    StartCoroutine(PreRenderCreate(RefShotFieldEffectData, ShotFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefGradeShotEffectData, GradeShotEffectList));
                    StartCoroutine(PreRenderCreate(RefComboShotEffectData, ComboShotEffectList));
                    break;

                case 5:
                    playCount = 6;

                    if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
                    {
                        StartCoroutine(PreRenderCreate(RefEnemyDieEffectData, EnemyDieEffectList));
                        StartCoroutine(PreRenderCreate(RefFeverPlayerAttackData, FeverPlayerAttackEffectList));
                        StartCoroutine(PreRenderCreate(RefItemCatchEffectData, ItemCatchEffectList));
                    }
                    else
                    {
                        // Lowers the counter by three for the three pools that are not warmed up
                        // without the reduction option.
                        playCount -= 3;
                    }

                    StartCoroutine(PreRenderCreate(RefItemEffectData, ItemEffectList));
                    StartCoroutine(PreRenderCreate(RefEquipEffectData, EquipEffectList));
                    StartCoroutine(PreRenderCreate(RefRewardEffectData, RewardEffectList));
                    StartCoroutine(PreRenderCreate(RefUnitEffectData, UnitEffectList));
                    break;

                case 6:
                    playCount = 6;

                    DRPhaseManager.Inst.AddLoadedValue(AddValue);

                    StartCoroutine(PreRenderCreate(RefSkillEffectData, SkillEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaBulletEffectData, DamageAreaBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaDestroyEffectData, DamageAreaDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaForetasteEffectData, DamageAreaForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaHitEffectData, DamageAreaHitEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyBarrierEffectData, EnemyBarrierEffectList));
                    break;

                case 7:
                    playCount = 6;

                    StartCoroutine(PreRenderCreate(RefEnemySpecialBulletEffectData,
                        EnemySpecialBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialDestroyEffectData,
                        EnemySpecialDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialForetasteEffectData,
                        EnemySpecialForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialShootEffectData,
                        EnemySpecialShootEffectList));
                    StartCoroutine(PreRenderCreate(RefSlashShotBulletData, SlashShotBulletList));
                    StartCoroutine(PreRenderCreate(RefSlashShotEffectData, SlashShotEffectList));
                    break;

                case 8:
                    playCount = 10;

                    StartCoroutine(PreRenderCreate(RefContinuouslySlashBulletEffectData,
                        ContinuouslySlashBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefContinuouslySlashHitEffectData,
                        ContinuouslySlashHitEffectList));
                    StartCoroutine(PreRenderCreate(RefReflectionLaserEffectData, ReflectionLaserEffectList));
                    StartCoroutine(PreRenderCreate(RefVenomEffectData, VenomEffectList));
                    StartCoroutine(PreRenderCreate(RefCurseEffectData, CurseEffectList));
                    StartCoroutine(PreRenderCreate(RefEscapeEffectData, EscapeEffectList));
                    StartCoroutine(PreRenderCreate(RefWaterFieldEffectData, WaterFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefDarkFieldEffectData, DarkFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefLightFieldEffectData, LightFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefBuzzEffectData, BuzzEffectList));
                    break;
            }
        }

        // Runs only in the first PreRender of this component. FirstPreRenderCreate clears
        // IsFirstPreRender and nothing here sets it back, so later scenes go straight on to
        // removing the camera.
        if (IsFirstPreRender)
        {
            StartCoroutine(FirstPreRenderCreate());
            while (IsFirstPreRender)
            {
                yield return 0;
            }
        }

        // The camera is removed only after every batch, and the last progress step and the ready
        // flag come last, so code polling IsEndInitializeSetting sees true only once all warming
        // is done.
        Destroy(PreCamObj);

        DRPhaseManager.Inst.AddLoadedValue(AddValue);

        IsEndInitializeSetting = true;

        yield break;
    }

    /// <summary>
    /// Waits one frame, then visits each non-empty pool whose data entry is not yet marked
    /// IsPreRender. It plays that pool's first instance at the shot effect position for one frame,
    /// despawns it and marks the entry. The inner while never passes the first instance because
    /// every path breaks, and the mark on the shared data entry makes later calls, including those
    /// in later scenes, skip it.
    /// </summary>
    IEnumerator PreRenderCreate(EffectDataBase[] data, List<List<DRRecycleEffect>> list)
    {
        yield return 0;

        // A null or empty list still decrements playCount, so the batch counter in PreRender
        // reaches zero even for categories that were not built.
        if (null == list || list.Count == 0)
        {
            playCount = playCount > 0 ? playCount - 1 : 0;
            yield break;
        }

        for (int Loop = 0; Loop < list.Count; Loop++)
        {
            if (null == list[Loop] || list[Loop].Count == 0)
            {
                continue;
            }

            // data and list share indexes because Setup built the list with one slot per data
            // entry, so data[Loop] is the entry this pool belongs to.
            if (data[Loop].IsPreRender)
            {
                continue;
            }

            int LoopIn = 0;
            while (LoopIn < list[Loop].Count)
            {
                // A null first slot is the empty-path placeholder from Setup; the entry stays
                // unmarked and nothing is played.
                if (list[Loop][LoopIn] == null)
                {
                    break;
                }
                list[Loop][LoopIn].MyTransform.position = DRBattleUtility.Inst.RefShotEffectTrans.position;
                list[Loop][LoopIn].Play(false);

                yield return 0;

                // Despawn comes one frame after Play, giving the effect exactly one rendered frame
                // before it goes back to the pool.
                list[Loop][LoopIn].Despawn();
                data[Loop].IsPreRender = true;
                break;
            }
        }

        // The decrement is clamped at zero, so an extra decrement cannot push the counter
        // negative.
        playCount = playCount > 0 ? playCount - 1 : 0;
        yield break;
    }

    /// <summary>
    /// Instantiates the enemy skill counter in and out effects for one frame and destroys them. It
    /// then calls DRHitComboManager.PreRender, waits 0.1 seconds and calls its Initialize.
    /// IsFirstPreRender is cleared last, so PreRender's wait loop ends only after Initialize has
    /// returned.
    /// </summary>
    IEnumerator FirstPreRenderCreate()
    {
        GameObject InObj = DRUtility.Instantiate(EnemySkillCounterInEffect, MyTransform);
        InObj.transform.localPosition = Vector3.zero;
        GameObject OutObj = DRUtility.Instantiate(EnemySkillCounterOutEffect, MyTransform);
        OutObj.transform.localPosition = Vector3.zero;

        yield return 0;

        Destroy(InObj);
        Destroy(OutObj);
        InObj = null;
        OutObj = null;

        DRHitComboManager.Inst.PreRender();

        yield return new WaitForSeconds(0.1f);

        DRHitComboManager.Inst.Initialize();

        IsFirstPreRender = false;

        yield break;
    }
    #endregion


    //================================================================================
    // ゲッター処理
    //================================================================================

    /// <summary>
    /// コモンエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetCommonEffect(CommonEffectID effId)
    {
        // Like every getter below, this casts its id to an index and delegates to GetEffectData.
        // It therefore works only between CreateEffect building the pool and OnFinishSceneAfter
        // nulling it, and the index must lie within the data array.
        return GetEffectData((int)effId, RefCommonEffectData,
            CommonEffectList, LoadCommonEffectList);
    }

    /// <summary>
    /// コモンショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetCommonShotEffect(CommonShotEffectID effId)
    {
        // Usable only when the reduction option was on during CreateEffect; otherwise
        // CommonShotEffectList is null.
        return GetEffectData((int)effId, RefCommonShotEffectData,
            CommonShotEffectList, LoadCommonShotEffectList);
    }

    /// <summary>
    /// レーザー予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetLaserShotForetasteEffect(LaserEffectID effId)
    {
        return GetEffectData((int)effId, RefLaserShotForetasteEffectData,
            LaserShotForetasteEffectList, LoadLaserShotForetasteEffectList);
    }

    /// <summary>
    /// 敵予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyForetasteEffect(DRConstant.EnemyForetasteEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyForetasteEffectData,
            EnemyForetasteEffectList, LoadEnemyForetasteEffectList);
    }

    /// <summary>
    /// Maps SuperNinja to Ninja and SuperKnight to Knight and passes every other value through, so
    /// the Super variants share their base pools. Both the reservation pass and GetNormalShotEffect
    /// call it, which keeps reserved counts and fetched pools on the same index.
    /// </summary>
    DRData.EShotNormalEffect CheckNormalShotEffectIdx(DRData.EShotNormalEffect effId)
    {
        DRData.EShotNormalEffect EffId = effId;

        if (effId == DRData.EShotNormalEffect.SuperNinja)
        {
            EffId = DRData.EShotNormalEffect.Ninja;
        }
        if (effId == DRData.EShotNormalEffect.SuperKnight)
        {
            EffId = DRData.EShotNormalEffect.Knight;
        }

        return EffId;
    }

    /// <summary>
    /// ノーマルショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetNormalShotEffect(DRData.EShotNormalEffect effId)
    {
        // Folding the id here means a caller asking for SuperKnight receives an instance of the
        // Knight entry.
        effId = CheckNormalShotEffectIdx(effId);
        return GetEffectData((int)effId, RefNormalShotEffectData,
            NormalShotEffectList, LoadNormalShotEffectList);
    }

    /// <summary>
    /// 敵ノーマルショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyNormalShotEffect(DRData.EEnemyShotAttribute effId)
    {
        // Enemy normal shot counts are zeroed at scene start and never raised, so this pool is
        // empty at first and each concurrent use adds one clone.
        return GetEffectData((int)effId, RefEnemyNormalShotEffectData,
            EnemyNormalShotEffectList, LoadEnemyNormalShotEffectList);
    }

    /// <summary>
    /// レーザーショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetELaserShotEffect(LaserEffectIndex effId)
    {
        // LaserEffectIndex names only 1 and 2, the same two entries the reservation pass fills.
        return GetEffectData((int)effId, RefLaserShotEffectData,
            LaserShotEffectList, LoadLaserShotEffectList);
    }

    /// <summary>
    /// 侍レーザーショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetSamuraiLaserShotEffect(DRData.ESamuraiShotLaserEffect effId)
    {
        return GetEffectData((int)effId, RefSamuraiLaserShotEffectData,
            SamuraiLaserShotEffectList, LoadSamuraiLaserShotEffectList);
    }

    /// <summary>
    /// 魔王レーザーショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetDemonLaserShotEffect(DRData.EDeamonShotLaserEffect effId)
    {
        return GetEffectData((int)effId, RefDemonLaserShotEffectData,
            DemonLaserShotEffectList, LoadDemonLaserShotEffectList);
    }

    /// <summary>
    /// ロックレーザーショットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetLockLaserShotEffect(DRData.EShotLockLaserEffect effId)
    {
        return GetEffectData((int)effId, RefLockLaserShotEffectData,
            LockLaserShotEffectList, LoadLockLaserShotEffectList);
    }

    /// <summary>
    /// ブーメラン弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetBoomerangShotEffect(DRData.EShotBoomerangEffect effId)
    {
        return GetEffectData((int)effId, RefBoomerangShotEffectData,
            BoomerangShotEffectList, LoadBoomerangShotEffectList);
    }

    /// <summary>
    /// ホーミングレーザーエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetHomingLaserShotEffect(DRData.EShotHomingLaserEffect effId)
    {
        return GetEffectData((int)effId, RefHomingLaserShotEffectData,
            HomingLaserShotEffectList, LoadHomingLaserShotEffectList);
    }

    /// <summary>
    /// 炸裂弾の弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionBulletEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefExplosionBulletEffectData,
            ExplosionBulletEffectList, LoadExplosionBulletEffectList);
    }

    /// <summary>
    /// 炸裂弾の爆弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionDestroyEffect(DRData.EShotExplosiveEffect effId)
    {
        // Destroy effects are zeroed at scene start and never reserved, so the first requests
        // create every instance in this pool.
        return GetEffectData((int)effId, RefExplosionDestroyEffectData,
            ExplosionDestroyEffectList, LoadExplosionDestroyEffectList);
    }

    /// <summary>
    /// 炸裂弾のヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionHitEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefExplosionHitEffectData,
            ExplosionHitEffectList, LoadExplosionHitEffectList);
    }

    /// <summary>
    /// 継続爆発のヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionHitEffect(DRData.EShotContinuityExplosive effId)
    {
        // Continuity explosive ids index the same arrays and pools as EShotExplosiveEffect, so the
        // two enums share one index space in the hit, foretaste and shot pools.
        return GetEffectData((int)effId, RefExplosionHitEffectData,
            ExplosionHitEffectList, LoadExplosionHitEffectList);
    }

    /// <summary>
    /// 炸裂弾の弾予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionForetasteEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefExplosionForetasteEffectData,
            ExplosionForetasteEffectList, LoadExplosionForetasteEffectList);
    }

    /// <summary>
    /// 継続爆発の予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionForetasteEffect(DRData.EShotContinuityExplosive effId)
    {
        return GetEffectData((int)effId, RefExplosionForetasteEffectData,
            ExplosionForetasteEffectList, LoadExplosionForetasteEffectList);
    }

    /// <summary>
    /// 範囲ダメージの弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetDamageAreaBulletEffect(DRData.EShotDamageAreaEffect effId)
    {
        return GetEffectData((int)effId, RefDamageAreaBulletEffectData,
            DamageAreaBulletEffectList, LoadDamageAreaBulletEffectList);
    }

    /// <summary>
    /// 範囲ダメージの爆弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetDamageAreaDestroyEffect(DRData.EShotDamageAreaEffect effId)
    {
        // Like the explosion destroy pool, the damage area destroy pool has no reserved instances
        // and grows only through requests.
        return GetEffectData((int)effId, RefDamageAreaDestroyEffectData,
            DamageAreaDestroyEffectList, LoadDamageAreaDestroyEffectList);
    }

    /// <summary>
    /// 範囲ダメージのヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetDamageAreaHitEffect(DRData.EShotDamageAreaEffect effId)
    {
        return GetEffectData((int)effId, RefDamageAreaHitEffectData,
            DamageAreaHitEffectList, LoadDamageAreaHitEffectList);
    }

    /// <summary>
    /// 範囲ダメージの予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetDamageAreaForetasteEffect(DRData.EShotDamageAreaEffect effId)
    {
        return GetEffectData((int)effId, RefDamageAreaForetasteEffectData,
            DamageAreaForetasteEffectList, LoadDamageAreaForetasteEffectList);
    }

    /// <summary>
    /// ドラゴン炸裂の爆弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionDragonEffect(int effId)
    {
        // Takes a raw index into the dragon explosion array. Entries 0, 2 and 3 are pre-reserved
        // for Dragon-class units, and entry 1 is created on request.
        return GetEffectData(effId, RefExplosionDragonEffectData,
            ExplosionDragonEffectList, LoadExplosionDragonEffectList);
    }

    /// <summary>
    /// 炸裂弾の爆発エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefExplosionShotEffectData,
            ExplosionShotEffectList, LoadExplosionShotEffectList);
    }

    /// <summary>
    /// 継続爆発の爆発エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetExplosionEffect(DRData.EShotContinuityExplosive effId)
    {
        return GetEffectData((int)effId, RefExplosionShotEffectData,
            ExplosionShotEffectList, LoadExplosionShotEffectList);
    }

    /// <summary>
    /// ドラゴン攻撃の爆弾エフェクトを取得します。
    /// </summary>
    /// <returns></returns>
    public DRRecycleEffect GetDragonExplosionShotEffect()
    {
        // Always index 1, the only dragon explosion shot entry that SetExplosiveShotReserveCount
        // reserves.
        return GetEffectData(1,
            RefDragonExplosionShotEffectData, DragonExplosionShotEffectList,
            LoadDragonExplosionShotEffectList);
    }

    /// <summary>
    /// スラッシュショットの弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetSlashShotBullet(DRData.EShotSlash effId)
    {
        return GetEffectData((int)effId, RefSlashShotBulletData,
            SlashShotBulletList, LoadSlashShotBulletList);
    }

    /// <summary>
    /// スラッシュショットの落雷エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetSlashShotEffect(DRConstant.Size effId)
    {
        // Indexed by DRConstant.Size; the reservation pass prepares entries 1 to 3 of this array
        // for slash guns.
        return GetEffectData((int)effId, RefSlashShotEffectData,
            SlashShotEffectList, LoadSlashShotEffectList);
    }

    /// <summary>
    /// 連続斬りの弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetContinuouslySlashBulletEffect(DRData.EShotContinuouslySlash effId)
    {
        return GetEffectData((int)effId, RefContinuouslySlashBulletEffectData,
            ContinuouslySlashBulletEffectList, LoadContinuouslySlashBulletEffectList);
    }

    /// <summary>
    /// 連続斬りのヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetContinuouslySlashHitEffect(DRData.EShotContinuouslySlash effId)
    {
        return GetEffectData((int)effId, RefContinuouslySlashHitEffectData,
            ContinuouslySlashHitEffectList, LoadContinuouslySlashHitEffectList);
    }

    /// <summary>
    /// 反射ヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetReflectionLaserEffect(DRData.EShotReflectionLaser effId)
    {
        return GetEffectData((int)effId, RefReflectionLaserEffectData,
            ReflectionLaserEffectList, LoadReflectionLaserEffectList);
    }

    /// <summary>
    /// 敵の炸裂弾の弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyExplosionBulletEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyExplosionBulletEffectData,
            EnemyExplosionBulletEffectList, LoadEnemyExplosionBulletEffectList);
    }

    /// <summary>
    /// 敵の炸裂弾の爆弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyExplosionDestroyEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyExplosionDestroyEffectData,
            EnemyExplosionDestroyEffectList, LoadEnemyExplosionDestroyEffectList);
    }

    /// <summary>
    /// 敵の炸裂弾ヒットエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyExplosionHitEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyExplosionHitEffectData,
            EnemyExplosionHitEffectList, LoadEnemyExplosionHitEffectList);
    }

    /// <summary>
    /// 敵の炸裂弾予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyExplosionForetasteEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyExplosionForetasteEffectData,
            EnemyExplosionForetasteEffectList, LoadEnemyExplosionForetasteEffectList);
    }

    /// <summary>
    /// 敵の炸裂弾発射エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemyExplosionShotEffect(DRData.EShotExplosiveEffect effId)
    {
        return GetEffectData((int)effId, RefEnemyExplosionShotEffectData,
            EnemyExplosionShotEffectList, LoadEnemyExplosionShotEffectList);
    }

    /// <summary>
    /// 敵特殊攻撃の弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemySpecialBulletEffect(int effId)
    {
        // The enemy special arrays are neither zeroed nor raised by the reservation pass, so their
        // pools start at the Inspector ReserveCount.
        return GetEffectData(effId, RefEnemySpecialBulletEffectData,
            EnemySpecialBulletEffectList, LoadEnemySpecialBulletEffectList);
    }

    /// <summary>
    /// 敵特殊攻撃の爆弾エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemySpecialDestroyEffect(int effId)
    {
        return GetEffectData(effId, RefEnemySpecialDestroyEffectData,
            EnemySpecialDestroyEffectList, LoadEnemySpecialDestroyEffectList);
    }

    /// <summary>
    /// 敵特殊攻撃予兆エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemySpecialForetasteEffect(int effId)
    {
        return GetEffectData(effId, RefEnemySpecialForetasteEffectData,
            EnemySpecialForetasteEffectList, LoadEnemySpecialForetasteEffectList);
    }

    /// <summary>
    /// 敵特殊攻撃発射エフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetEnemySpecialShootEffect(int effId)
    {
        return GetEffectData(effId, RefEnemySpecialShootEffectData,
            EnemySpecialShootEffectList, LoadEnemySpecialShootEffectList);
    }

    /// <summary>バレットタイムエフェクトを取得します。</summary>
    public DRRecycleEffect GetBulletTimeEffect(DRData.EShotBulletTimeEffect effId)
    {
        return GetEffectData((int)effId, RefBulletTimeEffectData,
            BulletTimeEffectList, LoadBulletTimeEffectList);
    }

    /// <summary>オプションエフェクトを取得します。</summary>
    public DRRecycleEffect GetShotOptionEffect(int effId)
    {
        // Raw index into the option array. The caller picks the slot within its class's three-slot
        // block, for example 3 to 5 for Wizard.
        return GetEffectData(effId, RefShotOptionEffectData,
            ShotOptionEffectList, LoadShotOptionEffectList);
    }

    /// <summary>スキルフィールドエフェクトを取得します。</summary>
    public DRRecycleEffect GetShotFieldEffect(int effId)
    {
        // Raw index: 0 to 3 for Invalid fields and 4 to 7 for others, matching the reservation in
        // SetFieldShotReserveCount.
        return GetEffectData(effId, RefShotFieldEffectData,
            ShotFieldEffectList, LoadShotFieldEffectList);
    }

    /// <summary>グレードエフェクトを取得します。</summary>
    public DRRecycleEffect GetGradeShotEffect(DRData.EComboShotEffect effId)
    {
        return GetEffectData((int)effId, RefGradeShotEffectData,
            GradeShotEffectList, LoadGradeShotEffectList);
    }

    /// <summary>コンボエフェクトを取得します。</summary>
    public DRRecycleEffect GetComboShotEffect(ComboShotEffectID effId)
    {
        return GetEffectData((int)effId, RefComboShotEffectData,
            ComboShotEffectList, LoadComboShotEffectList);
    }

    /// <summary>敵死亡エフェクトを取得します。</summary>
    public DRRecycleEffect GetEnemyDieEffect(EnemyDieEffectID effId)
    {
        // EnemyDieEffectList exists only when the reduction option was on during CreateEffect.
        return GetEffectData((int)effId, RefEnemyDieEffectData,
            EnemyDieEffectList, LoadEnemyDieEffectList);
    }

    /// <summary>FEVER攻撃エフェクトを取得します。</summary>
    public DRRecycleEffect GetFeverPlayerAttackEffect()
    {
        // Always index 0 of the fever array; this pool also exists only with the reduction option.
        return GetEffectData(0, RefFeverPlayerAttackData,
            FeverPlayerAttackEffectList, LoadFeverPlayerAttackEffectList);
    }

    /// <summary>バリアエフェクトを取得します。</summary>
    public DRRecycleEffect GetEnemyBarrierEffect(int effId)
    {
        // Barrier, venom, curse, escape, field and buzz counts are never changed at runtime, so
        // these pools start at their Inspector ReserveCount.
        return GetEffectData(effId, RefEnemyBarrierEffectData,
            EnemyBarrierEffectList, LoadEnemyBarrierEffectList);
    }

    /// <summary>ベノムエフェクトを取得します。</summary>
    public DRRecycleEffect GetVenomEffect(int effId)
    {
        return GetEffectData(effId, RefVenomEffectData,
            VenomEffectList, LoadVenomEffectList);
    }

    /// <summary>ヒドゥンプレッシャーエフェクトを取得します。</summary>
    public DRRecycleEffect GetCurseEffect(int effId)
    {
        return GetEffectData(effId, RefCurseEffectData,
            CurseEffectList, LoadCurseEffectList);
    }

    /// <summary>エスケープエフェクトを取得します。</summary>
    public DRRecycleEffect GetEscapeEffect()
    {
        return GetEffectData(0, RefEscapeEffectData,
            EscapeEffectList, LoadEscapeEffectList);
    }

    /// <summary>ウォーターフィールドエフェクトを取得します。</summary>
    public DRRecycleEffect GetWaterFieldEffect(int effId)
    {
        return GetEffectData(effId, RefWaterFieldEffectData,
            WaterFieldEffectList, LoadWaterFieldList);
    }

    /// <summary>ダークフィールドエフェクトを取得します。</summary>
    public DRRecycleEffect GetDarkFieldEffect(int effId)
    {
        return GetEffectData(effId, RefDarkFieldEffectData,
            DarkFieldEffectList, LoadDarkFieldList);
    }

    /// <summary>ライトフィールドエフェクトを取得します。</summary>
    public DRRecycleEffect GetLightFieldEffect()
    {
        return GetEffectData(0, RefLightFieldEffectData,
            LightFieldEffectList, LoadLightFieldList);
    }

    /// <summary>バズエフェクトを取得します。</summary>
    public DRRecycleEffect GetBuzzEffect()
    {
        return GetEffectData(0, RefBuzzEffectData,
            BuzzEffectList, LoadBuzzList);
    }

    /// <summary>
    /// Selects the pool by ItemType, with any unlisted value falling back to the item pools through
    /// default. ItemCatch pools exist only with the reduction option, and item indexes must avoid
    /// the block that SetupItem skipped.
    /// </summary>
    public DRRecycleEffect GetItemEffect(int effId, ItemType type)
    {
        switch (type)
        {
            case ItemType.Item:
            default:
                return GetEffectData(effId, RefItemEffectData, ItemEffectList,
                    LoadItemEffectList);

            case ItemType.ItemCatch:
                return GetEffectData(effId, RefItemCatchEffectData, ItemCatchEffectList,
                    LoadItemCatchEffectList);

            case ItemType.Unit:
                return GetEffectData(effId, RefUnitEffectData, UnitEffectList,
                    LoadUnitEffectList);

            case ItemType.Equip:
                return GetEffectData(effId, RefEquipEffectData, EquipEffectList,
                    LoadEquipEffectList);

            case ItemType.Reward:
                return GetEffectData(effId, RefRewardEffectData, RewardEffectList,
                    LoadRewardEffectList);
        }
    }

    /// <summary>
    /// スキルエフェクトを取得します。
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetSkillEffect(SkillEffectID effId)
    {
        return GetEffectData((int)effId, RefSkillEffectData,
            SkillEffectList, LoadSkillEffectList);
    }

    /// <summary>
    /// エフェクトを取得します。
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    /// <param name="list"></param>
    /// <param name="loadList"></param>
    /// <returns></returns>
    DRRecycleEffect GetEffectData(int id, EffectDataBase[] data,
        List<List<DRRecycleEffect>> list, List<GameObject> loadList)
    {
        // Scans the pool in order and returns the first slot that is free or needs rebuilding. A
        // null slot, or one whose GameObject was destroyed, is replaced in place with a fresh
        // clone; an inactive GameObject counts as free and is returned as is; active ones are in
        // use and skipped. The returned object is not marked, so the caller must activate it
        // before the next request or the same instance comes back.
        if (list[id].Count > 0)
        {
            for (int loop = 0; loop < list[id].Count; loop++)
            {
                if (list[id][loop] == null ||
                    list[id][loop].Effect == null)
                {
                    DRRecycleEffect eff = null;

                    // equalsにするとUnityオブジェクト同士を比較しようとして処理が重い
                    if (loadList[id] != null)
                    {
                        eff = new DRRecycleEffect(DRUtility.Instantiate(loadList[id],
                            MyTransform));
                    }
                    else
                    {
                        // No prefab cached yet, typically because ReserveCount was 0 during Setup,
                        // so the prefab is loaded from Resources now and cached for later calls.
                        GameObject obj = (GameObject)Resources.Load(data[id].RefEffectPath);
                        loadList[id] = obj;
                        eff = new DRRecycleEffect(DRUtility.Instantiate(obj,
                            MyTransform));
                    }
                    list[id][loop] = eff;
                    return eff;
                }
                if (list[id][loop].Effect.activeSelf)
                { // 使用中
                    continue;
                }
                return list[id][loop];
            }
        }

        // Reached when the pool is empty or every instance is active; the pool then grows by one,
        // with no upper limit.
        DRRecycleEffect effect = null;

        // equalsにするとUnityオブジェクト同士を比較しようとして処理が重い
        if (loadList[id] != null)
        {
            effect = new DRRecycleEffect(DRUtility.Instantiate(loadList[id],
                MyTransform));
        }
        else
        {
            GameObject obj = (GameObject)Resources.Load(data[id].RefEffectPath);
            loadList[id] = obj;
            effect = new DRRecycleEffect(DRUtility.Instantiate(obj,
                MyTransform));
        }

        // Example: with three instances that are all active, a fourth clone is appended at index 3
        // and returned.
        list[id].Add(effect);

        return effect;
    }

    /// <summary>
    /// 敵ダメージオブジェクトを取得します。
    /// </summary>
    /// <param name="dmgId"></param>
    /// <returns></returns>
    public DRRecycleEnemyDamage GetEnemyDamageObject(EnemyDamageID dmgId)
    {
        // Same reuse rule as GetEffectData, but it clones RefObject directly because nothing is
        // loaded from Resources; instances created here pass true as the second constructor
        // argument.
        int Idx = (int)dmgId;

        if (EnemyDamageObjectList[Idx].Count > 0)
        {
            for (int loop = 0; loop < EnemyDamageObjectList[Idx].Count; loop++)
            {
                if (EnemyDamageObjectList[Idx][loop] == null
                    || EnemyDamageObjectList[Idx][loop].Obj == null)
                {
                    DRRecycleEnemyDamage Dmg = new DRRecycleEnemyDamage(
                        DRUtility.Instantiate(RefEnemyDamageObjectData[Idx].RefObject, MyTransform),
                        true);
                    EnemyDamageObjectList[Idx][loop] = Dmg;
                    return Dmg;
                }

                if (EnemyDamageObjectList[Idx][loop].Obj.activeSelf)
                { // 使用中
                    continue;
                }

                return EnemyDamageObjectList[Idx][loop];
            }
        }

        DRRecycleEnemyDamage ret = new DRRecycleEnemyDamage(
            DRUtility.Instantiate(RefEnemyDamageObjectData[Idx].RefObject, MyTransform),
            true);
        EnemyDamageObjectList[Idx].Add(ret);

        return ret;
    }

    /// <summary>
    /// アイテムオブジェクトを取得します。
    /// </summary>
    /// <returns></returns>
    public DRRecycleItem GetItemObject()
    {
        // Always uses inner list 0 and RefItemObjectData[0], so only the first item object entry
        // is ever handed out.
        if (ItemObjectList[0].Count > 0)
        {
            for (int loop = 0; loop < ItemObjectList[0].Count; loop++)
            {
                if (ItemObjectList[0][loop] == null
                    || ItemObjectList[0][loop].Item == null)
                {
                    DRRecycleItem Item = new DRRecycleItem(
                        DRUtility.Instantiate(RefItemObjectData[0].RefObject, MyTransform));

                    ItemObjectList[0][loop] = Item;
                    return Item;
                }

                if (ItemObjectList[0][loop].Item.activeSelf)
                { // 使用中
                    continue;
                }

                return ItemObjectList[0][loop];
            }
        }

        DRRecycleItem ret = new DRRecycleItem(DRUtility.Instantiate(RefItemObjectData[0].RefObject, MyTransform));

        ItemObjectList[0].Add(ret);

        return ret;
    }

    /// <summary>
    /// シールドアイコンオブジェクトを取得します。
    /// </summary>
    /// <returns></returns>
    public DRRecycleShieldIcon GetShieldIconObject()
    {
        // Same reuse rule over a single flat list. Free means an inactive Obj, and a destroyed Obj
        // is rebuilt in place.
        if (ShieldIconObjectList.Count > 0)
        {
            for (int loop = 0; loop < ShieldIconObjectList.Count; loop++)
            {
                if (ShieldIconObjectList[loop] == null
                    || ShieldIconObjectList[loop].Obj == null)
                {
                    DRRecycleShieldIcon Icon = new DRRecycleShieldIcon(
                        DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform));
                    ShieldIconObjectList[loop] = Icon;
                    return Icon;
                }

                if (ShieldIconObjectList[loop].Obj.activeSelf)
                { // 使用中
                    continue;
                }

                return ShieldIconObjectList[loop];
            }
        }

        DRRecycleShieldIcon ret = new DRRecycleShieldIcon(
            DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform));

        ShieldIconObjectList.Add(ret);

        return ret;
    }

    /// <summary>
    /// チャージスキルアイコンオブジェクトを取得します。
    /// </summary>
    /// <returns></returns>
    public DRRecycleChargeSkillLabel GetChargeSkillLabelObject()
    {
        // Same reuse rule as the shield icons; new labels are created with true as the second
        // argument.
        if (ChargeSkillLabelObjectList.Count > 0)
        {
            for (int loop = 0; loop < ChargeSkillLabelObjectList.Count; loop++)
            {
                if (ChargeSkillLabelObjectList[loop] == null
                    || ChargeSkillLabelObjectList[loop].Obj == null)
                {
                    DRRecycleChargeSkillLabel Icon = new DRRecycleChargeSkillLabel(
                        DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform),
                        true);
                    ChargeSkillLabelObjectList[loop] = Icon;
                    return Icon;
                }

                if (ChargeSkillLabelObjectList[loop].Obj.activeSelf)
                { // 使用中
                    continue;
                }

                return ChargeSkillLabelObjectList[loop];
            }
        }

        DRRecycleChargeSkillLabel ret = new DRRecycleChargeSkillLabel(
            DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform),
            true);

        ChargeSkillLabelObjectList.Add(ret);

        return ret;
    }

    public AnimationClip GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID id)
    {
        // Indexes by position with KEY not consulted, so the Inspector order must follow
        // CameraShakeAnimID.
        return RefCameraShakeAnimCip[(int)id].clip;
    }

    //================================================================================
    // シリアライズ用 描画用
    //================================================================================
    
    [System.Serializable]
    public class EffectDataBase
    {
        /// <summary>
        /// Instances are shared Inspector data. IsPreRender and ReserveCount are written at runtime
        /// by PreRenderCreate and the reservation methods, and those values stay on this component
        /// from one scene to the next.
        /// </summary>
        public EffectDataBase()
        {
            IsPreRender = false;
        }

        /// <summary>
        /// Set once an instance of this entry has been played by PreRenderCreate; no code in this
        /// class clears it, so each entry is warmed at most once.
        /// </summary>
        public bool IsPreRender { get; set; }	// PreRenderされたかどうか

        /// <summary>
        /// Path passed to Resources.Load. An empty string makes Setup store a single null
        /// placeholder instead of loading anything.
        /// </summary>
        public string RefEffectPath;
        /// <summary>
        /// Number of clones Setup makes up front; GetEffectData can add more later, and the
        /// reservation pass overwrites this value for shot and skill effects.
        /// </summary>
        public int ReserveCount;
    }

    [System.Serializable]
    public class CommonEffectData : EffectDataBase
    {
        /// <summary>
        /// KEY is never read by the lookups, which index by array position.
        /// </summary>
        public CommonEffectID KEY;
    }

    [System.Serializable]
    public class CommonShotEffectData : EffectDataBase
    {
        public CommonShotEffectID KEY;
    }
    
    [System.Serializable]
    public class LaserShotForetasteEffectData : EffectDataBase
    {
        public LaserEffectID KEY;
    }

    [System.Serializable]
    public class EnemyDieEffectData : EffectDataBase
    {
        public EnemyDieEffectID KEY;
    }
    
    [System.Serializable]
    public class ComboShotEffectData : EffectDataBase
    {
        public ComboShotEffectID KEY;
    }

    [System.Serializable]
    public class EnemyDamageObjectData
    {
        /// <summary>
        /// As with the effect data, KEY plays no part in lookup; GetEnemyDamageObject indexes by
        /// position.
        /// </summary>
        public EnemyDamageID KEY;
        public GameObject RefObject;
        /// <summary>
        /// Number of clones CreateEnemyDamageObject makes up front; later requests may grow the
        /// pool beyond it.
        /// </summary>
        public int ReserveCount;
    }

    [System.Serializable]
    public class ItemObjectData
    {
        /// <summary>
        /// Only element 0 of the item object array is served by GetItemObject.
        /// </summary>
        public GameObject RefObject;
        public int ReserveCount;
    }

    [System.Serializable]
    public class ShieldIconObjectData
    {
        public GameObject RefObject;
        public int ReserveCount;
    }
    [System.Serializable]
    public class ChargeSkillLabelObjectData
    {
        public GameObject RefObject;
        public int ReserveCount;
    }

    [System.Serializable]
    public class CameraShakeAnimClipData
    {
        public DRConstant.CameraShakeAnimID KEY;
        /// <summary>
        /// Returned by GetCameraShakeAnimationClip for the element at the position of its id.
        /// </summary>
        public AnimationClip clip;
    }
    
    /// <summary>
    /// Values are positions in RefCommonEffectData, so members must follow the Inspector order.
    /// </summary>
    public enum CommonEffectID
    {
        ShieldResistEffect,
        SkillActiveEffect,
        Sweat01Effect,
        Sweat02Effect,
        Sweat03Effect,
        SkillBreakEffect,
        SkillBreakWord,
        SkillBreakLabelWord,
    }

    public enum CommonShotEffectID
    {
        DeathEffectText,
        HitEffectInvalid,
        HitSlashEffect,
        HitBlowEffect,
        HitPiercingEffect,
        HitMagicEffect,
        HitExplosionEffect,
        HitDefaultEffect,
    }

    public enum EnemyDieEffectID
    {
        EnemyDieSmokeS,
        EnemyDieSmokeM,
        EnemyDieSmokeL,
        EnemyDieSmokeLL,
    }

    public enum ComboShotEffectID
    {
        MuzzleFireEffect,
        ChargeEffect,
        ChargeMaxEffect,
        ShotHitEffect,
    }

    /// <summary>
    /// Values are positions in RefEnemyDamageObjectData and in EnemyDamageObjectList.
    /// </summary>
    public enum EnemyDamageID
    {
        Normal,
        Critical,
        Resist,
    }

    /// <summary>
    /// Selects which pool family GetItemEffect reads; it is not itself an array index.
    /// </summary>
    public enum ItemType
    {
        Item,
        ItemCatch,
        Unit,
        Equip,
        Reward,
    }

    /// <summary>
    /// Values are positions in RefLaserShotForetasteEffectData.
    /// </summary>
    public enum LaserEffectID
    {
        PlayerLaserForetaste,
        EnemyLaserForetaste,
        EnemyLaserLoop,
        EnemyLaserEnd,
        PlayerBeamForetaste,
    }

    /// <summary>
    /// レーザーエフェクトのインデックスを指定します。
    /// </summary>
    public enum LaserEffectIndex
    {
        /// <summary>
        /// Explicit values skip 0, so these index entries 1 and 2 of the laser shot array.
        /// </summary>
        Loop  = 1,
        End   = 2
    }

    /// <summary>
    /// スキルエフェクトの種類を指定します。
    /// </summary>
    public enum SkillEffectID
    {
        /// <summary>
        /// Values are positions in RefSkillEffectData, so members must not be reordered unless the
        /// Inspector array is reordered to match.
        /// </summary>
        RecoverSendNormal,
        RecoverSendCritical,
        RecoverReceive,
        ShieldSendNormal,
        ShieldSendCritical,
        ShieldReceive,
        SkillStartNormal,
        SkillStartCritical,
        BlackCurtain,
        BlackCurtainBegin,
        EnemySkillCancelSendNormal,
        EnemySkillCancelSendCritical,
        EnemyDefenseDownSendNormal,
        EnemyDefenseDownSendCritical,
        EnemyDefenseDownReceive,
        RecoverShotTimeSendNormal,
        RecoverShotTimeSendCritical,
        RecoverShotTimeReceive,
        RecoverShotTimeIconReceive,
        ChargeSkillSendNormal,
        ChargeSkillSendCritical,
        ChargeSkillReceive,
        ChargeSkillIconReceive,
        ReinforceAttackSkillSendNormal,
        ReinforceAttackSkillSendCritical,
        ReinforceAttackSkillReceive,
        ReinforceAttackSkillIconReceive,
        EnemySpAttackAuraBegin,
        EnemySpAttackAuraLoop,
        EnemySpAttackAuraAttack,
        EnemySpAttackAuraAttackColor,
        EnemyElementChange,
        ShotChange,
        FeverSend,
        FeverReceive,
    }

    /// <summary>
    /// A running tally of how many of one kind of shot a gun list fires, keyed by the first shot
    /// seen for that Element and Type pair.
    /// </summary>
    public class ShotCountData
    {
        /// <summary>攻撃データ</summary>
        public DRData.DRDataShot Shot;
        /// <summary>発射数</summary>
        public int Count;

        /// <summary>
        /// The count starts at zero; SetShotCount adds burst or option counts to it.
        /// </summary>
        public ShotCountData(DRData.DRDataShot shot)
        {
            Shot = shot;
            Count = 0;
        }

        /// <summary>
        /// 同じかどうか
        /// </summary>
        /// <param name="shot"></param>
        /// <returns></returns>
        public bool IsSame(DRData.DRDataShot shot)
        {
            // Two shots count as the same when Element and Type match; Effect and every other
            // field are ignored.
            return Shot.Element == shot.Element && Shot.Type == shot.Type;
        }
    }
}
