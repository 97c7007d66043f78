/// <summary>
/// ゲームで使用するUIパーツの管理クラス
/// </summary>
public class DRBattleUIManager : DREnemyShotBase
{
	/// <summary>
	/// Start and Update only forward to the base class implementations.
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}
}
