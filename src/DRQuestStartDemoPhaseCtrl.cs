/*
 * Runs the quest-start demo phase. On enable it instantiates the demo prefab under the battle demo
 * parent, starts its Animation or Animator, hides the demo object, switches off the four 3D battle
 * cameras and asks the standby phase to create its enemy introduction. The InitializeSettingWait
 * coroutine waits for common UI setup, the enemy introduction and the skill cut-in to load, then
 * shows the demo and sets IsPlayAnim. Update does nothing until that flag is set; once the
 * animation has finished it broadcasts OnFinishedStartDemo and starts the battle-start phase. On
 * disable the 3D cameras come back on and the demo object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRQuestStartDemoPhaseCtrl : DRPhaseCtrlBase
{
	// Public.
	public GameObject RefQuestStartObj { get; protected set; }	// 開始デモオブジェクトの参照.
	public List<Camera> Ref3DCameras { get; protected set; }	// クエスト開始デモの3D用のカメラの参照.
	public Animation DemoAnim { get; protected set; }			// 開始デモオブジェクトの汎用アニメーションコンポーネント.
	public Animator DemoAnimator { get; protected set; }		// 開始デモオブジェクトの汎用アニメーターコンポーネント.
	public Camera DemoCamera { get; protected set; }			// 開始デモオブジェクトのカメラ.

	// Private.
	private bool IsPlayAnim = false;

	public DRQuestStartDemoPhaseCtrl()
	{
	}

	////////////////////////////////////////////////////////////////.
	// MonoBehaviour override.
	////////////////////////////////////////////////////////////////.

	// Called when finished scene.
	private void OnFinishScene()
	{
		// Clearing the flag and cancelling any pending CameraOn invoke stops a scene teardown from
		// starting the next phase or turning the demo camera back on.
		IsPlayAnim = false;
		CancelInvoke();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// クエスト開始デモオブジェクト生成.
		RefQuestStartObj = DRUtility.Instantiate(DRBattleUtility.Inst.RefPrefQuestStartDemo, DRBattleUtility.Inst.RefDemoParent.transform);

		// クエスト開始デモ用のアニメーションコンポーネントを探す.
		DemoAnim = RefQuestStartObj.GetComponentInChildren<Animation>();
		// An Animation component takes priority, and the Animator is started only when no
		// Animation is found. Both references are kept, and Update checks both of them.
		DemoAnimator = RefQuestStartObj.GetComponentInChildren<Animator>();

		// アニメーション再生.
		if (DemoAnim != null)
		{
			// Animationから検索できるのならそれを再生.
			DemoAnim.Stop();
			DemoAnim.Play();
		}
		else if(DemoAnimator != null)
		{
			// Animatorから検索できたらそれを再生.
			DemoAnimator.enabled = true;
			for(int i = 0; i < DemoAnimator.layerCount; ++i)
			{
				// Re-plays the state that is current on each Animator layer.
				DemoAnimator.Play(DemoAnimator.GetCurrentAnimatorStateInfo(i).nameHash);
			}
		}

		// Left false here, so completion is not checked while the demo object is hidden and still
		// waiting on loads.
		IsPlayAnim = false;

		// クエスト開始デモ用のカメラを探す.
		DemoCamera = RefQuestStartObj.transform.FindChild("Main Camera").GetComponent<Camera>();

		// 3D用のメインカメラを切る.
		Ref3DCameras = new List<Camera>();
		// The list is kept in a property so that OnDisable can turn these same four cameras back
		// on.
		Ref3DCameras.Add(DRBattleUtility.Inst.Ref3DDefaultCamera);
		Ref3DCameras.Add(DRBattleUtility.Inst.Ref3DMiddleCamera);
		Ref3DCameras.Add(DRBattleUtility.Inst.Ref3DForegroundCamera);
		Ref3DCameras.Add(DRBattleUtility.Inst.Ref3DBackgroundCamera);
		foreach (Camera camera in Ref3DCameras)
		{
			camera.camera.enabled = false;
		}

		// フェードデモ（TweenAlpha）を、フェードする前の状態に.
		// 開始演出終了後に赤くなるのを防ぐ.
		TweenAlpha tweenAlpha = RefQuestStartObj.GetComponentInChildren<TweenAlpha>();
		tweenAlpha.value = 1.0f;

		// スタートデモオブジェクトを開始演出のフレームが経過するまで非表示にしておく.
		NGUITools.SetActive(RefQuestStartObj, false);

		// 背景を変更.
		DRBattleUtility.Inst.BroadcastMessageForControllers("ChangeBG", RefQuestStartObj, SendMessageOptions.DontRequireReceiver);

		// The enemy introduction has to be created here, because the coroutine below polls its
		// IsLoaded flag.
		DRStandbyPhaseCtrl standbyPhaseCtrl = DRPhaseManager.Inst.GetComponent<DRStandbyPhaseCtrl>();
		if (standbyPhaseCtrl != null)
		{
			standbyPhaseCtrl.InitEnemyIntroduction();
		}

		// コルーチンでStandbyPhaseの初期化が終わるのを待ち、終わり次第演出開始.
		StartCoroutine(InitializeSettingWait());
	}
	
	/// <summary>
	/// Each yield resumes on the next frame. The three waits run in order: common UI, enemy
	/// introduction, then skill cut-in. Only after all three does the demo become visible and the
	/// animation check begin.
	/// </summary>
	protected IEnumerator InitializeSettingWait()
	{
		// 共通UIのセットアップが終わるまで待つ.
		while( DRBattleUtility.Inst.IsEndAllInitializeSetting == false )
		{
			yield return 0;
		}

		DRStandbyPhaseCtrl standbyPhaseCtrl = DRPhaseManager.Inst.GetComponent<DRStandbyPhaseCtrl>();
		while (standbyPhaseCtrl.EnemyIntroduction.IsLoaded == false)
		{
			yield return 0;
		}

		// カットインの初期化が終わるまで待つ.
		DRActivePhaseCtrl activePhaseCtrl = DRPhaseManager.Inst.GetComponent<DRActivePhaseCtrl>();
		// The cut-in is initialised first and then polled every frame until it reports that it has
		// loaded.
		activePhaseCtrl.InitSkillCutin();
		while( activePhaseCtrl.SkillCutin.IsLoaded == false )
		{
			yield return 0;
		}
		
		// クエスト開始デモオブジェクトを表示.
		NGUITools.SetActive(RefQuestStartObj, true);
		
		// アニメーションを再生するためのフラグを立てる.
		IsPlayAnim = true;

		// クエスト開始演出のカメラを一度切る（NowLoadingの絵で見えているので消してもらって大丈夫）
		DemoCamera.enabled = false;

		// 開始演出カメラON.
		// クエスト開始演出の1フレーム目だけ、NowLoadingの絵になるので、カメラは1フレーム目はONにしない.
		Invoke("CameraOn",0.1f);

		// 開始イベント通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnQuestStartDemoStarted", SendMessageOptions.DontRequireReceiver);

		// エフェクト再生
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.WaveStartEffect);
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.BattleStart);
		DRBGCtrl.Inst.PlayDemoEffect(DRQuestDemoCreator.DemoType.MainEffect);

		// These checks apply only while video capture is on. Each of the three saved keys is
		// deleted only if it exists.
		if (DRTemporaryGameData.BattleStatusData.VideoCapturingType != DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing)
		{
			//戦闘開始時の、前回退却演出用の情報削除
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoTitleSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoTitleSaveKey);
			}
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey);
			}
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey);
			}
		}

	}


	/// <summary>
	/// Runs once through the delayed Invoke. Setting clear flags to Depth makes the 2D foreground
	/// camera keep the colour that lower cameras have drawn, so it draws on top of them.
	/// </summary>
	protected void CameraOn()
	{
		DemoCamera.enabled = true;
		// 2Dカメラもオン.
		DRBattleUtility battleUtility = DRBattleUtility.Inst;
		battleUtility.Ref2DDefaultCamera.enabled = true;
		battleUtility.Ref2DMiddleCamera.enabled = true;
		battleUtility.Ref2DForegroundCamera.enabled = true;

		battleUtility.Ref2DForegroundCamera.clearFlags = CameraClearFlags.Depth;
	}

	/// <summary>
	/// Undoes OnEnable and relies on it having run, since Ref3DCameras and DemoCamera are set only
	/// there.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();

		// 保持してた参照を消す.
		DemoAnim = null;

		// 3D用のカメラをONにする.
		foreach( Camera camera in Ref3DCameras )
		{
			camera.camera.enabled = true;
		}

		// クエスト開始デモ用のカメラをOFF.
		DemoCamera.enabled = false;
		
		// クエスト開始デモオブジェクトを破棄.
		Destroy(RefQuestStartObj);
	}

	protected override void Update()
	{
		// Returning before base.Update also holds back the base class's per-frame work until the
		// demo is shown.
		if(!IsPlayAnim) return;

		base.Update();

		// アニメーションが終了してたら次へ移行.
		if(IsFinishedCameraAnimation() || IsFinishedCameraAnimator())
		{
			// The flag is cleared first so the broadcast and the phase start happen only once.
			IsPlayAnim = false;

			DRBattleUtility.Inst.BroadcastMessageForControllers("OnFinishedStartDemo", gameObject, SendMessageOptions.DontRequireReceiver);
			DRPhaseManager.Inst.StartBattleStartPhase();
		}
	}

	// クエスト開始デモオブジェクトに入っているアニメーションが終了してるかどうか.
	private bool IsFinishedCameraAnimation()
	{
		if(DemoAnim == null) return false;
		
		// With a legacy Animation, the demo counts as finished once no clip is playing.
		return !(DemoAnim.isPlaying);
	}

	// クエスト開始デモオブジェクトに入っているアニメーターが終了してるかどうか.
	private bool IsFinishedCameraAnimator()
	{
		if(DemoAnimator == null) return false;

		for(int i = 0; i < DemoAnimator.layerCount; ++i)
		{
			// normalizedTime reaches 1.0 when a state has played through once. For example, if any
			// layer is at 0.6 the demo keeps running; the method returns true only when every
			// layer is at 1.0 or more.
			if(DemoAnimator.GetCurrentAnimatorStateInfo(i).normalizedTime < 1.0f)
			{
				return false;
			}
		}

		return true;
	}
}
