/*
 * Wraps a pooled drop object and its five components. The constructor wires them together (create
 * knows this wrapper, move knows create, collision knows move, and observer knows move, create and
 * influence), then leaves them all disabled and the object inactive. Each InitSetting method first
 * runs the shared private Play, which activates the object, resets and sets up the components and
 * passes them the owner, and then hands one kind of data to the four functional components.
 * Despawn disables everything and returns the object to the recycle manager. Destroy resets the
 * components, marks the wrapper and destroys the object.
 */
using UnityEngine;

public class DRRecycleItem
{
	public DRRecycleItem(GameObject obj)
	{
		Item = obj;
		MyTransform = obj.transform;
		// The results are used without checks, so the object must carry all five components.
		ItemObserver = obj.GetComponent<DRItemObserver>();
		ItemMove = obj.GetComponent<DRItemMoveComp>();
		ItemCreate = obj.GetComponent<DRItemCreateComp>();
		ItemCollision = obj.GetComponent<DRItemCollisionComp>();
		ItemInfluence = obj.GetComponent<DRItemInfluenceComp>();

		// 初期化時に参照先を設定
		ItemCreate.ItemObject = this;

		ItemMove.SetItemCreate(ItemCreate);
		ItemCollision.SetItemMove(ItemMove);

		ItemObserver.Set(ItemMove, ItemCreate, ItemInfluence);

		ItemObserver.enabled = false;
		ItemMove.enabled = false;
		ItemCreate.enabled = false;
		ItemCollision.enabled = false;
		ItemInfluence.enabled = false;

		Item.SetActive(false);
	}

	/// <summary>
	/// オブジェクト
	/// </summary>
	public GameObject Item { get; protected set; }

	/// <summary>
	/// 座標*回転*スクリプト
	/// </summary>
	public Transform MyTransform { get; protected set; }

	/// <summary>
	/// 参照役のクラス
	/// </summary>
	public DRItemObserver ItemObserver { get; protected set; }

	/// <summary>
	/// 移動系のクラス
	/// </summary>
	public DRItemMoveComp ItemMove { get; protected set; }

	/// <summary>
	/// 管理系のクラス
	/// </summary>
	public DRItemCreateComp ItemCreate { get; protected set; }

	/// <summary>
	/// Player系のクラス
	/// </summary>
	public DRItemCollisionComp ItemCollision { get; protected set; }

	/// <summary>
	/// 効力系
	/// </summary>
	public DRItemInfluenceComp ItemInfluence { get; protected set; }

	/// <summary>
	/// 再生可能状態へ
	/// </summary>
	private void Play(DREnemyCtrlBase ctrl)
	{
		// Reset runs before Setup, so state left from the previous use is cleared before the new
		// settings are stored; the observer is only enabled.
		Item.SetActive(true);

		ItemObserver.enabled = true;
		ItemMove.enabled = true;
		ItemCreate.enabled = true;
		ItemCollision.enabled = true;
		ItemInfluence.enabled = true;

		// Resetは機能状態の解除
		ItemMove.Reset();
		ItemCreate.Reset();
		ItemCollision.Reset();
		ItemInfluence.Reset();

		// Setupは設定情報の記憶
		ItemMove.Setup();
		ItemCreate.Setup();
		ItemCollision.Setup();
		ItemInfluence.Setup();

		// With a null controller the components are reset and set up but get no owner; the caller
		// still passes its data afterwards.
		if (ctrl == null)
		{
			return;
		}

		// 基本情報を各機能へ渡す
		ItemMove.SettingOwner(ctrl);
		ItemCreate.SettingOwner(ctrl);
		ItemCollision.SettingOwner(ctrl);
		ItemInfluence.SettingOwner(ctrl);
	}

