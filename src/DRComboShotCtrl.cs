/*
 * Fires one combo shot on every Update and then reports to the callback passed to
 * InitializeController. Fire spawns a muzzle effect and builds a "Shot" object carrying a
 * DRPlayerComboShot under the shot parent, at the owner's local x and z and a fixed height. It
 * then plays the fire sound and shot animation, registers the shot for collision and tells the
 * combo manager a shot was fired. InitializeController must run before Update, since Fire reads
 * OwnerCtrl and ShotData.
 */
using System;
using UnityEngine;

public class DRComboShotCtrl : DRShotCtrl
{
	/// <summary>
	/// Optional; when null, Update fires without reporting.
	/// </summary>
	private DRUtility.CallbackComboDelegate OnFinishedShotCallBack = null;
	
	public DRData.DRDataShot ShotData { get; private set; }
	public DRPlayerCtrl OwnerCtrl { get; private set; }

	public void InitializeController(DRPlayerCtrl playerCtrl, DRData.DRDataShot shotData, DRUtility.CallbackComboDelegate onFinishedShotCallBack = null)
	{
		this.OwnerCtrl = playerCtrl;
		this.ShotData = shotData;
		this.OnFinishedShotCallBack = onFinishedShotCallBack;
	}
	
	public override void OnDisable()
	{
	}

	/// <summary>
	/// Each call produces exactly one shot, so this fires once per frame for as long as the
	/// controller is updated.
	/// </summary>
	public override void Update()
	{
		// Shot Fire
		this.Fire();

		if (OnFinishedShotCallBack != null)
		{
			OnFinishedShotCallBack(this);
		}
	}

	public override void Fire()
	{
		this.SpawnMuzzleFire();

		GameObject shotGameObj = new GameObject("Shot");
		shotGameObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		// The shot takes its parent's layer, so it shares that layer with the other shots.
		shotGameObj.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
		DRPlayerComboShot playerComboShotCtrl = shotGameObj.AddComponent<DRPlayerComboShot>();
		playerComboShotCtrl.Init(this.OwnerCtrl, this.ShotData);

		Vector3 playerShotPos = this.OwnerCtrl.PlayerObjTrans.localPosition;
		// Keeps the owner's ground position but fixes the height, e.g. owner at (2, 0.5, -3) gives
		// a shot at (2, BattleShotHeight, -3).
		Vector3 setShotPos = new Vector3(playerShotPos.x, DRConstant.BattleShotHeight, playerShotPos.z);
		shotGameObj.transform.localPosition = setShotPos;

		this.PlayShotSE(shotGameObj);

		// 攻撃モーション再生
		this.OwnerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Shot, false);

		// 当たり判定管理に登録
		DRCollisionManager.Inst.AddPlayerShot(playerComboShotCtrl, playerComboShotCtrl.ShotData.Type);

		// コンボ管理
		DRHitComboManager.Inst.Fired();
	}
	
	/// <summary>
	/// ショットのSE再生
	/// </summary>
	private void PlayShotSE(GameObject ShotObj)
	{
		SysGame.Sound.PlaySE("SE_Btl_ComboShot_Fire", ShotObj);
	}

	/// <summary>
	/// マズル発射表現
	/// </summary>
	private void SpawnMuzzleFire()
	{
		DRRecycleEffect muzzleRecycleEffect = DRObjectRecycleManager.Inst.GetComboShotEffect(DRObjectRecycleManager.ComboShotEffectID.MuzzleFireEffect);
		muzzleRecycleEffect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotEffectTrans, this.OwnerCtrl.MyTransform.position, this.OwnerCtrl.MyTransform.rotation);
		// Scale is forced back to one because the recycled effect may come back with another
		// scale.
		muzzleRecycleEffect.MyTransform.localScale = Vector3.one;
		muzzleRecycleEffect.Play();
	}
}
