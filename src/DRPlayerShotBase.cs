/*
 * Serves as the base for player shots: it holds the owning player and gun data set by Init and
 * keeps track of targets already hit. It also provides shared helpers for hit positions, element
 * blast effects, kill text, shield effects and death animations. Update clears the per-frame hit
 * list. Subclasses call base.Update at the start of their own Update and call IsNowFrameHitTarget
 * in their TriggerEnter overrides, so each target is hit at most once between two Updates. Shots
 * that hit repeatedly call SetupMultiHit and then IsHitTiming, which spaces hits per target by an
 * interval.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// プレイヤーの射撃クラス.
/// </summary>
public abstract class DRPlayerShotBase : DRShotBase
{
	/// <summary>
	/// ヒットデータ保持用クラス
	/// </summary>
	public class HitData
	{
		/// <summary>対象</summary>
		public float InstanceId;
		/// <summary>ヒットインターバルのタイマー</summary>
		public float HitIntervalTimer;	
	}


	//--------------------------------------------------------------------------
	// Fields.
	//--------------------------------------------------------------------------
	/// <summary> 複数ヒットするショットが使用するインターバルタイマーの管理用リスト.</summary>
	protected List<HitData> HitDataList = null;

	// 1フレーム間に被ダメージ処理が行われた対象のリスト.
	protected List<int> NowFrameHitTargetList = new List<int>();


	//--------------------------------------------------------------------------
	// Variables.
	//--------------------------------------------------------------------------
	/// <summary> プレイヤークラス.</summary>
	public DRPlayerCtrl Ctrl { get; protected set; }

	/// <summary> ショットオプションの情報.</summary>
	public DRShotOptionCtrl.ShotOptionObject OptionObject { get; protected set; }

	/// <summary> 通常攻撃としてショットを発射したかどうか.trueなら発射.</summary>
	public bool IsNormalShot { get; set; }
	
	//--------------------------------------------------------------------------
	// MonoBehaviour methods.
	//--------------------------------------------------------------------------
	protected override void Update()
	{
		// Because the list is cleared here, IsNowFrameHitTarget only blocks repeats between two
		// Update calls of this shot.
		base.Update();

		// 1フレーム間のヒット対象を削除する.
		ResetFrameHit();
	}

	/// <summary> 初期化.</summary>
	/// <param name="ctrl"> パラメータ.</param>
	/// <param name="gunData"> パラメータ.</param>
	public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
	{
		base.Init(ctrl, gunData);

		Ctrl = ctrl as DRPlayerCtrl;
		GunData = gunData;

		// Defaults to a normal shot. A caller firing a skill shot has to set IsNormalShot false
		// after Init, or damage will use a skill correction of 1.
		IsNormalShot = true;
	}

	/// <summary> 使用したオプションの情報を設定.</summary>
	/// <param name="obj"> パラメータ.</param>
	public void SetOptionObj(DRShotOptionCtrl.ShotOptionObject obj)
	{
		OptionObject = obj;
	}

	/// <summary> 死亡アニメーション取得.</summary>
	public static DRConstant.AnimType GetDeathAnimation(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		// S maps to ShotDie00, M to ShotDie01, L to ShotDie02 and LL to ShotDie03; any other size
		// falls back to ShotDie00.
		switch (size)
		{
			case DRData.EUnitSize.S:	// 小型.
				return DRConstant.AnimType.ShotDie00;
			case DRData.EUnitSize.M:	// 中型.
				return DRConstant.AnimType.ShotDie01;
			case DRData.EUnitSize.L:	// 大型.
				return DRConstant.AnimType.ShotDie02;
			case DRData.EUnitSize.LL:	// 超大型.
				return DRConstant.AnimType.ShotDie03;
			default:
				return DRConstant.AnimType.ShotDie00;
		}
	}

	/// <summary>
	/// シールド軽減エフェクト生成.
	/// </summary>
	/// <param name="ele">Attribute.</param>
	/// <param name="enemyCtrl">Target enemy.</param>
	protected void CreateShieldResistEffect(
		DRData.EElement ele,
		DREnemyCtrlBase enemyCtrl)
	{
		// 対象の属性が防御型属性以外の場合は無効.
		if (!enemyCtrl.GetIsShieldAttribute(ele))
		{
			// Nothing is spawned unless the enemy reports this element as a shield attribute.
			return;
		}
		
		var parentTrans = DRPlayerManager.Inst.RefSkill3DParent.transform;
		var shieldResistEffect = DRObjectRecycleManager.Inst.GetCommonEffect(
			DRObjectRecycleManager.CommonEffectID.ShieldResistEffect);
		
		shieldResistEffect.Setup(
			DRTime.Group.Other,
			parentTrans,
			enemyCtrl.MyTransform.position);
		shieldResistEffect.EffectColor = DRUtility.AttributeToColor(ele);
		// Puts the effect object on the same layer as its parent transform.
		shieldResistEffect.Effect.layer = parentTrans.gameObject.layer;
		shieldResistEffect.Play();
	}

	protected void CreateDefaultHitTextEffect(DREnemyCtrlBase enemyCtrl, Vector3 effectPosition)
	{
		// ダメージ数字に対するオプションがOFFの場合は非生成.
		if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
		{
			return;
		}

		// 死んだ場合.	
		if (enemyCtrl.InstanceData.Hp > 0)
		{
			// Only spawns when the reduction option allows effects and the enemy's HP is at or
			// below zero.
			return;
		}

		var effectSize = 1.0f;			

		// The text scales with unit size: S 0.7, M 1.0, L 1.4, LL 1.8; any other size keeps 1.0.
		switch (enemyCtrl.EnemyUnitData.Size)		
		{
			case DRData.EUnitSize.S:
				effectSize = 0.7f;
				break;
			case DRData.EUnitSize.M:
				effectSize = 1.0f;
				break;
			case DRData.EUnitSize.L:
				effectSize = 1.4f;
				break;
			case DRData.EUnitSize.LL:
				effectSize = 1.8f;
				break;
		}

		var parentTrans = DRBattleUtility.Inst.RefShotHitParentTrans;
		var deathTextEffect
			= DRObjectRecycleManager.Inst.GetCommonShotEffect(
				DRObjectRecycleManager.CommonShotEffectID.DeathEffectText);

		deathTextEffect.Setup(DRTime.Group.Other, parentTrans, effectPosition);
		deathTextEffect.SetParticleStartSize(effectSize);
		deathTextEffect.Play();
	}

	protected void SetupMultiHit() {
		// Must be called before IsHitTiming or IsInHitList; without it, both always return false.
		HitDataList = new List<HitData>();
	}

	/// <summary>
	/// 複数ヒットするショットのヒット判定処理
	/// </summary>
	/// <param name="id">対象のID</param>
	/// <param name="interval">ヒットするインターバル</param>
	/// <returns>bool, ダメージを与えることが出来るタイミングならtrue</returns>
	protected bool IsHitTiming(int id, float interval) {
		if (HitDataList == null) {
			return false;
		}

		// 対象のリストから引く.
		HitData data = null;
		for (int loop = 0; loop < HitDataList.Count; loop++) {
			if (HitDataList[loop].InstanceId != id) {
				continue;
			}

			data = HitDataList[loop];
			break;
		}

		// The first contact with an id adds an entry and returns true at once. Later calls add the
		// player-shot delta and fire when the timer reaches the interval, keeping the remainder.
		// For example, with an interval of 0.5 and 0.2 per call, it returns false at 0.2 and 0.4,
		// then true at 0.6 with 0.1 left over. The timer only advances on calls, and entries are
		// never removed.
		if (data != null) {
			data.HitIntervalTimer += DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
			if (data.HitIntervalTimer >= interval) {
				data.HitIntervalTimer -= interval;
				return true;
			}
		}
		else {
			// 新規追加.
			data = new HitData();
			data.InstanceId = id;
			data.HitIntervalTimer = 0.0f;
			HitDataList.Add(data);
			return true;
		}

		return false;
	}

	/// <summary>
	/// True once IsHitTiming has registered the id.
	/// </summary>
	protected bool IsInHitList(int id) {
		if (HitDataList == null) {
			return false;
		}

		for (int loop = 0; loop < HitDataList.Count; loop++) {
			if (HitDataList[loop].InstanceId != id) {
				continue;
			}

			return true;
		}

		return false;
	}

	// ヒットしたかどうかを判定.
	// ヒットしていなければリストに追加.
	protected bool IsNowFrameHitTarget(int id)
	{
		// The first call with an id records it and returns false; repeats return true until
		// ResetFrameHit clears the list.
		for (int loop=0; loop<NowFrameHitTargetList.Count; ++loop)
		{
			if (NowFrameHitTargetList[loop] != id)
			{
				continue;
			}

			return true;
		}

		NowFrameHitTargetList.Add(id);
		return false;
	}

	// 1フレーム間のヒット対象を削除する.
	protected void ResetFrameHit()
	{
		NowFrameHitTargetList.Clear();
	}

	/// <summary>
	/// 当たり判定がめり込んだとき、当たった位置に光弾を視覚的に表示
	/// 直線上への衝突としてヒット座標を求める
	/// </summary>
	/// <param name="shotLastPos">最後に計算していた光弾の座標</param>
	/// <param name="targetRadius">衝突先の当たり判定ふくめた半径</param>
	/// <param name="targetLastPos">最後に計算していた衝突先の座標</param>
	/// <param name="targetNowPos">現在の衝突先の座標</param>
	protected void SetHitPosition(
		Vector3 shotLastPos,
		float targetRadius,
		Vector3 targetLastPos, Vector3 targetNowPos)
	{
		var effPos = Vector3.zero;
		// Moves the shot back onto the computed contact point. If the relative motion was zero or
		// never came within range, the position stays as it is.
		var isCalc = CalcHitPosition(
			ShotRadius,
			targetRadius,
			shotLastPos, _myTransform.localPosition,
			targetLastPos, targetNowPos,
			out effPos);
		if (!isCalc) {
			return;
		}

		// 座標確定.
		_myTransform.localPosition = effPos;
	}

	/// <summary>
	/// 属性エフェクトの生成座標を計算.
	/// </summary>
	/// <returns>生成座標.</returns>
	/// <param name="targetWorldPosition">ターゲットのワールド座標.</param>
	/// <param name="targetCollisionPosition">ターゲットの当たり判定の座標.</param>
	/// <param name="targetCollisionRadius">ターゲットの当たり判定の半径.</param> 
	/// <param name="playerShotLocalPosition">自身のローカル座標.</param> 
	/// <param name="playerShotCollisionOffset">自身の当たり判定オフセット.</param> 
	protected Vector3 CalculateDamageElementHitEffectPosition(
		Vector3 targetWorldPosition, Vector3 targetCollisionPosition,
		float targetCollisionRadius,
		Vector3 playerShotLocalPosition, Vector3 playerShotCollisionOffset)
	{
		// 左右どちらにズラすかの係数（右は+、左は-）.
		var x = (playerShotLocalPosition.x + playerShotCollisionOffset.x) - targetCollisionPosition.x;
		// When x is exactly 0 the sign is -1, but deltaX is 0, so no offset results.
		var sign = x > 0.0f ? 1.0f : -1.0f;

		// ターゲットに当たった時点の弾の位置が、左右どちらにどれだけずれているか.
		var deltaX = x < 0.0f ? -x : x;

		// ターゲットの当たり判定が、弾の位置のズレを超えた数値である場合.
		// キャラクターの中心から外れないように調整.
		var result = deltaX;
		// Example: shot X 1.5 (including its offset), target collision X 0, radius 1. Then x = 1.5
		// and sign = +1, deltaX 1.5 is clamped to 1, and the effect sits at the target's world X +
		// 1. Only X is shifted; Y and Z come from the target world position.
		if (targetCollisionRadius < result)
		{
			result = targetCollisionRadius;
		}

		result *= sign;
		return new Vector3(targetWorldPosition.x + result, targetWorldPosition.y, targetWorldPosition.z);
	}

	private GameObject CreateDamageElementHitBlastEffect(
		Vector3 effectPosition, Color color,
		DRData.EDamageElementType damageElementType,
		DRData.ECompatibilityType compatibilityType, bool isInvalid)
	{
		// オプションがOFFの場合は非生成.
		if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
		{
			return null;
		}

		// Points beyond Z 16 are projected through the 3D camera and dropped when they fall left
		// of, right of or above the viewport. Nearer points are never culled.
		if (effectPosition.z > 16.0f)
		{
			var viewportPos = DRPhaseManager.Inst.Ref3DCamera.WorldToViewportPoint(effectPosition);
			if (viewportPos.x < 0.0f || viewportPos.x > 1.0f || viewportPos.y > 1.0f)
			{
				return null;
			}
		}

		var parentTrans = DRBattleUtility.Inst.RefShotHitParentTrans;
		var hitDamageEffect = GetHitDamageEffect(damageElementType, isInvalid);

		var effSize = 1.0f;
		// Advantage and Disadvantage use size rates from the battle parameters; Normal and any
		// unlisted value use 1.
		switch (compatibilityType)
		{
			case DRData.ECompatibilityType.Advantage:
				effSize = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.AdvantageHitDamageEffectSizeRate;
				break;
			case DRData.ECompatibilityType.Normal:
				effSize = 1f;
				break;
			case DRData.ECompatibilityType.Disadvantage:
				effSize = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.DisadvantageHitDamageEffectSizeRate;
				break;
			default:
				break;
		}

		hitDamageEffect.Setup(DRTime.Group.Other, parentTrans, effectPosition);
		hitDamageEffect.EffectColor = color;
		hitDamageEffect.SetParticleStartSize(effSize);
		hitDamageEffect.Play();

		// Returns the effect's GameObject, or null when the effect was skipped.
		return hitDamageEffect.Effect;
	}

	protected GameObject CreateDamageElementHitBlastEffectOnHitPosition(
		int damageResistanceKind, DRData.EElement element,
		DRData.EDamageElementType damageElementType, 
		List<DRData.DRDataEnemyResistanceValues> targetResistanceValues,
		Vector3 targetWorldPosition, Vector3 targetCollisionPosition, float targetCollisionRadius,
		bool isInvalid = false)
	{
		// 殲滅耐性種別をもとに属性耐性情報が有るか判定.
		var resistanceValue = targetResistanceValues == null ? null
			: targetResistanceValues.Find((data) =>
			{
				return data.Kind == damageResistanceKind;
			});

		// 相性を取得.
		var compat = DRData.ECompatibilityType.Normal;
		// Falls back to Normal when the list is null, as with barriers, or when no entry has the
		// matching resistance kind.
		if (resistanceValue != null)
		{
			compat = resistanceValue.ResistanceCompatibility;
		}

		// 生成位置を取得.
		var calculatedEffectPos
			= this.CalculateDamageElementHitEffectPosition(
				targetWorldPosition, targetCollisionPosition,
				targetCollisionRadius,
				this.MyTransform.localPosition, this.CollisionOffset);

		return CreateDamageElementHitBlastEffect(
			calculatedEffectPos, DRUtility.AttributeToColor(element), damageElementType, compat, isInvalid);
	}

	/// <summary>
	/// 当たり判定が将来的に衝突するか演算し、
	/// 衝突する場合出力
	/// </summary>
	/// <param name="radiusA">弾の当たり判定.</param>
	/// <param name="radiusB">衝突先の当たり判定.</param>
	/// <param name="lastPosA">最後に計算した弾の座標.</param>
	/// <param name="nowPosA">現在の弾の座標.</param>
	/// <param name="lastPosB">最後に計算した衝突先の座標.</param>
	/// <param name="nowPosB">現在の衝突先の座標.</param>
	/// <param name="hitPos">計算により算出された座標.</param>
	/// <returns>衝突したらtrue, しない場合false.</returns>
	private bool CalcHitPosition(
		float radiusA, float radiusB,
		Vector3 lastPosA, Vector3 nowPosA,
		Vector3 lastPosB, Vector3 nowPosB,
		out Vector3 hitPos)
	{
		hitPos = Vector3.zero;

		var A = new Vector2();
		// Works in the XZ plane on the target's position relative to the shot: A at the last
		// positions, B at the current ones, and V the change between them. Writing the relative
		// offset as A + tV, contact happens where its length equals m, the summed radius, which
		// gives a t^2 + 2b t + (c - m^2) = 0.
		A.x = lastPosB.x - lastPosA.x;
		A.y = lastPosB.z - lastPosA.z;
		var B = new Vector2();
		B.x = nowPosB.x - nowPosA.x;
		B.y = nowPosB.z - nowPosA.z;

		var V = new Vector2();
		V.x = B.x - A.x;
		V.y = B.y - A.y;
		var a = V.x * V.x + V.y * V.y;
		// Zero when the relative offset did not change, so there is no crossing to solve for.
		if (a == 0f)
		{
			return false;
		}

		var b = A.x * V.x + A.y * V.y;
		var c = A.x * A.x + A.y * A.y;
		var m = radiusA + radiusB;
		var D = b * b - a * (c - m * m);
		// A negative D means the distance never reaches m along that line.
		if (D < 0f)
		{
			return false;
		}
		
		// Takes the smaller root, the earlier crossing. Example: A = (0,3), B = (0,1), m = 1 gives
		// V = (0,-2), a = 4, b = -6, c = 9 and D = 36 - 4*8 = 4. Then t = (6 - 2) / 4 = 1, so
		// contact lands at the current shot position.
		var t = (-b - (float)Math.Sqrt(D)) / a;

		hitPos = lastPosA + t * (nowPosA - lastPosA);

		return true;
	}

	/// <summary>
	/// 衝突開始時処理.
	/// </summary>
	/// <param name="enemy">衝突先.</param>
	public virtual void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit) { }

	/// <summary>
	/// 衝突中処理.
	/// </summary>
	/// <param name="enemy">衝突先.</param>
	public virtual void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit) { }

	/// <summary>
	/// 衝突終了処理.
	/// </summary>
	/// <param name="enemy">衝突先.</param>
	public virtual void TriggerExit(DREnemyCtrlBase enemy) { }

	/// <summary>
	/// 衝突開始時処理.
	/// </summary>
	/// <param name="shot">衝突先.</param>
	public virtual void TriggerEnter(DREnemyShotBase shot, bool isCleanHit) { }

	/// <summary>
	/// 衝突中処理.
	/// </summary>
	/// <param name="shot">衝突先.</param>
	public virtual void TriggerStay(DREnemyShotBase shot, bool isCleanHit) { }

	/// <summary>
	/// 衝突終了処理.
	/// </summary>
	/// <param name="shot">衝突先.</param>
	public virtual void TriggerExit(DREnemyShotBase shot) { }

	/// <summary>
	/// These barrier hooks, like the enemy and enemy-shot hooks, do nothing here; subclasses
	/// override the ones they use.
	/// </summary>
	public virtual void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) { }

	public virtual void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) { }

	public virtual void TriggerExit(DREnemyBarrierManager.BarrierObject barrier) { }

	/// <summary>
	/// 当たり判定の処理後に呼ばれる
	/// </summary>
	public virtual void CollisionExecuted() {}
}
