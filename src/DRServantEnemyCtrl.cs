/*
 * Drives a servant enemy spawned for an owner. Init fills its battle data, hit points, shots and
 * ability lot manager, then loads the model. Update does nothing until the model is loaded. After
 * that, each frame it pushes Idle whenever no command is running and updates the shot controllers,
 * which pause for two seconds after a break. On death it asks the enemy manager to remove it and
 * stops firing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRServantEnemyCtrl : DREnemyCtrlBase
{
    [SerializeField]
    protected DREnemyCmdBase	CmdIdle;
    [SerializeField]
    protected DREnemyCmdBase	CmdDie;
    [SerializeField]
    protected DREnemyCmdBase	CmdServantMove;
    [SerializeField]
    protected DREnemyCmdBase	CmdEscape;

    protected float			ShotStopTime;


    public int ServantOwnerNumber			{ get; protected set; }


    // ---- 生成 / 消滅 ----
    #region "pocu / 生成 / 消滅"

    protected override void Update()
    {
        if ( !IsLoadedModel ) return;
        
        base.Update();
        
        //ここで死亡判定をすると１フレーム遅れるので他のクラスで判定。
        
        WhatToDoNext();
        UpdateShot();
    }

    public override void StartEnemySkill()
    {
        base.StartEnemySkill();
    }
    
	public void Init( DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int servantOwnerNumber, bool isMoleBehavior, bool isSkillServant )
    {
        if ( enemyInfo != null && manager == null )
        {
        }

		// Only servants with mole behaviour may have battle abilities set.
		if( isMoleBehavior ) {
			SetIsCanSetBattleAbility ( true );
		} else {
			SetIsCanSetBattleAbility ( false );
		}
		IsMoleBehavior = isMoleBehavior;
        IsSkillServant = isSkillServant;
        EnemyUnitData = enemyInfo.EnemyUnit;
        EnemyBattleInfo = enemyInfo;

        // Hit points come from the battle info, and MaxHp starts at the same value.
        InstanceData = new DREnemyInstanceData( EnemyBattleInfo.HP );
        MaxHp = InstanceData.Hp;

        Manager         = manager;

        ShieldReduceRatio = new[] {-1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f};
        DieAnimType = DRConstant.AnimType.ShotDie00;
        UseAbilityList		= new List<DRData.DRDataBattleAbility>();
        UseShootBackList	= new List<DRData.DRDataGunSet>();

		BattleAbilityLotManager = new DREnemyBattleAbilityLotManager();

        Element			= EnemyUnitData.Element;
        ServantOwnerNumber     = servantOwnerNumber;
        
        MyTransform = transform;
        MyTransform.localPosition = new Vector3(10, 0, 0);

        InitHitItemCtrl();
        AttachDecisionData();
        LoadCharacter();
        SetUseBattleAbilityList(0);

        if ( EnemyUnitData.IsCanCounter )
        {
            IsCanSpecialAction = true;
            IsSpecialActionEnemy = true;
        }

        ChangeShot ( EnemyUnitData.GunSet );
        // Skill delays are set up only for skill servants and units that can counter.
        if( isSkillServant || EnemyUnitData.IsCanCounter ) InitSkillDelay ( enemyInfo );
    }

    public void ChangeShot( DRData.DRDataGunSet gunSet )
    {
        // A null gun set keeps the current shots. Otherwise one controller per gun replaces them,
        // and each gun's index is passed as its laser direction.
        if ( gunSet == null ) return;

        if ( ShotCtrl == null) ShotCtrl = new List<DRShotCtrl>();
        ShotCtrl.Clear();

        var i = 0;
        foreach( var gun in gunSet.GunList ) {
            DRShotCtrl shotCtrl = new DRShotCtrl();
            shotCtrl.SetLaserShotDirection ( i );
            shotCtrl.InitializeController( this, gun );
            ShotCtrl.Add( shotCtrl );
            i++;
        }
    }
    #endregion


    // ---- コマンド操作用のpublic関数 ----
    #region "csgen / コマンド操作用のpublic関数"

    public override DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
    {
        // Once the die command is current, every push returns it unchanged, so nothing replaces
        // it.
        if ( NowCmd as DREnemyCmdDie != null ) return NowCmd;

        PopCmd();
        DREnemyCmdBase cmd = null;

        // Each command is a serialized component that is enabled when pushed; a type not listed
        // leaves cmd null, so nothing is pushed.
        switch (cmdType) {
                case DRConstant.EnemyCmdType.Idle:      CmdIdle.enabled = true;       cmd = CmdIdle;      break;
                case DRConstant.EnemyCmdType.Die :      CmdDie.enabled = true;        cmd = CmdDie;       break;
                case DRConstant.EnemyCmdType.ServantMove: CmdServantMove.enabled = true; cmd = CmdServantMove; break;
                case DRConstant.EnemyCmdType.Escape :      CmdEscape.enabled = true;      cmd = CmdEscape;    break;
        }
        
        if ( cmd != null ) {
            CmdList.Push(cmd);
            cmd.OnStartCmd(this);
        }
        return cmd;
    }
    #endregion

    public override void SubSkillDelay()
    {
        base.SubSkillDelay();
    }

    protected void WhatToDoNext()
    {
        DecideAct();
    }
    
    protected void DecideAct()
    {
        // Idle is pushed only when no command is stacked and the model exists.
        if ( 0 < CmdList.Count) return;
        
        if ( RefModelObject == null ) return;

        PushCmd(DRConstant.EnemyCmdType.Idle);
    }

    protected void UpdateShot()
    {
        if ( ShotCtrl == null ) return;

        // While active moves are off, only shots in their warning time are advanced.
        if (!IsCanActiveMove)
        {
            foreach ( var shot in ShotCtrl )
            {
                if ( shot.IsShotForetasteTime ) shot.UpdateEnemyForetaste();
            }
            return;
        }

        if ( DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f ) return;

        // ProcShotWhenBreak sets this to 2 seconds, and shots wait until it runs out. Fire is then
        // called, and shot updates resume in the same frame.
        if ( 0.0f < ShotStopTime )
        {
            ShotStopTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
            if ( ShotStopTime <= 0.0f )
            {
                Fire();
            }
            else
            {
                return;
            }
        }

        foreach ( var shot in ShotCtrl )
        {
            shot.Update();
        }
    }

    public override void ProcShotWhenBreak()
    {
        StopFire();
        ShotStopTime = 2.0f;
    }

    protected override void Dead(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill)
    {
        base.Dead(causeShot, causeSkillUser, isBattleItemSkill);

        // The manager is asked to remove this servant after the base death handling.
        DREnemyManager.Inst.DestroyServantEnemyObj( this );
        HpSlider.AlwaysDisp = false;
        if ( SkillIconAnim != null ) SkillIconAnim.PlayDeadCancelAnim();

        StopFire();
    }
}
