/*
 * Bootstrap component that spawns the system prefab in Awake and then destroys itself. initialize
 * sets SysTestMenu to the serialized flag, loads the Startup and Common sounds, and starts the
 * database manager. It uses local data when communication is disabled, creates Preferences, caps
 * the frame rate at 30 and initializes device info collection.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using static DRUtility;

/// <summary>
/// ゲームオブジェクト生成処理  セットアップしてすぐゲームを管理するゲームオブジェクトを生成する
/// </summary>
public class SysInitializer : MonoBehaviour {

	/// <summary>
	/// システムコンポーネントゲームオブジェクト(プレハブで登録する)
	/// </summary>
	[SerializeField]
	private GameObject PrefabSysGame;

	[SerializeField]
	private bool IsEnableSysTestMenu = true;

	private void Awake() {
		initialize();
		Object.Destroy(gameObject);
	}

	private void initialize() {
		GameObject sysGameObject = Object.Instantiate(PrefabSysGame) as GameObject;
		// The SysGame instance ran Awake during Instantiate, so SysGame.Sound is already set for
		// the calls below.
		sysGameObject.GetComponent<SysTestMenu>().enabled = IsEnableSysTestMenu;

		// コンポーネントのSevSound作成(Awake())されて、サウンドのロード処理が読み込まれます。
		SysGame.Sound.LoadSound("Startup"); //デフォルトサウンド
		SysGame.Sound.LoadSound("Common");
		DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
		databaseManager.Start();

		if (!SysGame.CommunicationEnabled)
		{
			DRUtility.Data.SetupInitializeFromLocalData();
		}
		
		// Preferences
		SysGame.Config = new Preferences();
		SysGame.Config.Init();

		//!< フレームレート.
		Application.targetFrameRate = 30;

		//!< 端末情報収集コンポーネント
		DRGetDeviceCtrl devCtrl = DRGetDeviceCtrl.Instance;
		//!< 初期化
		devCtrl.Init();
	}
}
