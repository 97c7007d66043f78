using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャデモの初期化
/// </summary>
public class DRGachaDemoInitialize : MonoBehaviour {
	/// <summary>
	/// リソースパス
	/// </summary>
	private const string Path = "UI/Gacha/";

	/// <summary>
	/// 生成するアイコンの数
	/// </summary>
	private int CreateNum = 1;
	/// <summary>
	/// アイコンを生成する時間間隔
	/// </summary>
	private float WaitTime = 0.05f;
	/// <summary>
	/// ローカルタイマー
	/// </summary>
	private float LocalTime = 0;
	/// <summary>
	/// ずらす角度
	/// </summary>
	private float TurnAngle = 30;
	/// <summary>
	/// リソース名(プレハブ名)
	/// </summary>
	private string ResourcePrefabName = string.Empty;

	/// <summary>
	/// 回転生成するか
	/// </summary>
	private bool IsTurn = false;

	////////////////////////////////////////////////////////////////////////////////
	// Monobehaviourの関数(起動時など)

	/// <summary>
	/// 生成されたアイコンを管理する
	/// </summary>
	public List<GameObject> DemoObjArray {
		get; private set;
	}
	
	/// <summary>
	/// Start runs after Awake on every icon, so DemoObjArray must exist before the first
	/// CreatePrefab indexes by its Count.
	/// </summary>
	void Start() {
		DemoObjArray = new List<GameObject>();

		ResourcePrefabName = "UiGachaResultIcon_00";
		//ガチャアイコンの生成数を設定する
		switch( DRTemporaryGameData.GachaResultData.SelectGachaType ) {
		//蘇生ガチャ
		case DRConstant.SelectGachaTypeID.RareContinuationGacha:
			// Continuation draws spawn one icon per result and fan them out; CreateNum is counted
			// down by each CreatePrefab, including the one called from Start.
			CreateNum = DRGachaGetDemoUIUtility.GachaResultCount;
			//リソースを取得
			ResourcePrefabName = "UiGachaResultIcon_01";
			//アイコンの位置をずらす
			IsTurn = true;
			break;
		//フレンドガチャ
		case DRConstant.SelectGachaTypeID.FriendContinuationGacha:
			CreateNum = DRGachaGetDemoUIUtility.GachaResultCount;
			//リソースを取得
			ResourcePrefabName = "UiGachaResultIcon_01";
			//アイコンの位置をずらす
			IsTurn = true;
			break;
		//チケットガチャ
		case DRConstant.SelectGachaTypeID.TicketContinuationGacha:
			CreateNum = DRGachaGetDemoUIUtility.GachaResultCount;
			//リソースを取得
			ResourcePrefabName = "UiGachaResultIcon_01";
			//アイコンの位置をずらす
			IsTurn = true;
			break;
		//装備連続ガチャ
		case DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha:
			CreateNum = DRGachaGetDemoUIUtility.GachaResultCount;
			//リソースを取得
			ResourcePrefabName = "UiGachaResultEquipmentIcon_01";
			//アイコンの位置をずらす
			IsTurn = true;
			break;
		// Single draws spawn exactly one unrotated icon from the "_00" prefab.
		default:
			CreateNum = 1;
			//リソースを取得
			ResourcePrefabName = "UiGachaResultIcon_00";
			//アイコンの位置をずらす
			IsTurn = false;
			break;
		}
		//生成
		CreatePrefab();
	}
	/// <summary>
	/// リソースを生成
	/// </summary>
	private void CreatePrefab() {
		// The prefab is loaded from Resources under "UI/Gacha/DRD/"; a missing asset makes
		// Instantiate fail here.
		GameObject Prefab = (GameObject)Resources.Load( Path + "DRD/" + ResourcePrefabName );
		Transform parent = DRGachaGetDemoUIUtility.GetDemo2DDefault().transform;
		GameObject icon = DRUtility.Instantiate( Prefab, parent );
		//アイコンを取得
		DRGachaDemoIcon iconData = icon.AddComponent<DRGachaDemoIcon>();
		//ガチャの種類を更新
		iconData.GachaType = DRTemporaryGameData.GachaResultData.SelectGachaType;
		//レアリティを設定(結果がある場合のみ)
		int resultNum;
		if( DRTemporaryGameData.GachaResultData.IsUnitGacha ) {
			resultNum = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count;
		}
		else {
			resultNum = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count;
		}
		// DemoObjArray.Count is the index of the result this icon shows. The check keeps Count
		// below resultNum, so SetIconDataRank stays within the list.
		if( resultNum > DemoObjArray.Count) {
			//前から出てくる順にする
			SetIconDataRank( iconData );
			//スプライトの設定
			iconData.SetSpriteName();
		}
		//アイコン配置とスケール
		icon.transform.localPosition = new Vector3( 0, 0, 0 );
		// Icons start at the parent origin at 2% scale; SetTurnedPosition may then overwrite the
		// position.
		icon.transform.localScale = new Vector3( 0.02f, 0.02f, 0.02f );

		//ずらすか
		if( IsTurn ) {
			SetTurnedPosition( icon );
		}
		 
		//アイコン配列に格納
		DemoObjArray.Add( icon );
		CreateNum--;
	}
	/// <summary>
	/// 生成位置を回転させる
	/// </summary>
	private void SetTurnedPosition(GameObject icon) {
		//Viewの場合
		//回転させたい向きベクトル
		Vector3 direction = new Vector3( 0f, 1f, 0f );
		// Example: with TurnAngle 30, the third icon (Count 2) is placed at 1 + 60 = 61 degrees,
		// clockwise about -Z from straight up, at radius 1. The dot product of up with up always
		// adds 1 degree.
		Vector3 distance = direction.normalized;
		//回転させる量
		float angle = Vector3.Dot( distance, new Vector3( 0f, 1f, 0f ) ) + TurnAngle * DemoObjArray.Count;
		//distanceを回転
		Vector3 rotatedVector = Quaternion.AngleAxis( angle, new Vector3( 0, 0, -1 ) ) * distance * direction.magnitude;
		icon.transform.localPosition = rotatedVector;
	}
	/// <summary>
	/// アイコンに前から出てくる順にレアリティを設定
	/// </summary>
	private void SetIconDataRank( DRGachaDemoIcon iconData) {
		//ユニット
		if ( DRTemporaryGameData.GachaResultData.IsUnitGacha ) {
			// Icons take ranks in creation order, so icon n shows result n.
			iconData.Rank = DRTemporaryGameData.GachaResultData.GachaResultUnitList[DemoObjArray.Count].Rank;
		}
		//装備
		else {
			iconData.Rank = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList[DemoObjArray.Count].MasterEquipMent.Rarity;
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	// Monobehaviourの関数(毎フレーム)

	/// <summary>
	/// 生成オブジェクトの総数を管理
	/// </summary>
	void Update() {
		//生成するオブジェクトが残っているとき
		if( CreateNum > 0 ) {
			// Spawns one icon per interval of more than 0.05s. The timer resets to 0 rather than
			// carrying over, so real spacing is slightly longer.
			if( LocalTime > WaitTime ) {
				//生成
				CreatePrefab();
				LocalTime = 0;
			} else {
				LocalTime += Time.deltaTime;
			}
		}
		//生成したアイコンを削除したか
		bool isAllIconDeleted = true;
		//生成したオブジェクトが残ってるかどうか
		foreach( GameObject obj in DemoObjArray ) {
			// The spawner destroys itself only when every icon it created has been destroyed
			// elsewhere. It also does so on a frame where no icon exists yet.
			if( obj != null ) {
                isAllIconDeleted = false;
                break;
			}
		}
		//生成したオブジェクトがないなら
		if( isAllIconDeleted ) {
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// ゲームオブジェクト削除
	/// </summary>
	void OnDestroy() {
		// Destroying the spawner takes any icons still alive with it.
		foreach( GameObject Obj in DemoObjArray ) {
			Destroy( Obj );
		}
	}
}
