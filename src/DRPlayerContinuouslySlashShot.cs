/*
 * Moves a slashing player shot straight ahead and hands each hit to a
 * DRPlayerContinuouslySlashDamageShot component, which it attaches to the struck enemy, special
 * shot or barrier object. Start creates the travelling effect and enables collision. Update
 * advances the shot at its speed; once the shot is past its range, Update holds it at the limit,
 * turns collision off and stops its particles. Unless the shot data marks it as penetrating, the
 * shot object is destroyed after a hit.
 */
using UnityEngine;

public class DRPlayerContinuouslySlashShot : DRPlayerShotBase
{

    public static int InstantKillDamage { get; set; }
	
	#region Variables
	/// <summary>
	/// 弾の仕様
	/// </summary>
	protected DRData.DRDataShotContinuouslySlash ShotData;
	/// <summary>
	/// 弾の初期値
	/// </summary>
	private Vector3 StartShotPos = Vector3.zero;
	/// <summary>
	/// 弾のエフェクト
	/// </summary>
	private DRRecycleEffect _shotEffect;
	#endregion
	
	#region MonoBehaviour Methos
	protected override void Start()
	{
		base.Start();

		//弾のデータを取得
		this.ShotData = this.GunData.Shot as DRData.DRDataShotContinuouslySlash;

		//弾のエフェクト生成
		this._shotEffect = DRObjectRecycleManager.Inst.GetContinuouslySlashBulletEffect(this.ShotData.Effect);
		this._shotEffect.EffectColor = DRUtility.AttributeToColor(this.ShotData.Element);
		this._shotEffect.Setup(DRTime.Group.PlayerShot, this._myTransform, this._myTransform.position, this._myTransform.rotation);
		this._shotEffect.SetParticleStartSize (this.ShotData.EffectScale);
		this._shotEffect.Play();
		
		//弾の見た目部分の回転
		this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));
		
		// Collision is on from the start. The radius and the z offset come from the shot data, and
		// the start position is recorded below for the range check.
		IsCollision = true;
		
		ShotRadius = ShotData.CollisionRadius;
		CollisionOffset = new Vector3(0 ,0, ShotData.CollisionOffset);
		
		//初期位置
		StartShotPos = this._myTransform.localPosition;
	}
	
	protected override void Update()
	{
		base.Update();
		
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// Distance per frame is forward × Speed × group delta. For example, Speed 10 with a 0.02 s
		// delta moves 0.2 units.
		Vector3 moveDistance = this._myTransform.forward * 
			ShotData.Speed * deltaTime;

        MyTransform.localPosition += moveDistance;
		
		//射程計算
		float distance = Vector3.Distance(this.StartShotPos, this._myTransform.localPosition);
		distance = distance < 0 ? -distance : distance;

		//射程が0より大きく射程が尽きたら
		if(ShotData.Range > 0 && distance > ShotData.Range)
		{
			//キャンセル
            this._myTransform.localPosition -= moveDistance;
            // The step that crossed the range is undone first, so the shot stays in place on every
            // frame past its range. A Range of 0 or less never ends the flight.
            DestroyShotRangeOver();
			
			// Once the range is exceeded, the object is destroyed as soon as any particle system
			// of the effect reports it is not playing; systems still playing are skipped.
			foreach (ParticleSystem p in _shotEffect.ParticleSystems)
			{
				//止まっているなら
				if (p.isPlaying == true)
				{
					continue;
				}
				Destroy(this.gameObject);
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		//弾のエフェクト削除
		if (this._shotEffect != null)
		{
			this._shotEffect.EffectColor = DRConstant.NothingColor;
			this._shotEffect.Despawn();
			this._shotEffect = null;
		}
	}
	#endregion
	
	#region Triggerd Method
	// ==============================================================
	/// <summary>
	/// 敵ユニットとの判定
	/// </summary>
	/// <param name="enemy"></param>
	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);

		//現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
		if (IsNowFrameHitTarget(enemy.MyInstanceID) == true)
        {
            return;
        }

		// The damage component lives on the enemy's GameObject and is initialised immediately. It
		// therefore already holds Ctrl and its shot data before Hit may destroy this shot.
		DRPlayerContinuouslySlashDamageShot damageShot = enemy.gameObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
		damageShot.Initialize(this, enemy, isCleanHit);

		Hit(enemy);
	}
	
	// ==============================================================
	/// <summary>
	/// 敵のOccurrenceShotとの判定
	/// </summary>
	/// <param name="enemyShot"></param>
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);
		
		//現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
		if (IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        //敵弾に当たった場合

        DREnemySpecialShot occurrenceShot = enemyShot as DREnemySpecialShot;
        // Only DREnemySpecialShot targets get a damage component; any other enemy shot type is
        // ignored.
        if (occurrenceShot == null)
        {
            return;
        }

        DRPlayerContinuouslySlashDamageShot damageShot = occurrenceShot.gameObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
        damageShot.Initialize(this, occurrenceShot, isCleanHit);

        Hit(enemyShot);
	}
	
	// ==============================================================
	/// <summary>
	/// 敵壁の場合
	/// </summary>
	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);
		
		//現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
		if (IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }

        //敵耐性に当たった場合
        DRPlayerContinuouslySlashDamageShot damageShot = barrier.TargetObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
        // For barriers, the component goes on the barrier's TargetObject.
        damageShot.Initialize(this, barrier, isCleanHit);

        Hit(barrier);
	}

    /// <summary>
    /// 貫通しない場合のショットの削除
    /// </summary>
    private void DestroyShotObject()
    {
        // Penetrating shots keep flying and can attach damage components to further targets.
        if (ShotData.IsPenetrating == true)
        {
            return;
        }

        //貫通しないならボール消去
        IsCollision = false;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 敵に当たった
    /// </summary>
    /// <param name="enemyCtrl"></param>
    private void Hit(DREnemyCtrlBase enemyCtrl)
    {
        //ヒット音

        this.PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

        DestroyShotObject();
    }

    // ==============================================================
    /// <summary>
    /// 敵の弾に当たった
    /// </summary>
    /// <param name="enemyShot"></param>
    private void Hit(DREnemyShotBase enemyShot)
    {
        // Only the enemy overload plays a hit sound; enemy shots and barriers only go through the
        // destroy check.
        DestroyShotObject();
    }
    // ==============================================================
    /// <summary>
    /// 敵の耐性に当たった
    /// </summary>
    /// <param name="barrier"></param>
    private void Hit(DREnemyBarrierManager.BarrierObject barrier)
    {
        DestroyShotObject();
    }

	#region SE Method
	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(this.ShotData.Element, enemyCtrl.Element);
		if (attribute == DRConstant.AttributeRelativeMeritsType.Disadvantage)
		{
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
		}
		else if (attribute == DRConstant.AttributeRelativeMeritsType.Advantage)
		{
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
		}

		// The normal hit sound always plays, after a resist or critical sound when the element
		// matchup is one-sided.
		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }
	#endregion

    #region Destroy Methods
    /// <summary>
    /// 射程が切れた
    /// </summary>
    private void DestroyShotRangeOver()
    {
        // Turning collision off keeps the stopped shot from attaching more damage components while
        // its particles wind down.
        IsCollision = false;

        if (_shotEffect != null)
        {
            foreach (ParticleSystem p in _shotEffect.ParticleSystems)
            {
                p.Stop();
            }
        }
    }
    #endregion
	#endregion
}
