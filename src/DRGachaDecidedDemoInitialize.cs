/*
 * Spawns, at most once, a rank-dependent effect prefab for the gacha demo. Once Update has run for
 * more than 0.85 s and GachaGetDetailUnitData is set, it loads a prefab from Resources under
 * UI/Gacha/DRD/ and parents it to the default 3D demo object. Spawned objects are tracked in
 * DemoObjArray and destroyed together with this component.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// トップ画面で表示する演出に関しての初期化処理です。
/// </summary>
public class DRGachaDecidedDemoInitialize : MonoBehaviour
{
	#region private constant
	/// <summary>
	/// リソースへのパス
	/// </summary>
	private const string Path = "UI/Gacha/";
	#endregion

	#region public method
	/// <summary>
	/// 演出で使用するオブジェクトのリスト
	/// </summary>
	public List<GameObject> DemoObjArray { get; private set; }
	#endregion

	#region private member
	/// <summary>
	/// 経過時間。
	/// </summary>
	private float LocalTime;
	/// <summary>
	/// オブジェクト生成済み か否か
	/// </summary>
	private bool IsCreated;
	/// <summary>
	/// 使用するリソースのプレハブ名。
	/// </summary>
	private string ResourcePrefabName = string.Empty;
	/// <summary>
	/// プレハブ読み込みまで待つ時間
	/// </summary>
	private float WaitTime = 0.85f;
	#endregion

    #region unity method
	/// <summary>
	/// 破棄時に生成した演出オブジェクトを消す
	/// </summary>
	private void OnDestroy()
	{
		// メンバーの要素を順次消す
		foreach( var value in this.DemoObjArray )
		{
			UnityEngine.Object.Destroy( value );
		}
	}

	/// <summary>
	/// 最初の一回だけ起動する
	/// </summary>
	private void Start()
	{
		// The list is created in Start, so it exists before Update can call CreatePrefab.
		DemoObjArray = new List<GameObject>();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// データ読み込み終わって一定時間経ってたら処理
		if ( LocalTime > WaitTime )
		{
			// The timer keeps running while the data is missing. Creation happens on the first
			// frame after both the wait time and the data are ready.
			if( DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData == null )
			{
				return ;
			}
			if ( IsCreated == true )
			{
				return ;
			}

			CreatePrefab();

			// Set even when CreatePrefab spawns nothing for a low rank, so the rank check is made
			// only once.
			IsCreated = true;
		}

		// LocalTime keeps growing after creation; only IsCreated prevents a repeat.
		LocalTime += Time.deltaTime;
	}
	#endregion

	#region private method
	/// <summary>
	/// ランクに応じた確定演出プレハブを生成する
	/// </summary>
	private void CreatePrefab()
	{
		this.ResourcePrefabName = "UiGachaDemoAdd_";

		// Rank 5 or higher takes suffix 02, rank 4 takes 01 and rank 3 takes 00. For example, rank
		// 4 loads UI/Gacha/DRD/UiGachaDemoAdd_01.
		if( DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.Rank >= 5 )
		{
			ResourcePrefabName += "02";
		}
		else if( DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.Rank == 4 )
		{
			ResourcePrefabName += "01";
		}
		else if( DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.Rank == 3 )
		{
			ResourcePrefabName += "00";
		}
		// ランク3未満は演出なし
		else
		{
			return ;
		}

		GameObject Demo = (GameObject)Resources.Load( Path + "DRD/" + this.ResourcePrefabName );
		Transform parent = DRGachaGetDemoUIUtility.GetDemo3DDefault().transform;

		GameObject DemoObj = DRUtility.Instantiate( Demo, parent );
		this.DemoObjArray.Add( DemoObj );
	}
	#endregion
}
