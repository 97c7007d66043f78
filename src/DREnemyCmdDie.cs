/*
 * Plays an enemy's death. At start it turns the model's yaw by a random amount, plays the death
 * animation and voice, and removes the danger icon. Once the high-priority animation slot is back
 * to the natural type, Update spawns a smoke effect and sound matched to the unit's size when the
 * effect option allows it. It then removes the skill and special icons, hides the shadow and
 * queues the enemy object for battle cleanup. Inited keeps that cleanup waiting until OnStartCmd
 * has run, and OnDisable clears it.
 */
using UnityEngine;

//--------------------------------------------
// 死ぬ.
//--------------------------------------------
public class DREnemyCmdDie : DREnemyCmdBase
{
#region SerializeField

#endregion SerializeField

#region Variable

	// 初期化済みかどうか.
	public bool Inited { get; protected set; }

#endregion Variable

#region Function

	// 初期化.
	public override void OnStartCmd( DRCharacterCtrlBase ctrl )
	{
		// The random yaw spread shrinks with size: LL turns within ±10°, L within ±40° and every
		// other size within ±60°. Pitch and roll are reset to zero.
		base.OnStartCmd( ctrl );

		// サイズ.
		DRData.EUnitSize size = EnemyCtrl.EnemyUnitData.Size;

		// モデル.
		Transform model = EnemyCtrl.ModelTrans;

		// 角度.
		model.localRotation = Quaternion.Euler(
								0.0f
								, model.localRotation.eulerAngles.y + ( size == DRData.EUnitSize.LL ? Random.Range(-10.0f,10.0f) : size == DRData.EUnitSize.L ? Random.Range(-40.0f,40.0f) : Random.Range(-60.0f,60.0f) )
								, 0.0f
								);
		// Cancels any delayed animation-speed change, such as the one the idle and player-kill
		// commands start, before the death animation is played.
		EnemyCtrl.AnimCtrl.StopDelayAnimSpeed();
		EnemyCtrl.AnimCtrl.PlayMostPriorityAnim( EnemyCtrl.DieAnimType, false );

		if( !EnemyCtrl.IgnorePlayDeadVoice ) { PlayDieVoice( EnemyCtrl.RefModelObject ); }

		// 危険な接近時に攻撃するフラグアイコンを消去（これをしないと消えずに残ってしまう)
		EnemyCtrl.DestroyDangerIcon();

		// Set last so that Update begins its cleanup check only after the death animation has been
		// requested.
		Inited = true;
	}

	//--------------------------------------------
	/*!
	 * @brief	死ぬときの声を再生.
	 */
	//--------------------------------------------
	private void PlayDieVoice( GameObject obj )
	{
		// 死亡の音を流す.
		SysGame.Sound.PlayVoiceEnemy( "VO_Enm_Dead", obj, EnemyCtrl.EnemyUnitData, EnemyCtrl.EnemyBattleInfo.EnemyUnit.SortOrder );
	}

	//--------------------------------------------
	/*!
	 * @brief	死ぬときのSEを再生.
	 */
	//--------------------------------------------
	private void PlayDieSE( GameObject obj )
	{
		// The SE name gets a size suffix, so an S unit plays SE_Btl_Enm_Destroy_S; a size outside
		// S, M, L and LL clears the name.
		string seID = "SE_Btl_Enm_Destroy";

		switch( EnemyCtrl.EnemyUnitData.Size )
		{
			case DRData.EUnitSize.S:	seID += "_S";	break;
			case DRData.EUnitSize.M:	seID += "_M";	break;
			case DRData.EUnitSize.L:	seID += "_L";	break;
			case DRData.EUnitSize.LL:	seID += "_LL";	break;
			default:					seID = string.Empty;	break;
		}

		SysGame.Sound.PlaySE( seID, obj );
	}

	//--------------------------------------------
	/*!
	 * @brief	Updateでの処理.
	 */
	//--------------------------------------------
	protected override void Update()
	{
		base.Update();

		// 初期化済みかどうか.
		if( !Inited ) { return; }

		//--------------------------------------------
		// 削除.
		//--------------------------------------------
		// 死んだモーションの再生が終わっていたら.
		if( EnemyCtrl.AnimCtrl.HighPriorityCurrentType == DRConstant.AnimType.Natual )
		{
			// Smoke size follows unit size, with S as the fallback for any size not listed.
			DRObjectRecycleManager.EnemyDieEffectID effectID = DRObjectRecycleManager.EnemyDieEffectID.EnemyDieSmokeS;
			switch( EnemyCtrl.EnemyUnitData.Size )
			{
				default:								effectID = DRObjectRecycleManager.EnemyDieEffectID.EnemyDieSmokeS;	break;
				case DRData.EUnitSize.M:				effectID = DRObjectRecycleManager.EnemyDieEffectID.EnemyDieSmokeM;	break;
				case DRData.EUnitSize.L:				effectID = DRObjectRecycleManager.EnemyDieEffectID.EnemyDieSmokeL;	break;
				case DRData.EUnitSize.LL:				effectID = DRObjectRecycleManager.EnemyDieEffectID.EnemyDieSmokeLL;	break;
			}

			// オプション処理イメージ
			if( DRBattleUtility.Inst.IsCreateEffectFromReductionOption )
			{
				// Only when the reduction-option check passes is the smoke taken from the recycle
				// pool, run on the enemy-unit time group at the shadow's position, and used as the
				// source object for the destroy SE. Otherwise neither smoke nor SE plays.
				DRRecycleEffect effect		= DRObjectRecycleManager.Inst.GetEnemyDieEffect( effectID );
					effect.TimeGroup		= DRTime.Group.EnemyUnit;
					effect.MyTransform.position = EnemyCtrl.ShadowSyncPosition.transform.position;
					effect.Play(false);

				// 死ぬ時SE再生
				PlayDieSE(effect.Effect);
			}

			// スキルアイコン削除.
			if( EnemyCtrl.SkillIconAnim != null && EnemyCtrl.SkillIconAnim.gameObject != null )
			{
				Object.Destroy(EnemyCtrl.SkillIconAnim.gameObject);
			}

			// 影を非アクティブ.
			if( EnemyCtrl.ShadowSyncPosition.gameObject.activeSelf )
			{
				EnemyCtrl.ShadowSyncPosition.gameObject.SetActive(false);
			}

			// 特殊アイコン削除.
			EnemyCtrl.DestroySpecialActionIcon();

			// 削除リストに追加する.(Poolの処理を正常に行うため)
			DRUtility.AddBattleTrash( EnemyCtrl.gameObject );
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	終了処理.
	 */
	//--------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		// Clearing Inited makes a reused command wait for the next OnStartCmd before Update can
		// run the cleanup again.
		Inited = false;
	}

#endregion Function
}
