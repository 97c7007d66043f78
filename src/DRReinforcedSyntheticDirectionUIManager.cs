/*
 * Drives the reinforcement-success effect. At scene start the manager removes leftover camera
 * animation components from the 3D camera and stores both cameras and both anchors in the
 * utility's static properties. It then starts a coroutine that waits for unit materials to load.
 * After that it spawns the 3D effect and a 2D effect chosen by grow status, layers the sounds, and
 * pushes the result scene once the 3D effect's finish time has passed. The utility's getters
 * expose the stored references to any other code.
 */
using UnityEngine;
using System.Collections;

/// <summary>UI演出の管理</summary>
public class DRReinforcedSyntheticDirectionUIManager : MonoBehaviour
{
	/// <summary>
	/// Instantiated under Ref3DDefaultObj; its computed finish time sets when the scene changes.
	/// </summary>
	public GameObject DemoObj;				// 3D演出
	public GameObject Ref2DDefaultObj;		// 2Dのデフォルト生成参照配置
	public GameObject Ref3DDefaultObj;		// 3Dのデフォルト生成参照配置
	/// <summary>
	/// The three success prefabs map to Good, Great and Super and are spawned under
	/// Ref2DDefaultObj.
	/// </summary>
	public GameObject RefDemoSuccess0Obj;   // 3D演出の生成参照配置Good
	public GameObject RefDemoSuccess1Obj;   // 3D演出の生成参照配置Great
	public GameObject RefDemoSuccess2Obj;   // 3D演出の生成参照配置Super
	public GameObject Ref2DDefaultCameraObj;// 2Dのデフォルト生成参照配置カメラ
	public GameObject Ref3DDefaultCameraObj;// 3Dのデフォルト生成参照配置カメラ
	/// <summary>
	/// StartDemo overwrites this value before WaitSceneChange reads it, so the initial 1.5 is not
	/// what the wait uses.
	/// </summary>
	public float WaitNextSceneChangeTime = 1.5f; // 次のシーンへ移行する時間

	public DRReinforcedSyntheticDirectionUIManager()
	{
	}

	/// <summary>
	/// Strips the leftover camera components and registers the cameras and anchors before StartDemo
	/// runs, so the spawned effects find them already in the utility.
	/// </summary>
	private void OnStartScene()
	{
		// 生成のシーン遷移で動いたカメラの影響を消す
		if(Ref3DDefaultCameraObj.GetComponent<Animation>() != null)
		{
			Destroy(Ref3DDefaultCameraObj.GetComponent<Animation>());
		}
		
		if(Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>() != null)
		{
			Destroy(Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>());
		}
		
		// 2Dのカメラを入れる
		DRReinforcedSyntheticDirectionUIUtility.SetDemo2DCamera(Ref2DDefaultCameraObj);
		
		// 3Dのカメラを入れる
		DRReinforcedSyntheticDirectionUIUtility.SetDemo3DCamera(Ref3DDefaultCameraObj);
		
		// 2Dのデフォルト参照を入れる
		DRReinforcedSyntheticDirectionUIUtility.SetDemo2DDefault(Ref2DDefaultObj);
		
		// 3Dのデフォルト参照を入れる
		DRReinforcedSyntheticDirectionUIUtility.SetDemo3DDefault(Ref3DDefaultObj);

		// 演出開始
		StartCoroutine(StartDemo());
	}

	//====================================================================================================
	/// <summary>演出の開始</summary>
	//====================================================================================================
	IEnumerator StartDemo()
	{
		// MAT 読み込みが終わるまで待つ
		while( !DRSyntheticDirectionMaterialData.IsLoadedUnitMaterials )
		{
			// A zero-second wait resumes on a later frame, so the loop polls the load flag about
			// once per frame.
			yield return new WaitForSeconds( 0.0f );
		}

		// 3D演出の生成
		GameObject obj = DRUtility.Instantiate(DemoObj, Ref3DDefaultObj.transform);
		// A status suffix is appended here, e.g. Great gives "SE_Cmn_Compose_Success01".
		string SELabel = "SE_Cmn_Compose_Success"; // 強化成功SE
		// 2D演出の生成
		switch( DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticStatus )
		{
			case DRConstant.EGrownStatus.Good:
				DRUtility.Instantiate(RefDemoSuccess0Obj, Ref2DDefaultObj.transform);
				SELabel += "00";
				break;
			case DRConstant.EGrownStatus.Great:
				DRUtility.Instantiate(RefDemoSuccess1Obj, Ref2DDefaultObj.transform);
				SELabel += "01";
				break;
			case DRConstant.EGrownStatus.Super:
				DRUtility.Instantiate(RefDemoSuccess2Obj, Ref2DDefaultObj.transform);
				SELabel += "02";
				break;
			// No 2D effect is spawned for any other status, and the label is cleared.
			default:
				SELabel = string.Empty;
				break;
		}

		SysGame.Sound.PlaySE( "SE_Cmn_Compose_Reinforce", null );
		// The reinforce SE starts at once; two seconds later PlaySuccessSE fades it out and plays
		// the grade SE.
		StartCoroutine( PlaySuccessSE( SELabel, 2.0f ) );

		// 演出が終了する時間
		WaitNextSceneChangeTime = DRUtility.CalcGachaDirectionFinishTime(obj) - 0.5f;

		// 演出が終了したら次のシーンは遷移
		StartCoroutine (WaitSceneChange ());
	}

