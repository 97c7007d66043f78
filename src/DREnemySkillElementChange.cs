/*
 * Runs an enemy skill that changes the skill user's element, driven by a three-state machine in
 * Update. Setting must come first: it stores the target element and raises DREnemyManager's
 * InvocationElementChangeCount, which EndState lowers again just before the object destroys
 * itself. Initialize then arms BeginState. When BeginState's wait ends, PlayAnimation and
 * ChangeElement recolour the user, show the icon and label, freeze the other time groups and raise
 * a gray filter. ActiveState waits for the skill animation, and EndState undoes the freeze, fades
 * the filter out and clears the static-skill flag. While the skill is active, LayerSwitch keeps
 * the front-layer arrangement in step with DRTime.Paused.
 */
using UnityEngine;
using System;

public class DREnemySkillElementChange : DREnemySkillBase
{
	[SerializeField]
	private	GameObject			RefLabelPf;

	[SerializeField]
	private GameObject			RefGrayFilterPf;

	[SerializeField]
	private GameObject			RefIconPf;

	[SerializeField]
	private float				IconOffsetPosY = 30.0f;

	private UILabel						SkillNameLabelObj	= null;
	private GameObject					GrayFilterObj		= null;
	private TweenAlpha					TwAlpha				= null;
	private EActionState				ActState			= EActionState.BeginState;
	private DRData.EElement				Element				= DRData.EElement.None;
	/// <summary>
	/// True while the front-layer arrangement from SetLayer(true) is in place, so Update switches
	/// layers only once per pause or resume, not every frame.
	/// </summary>
	private bool						LayerSwitch			= false;

	private enum EActionState
	{
		BeginState = 0,
		ActiveState,
		EndState,
	}

	public						DREnemySkillNameLabelComponent LabelComponent	{ get; private set; }

	//-------------------------------------- unity function

	void Update()
	{
		// Only in ActiveState: a pause puts panels and models back in the normal arrangement, and
		// resuming brings the skill user back to the front.
		if ( DRTime.Paused )
		{
			if ( LayerSwitch && ActState == EActionState.ActiveState )
			{
				SetLayer(false);
				LayerSwitch = false;
			}
		}else
		{
			if ( !LayerSwitch && ActState == EActionState.ActiveState )
			{
				SetLayer(true);
				LayerSwitch = true;
			}
		}

		// Returns before death checks and timing, so this skill stays frozen at its current state
		// while another static skill runs.
		if ( IsOtherStaticSkill )
		{
			return;
		}


		if ( DRPlayerManager.Inst.PauseActiveTime )
		{
			return;
		}


		// スキル実行者が死亡していたら終了状態へ
		if ( IsDeadSkillUser )
		{
			// Setting EndState here lets the switch below run the cleanup in the same frame.
			ActState = EActionState.EndState;
		}



		//アクティブ時間ポーズ中でない、なおかつフェーズがアクティブ状態なら加算
		if ( !DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
			 DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue )
		{
			// ActTime grows only in the Active phase. The Deadline and Continue checks can never
			// be true once NowPhase equals Active.
			ActTime += DeltaTime;
		}

		switch( ActState )
		{
			case EActionState.BeginState:
			{
				// Here WaitTime is the length of the animation that was playing at Initialize, so
				// the change starts once that animation has run its length.
				if ( ActTime >= WaitTime )
				{
					// PlayAnimation must run first: it resets WaitTime to the skill animation's
					// length, and ActiveState then waits on that value after ActTime is reset to
					// 0.
					PlayAnimation();
					ChangeElement();

					DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
					ActTime				= 0.0f;
					ActState	= EActionState.ActiveState;
				}
			}break;

			case EActionState.ActiveState:
			{
				if ( ActTime >= WaitTime )
				{
					ActTime				= 0.0f;
					ActState	= EActionState.EndState;
				}
			}break;

			case EActionState.EndState:
			{
				// Cleanup runs in a single frame: the slider comes back, the parent collider turns
				// off, the tween reverses, time is restored and the counter drops before
				// destroying this object.
				DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
				SetColliderEnable(false);

				if ( GrayFilterObj != null )
				{
					// Swapping from and to makes the replayed tween run backwards, so a filter
					// that faded in from 0 to 1 now fades from 1 to 0. The 2 second delayed
					// Destroy leaves time for that fade.
					float alpha = TwAlpha.from; 
					TwAlpha.from = TwAlpha.to;
					TwAlpha.to = alpha;

					TwAlpha.ResetToBeginning();
					TwAlpha.Play(true);
					UnityEngine.Object.Destroy( GrayFilterObj , 2.0f );
				}

				// スキル演出停止設定
				DREnemyManager.Inst.SkillTimeStopMode		= DRConstant.EnemySkillTimeStopMode.None;
				// Also puts the five time groups back to scale 1 and every appeared enemy back on
				// its normal layers.
				SetTimeStop( false );

				// 静的スキル実行状態　終了
				DREnemyManager.Inst.IsUseStaticSkill		= false;

				DREnemyManager.Inst.InvocationElementChangeCount -= 1;
				UnityEngine.Object.Destroy( gameObject );
			}break;
		}
	}

