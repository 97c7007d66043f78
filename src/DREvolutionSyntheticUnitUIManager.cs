/*
 * Plays the evolution result direction. On scene start it instantiates a demo prefab, chosen by
 * OverRank or by the evolved rank, under the play point. It then shows the evolved unit's name,
 * rarity and texture and plays a rank sound. Skipping stops every rank sound, destroys the demo,
 * prepares unit selection for another evolution, and opens the unit detail scene.
 */
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;
using DRData;

public class DREvolutionSyntheticUnitUIManager : MonoBehaviour
{
	/// <summary>
	/// ユニットのメインテクスチャ参照
	/// </summary>
	public UITexture RefUnitTexture;

	/// <summary>
	/// ユニット名Label参照
	/// </summary>
	public UILabel RefUnitNameLabel;

	/// <summary>
	/// レアリティのアイコンSprite参照
	/// </summary>
	public UISprite RefRarityIconSprite;

	public GameObject DemoArousalResultObj;

	/// <summary>
	/// デモ再生場所の参照
	/// </summary>
	public GameObject RefDemoPlayObj;

	public List<GameObject> DemoResultObj = new List<GameObject>();

	public GameObject Ref2DDefaultCameraObj;

	public GameObject Ref3DDefaultCameraObj;
	#region private property

	/// <summary>
	/// インスタンス化したDemoプレファブを保持
	/// </summary>
	private GameObject DemoObj;
	#endregion

	#region private method

	private void OnStartScene()
	{
		// レアリティ-2の値をDemoの配列にいれ、配列が2進化の配列数より小さいときは0に、大きいときは配列の最大数にする。
		var rankRange = DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData.Rank - 2;
		// The index is the rank minus 2, clamped to the list bounds. For example, rank 1 gives -1,
		// which becomes 0. With three prefabs, rank 6 gives 4, which becomes 2.
		if (rankRange < 0)
		{
			rankRange = 0;
		}
		if (rankRange >= DemoResultObj.Count)
		{
			rankRange = DemoResultObj.Count - 1;
		}
		// A unit with OverRank above 0 always gets the arousal prefab, whatever its rank.
		if (DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData.PlayerUnitBase.OverRank > 0)
		{
			DemoObj = DRUtility.Instantiate(DemoArousalResultObj, RefDemoPlayObj.transform);
		}
		else
		{
			DemoObj = DRUtility.Instantiate(DemoResultObj[rankRange], RefDemoPlayObj.transform);
		}
		InitializeGetGachaUnitDetail();
	}

	/// <summary>
	/// スキップした時の処理。ユニットSEを止め、詳細シーンへ遷移する
	/// </summary>
	public void OnSceneSkip()
	{
		StopUnitSE();
		ChangeNextScene();
	}

	/// <summary>
	/// ガチャで取得したユニットの詳細UIデータの初期化
	/// </summary>
	private void InitializeGetGachaUnitDetail()
	{
		// 取得したユニットの情報を取得
		DRDataPlayerUnitInstance unitData = DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData;

		if (unitData == null)
		{
			return;
		}

		// ユニットのメインテクスチャを取得
		RefUnitTexture.SetDimensions(128, 128);
		// The texture stays at 128 x 128 while loading, and OnLoadedAssetBundle enlarges it to 512
		// x 512 when the load finishes.
		DRUtility.AsyncLoadAssetBundle<UITexture>(DetailedAssetBundleType.TexUnitFull, unitData.PlayerUnitBase, RefUnitTexture, OnLoadedAssetBundle);

		// ユニット名、レアリティの表示
		RefUnitNameLabel.text = unitData.Name;
		// The rarity sprite is 23 pixels wide per rank, so rank 4 gives 92.
		RefRarityIconSprite.width = unitData.Rank * 23;

		// ユニットの種類に応じたSEを鳴らす
		PlayUnitSE(unitData.Rank);
	}

	/// <summary>
	/// シーンを切り替える時のメソッド
	/// </summary>
	private void ChangeNextScene()
	{
		// Demoオブジェクトの破棄
		UnityEngine.Object.Destroy(DemoObj);

		// UnitSelectSceneに持っていくユニットを選択状況Enumに代入
		DRUnitSelectUIUtility.SetUpUnitSelectUI(
			DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
			DRUnitSelectUIUtility.SelectTypeID.EvolutionBase,
			DRConstant.SceneName.FormationTopScene.ToString(),
			"Formation_UnitSelect_Evolution");

		//  遷移する
		DRCommonUIUtility.ChangeUnitDetailScene(DRConstant.SceneName.UnitSelectScene.ToString(),
			DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData,
			false);
	}

	/// <summary>
	/// <para> アセットバンドルのロード完了時のコールバック </para>
	/// <para> メインテクスチャのサイズを変更 </para>
	/// </summary>
	private void OnLoadedAssetBundle()
	{
		// Returns early if the texture reference is gone by the time the asynchronous load
		// completes.
		if (RefUnitTexture == null)
		{
			return;
		}
		RefUnitTexture.SetDimensions(512, 512);
	}

	private void PlayUnitSE(int unitrank)
	{
		string unitseName = "SE_Cmn_Unit_Rank";
		// Ranks 1 and 2 map to suffix 00, rank 3 to 01, rank 4 to 02, and ranks 5 to 7 to 03. Any
		// other rank passes an empty name to PlaySE.
		switch (unitrank)
		{
			case 1:
			case 2:
				unitseName += "00";
				break;
			case 3:
				unitseName += "01";
				break;
			case 4:
				unitseName += "02";
				break;
			case 5:
			case 6:
			case 7:
				unitseName += "03";
				break;
			default:
				unitseName = string.Empty;
				break;
		}

		SysGame.Sound.PlaySE(unitseName);
	}

	/// <summary>
	/// スキップした時の処理。現在再生しているすべてのユニット演出SEを止める。
	/// </summary>
	private void StopUnitSE()
	{
		// All four rank sounds are stopped, because which one was played is not stored.
		SysGame.Sound.StopSE("SE_Cmn_Unit_Rank00", SysSound.FadeTimeType.Short);
		SysGame.Sound.StopSE("SE_Cmn_Unit_Rank01", SysSound.FadeTimeType.Short);
		SysGame.Sound.StopSE("SE_Cmn_Unit_Rank02", SysSound.FadeTimeType.Short);
		SysGame.Sound.StopSE("SE_Cmn_Unit_Rank03", SysSound.FadeTimeType.Short);
	}
	#endregion
}
