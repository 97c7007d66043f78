/*
 * Keeps all live enemy barriers in one list for the scene. CreateBarrier builds a BarrierCtrl,
 * which spawns one or two BarrierObject entries, registers each with the collision manager and
 * ends the first earlier barrier of the same enemy. Each frame, Update drops controllers whose
 * objects have all ended and LateUpdate moves every object onto its user. UpdateBarierTime, called
 * from outside, counts their lifetimes down with the enemy-unit delta. A BarrierObject shows a
 * start and loop effect while it can be hit, then swaps to a time-up or break effect; IsEnd is set
 * only when that effect despawns or Destroy runs. OnFinishScene tears everything down and restarts
 * the numbering.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 障壁管理クラス
/// </summary>
public class DREnemyBarrierManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it unchanged.
    /// </summary>
    public static DREnemyBarrierManager Inst { get; private set; }
    /// <summary>
    /// An ended controller stays here until Update sees that all of its objects have finished.
    /// </summary>
    public List<BarrierCtrl> BarrierList { get; private set; }
    public List<BarrierObject> PlayerDamageSkillTargetList { get; set; }

    /// <summary>
    /// 障壁制御クラス
    /// </summary>
    public class BarrierCtrl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BarrierCtrl(
            DREnemyCtrlBase user,
            float radius, float baseTime, int baseHp, int defense,
            DRData.EBarrierPositionType type,
            bool isInvincible, bool isInfinity, float size,
            float posx, float posz)
        {
            // TypeB yields a mirrored pair; TypeA and any other value yield a single barrier.
            Type = type;
            switch (type)
            {
                default:
                case DRData.EBarrierPositionType.TypeA: Count = 1; break;
                case DRData.EBarrierPositionType.TypeB: Count = 2; break;
            }

            // Offsets from the user, where the second barrier mirrors x: posx 1.5 and posz 2 give
            // (1.5, 0, 2) and (-1.5, 0, 2). They are added to the user's position without
            // rotation.
            AddPosition = new Vector3[Count];
            for (int i = 0; i < Count; i++)
            {
                AddPosition[i].x = (i == 0) ? posx : -posx;
                AddPosition[i].y = 0.0f;
                AddPosition[i].z = posz;
            }

            Barrier = new BarrierObject[Count];
            for (int i = 0; i < Count; i++)
            {
                var obj = new BarrierObject(
                    user,
                    radius, baseTime, baseHp, defense,
                    isInvincible, isInfinity, size);

                Barrier[i] = obj;
                // Each object is registered with the collision manager as soon as it exists.
                DRCollisionManager.Inst.AddEnemyBarrier(obj);
            }
            
            // Fills LastPosition and LocalPosition right away; until then they are zero, and
            // collision lookups and the damage popup read them.
            SetPosition();
            // CreateBarrier compares this with a new user's MyNumber to end the earlier barrier of
            // the same enemy.
            UserMyNumber = user.MyNumber;
        }

        /// <summary>
        /// 障壁オブジェクトのリスト
        /// </summary>
        public BarrierObject[] Barrier { get; private set; }
        public DRData.EBarrierPositionType Type { get; private set; }
        public Vector3[] AddPosition { get; private set; }
        public int Count { get; private set; }
        /// <summary>
        /// 使用者の番号
        /// </summary>
        public int UserMyNumber { get; private set; }

        /// <summary>
        /// 障壁が無効化されたかどうかを返す
        /// </summary>
        public bool IsEnd
        {
            // True only once every object has fully ended. A barrier whose break effect is still
            // playing does not count as ended yet.
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (!Barrier[i].IsEnd) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 障壁オブジェクトの位置を使用者の位置に設定する
        /// </summary>
        public void SetPosition()
        {
            for (int i = 0; i < Count; i++)
            {
                Barrier[i].SetPosition(AddPosition[i]);
            }
        }

        /// <summary>
        /// 障壁オブジェクトの残り時間を減らす
        /// </summary>
        public void SubTime(float deltaTime)
        {
            for (int i = 0; i < Count; i++)
            {
                Barrier[i].SubTime(deltaTime);
            }
        }

        /// <summary>
        /// 障壁オブジェクトを無効化する
        /// </summary>
        public void UseEnd()
        {
            for (int i = 0; i < Count; i++)
            {
                // Objects that already broke or timed out ignore this, because
                // BarrierObject.UseEnd checks IsActive.
                Barrier[i].UseEnd();
            }
        }

        /// <summary>
        /// オブジェクトを破壊する
        /// </summary>
        public void Destroy()
        {
            for (int i = 0; i < Count; i++)
            {
                // Ends each object at once with no end effect and nulls its slot, so the
                // controller must not be used afterwards.
                Barrier[i].Destroy();
                Barrier[i] = null;
            }
        }
    }

    /// <summary>
    /// 障壁オブジェクトのクラス
    /// </summary>
    public class BarrierObject
    {
        /// <summary>
        /// 障壁を構成する全体エフェクト
        /// </summary>
        public DRRecycleEffect MainEffect { get; private set; }
        /// <summary>
        /// The opening effect; the pool's despawn callback clears it through StartEffectDespawn.
        /// </summary>
        private DRRecycleEffect StartEffect;
        
        /// <summary>
        /// Empty GameObject under the user, exposed as TargetObject; removed as soon as the barrier
        /// breaks or times out.
        /// </summary>
        private GameObject BaseObject;
        private Transform BaseObjTrans;
        /// <summary>
        /// Rotation last applied in SetPosition, reused to place end effects after the user is gone
        /// or dying.
        /// </summary>
        private Quaternion LastRotation = Quaternion.identity;

        /// <summary>
        /// 使用者
        /// </summary>
        public DREnemyCtrlBase User { get; private set; }
        /// <summary>
        /// エフェクトの大きさ
        /// </summary>
        public float EffectSize { get; private set; }
        /// <summary>
        /// 障壁の半径
        /// </summary>
        public float Radius { get; private set; }
        /// <summary>
        /// 障壁の時間
        /// </summary>
        public float BaseTime { get; private set; }
        /// <summary>
        /// 障壁の残り時間
        /// </summary>
        public float RemainTime { get; private set; }
        /// <summary>
        /// 障壁のHP
        /// </summary>
        public int BaseHp { get; private set; }
        /// <summary>
        /// 障壁の残りHP
        /// </summary>
        public int RemainHp { get; private set; }
        /// <summary>
        /// 障壁の防御力
        /// </summary>
        public int Defense { get; private set; }
        /// <summary>
        /// 障壁が無敵かどうか
        /// </summary>
        public bool IsInvincible { get; private set; }
        /// <summary>
        /// 障壁が無制限かどうか
        /// </summary>
        public bool IsInfinity { get; private set; }
        /// <summary>
        /// 障壁が無効化されたかどうか
        /// </summary>
        public bool IsEnd { get; private set; }
        /// <summary>
        /// 障壁の当たり判定が有られているならtrue
        /// </summary>
        public bool IsCollision { get; private set; }
        /// <summary>
        /// 障壁の差分を考えた際のの座標
        /// </summary>
        public Vector3 LocalPosition { get; private set; }
        /// <summary>
        /// World position last applied; the damage popup uses it, and so do end effects once the
        /// user is gone or dying.
        /// </summary>
        public Vector3 LastPosition { get; private set; }
        /// <summary>
        /// 障壁オブジェクトに割り振られる固有番号
        /// </summary>
        public int MyNumber { get; private set; }
        /// <summary>
        /// Instance ID of BaseObject, read when it is created.
        /// </summary>
        public int MyInstanceID { get; private set; }
        /// <summary>
        /// Shared counter behind MyNumber: after a reset the first object gets 2000, so a TypeB
        /// pair gets 2000 and 2001.
        /// </summary>
        private static int BarrierMyNumber = 2000;

        /// <summary>
        /// 障壁オブジェクトが有効か
        /// </summary>
        public bool IsActive
        {
            get
            {
                // False once the user is gone or dying, the loop effect is gone, or an end effect
                // has begun, since that clears IsCollision.
                return User != null
                    && !User.IsDying
                    && MainEffect != null
                    && MainEffect.Effect != null
                    && IsCollision;
            }
        }

        /// <summary>
        /// 現在の衝突判定用の座標
        /// </summary>
        public Vector3 CollisionPosition
        {
            get
            {
                // Without a live loop effect, a fixed point is returned instead of LocalPosition.
                return (MainEffect != null && MainEffect.Effect != null)
                    ? LocalPosition
                    : new Vector3(100.0f, 0.0f);
            }
        }

        /// <summary>
        /// Null once the barrier has broken, timed out or been destroyed.
        /// </summary>
        public GameObject TargetObject { get { return BaseObject; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BarrierObject(
            DREnemyCtrlBase user,
            float radius, float baseTime, int baseHp, int defense,
            bool isInvincible, bool isInfinity, float size)
        {
            User = user;
            Radius = radius;
            RemainTime = baseTime;
            BaseTime = baseTime;
            BaseHp = RemainHp = baseHp;
            Defense = defense;
            IsInvincible = isInvincible;
            IsInfinity = isInfinity;
            EffectSize = size;

            // The start effect goes first because it switches IsCollision on, so the barrier can
            // be hit from construction.
            CreateEffect(CreateEffectType.Start);
            CreateEffect(CreateEffectType.Loop);

            // Parented to the user's transform so it moves with the user between SetPosition
            // calls.
            BaseObject = new GameObject("BarrierBase");
            BaseObjTrans = BaseObject.transform;
            BaseObjTrans.parent = User.MyTransform;
            MyInstanceID = BaseObject.GetInstanceID();

            // Numbers keep growing for the whole scene, including numbers of barriers that have
            // ended.
            MyNumber = BarrierMyNumber++;
        }

        /// <summary>
        /// エフェクトを生成する
        /// </summary>
        private void CreateEffect(CreateEffectType type)
        {
            switch (type)
            {
                case CreateEffectType.Start:
                    // The enum value also serves as the effect index asked of the pool.
                    StartEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type);
                    StartEffect.OnDespawnedDelegate = StartEffectDespawn;
                    SetupEffect(StartEffect);
                    IsCollision = true;
                    break;
                case CreateEffectType.Loop:
                    MainEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type);
                    SetupEffect(MainEffect);
                    break;
                // Both end paths replace the loop effect with a one-shot effect whose despawn
                // calls Despawn, and that marks the object ended.
                case CreateEffectType.TimeUp:
                case CreateEffectType.Break:
                    EffectDespawn();
                    MainEffect = DRObjectRecycleManager.Inst.GetEnemyBarrierEffect((int)type);
                    MainEffect.OnDespawnedDelegate = Despawn;
                    SetupEffect(MainEffect);
                    // Reparented away from the user so the end effect stays where the barrier was.
                    MainEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
                    if( type == CreateEffectType.Break ) {
                        SysGame.Sound.PlaySE("SE_Btl_Enm_Break_Barrier", User.RefModelObject);
                    }
                    // Removing the base object and clearing IsCollision makes IsActive false, so
                    // TakeDamage, SubTime and UseEnd ignore the object from here on.
                    DestroyTargetObject();
                    IsCollision = false;
                    break;
            }
        }

        /// <summary>
        /// エフェクトのセットアップを行う
        /// </summary>
        private void SetupEffect(DRRecycleEffect eff)
        {
            // If the user is gone or dying, the effect is placed at the stored position and
            // rotation under the shot effect root; otherwise it follows the user's transform.
            if (User == null || User.IsDying)
            {
                eff.Setup(DRTime.Group.EnemyUnit, DRBattleUtility.Inst.RefShotEffectTrans, LastPosition, LastRotation);
            }
            else
            {
                eff.Setup(DRTime.Group.EnemyUnit,
                          User.MyTransform,
                          User.MyTransform.position,
                          GetEnemyRotation());
            }
            eff.SetParticleStartSize(EffectSize);
            eff.Play(false);
        }

        /// <summary>
        /// Builds the effect rotation from the model's rotation: pitch negated, yaw turned by 180,
        /// roll kept. A model yaw of 30 gives -150, which is stored as 210.
        /// </summary>
        private Quaternion GetEnemyRotation()
        {
            var modelEulerAngles = User.ModelTrans.rotation.eulerAngles;
            var q = Quaternion.identity;
            q.eulerAngles = new Vector3(
                -modelEulerAngles.x,
                (modelEulerAngles.y - 180.0f),
                modelEulerAngles.z);

            return q;
        }

        /// <summary>
        /// 開始エフェクトのDespawn処理
        /// </summary>
        private void StartEffectDespawn()
        {
            // The delegate is cleared before Despawn, and the null check makes repeated calls do
            // nothing.
            if (StartEffect != null && StartEffect.Effect != null)
            {
                StartEffect.OnDespawnedDelegate = null;
                StartEffect.Despawn();
                StartEffect = null;
            }
        }

        /// <summary>
        /// エフェクトのDespawn処理
        /// </summary>
        private void EffectDespawn()
        {
            // When Destroy runs this during an end effect, the effect's delegate pointing at
            // Despawn is removed before the effect is despawned.
            if (MainEffect != null && MainEffect.Effect != null)
            {
                MainEffect.OnDespawnedDelegate = null;
                MainEffect.Despawn();
                MainEffect = null;
            }
        }

        /// <summary>
        /// 障壁オブジェクトを破棄する
        /// </summary>
        private void DestroyTargetObject()
        {
            // Does nothing if the object is already gone, so both the end path and Destroy can
            // call it.
            if (BaseObject != null)
            {
                BaseObjTrans = null;
                GameObject.Destroy(BaseObject);
                BaseObject = null;
            }
        }

        /// <summary>
        /// ダメージを与える
        /// </summary>
        /// <param name="playerShot">ダメージを与えているクラス</param>
        /// <param name="damage">ダメージ量</param>
        public void TakeDamage(DRPlayerShotBase playerShot, int damage, bool isDamageSkill = false)
        {
            // Barriers that are broken, timed out or without a user ignore hits.
            if (!IsActive)
                return;

            // An invincible barrier takes every hit as 0: it still shows a damage number and
            // resets the combo gauge timer, but never breaks.
            if (IsInvincible)
            {
                damage = 0;
                SysGame.Sound.PlaySE("SE_Btl_Enm_Invalidate_Shot", MainEffect.Effect);
            }
            else
            {
                SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", MainEffect.Effect);
            }

            // Hp is clamped at zero: with 30 left and 50 damage it becomes 0 and the barrier
            // breaks below.
            RemainHp -= damage;
            if (RemainHp < 0)
                RemainHp = 0;

            // ダメージ表示
            DRRecycleEnemyDamage damagePop = DRObjectRecycleManager.Inst.GetEnemyDamageObject(DRObjectRecycleManager.EnemyDamageID.Normal);
            damagePop.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
            damagePop.MyTransform.localScale = Vector3.one;
            // The popup is placed by projecting the last world position through the 3D camera.
            damagePop.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, LastPosition);
            damagePop.Play(damage, Color.black, true);

            DRHitComboManager.Inst.ResetGaugeStayTime();

            // Zero damage, from an invincible barrier or not, stops here before the break check.
            if (damage == 0)
                return;

            if (RemainHp <= 0)
            {
                // Combo credit is given only when a player shot caused the break.
                if (playerShot != null)
                {
                    DRHitComboUtility.CountUpHitCombo(1.0f);
                    DRHitComboUtility.SetComboBonus(playerShot, null, DRData.EElement.None, false);
                }

                CreateEffect(CreateEffectType.Break);
                // For damage skills, the break effect runs on the player time group instead of the
                // enemy one.
                if (isDamageSkill)
                    MainEffect.TimeGroup = DRTime.Group.PlayerUnit;
            }
        }

        /// <summary>
        /// 残り時間を進める
        /// </summary>
        /// <param name="time">経過時間</param>
        public void SubTime(float time)
        {
            if (!IsActive)
                return;

            // Infinite barriers never time out.
            if (IsInfinity)
                return;

            RemainTime -= time;
            // Reaching zero starts the time-up effect; the object counts as ended only when that
            // effect despawns.
            if (RemainTime <= 0.0f)
            {
                CreateEffect(CreateEffectType.TimeUp);
            }
        }

        /// <summary>
        /// エフェクトと障壁オブジェクトの位置を設定する
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            // A missing or dying user breaks the barrier once; IsCollision keeps the break from
            // repeating on later frames.
            if (User == null || User.IsDying)
            {
                if( IsCollision ){
                    CreateEffect(CreateEffectType.Break);
                }
            }
            else if (MainEffect != null && MainEffect.Effect != null)
            {
                // pos is added without rotation. LocalPosition uses the user's local position and
                // is the value that collision lookups and NowNearestBarrier read.
                LastPosition = User.MyTransform.position + pos;
                LastRotation = GetEnemyRotation();
                LocalPosition = User.MyTransform.localPosition + pos;

                MainEffect.MyTransform.position = LastPosition;
                MainEffect.MyTransform.rotation = LastRotation;

                if (StartEffect != null && StartEffect.Effect != null)
                {
                    StartEffect.MyTransform.position = LastPosition;
                    StartEffect.MyTransform.rotation = LastRotation;
                }

                if (BaseObjTrans != null)
                {
                    BaseObjTrans.position = LastPosition;
                }
            }
        }

        /// <summary>
        /// 障壁オブジェクトを無効化する
        /// </summary>
        public void UseEnd()
        {
            // Only a barrier that can still be hit is broken; an ended one keeps its current end
            // effect.
            if (!IsActive)
                return;

            CreateEffect(CreateEffectType.Break);
        }

        /// <summary>
        /// Despawn処理
        /// </summary>
        public void Despawn()
        {
            // Called by the end effect's despawn callback or by Destroy; sets the IsEnd flag that
            // BarrierCtrl.IsEnd checks.
            StartEffectDespawn();
            EffectDespawn();
            IsEnd = true;
        }

        /// <summary>
        /// 障壁オブジェクトを破棄
        /// </summary>
        public void Destroy()
        {
            // Ends the object at once, with no end effect.
            Despawn();
            DestroyTargetObject();
        }

        /// <summary>
        /// OnFinishScene calls this so numbering starts again at 2000 in each scene.
        /// </summary>
        public static void ResetBarrierMyNumber()
        {
            BarrierMyNumber = 2000;
        }

        /// <summary>
        /// エフェクトの種類
        /// </summary>
        private enum CreateEffectType
        {
            Start,
            Loop,
            TimeUp,
            Break,
        }
    }

    /// <summary>
    /// Only the first instance sets Inst and creates the lists; a later instance returns without
    /// creating them.
    /// </summary>
    void Awake()
    {
        if (Inst != null) {
            return;
        }
        Inst = this;

		BarrierList = new List<BarrierCtrl>(1);
		PlayerDamageSkillTargetList = new List<BarrierObject>(1);
	}

    void Update()
    {
        // RemoveAt(i--) steps back so the element that shifts into slot i is checked too.
        for (int i = 0; i < BarrierList.Count; i++)
        {
            if (!BarrierList[i].IsEnd) continue;

            BarrierList.RemoveAt(i--);
        }
    }

    /// <summary>
    /// Runs after the frame's Update calls, so barriers follow their users' latest positions.
    /// </summary>
    void LateUpdate()
    {
        for (int i = 0; i < BarrierList.Count; i++)
        {
            BarrierList[i].SetPosition();
        }
    }

    /// <summary>
    /// Destroys every controller without end effects, empties both lists and resets the numbering.
    /// </summary>
    void OnFinishScene()
    {
        for (int i = 0; i < BarrierList.Count; i++)
        {
            if (BarrierList[i] == null) continue;

            BarrierList[i].Destroy();
            BarrierList[i] = null;
        }
        BarrierList.Clear();
        PlayerDamageSkillTargetList.Clear();

        BarrierObject.ResetBarrierMyNumber();
    }

    #region "障壁の生成・処理"

    /// <summary>
    /// 障壁を生成する
    /// </summary>
    /// <param name="user">使用者</param>
    /// <param name="radius">半径</param>
    /// <param name="baseTime">基礎動作時間</param>
    /// <param name="baseHp">基礎HP</param>
    /// <param name="isInvincible">無敵かどうか</param>
    /// <param name="isInfinity">時間制限があるにしないか</param>
    /// <param name="size">大きさ</param>
    /// <param name="posx">横座標</param>
    /// <param name="posz">縦座標</param>
    public void CreateBarrier(
        DREnemyCtrlBase user,
        float radius, float baseTime, int baseHp, int defense,
        DRData.EBarrierPositionType type,
        bool isInvincible, bool isInfinity,
        float size = 1.0f, float posx = 0.0f, float posz = 0.0f)
    {
        // A null user creates nothing.
        if (user == null)
            return;
        // Only the first controller of the same user is ended; it stays listed until its end
        // effects finish.
        for (int i = 0; i < BarrierList.Count; i++)
        {
            if ( BarrierList[i].UserMyNumber != user.MyNumber )
                continue;
            BarrierList[i].UseEnd();
            break;
        }

        var obj = new BarrierCtrl(user, radius, baseTime, baseHp, defense, type, isInvincible, isInfinity, size, posx, posz);
        BarrierList.Add(obj);
    }
    #endregion

    public void UpdateBarierTime()
    {
        if (BarrierList.Count == 0)
            return;

        // Every barrier advances by the enemy-unit delta, so a zero delta freezes them all.
        float time = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];

        for (int i = 0; i < BarrierList.Count; i++)
        {
            if (BarrierList[i] == null)
                continue;

            BarrierList[i].SubTime(time);
        }
    }

    /// <summary>
    /// Returns the active barrier object closest to the transform on the XZ plane. Returns null
    /// when there is none, outside the Active phase, or for a null transform.
    /// </summary>
    public BarrierObject NowNearestBarrier(Transform ObjTransform)
    {
        if (BarrierList.Count == 0)
            return null;

        if ( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ) return null;
        if (ObjTransform == null) return null;

        // The value compared is the distance to the fourth power. With 10000 as the start, only
        // objects closer than 10 units qualify: at 5 units, 25 squared gives 625.
        float saveDistsqr = 10000.0f;
        int barrierIndex = -1;
        int index = -1;
        Vector3 pos = ObjTransform.localPosition;
        pos.y = 0;
        for (int i = 0; i < BarrierList.Count; i++)
        {
            if (BarrierList[i] == null || BarrierList[i].IsEnd)
                continue;

            for (int j = 0; j < BarrierList[i].Count; j++)
            {
                if (!BarrierList[i].Barrier[j].IsActive)
                    continue;

                Vector3 colPos = BarrierList[i].Barrier[j].LocalPosition;
                colPos.y = 0;
                float distsqr = Vector3.SqrMagnitude(colPos - pos);
                distsqr *= distsqr;
                if ( distsqr < saveDistsqr )
                {
                    saveDistsqr = distsqr;
                    barrierIndex = i;
                    index = j;
                }
            }
        }

        if (barrierIndex >= 0 && barrierIndex >= 0)
        {
            return BarrierList[barrierIndex].Barrier[index];
        }

        return null;
    }

    /// <summary>
    /// 発動中の障壁を止める
    /// </summary>
    public void AllReset()
    {
        // Ends every barrier with its break effect; Update removes each one from the list once
        // those effects finish.
        for (int i = 0; i < BarrierList.Count; i++)
        {
            if (BarrierList[i] == null)
                continue;

            BarrierList[i].UseEnd();
        }
    }
}