	//-------------------------------------- private function
	
	private	void PlayAnimation()
	{
		SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData , SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );

		DRConstant.AnimType type;
		
		type = DRConstant.AnimType.SkillActionSupport;

		PlaySkillUserAnim( type , true , -1.0f );
		// Read after PlaySkillUserAnim, so NowAnimName is the new skill animation and ActiveState
		// lasts exactly its length.
		WaitTime = SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length;
	}
	
	private	void	CreateGrayFilter()
	{
		// Parented under the middle 2D object. The tween plays forward here, and EndState plays it
		// in reverse.
		GrayFilterObj = DRUtility.Instantiate(RefGrayFilterPf , DRBattleUtility.Inst.RefTemp2DMiddleObj.transform );

		TwAlpha = GrayFilterObj.GetComponent<TweenAlpha>();
		TwAlpha.Play(true);
	}

	private void			SetColliderEnable( bool isEnable )
	{
		// Works on the parent's collider, so transform.parent must exist. If there is no collider,
		// nothing happens.
		if ( transform.parent.collider == null )
		{
			return;
		}
		transform.parent.collider.enabled = isEnable;
	}


	/// <summary>
	/// EnemyUnit is not among the scaled groups, so enemy units keep their own timing while the
	/// rest runs at spd. A mode other than None also moves the skill user to the front.
	/// </summary>
	private void		SetTimeStop( float spd , DRConstant.EnemySkillTimeStopMode stopMode )
	{	
		DRTime.SetTimeScale( DRTime.Group.PlayerShot	, spd );
		DRTime.SetTimeScale( DRTime.Group.PlayerUnit	, spd );
		DRTime.SetTimeScale( DRTime.Group.EnemyShot		, spd );
		DRTime.SetTimeScale( DRTime.Group.Item			, spd );
		DRTime.SetTimeScale( DRTime.Group.Other			, spd );

		DREnemyManager.Inst.SkillTimeStopMode		= stopMode;

		SetLayer( stopMode != DRConstant.EnemySkillTimeStopMode.None );
	}

	private void		SetTimeStop( bool isStop )
	{
		// When isStop is false, the early branch restores scale 1 and mode None. The gray filter
		// is created only on the stopping path.
		float spd = isStop ? 0.0f : 1.0f;

		if ( !isStop)
		{
			SetTimeStop( 1.0f , DRConstant.EnemySkillTimeStopMode.None);
			return;
		}

		// スキルで使用するゲージはスキル管理に登録してあるのでここで登録はしない
		SetTimeStop( spd , DRConstant.EnemySkillTimeStopMode.SpecialAtk );

		if ( isStop )
		{
			CreateGrayFilter();
		}

	}

	/// <summary>
	/// isStop true swaps which panels go in as default and middle, and parents the unfocused skill
	/// icons under the temporary default object. false passes the panels in normal order and
	/// returns the icons to the skill counters' parent.
	/// </summary>
	private void	SetLayer( bool isStop )
	{
		DREnemyManager pMan = DREnemyManager.Inst;

		UIPanel	defaultPanel, middlePanel;
		
		if ( isStop )
		{
			defaultPanel	= DRBattleUtility.Inst.Ref2DMiddleUIPanel;
			middlePanel		= DRBattleUtility.Inst.Ref2DDefaultUIPanel;
		}
		else
		{
			defaultPanel	= DRBattleUtility.Inst.Ref2DDefaultUIPanel;
			middlePanel		= DRBattleUtility.Inst.Ref2DMiddleUIPanel;
		}

		// スキル待機状態アイコンをスキル演出中かそうでないか、で切り替える
		Transform trans	= ( isStop ) ? DRBattleUtility.Inst.RefTemp2DDefaultObj.transform : pMan.RefSkillCountersParentTrans;

		// スキル待機状態アイコンの親設定
		DRBattleUtility.Inst.SwitchUnfocusedEnemySkillIconLayer( SkillUser, trans, defaultPanel, middlePanel );

		// 画面最前面にする為スキル使用者もここで操作する
		if ( isStop )
		{
			// Only the skill user ignores the time scale and gets HP slider layer 14, so it keeps
			// moving in front of the frozen scene.
			SkillUser.IsIgnoreTimeScale = true;

			DRUtility.SetLayer( SkillUser.HpSlider.transform , 14 );

			SetLayer(SkillUser.ModelTrans, true );	// スキル実行者

		}else
		{
			// Restoring goes over every appeared enemy, not just the skill user, and skips null
			// entries or entries without a Ctrl. Each one gets the time scale back, normal model
			// layers and HP slider layer 12.
			foreach( DREnemyManager.EnemyCtrlInfo info in pMan.WaveInfo.AppearedInfos )
			{
				if ( info == null || info.Ctrl == null )
				{
					continue;
				}

				info.Ctrl.IsIgnoreTimeScale = false;
				SetLayer( info.Ctrl.ModelTrans, false );

				DRUtility.SetLayer( info.Ctrl.HpSlider.transform , 12 );
			}
		}
	}

	/// <summary>
	/// Order matters: element, icon, label, sound and effect are set up first. SetTimeStop(true)
	/// then freezes the scene and raises the filter, and only after that is the collider enabled
	/// and the static-skill flag published.
	/// </summary>
	private void ChangeElement()
	{
		// 属性変化
		SkillUser.ChangeElement( Element );
		SkillUser.RefHpSlider.SetActive( true );

		GameObject obj	= DRUtility.Instantiate(RefIconPf , DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
		Vector3	world	= DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera , SkillUser.MyTransform.position );
		// The icon sits at the user's screen position raised by IconOffsetPosY. With the default
		// of 30 and a screen point (100, 200), it lands at (100, 230).
		Vector3 trans	= new Vector3(world.x , world.y + IconOffsetPosY , world.z );
		obj.transform.localPosition = trans;

		obj.GetComponent<DREnemySkillElementIcon>().Setting( SkillUser , Element );


		CreateSkillLabel();

		// SE&VO
		SysGame.Sound.PlaySE("SE_Btl_Enm_Change_Element", SkillUser.RefModelObject );

		// スキルエフェクト生成
		DRTime.Group? gp	=  DRTime.Group.EnemyUnit;

		// A null group is passed to effect.Setup instead of EnemyUnit when the user is using a
		// counter skill.
		if ( SkillUser.IsUseCounterSkill )
		{
			// 反撃者使用(使わない予定)の場合時間停止の制御はDREnemySkillCounter.csで行う
			gp		= null;
		}

		// エフェクトを再生
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.EnemyElementChange );
		effect.Setup( gp , SkillUser.MyTransform , SkillUser.MyTransform.position, Quaternion.Euler( new Vector3( 360f - DRConstant.EnemyRotation.eulerAngles.x , 0.0f, 0.0f ) ) );
		effect.SetLayer( 11 );
		effect.Play( false );

		// エフェクトの大きさ調整と色反映
		float enemySizeRatio = DRUtility.GetEnemySpAttackAuraSize( SkillUser.EnemyUnitData.Size );
		int elementIndex = (int)Element;
		foreach ( ParticleSystem ps in effect.ParticleSystems )
		{
			// Each particle's start size is multiplied by the ratio for the enemy's size, and all
			// particles take the colour of the new element.
			ps.startSize *= enemySizeRatio;
			ps.startColor = DRUtility.AttributeToColor( DRUtility.IntToAttribute( elementIndex ) );
		}

		SetTimeStop( true );
		SetColliderEnable( true );

		// スタティックスキル
		DREnemyManager.Inst.IsUseStaticSkill = IsStaticSkill;
	}

	private	void CreateSkillLabel()
	{
		GameObject obj		= Create( DrawPlace.Draw2DMiddle , RefLabelPf , DRBattleUtility.Inst.RefSkillStartPopParentObj.transform , Side.None );
		
		LabelComponent = obj.GetComponent<DREnemySkillNameLabelComponent>();
		
		Transform trans		= obj.transform;
		// This screen-position assignment is overwritten on the next line. The final spot is x 0,
		// with y taken from the label manager using which side of z 0 the user stands on.
		trans.localPosition	= DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera , SkillUserTransform.position );

		trans.localPosition	= new Vector3( 0.0f , DREnemySkillNameLabelManager.Inst.GetLabelPosY( obj , ( SkillUser.MyTransform.localPosition.z < 0.0f ) , IsCounter ) , 0.0f );

		SkillNameLabelObj			= obj.GetComponentInChildren<UILabel>();
		// The text table is indexed by (int)Element - 1, so Element's integer value must be at
		// least 1.
		SkillNameLabelObj.text		= Localization.Get(DRConstant.EnemySkillCchangeElementText[ (int)Element - 1 ]);
		SkillNameLabelObj.color		= DRUtility.AttributeToSkillStrColor( Element );
	}

	//-------------------------------------- public & protected function

	public void		Setting( DRCharacterCtrlBase user , DRData.EElement changeElement )
	{
		// No skill data is passed, and the skill is always registered as static.
		base.Setting( null , user , true );

		// 変更する属性
		Element	= changeElement;

		DREnemyManager.Inst.InvocationElementChangeCount += 1;

	}

	public override void Initialize( bool isResume = false)
	{
		ActTime		= 0.0f;
		// BeginState waits for the length of whatever animation the user is playing now.
		// LayerSwitch starts true because ChangeElement's SetTimeStop(true) will apply the
		// front-layer arrangement.
		WaitTime	= SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName].length;

		ActState	= EActionState.BeginState;

		LayerSwitch	= true;
	}
}