	/// <summary>スキップ. </summary>
	public void OnSceneSkip()
	{
		// Only the reinforce SE is faded. The PlaySuccessSE and WaitSceneChange coroutines already
		// started keep running.
		SysGame.Sound.StopSE( "SE_Cmn_Compose_Reinforce", SysSound.FadeTimeType.Short );
	}

	/// <summary>演出が終了したら次のシーンは遷移</summary>
	private IEnumerator WaitSceneChange()
	{
		yield return new WaitForSeconds( WaitNextSceneChangeTime );
		ChangeNextScene();
	}

	/// <summary>シーンの変更</summary>
	private void ChangeNextScene()
	{
		// リザルトに遷移する
		DRSceneTransCtrl.Inst.PushScene("ReinforcedSyntheticScene", DRFadeManager.FadeType.DarkFadeLong, true, false);
	}

	private IEnumerator PlaySuccessSE( string SELabel, float WaitTime )
	{
		yield return new WaitForSeconds( WaitTime );
		// Stopping first keeps the reinforce and success sounds from overlapping.
		SysGame.Sound.StopSE( "SE_Cmn_Compose_Reinforce", SysSound.FadeTimeType.Short );
		SysGame.Sound.PlaySE( SELabel, null );
	}
}

// 生成演出で使用するUtility
public class DRReinforcedSyntheticDirectionUIUtility
{
	//カメラ
	public static GameObject Demo3DCamera { get; set; } //3D演出用のカメラ
	/// <summary>
	/// These are static, so values persist between scenes until the next OnStartScene overwrites
	/// them.
	/// </summary>
	public static GameObject Demo2DCamera { get; set; } //2D演出用のカメラ

	//概念オブジェクト
	public static GameObject Demo2DDefault { get; set; } //2D演出用のデフォルトオブジェクト
	public static GameObject Demo3DDefault { get; set; } //3D演出用のデフォルトオブジェクト

	/// <summary>ユーティリティに2Dカメラを登録する</summary>
	public static void SetDemo2DCamera(GameObject demo2DCamera)
	{
		Demo2DCamera = demo2DCamera;
	}

	/// <summary>ユーティリティから2Dカメラを取得する</summary>
	public static GameObject GetDemo2DCamera()
	{
		return Demo2DCamera;
	}

	/// <summary>ユーティリティに3Dカメラを登録する</summary>
	public static void SetDemo3DCamera(GameObject demo3DCamera)
	{
		Demo3DCamera = demo3DCamera;
	}

	/// <summary>ユーティリティから3Dカメラを取得する</summary>
	public static GameObject GetDemo3DCamera()
	{
		return Demo3DCamera;
	}

	/// <summary>ユーティリティに2Dデフォルトオブジェクトを登録する</summary>
	public static void SetDemo2DDefault(GameObject demo2DDefault)
	{
		Demo2DDefault = demo2DDefault;
	}

	/// <summary>ユーティリティから2Dデフォルトオブジェクトを取得する</summary>
	public static GameObject GetDemo2DDefault()
	{
		return Demo2DDefault;
	}

	/// <summary>ユーティリティに3Dデフォルトを登録する</summary>
	public static void SetDemo3DDefault(GameObject demo3DDefault)
	{
		Demo3DDefault = demo3DDefault;
	}

	/// <summary>ユーティリティから3Dデフォルトを取得する</summary>
	public static GameObject GetDemo3DDefault()
	{
		return Demo3DDefault;
	}
}
