
/*
 * Holds an active skill's action data and loads it lazily. Unless DRDataManager.PreloadData is
 * set, the constructor leaves the object unloaded, and the first property read runs
 * PostInitialize, which loads and then links references. Every getter checks _initialized first,
 * so that flag alone decides whether loading still has to happen.
 */
namespace DRData
{
/// <summary>
/// アクティブスキルのアクションデータ。
/// </summary>
public abstract class DRDataActiveSkillAction : ADRDatabaseInitializedData
{

	/// <summary>
	/// Only InitializeFromDB sets this to true here, so an override that never sets it makes every
	/// getter rerun PostInitialize on each read.
	/// </summary>
	protected bool	_initialized = false;

	protected string _name;
	protected string _description;
	protected ESkillMotion	_motion;
	protected int	_effectID;
	protected int	_damageResistanceKind;
	protected EDamageElementType _hitDamageEffectType;
	protected bool	_isInvalidEnemyReact = false;


	public DRDataActiveSkillAction(long id) : base(id)
	{
		// With preloading on, the base InitializeFromDB sets the flag during construction, so
		// later getter reads skip PostInitialize.
		if (DRDataManager.PreloadData) this.InitializeFromDB();
		else {
			// Initialize from RDB is done at first access.
			_initialized = false;
		}
	}

	public string Name {
		get {
			if (_initialized == false) this.PostInitialize();
			return _name;
		}
	}

	public string Description {
		get {
			if (_initialized == false) this.PostInitialize();
			return _description;
		}
	}

	public ESkillMotion Motion {
		get {
			if (_initialized == false) this.PostInitialize();
			return _motion;
		}
	}

	public int EffectID {
		get {
			if (_initialized == false) this.PostInitialize();
			return _effectID;
		}
	}

	public int DamageResistanceKind {
		get {
			if (_initialized == false) this.PostInitialize();
			return _damageResistanceKind;
		}
	}

	public EDamageElementType HitDamageEffectType {
		get {
			if (_initialized == false) this.PostInitialize();
			return _hitDamageEffectType;
		}
	}

	public bool IsInvalidEnemyReact {
		get {
			if (_initialized == false) this.PostInitialize();
			return _isInvalidEnemyReact;
		}
	}

	/// <summary>
	/// コンテナに管理されていないための手動初期化.
	/// </summary>
	protected void PostInitialize()
	{
		this.InitializeFromDB();
		this.LinkDataReferences();
	}

	public override void InitializeFromDB()
	{
		_initialized = true;
	}

	public override void LinkDataReferences()
	{
	}
}

}  // namespace
