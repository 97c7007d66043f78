/*
 * Runs an enemy skill that weakens or removes the players' shields and reinforced attacks. Setting
 * stores the typed skill data. Initialize picks the targets up front, starts the animation and
 * sets a 0.8 second wait. Update then steps State from 0 to 1 to SkillEndState, and CheckSkillEnd
 * can end it at any frame. Take plays the send effect, shakes the camera and cancels item drops.
 * When state 1 ends, the chosen shields and reinforced attacks are changed and a description label
 * pops up.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREnemySkillEnhancementCancel : DREnemySkillBase
{
	//-------------------------------------- cache & flag

	public						DRData.DRDataActiveSkillActionEnemyEnhancementCancel SkillEnhancementCancelData	{ get; protected set; }

	[SerializeField]
	private GameObject			RefLabelPf;


	/// <summary>
	/// Element indices, into the shield remaining-time array, of shields that were active and
	/// flagged for cancelling when targets were picked.
	/// </summary>
	private List<int>			ShieldCancelElementIndexList;
	/// <summary>
	/// Indices into RefPlayerCtrls of players whose reinforced attack will be weakened or
	/// cancelled.
	/// </summary>
	private List<int>			ReinforceAttackCancelPlayerIndexList;

	private enum WaitType
	{
		InSkillEffect		= 0,
		InDescription,
		SkillEnd
	}

	//-------------------------------------- unity function

	void Update()
	{
		if ( IsOtherStaticSkill )
		{
			return;
		}

		if ( CheckSkillEnd() )
		{
			Finish();
			return;
		}

		UpdateCameraShake();

		// ActTime is not reset in state 1, so the 2.0 second end wait counts from the start of
		// state 1. That puts the finish about one second after the label appears.
		ActTime += DeltaTime;

		switch( State )
		{
			case 0:
			{

				if ( ActTime >= WaitTime )
				{
					Take();
				}
			}break;

			case 1:
			{
				if ( ActTime >= WaitTime )
				{
					CancelEnhancement();

					CreateSkillDescriptionLabel();
				}
			}break;

			//-------------------------------------- 終了
			case SkillEndState:
			{
				if ( ActTime >= WaitTime )
				{
					Finish();
				}
			}break;
		}
	}

	//-------------------------------------- private function

	private void PlayAnimation()
	{
		DRConstant.AnimType type	= DRConstant.AnimType.Natual;
		DRData.ESkillMotion moType	= SkillEnhancementCancelData.Motion;

		type		= DRConstant.AnimType.SkillActionSupport;	

		PlaySkillUserAnim( type , true , -1.0f );

		SysGame.Sound.PlayVoiceEnemy(
			"VO_Enm_Skill",
			SkillUser.RefModelObject,
			SkillUser.EnemyUnitData ,
			SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );
		SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
			DRConstant.FacialAnimType.Default,
			DRFacialAnimationCtrl.MostPriorityRank.Middle,
			SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length );

		if ( SkillUser.IsCoopParent )
		{
			PlayAllCoopMemberAnim( DRConstant.AnimType.SkillStartEnemyCoop );
		}
	}


	private void CreateSkillEffect()
	{
		DRObjectRecycleManager objMan = DRObjectRecycleManager.Inst;

		// SE
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Debuff", SkillUser.RefModelObject );

		DRRecycleEffect effect = objMan.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendNormal );
		effect.Setup(
			null,
			SkillUser.MyTransform,
			SkillUser.MyTransform.position );
		effect.SetLayer( 11 );
		effect.Play( false );
	}

	private void CreateAttributeEffect()
	{
		string filePath = GetAttributeEffectFilePath( SkillEnhancementCancelData.EffectID );
		GameObject go		= (GameObject)Resources.Load( filePath );

		if ( go == null )
		{
			return;
		}
		// EffectID 0 means size level L. Otherwise the hundreds digit picks the level, so 205
		// becomes level value 2.
		float attributeSize = DRUtility.GetDamageAttributeEffectSize( ( SkillEnhancementCancelData.EffectID == 0 ) ? DRConstant.DamageEffectLevel.L : (DRConstant.DamageEffectLevel)( SkillEnhancementCancelData.EffectID / 100 ) );
		int attributeLayer	= 11;

		for( int i = 0; i < TargetList.Count; i++ )
		{
			// Each target is cast to DRPlayerCtrl, so TargetList must hold only player
			// controllers. Each instance is removed after 3 seconds.
			GameObject attributeInstance	= Create( DrawPlace.Draw3D , go , ( (DRPlayerCtrl)TargetList[ i ] ).PlayerObjTrans , Side.Player );
			if ( attributeInstance != null )
			{
				Destroy( attributeInstance , 3.0f );
			}

			if( attributeInstance != null )
			{
				ParticleSystem[]	psArr	= attributeInstance.GetComponentsInChildren<ParticleSystem>();
				foreach( ParticleSystem ps in psArr )
				{
					ps.startSize		= ps.startSize * attributeSize;
					ps.gameObject.layer = attributeLayer;
				}

				Destroy( attributeInstance , 3.0f );
			}

		}

		// SE
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Atk"			, SkillUser.RefModelObject );	// 攻撃SE
		SysGame.Sound.PlaySE( "SE_Btl_Enm_Skill_Atk_Critical" , null );						// 弱点属性攻撃SE
	}

	protected override void Take()
	{
		// アタックエフェクト再生
		CreateSkillEffect();
		// A small camera shake lasting 0.3 seconds.
		DRSkillBase.CameraShakeType camType = CameraShakeType.S;
		StartCameraShake( camType , 0.3f , 0.0f );

		ItemDropCancel();

		// ダメージ表示待機後スキル説明のポップ演出へ
		SetWaitTime( WaitType.InDescription );
		ActTime = 0.0f;
		// Moves to state 1, which waits the 1.0 second InDescription time before cancelling.
		State++;
	}

	/// <summary>
	/// Sets the fixed wait for the next step: 0.8 seconds before Take, 1.0 before the cancel, and
	/// 2.0 for the end.
	/// </summary>
	private void SetWaitTime( WaitType type )
	{
		switch( type )
		{
			case WaitType.InSkillEffect:
			{
				// スキルエフェクト再生後にダメージを表示するまでの待機時間
				WaitTime = 0.8f;
			}break;

			case WaitType.InDescription:
			{
				// ダメージ表示後にスキル説明をポップするまでの待機時間
				WaitTime = 1.0f;
			}break;

			case WaitType.SkillEnd:
			{
				// スキル説明をポップした後にステータスアップメッセージをポップするまでの待機時間
				WaitTime = 2.0f;
			}break;
		}
	}

	private void CreateSkillDescriptionLabel()
	{
		GameObject obj		= Create( DrawPlace.Draw2DMiddle , RefLabelPf , DRBattleUtility.Inst.RefSkillStartPopParentObj.transform , Side.None );
		DREnemySkillDescriptionLabelComponent label = obj.GetComponent<DREnemySkillDescriptionLabelComponent>();

		Transform trans		= obj.transform;
		// Removes every existing skill label first, so the description is the only one shown,
		// centred vertically.
		DREnemySkillNameLabelManager.Inst.ClearAllLabel();
		trans.localPosition	= new Vector3( 0.0f , DREnemySkillNameLabelManager.Inst.GetCenterPosition( obj ) , 0.0f );

		// スキル説明
		label.RefSkillDescriptionLabel.text		= SkillEnhancementCancelData.Description.Replace( "\\n" , "\n" );
		label.RefSkillDescriptionLabel.color	= DRUtility.AttributeToSkillStrColor( DRData.EElement.None );

		SetWaitTime( WaitType.SkillEnd );
		// Jumps straight to SkillEndState, where Finish runs once ActTime reaches 2.0.
		State = SkillEndState;
	}

	private void SelectTarget()
	{
		ShieldCancelElementIndexList = new List<int>();
		// The shield array and the ShieldCancelTargetElementFlags share element indices. The flag
		// array must be at least as long as the array the shield manager returns.
		float[] arr = DRShieldSkillManager.Inst.GetPlayerShieldRemainTime();
		for( int i = 0; i < arr.Length; i++ )
		{
			if( SkillEnhancementCancelData.ShieldCancelTargetElementFlags[i] && arr[i] > 0.0f )
			{
				ShieldCancelElementIndexList.Add( i );
			}
		}

		ReinforceAttackCancelPlayerIndexList = new List<int> ();
		for( int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++ )
		{
			DRPlayerCtrl player = DRPlayerManager.Inst.RefPlayerCtrls[i];
			if( player == null )
			{
				continue;
			}
			// Skips players whose class is out of range for the class flag table, so the
			// classIndex lookup below stays in bounds.
			if( DRUtility.IsOverTargetClassLength( player.UnitData.Class , SkillEnhancementCancelData.ReinforceAttackCancelTargetClassFlags.Length ) )
			{
				continue;
			}

			// Offsets from Fire and Knight turn the player's element and class into flag indices.
			// Under AND, a player is picked only if both flags are set; otherwise either flag is
			// enough.
			int elementIndex = (int)player.UnitData.Element - (int)DRData.EElement.Fire;
			int classIndex = (int)player.UnitData.Class - (int)DRData.EClass.Knight;
			if( (int)SkillEnhancementCancelData.ReinforceAttackCancelConditionType == (int)DRConstant.EnemySkillTargetElementClassConditionType.AND )
			{
				if( SkillEnhancementCancelData.ReinforceAttackCancelTargetElementFlags[elementIndex] && SkillEnhancementCancelData.ReinforceAttackCancelTargetClassFlags[classIndex] )
				{
					ReinforceAttackCancelPlayerIndexList.Add( i );
				}
			} else
			{
				if( SkillEnhancementCancelData.ReinforceAttackCancelTargetElementFlags[elementIndex] || SkillEnhancementCancelData.ReinforceAttackCancelTargetClassFlags[classIndex] )
				{
					ReinforceAttackCancelPlayerIndexList.Add( i );
				}
			}
		}
	}

	private void CancelEnhancement( )
	{
		SysGame.Sound.PlaySE( "SE_Btl_Skill_Debuff_FX", null );

		// Uses the lists from SelectTarget, which Initialize must have built first. Each entry is
		// either weakened by the data's ratio or cancelled outright, depending on the matching
		// Is...Weakening flag.
		for( int i = 0; i < ShieldCancelElementIndexList.Count; i++ )
		{
			if ( SkillEnhancementCancelData.IsShieldWeakening )
			{
				DRShieldSkillManager.Inst.AmplifyPlayerShieldReduceRatio( ShieldCancelElementIndexList[i], SkillEnhancementCancelData.ShieldWeakeningRatio );
			}else
			{
				DRShieldSkillManager.Inst.CancelPlayerShield( ShieldCancelElementIndexList[i] );
			}

		}
		for( int i = 0; i < ReinforceAttackCancelPlayerIndexList.Count; i++ )
		{
			if ( SkillEnhancementCancelData.IsReinforceAttackWeakening )
			{
				DRReinforceAttackManager.Inst.AmplifyTargetPlayerReinforceAttackRatio( ReinforceAttackCancelPlayerIndexList[i], SkillEnhancementCancelData.ReinforceAttackWeakeningRatio );
			}else
			{
				DRReinforceAttackManager.Inst.CancelTargetPlayerReinforceAttack( ReinforceAttackCancelPlayerIndexList[i] );
			}
		}
	}
	
	//-------------------------------------- overriding function

	// public function

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{	
		base.Setting( skill , user , isStatic );

		// If the skill data is another type, the as-cast leaves this null and later reads of it
		// would fail.
		SkillEnhancementCancelData = skill as DRData.DRDataActiveSkillActionEnemyEnhancementCancel;
	}

	public override void Initialize(bool isResume = false)
	{
		SelectTarget();

		PlayAnimation();

		SetWaitTime( WaitType.InSkillEffect );
	}
}
