/*
 * Base for item components. It holds one item's transform, observer, drop data, owner, target
 * player and fever flag. Awake caches the transform and player manager, Start finds the observer
 * on the same object, the Setting methods fill in data, and Setup picks the target player, so
 * Setup needs Awake to have run. Reset clears item, unit, owner, target and fever for reuse.
 */
using UnityEngine;

/// <summary>
/// アイテムのコンポーネントのベース
/// </summary>
public class DRItemCompBase : MonoBehaviour 
{
    public DRItemObserver RefObserver
    {
        get; protected set;
    }

    // トランスフォーム
    protected Transform _myTransform;
    public Transform MyTransform { get { return _myTransform; } }

    public DRData.DRDataDrop RefItemMaster
    {
        get; protected set;
    }

    public DRBattleDropUnitData RefUnitMaster
    {
        get; protected set;
    }
	
	public DRData.DRDataEquipment RefEquipMaster
	{
		get; protected set;
	}
	
	public DRData.DRDataRewardSet RefRewardMaster
	{
		get; protected set;
	}
	
    /// <summary>
    /// オーナー
    /// </summary>
    public DREnemyCtrlBase Owner
    {
        get;
        protected set;
    }
    /// <summary>
    /// 目標とするプレイヤコントローラ
    /// </summary>
    public DRPlayerCtrl ActivePlayer
    {
        get;
        protected set;
    }
    /// <summary>
    /// フィーバーモード？
    /// </summary>
    public bool IsFever
    {
        get;
        protected set;
    }

    public DRPlayerManager PlayerManager
    {
        get;
        private set;
    }

    protected virtual void Awake()
    {
        _myTransform = transform;
        // The manager instance is read once here; a later change to DRPlayerManager.Inst is not
        // picked up.
        PlayerManager = DRPlayerManager.Inst;
    }

    protected virtual void Start()
    {
        // The observer stays null until Start, so notifying through it needs Start to have run.
        RefObserver = GetComponent<DRItemObserver>();
    }

    public void SettingOwner(DREnemyCtrlBase owner)
    {
        Owner = owner;
    }

    public virtual void SettingItemMaster(DRData.DRDataDrop master)
    {
        RefItemMaster = master;
    }

    public virtual void SettingUnitMaster( DRBattleDropUnitData dropUnitData )
    {
        RefUnitMaster = dropUnitData;
    }
	
	public virtual void SettingEquipMaster( DRData.DRDataEquipment dropEquipData )
    {
        RefEquipMaster = dropEquipData;
    }
	
	public virtual void SettingRewardMaster( DRData.DRDataRewardSet dropRewardSet )
    {
        RefRewardMaster = dropRewardSet;
    }
	
    public virtual void SettingFever()
    {
        IsFever = true;
    }

    public virtual void Reset()
    {
        RefItemMaster = null;
        RefUnitMaster = null;
        Owner = null;
        ActivePlayer = null;
        IsFever = false;
    }

    public virtual void Setup()
    {
        // Takes the active player, or the previous one when none is active. The choice then holds
        // until Setup runs again.
        ActivePlayer = PlayerManager.ActivePlayerCtrl ?? PlayerManager.ActivePlayerCtrlPrev;
    }

}
