
/*
 * Exposes an active skill's name and description by reading them from its Action, and returns null
 * for both while no action is set; both of its loading hooks are empty.
 */
namespace DRData
{
public abstract class DRDataActiveSkill : ADRDatabaseInitializedData
{

	protected System.Nullable<long>	_actionID = 0L;

	public DRDataActiveSkill(long id) : base(id)
	{
		this.InitializeFromDB();
	}

	/// <summary>
	/// 能力効果名.
	/// </summary>
	public string Name {
		get {
			return this.Action == null ? null : this.Action.Name;
		}
	}

	/// <summary>
	/// 能力効果の説明.
	/// </summary>
	public string Description {
		get {
			return this.Action == null ? null : this.Action.Description;
		}
	}

	/// <summary>
	/// アクション.
	/// </summary>
	public DRDataActiveSkillAction Action {
		get; protected set;
	}

	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
	}
}

}  // namespace
