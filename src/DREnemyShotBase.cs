/*
 * Common base for enemy bullets. Init stores the firing enemy controller and the gun data and
 * clears the player-shot check flag. The virtual trigger hooks let each bullet type react to the
 * player and to skill gain fields, and their empty defaults let a type ignore those events.
 */
using UnityEngine;


public class DREnemyShotBase : DRShotBase
{
	private DREnemyCtrlBase _enemyCtrl = null;

	public DREnemyCtrlBase Ctrl { get { return _enemyCtrl; } protected set { _enemyCtrl = value; } }
	public Quaternion FireAngle { get; set; }

	public bool IsCheckPlayerShotCollision { get; protected set; }
	public static int InstantKillDamage { get; set; }

	//---------------------------------------------------
	// 初期化
	//---------------------------------------------------
	public override void Init( DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData )
	{
		base.Init( ctrl, gunData );
		// Ctrl is null when the controller passed in is not an enemy controller.
		Ctrl = ctrl as DREnemyCtrlBase;
		GunData = gunData;

		// Off by default; a subclass whose bullets take hits from player shots turns it on after
		// calling this.
		IsCheckPlayerShotCollision = false;
	}

	protected void StopPlayerShot(DRPlayerCtrl playerCtrl)
	{
		// A player who cannot use shots at the moment is left alone; only a player who can is
		// stunned.
		if (false == playerCtrl.GetCanUseShot())
		{
			return;
		}

		playerCtrl.Stun(1.5f);
	}

	//---------------------------------------------------
	// 当たり判定
	//---------------------------------------------------
	public virtual void TriggerEnter( DRPlayerCtrl player ){}
	public virtual void TriggerStay( DRPlayerCtrl player ){}
	public virtual void TriggerExit( DRPlayerCtrl player ){}

	public virtual void TriggerEnter( DRUtmostSkillSkillGainFieldCtrl skillGainField ){}
	public virtual void TriggerStay( DRUtmostSkillSkillGainFieldCtrl skillGainField ){}
	public virtual void TriggerExit( DRUtmostSkillSkillGainFieldCtrl skillGainField ){}

	//---------------------------------------------------
	// プレイヤーショットの当たり判定終了通知
	//---------------------------------------------------
	public virtual void CollisionExecuted(){}
}