	/// <summary>
	/// 再生初期化(ドロップアイテム)
	/// </summary>
	public void InitSettingItem(DREnemyCtrlBase ctrl, DRData.DRDataDrop master)
	{
		Play(ctrl);

		// 設定したいドロップアイテムのマスターを各機能へ渡す
		ItemMove.SettingItemMaster(master);
		// The data arrives after Play, so it is applied to freshly reset components; the other
		// InitSetting methods follow the same order.
		ItemCreate.SettingItemMaster(master);
		ItemCollision.SettingItemMaster(master);
		ItemInfluence.SettingItemMaster(master);
	}


	/// <summary>
	/// 再生初期化(ドロップユニット)
	/// </summary>
	public void InitSettingUnit(DREnemyCtrlBase ctrl, DRBattleDropUnitData dropUnitData)
	{
		Play(ctrl);

		// 設定したいドロップアイテムのマスターを各機能へ渡す
		ItemMove.SettingUnitMaster(dropUnitData);
		ItemCreate.SettingUnitMaster(dropUnitData);
		ItemCollision.SettingUnitMaster(dropUnitData);
		ItemInfluence.SettingUnitMaster(dropUnitData);
	}

	/// <summary>
	/// 再生初期化(ドロップ装備品)
	/// </summary>
	public void InitSettingEquipment(DREnemyCtrlBase ctrl, DRData.DRDataEquipment equipmentData)
	{
		Play(ctrl);

		// 設定したいドロップアイテムのマスターを各機能へ渡す
		ItemMove.SettingEquipMaster(equipmentData);
		ItemCreate.SettingEquipMaster(equipmentData);
		ItemCollision.SettingEquipMaster(equipmentData);
		ItemInfluence.SettingEquipMaster(equipmentData);
	}

	/// <summary>
	/// 再生初期化(ドロップ報酬セット)
	/// </summary>
	public void InitSettingRewardSet(DREnemyCtrlBase ctrl, DRData.DRDataRewardSet rewardSetData)
	{
		Play(ctrl);

		// 設定したいドロップアイテムのマスターを各機能へ渡す
		ItemMove.SettingRewardMaster(rewardSetData);
		ItemCreate.SettingRewardMaster(rewardSetData);
		ItemCollision.SettingRewardMaster(rewardSetData);
		ItemInfluence.SettingRewardMaster(rewardSetData);
	}

	/// <summary>
	/// 再生のタイミングで渡す情報(フィーバー専用)
	/// </summary>
	public void InitSettingFever(DREnemyCtrlBase ctrl)
	{
		Play(ctrl);
		// 各専用の情報を渡す
		ItemMove.SettingFever();
		ItemCreate.SettingFever();
		ItemCollision.SettingFever();
		ItemInfluence.SettingFever();
	}

	/// <summary>
	/// 再生不可へ
	/// </summary>
	public void Despawn()
	{
		// After Destroy the references are null, and this guard keeps Despawn from touching them.
		if (IsDestroy)
		{
			return;
		}

		// The object is reparented under the recycle manager with identity rotation so the next
		// use starts from a known transform.
		MyTransform.parent = DRObjectRecycleManager.Inst.transform;
		MyTransform.rotation = Quaternion.identity;

		ItemObserver.enabled = false;
		ItemMove.enabled = false;
		ItemCreate.enabled = false;
		ItemCollision.enabled = false;
		ItemInfluence.enabled = false;
		Item.SetActive(false);
	}

	/// <summary>
	/// 再生停止と、アイテム削除
	/// </summary>
	private bool IsDestroy;

	/// <summary>
	/// The components are reset before their references are dropped; IsDestroy then makes any later
	/// Despawn return early.
	/// </summary>
	public void Destroy()
	{
		// Resetは機能状態の解除
		ItemMove.Reset();
		ItemCreate.Reset();
		ItemCollision.Reset();
		ItemInfluence.Reset();

		IsDestroy = true;

		ItemObserver = null;
		ItemMove = null;
		ItemCreate = null;
		ItemCollision = null;
		ItemInfluence = null;
		MyTransform = null;
		GameObject.Destroy(Item);
		Item = null;
	}
}
