namespace DRBluetooth
{
	/// <summary>
	/// How the ad hoc battle is connected.
	/// </summary>
	public enum EConnectionType
	{
	}

	public enum EBattleMode
	{
		None = 0,
		Multi,
	}

	/// <summary>
	/// Whether this device controls the battle or only views it.
	/// </summary>
	public enum EBattleType
	{
		Control = 0,
		View,
	}

	/// <summary>
	/// Kind of a sync message; sent as its int value.
	/// </summary>
	public enum EADataType
	{
		PlayerPosition = 0,
		ShotPosition,
		ShotHitDamage,
		ShotHitEvent,
		Item,
		BattleSchedule,
		EnemySkillAction,
		ReinforcementEnemyAction,
		CreateServant,
		ChangeWaveMove,
	}
}
