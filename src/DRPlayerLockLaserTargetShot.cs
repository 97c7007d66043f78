/*
 * Flies a lock-on laser shot straight along its forward axis and, on its first valid contact with
 * an enemy, barrier or enemy special shot, attaches a DRLockLaserTarget component to that object
 * and destroys itself. Init must run before the shot is destroyed, because OnDestroy reports the
 * shot and any target it created back to the set controller passed to Init. Start reads the
 * lock-laser data and sets up the trail effect and collision. Update moves the shot each frame
 * and, once it passes its range, snaps it to the end point and destroys it on the following frame.
 */
using UnityEngine;

public class DRPlayerLockLaserTargetShot : DRPlayerShotBase
{
    DRRecycleEffect _effectShot;

    DRRecycleEffect _effectHit;

    DRData.DRDataShotLockLaser _data;

    DRLockLaserTarget _lockLaserTarget;

    DRLockLaserTargetSetCtrl _targetSetCtrl;

    /// <summary>
    /// Checked by every TriggerEnter before attaching a target; the enemy and barrier paths set it
    /// after attaching.
    /// </summary>
    bool _isEnd = false;

    /// <summary>
    /// Set when the range is exceeded; the shot sits at its end point for that frame and is
    /// destroyed on the next Update.
    /// </summary>
    bool _isRangeDestroy = false;

    Vector3 _posStart;

    Vector3 _posEnd;

    /// <summary>
    /// Squared range, compared with the squared horizontal distance so no square root is needed.
    /// </summary>
    float _rangeMax;

    public void Init(DRShotCtrl owner, DRLockLaserTargetSetCtrl setCtrl)
    {
        base.Init(owner.PlayerCtrl, owner.GunData);
        this._targetSetCtrl = setCtrl;
    }

    protected override void OnDestroy()
    {
        // Runs on every destruction, whether by hit or by range; _lockLaserTarget is still null if
        // nothing was hit.
        this._targetSetCtrl.OnDestroyTargetShot(this, this._lockLaserTarget);

        if (this._effectShot != null)
        {
            this._effectShot.EffectColor = DRConstant.NothingColor;
            this._effectShot.Despawn();
            this._effectShot = null;
        }
    }

    protected override void Start()
    {
        // Precondition: the gun's shot data must be a DRDataShotLockLaser, since the as-cast gives
        // null otherwise.
        this._data = (this.GunData.Shot as DRData.DRDataShotLockLaser);

        base.Start();

        this._effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(DRData.EShotLockLaserEffect.LockShot);
        this._effectShot.Setup(DRTime.Group.PlayerShot, this._myTransform, this._myTransform.position, this._myTransform.rotation);
        this._effectShot.EffectColor = DRUtility.AttributeToColor(this._data.Element);
        this._effectShot.SetParticleStartSize(this._data.EffectScale);
        this._effectShot.Play(false);

        this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));

        this.IsCollision        = true;
        this.ShotRadius         = this._data.CollisionRadiusLaser;
        this.CollisionOffset    = new Vector3(0.0f, 0.0f, this._data.CollisionOffset);

        // Start and end points are in local space, matching the localPosition movement in Update.
        this._posStart          = this._myTransform.localPosition;

        // With Range zero or less the shot has no distance limit and _posEnd and _rangeMax are
        // never set. Example: Range 10 gives _rangeMax 100.
        if (this._data.Range > 0.0f)
        {
            this._posEnd    = this._myTransform.forward * this._data.Range + this._posStart;
            this._rangeMax  = this._data.Range * this._data.Range;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (this._isRangeDestroy)
        {
            this.IsCollision           = false;
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        float updateSeconds = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        //移動量計算
        //移動量計算後、まとめて弾を移動させる。
        this._myTransform.localPosition += this._myTransform.forward * this._data.Speed * updateSeconds;

        if (this._data.Range > 0.0f)
        {
            // Only x and z count, so height does not affect range. Example: start (0,0,0), now
            // (6,2,9) gives 36 + 81 = 117, above 100 for Range 10, so the shot is clamped to
            // _posEnd.
            float range = (this._myTransform.localPosition.x - this._posStart.x) * (this._myTransform.localPosition.x - this._posStart.x)
                        + (this._myTransform.localPosition.z - this._posStart.z) * (this._myTransform.localPosition.z - this._posStart.z);

            if (range > this._rangeMax)
            {
                this._myTransform.localPosition = this._posEnd;
                this._isRangeDestroy            = true;
            }
        }
    }

    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // Skips a target the base class reports as already hit this frame.
        if (this.IsNowFrameHitTarget(enemy.MyInstanceID) == true)
        {
            return;
        }

        if (this._isEnd == false)
        {
            // Offset from the target to the shot, passed to the target component with the owner,
            // element and clean-hit flag.
            Vector3 pos = (this.MyTransform.position - enemy.MyTransform.position);

            this._lockLaserTarget = enemy.gameObject.AddComponent<DRLockLaserTarget>();
            this._lockLaserTarget.Init(this.Ctrl, pos, this.GunData.Shot.Element, isCleanHit);

            // Destroy is deferred to the end of the frame, so the next line still runs and blocks
            // further triggers. OnDestroy then reports the new target to the set controller.
            this.HitCommon(enemy.gameObject);

            this._isEnd = true;
        }
    }

    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        if (this.IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }

        if (this._isEnd == false)
        {
            Vector3 pos = (this.MyTransform.position - barrier.TargetObject.transform.position);

            this._lockLaserTarget = barrier.TargetObject.AddComponent<DRLockLaserTarget>();
            this._lockLaserTarget.InitBarrier(this.Ctrl, barrier, pos, this.GunData.Shot.Element, isCleanHit);

            this.HitCommon(barrier.TargetObject);

            this._isEnd = true;
        }
    }

    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);

        if (this.IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        // Only DREnemySpecialShot instances can be locked; other enemy shots are ignored.
        if (this._isEnd == false && enemyShot is DREnemySpecialShot)
        {
            Vector3 pos = (this.MyTransform.position - enemyShot.MyTransform.position);

            this._lockLaserTarget = enemyShot.gameObject.AddComponent<DRLockLaserTarget>();
            this._lockLaserTarget.InitSpecialShot(this.Ctrl, enemyShot as DREnemySpecialShot, pos, this.GunData.Shot.Element, isCleanHit);

            this.HitCommon(enemyShot.gameObject);

            this._isEnd = false;
        }
    }

    /// <summary>
    /// Clearing _effectShot here keeps OnDestroy from despawning the pooled effect a second time.
    /// </summary>
    protected void HitCommon(GameObject targetObject)
    {
        SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Lock", targetObject);

        if (this._effectShot != null)
        {
            this._effectShot.Despawn();
            this._effectShot = null;
        }

        this.IsCollision = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
