using UnityEngine;

public class DRPhaseCtrlBase : MonoBehaviour {

	public GameObject	RefPhaseUIObj;


	public GameObject CtrlsObj { get; protected set; }



	/// <summary>
	/// コンポーネント初期化
	/// </summary>
	protected virtual void Start() {
		// CtrlsObj is set in Start, so it is null while OnEnable runs on the first activation.
		CtrlsObj = transform.parent.gameObject;
	}


	/// <summary>
	/// 有効化時処理
	/// </summary>
	protected virtual void OnEnable() {}


	/// <summary>
	/// 無効化時処理
	/// </summary>
	protected virtual void OnDisable() {}



	/// <summary>
	/// 更新時処理
	/// </summary>
	protected virtual void Update () {}




	/// <summary>
	/// 次ウェーブに移行できる要件を満たしていれば次ウェーブフェイズへ移行する
	/// </summary>
	/// <returns><c>true</c>, if next wave state was changed, <c>false</c> otherwise.</returns>
	protected bool ChangeNextWaveState() {

		// 敵ウェーブの作成が終わっているか
		if(!DREnemyManager.Inst.IsCreatedWave)	return false;


		// 生存している敵がいないか
		if(!DREnemyManager.Inst.AreAllEnemiesDead)	return false;


		// ドロップアイテムが発生していないか
		if(0 < DRBattleUtility.Inst.RefItemParentTrans.childCount)	return false;


		// 弾が残っていないか
		if(0 < DRBattleUtility.Inst.RefShotParentTrans.childCount)	return false;


		// アイテム取得のための移動中ではないか
		if (DRPlayerManager.Inst.IsCanMoveForGetItem) return false;

		// ウェーブクリア時に出現する敵を作成中ではないか
		if(DREnemyManager.Inst.IsAddHelper) return false;



		// 次ウェーブ遷移移行
		DRPhaseManager.Inst.StartNextWavePhase();


		return true;
	}


}
