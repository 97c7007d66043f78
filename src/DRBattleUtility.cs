/*
 * Holds the battle scene's shared object references and helper queries behind one MonoBehaviour
 * singleton, Inst, which Awake sets. Serialized fields wired in the Inspector hold the parents
 * under which shots, hits, effects, items, temporary 2D objects and trash are spawned, plus the
 * battle cameras and UI panels; other code reads them through getter-only properties. OnStartScene
 * resets the camera poses, reactivates the spawn parents and loads the effect option.
 * OnFinishScene destroys everything under those parents and releases assets, so the two bracket a
 * battle. The query methods read the enemy, player and phase manager singletons to pick nearest
 * targets, compute shot positions and report readiness.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public class DRBattleUtility : MonoBehaviour
{
	/// <summary>
	/// ここにはバトル内の参照を持たせる
	/// </summary>
	#region Reference

	[SerializeField]
	protected			GameObject						RefRootCtrlParentObj = null;
						/// <summary>
						/// Each Ref property is a getter over a serialized field that is null until
						/// assigned in the Inspector; the methods below dereference these without
						/// null checks, so every reference they touch must be wired in the scene.
						/// </summary>
						public GameObject				RefCtrlParentObj		{ get{ return RefRootCtrlParentObj; } }
	[SerializeField]
	protected			Transform						RefRootShotParentTrans = null;
						public Transform				RefShotParentTrans		{ get{ return RefRootShotParentTrans; } }
	[SerializeField]
	protected			Transform						RefRootShotHitParentTrans = null;
						public Transform				RefShotHitParentTrans	{ get{ return RefRootShotHitParentTrans; } }
	[SerializeField]
	protected			Transform						RefRootShotEffectTrans = null;
						public Transform				RefShotEffectTrans		{ get{ return RefRootShotEffectTrans; } }
	[SerializeField]
	protected			GameObject						RefRoot2DItemParentObj = null;
	[SerializeField]
	protected			GameObject						RefRoot3DCameraObj = null;
	[SerializeField]
	protected			GameObject						RefRoot3DMiddleCameraObj = null;
	[SerializeField]
	protected			GameObject						RefRoot3DForegroundCameraObj = null;
	[SerializeField]
	protected			GameObject						RefRoot3DBackgroundCameraObj = null;
	[SerializeField]
	protected			GameObject						RefRootPlayerParentObj = null;
	[SerializeField]
	protected 			GameObject						RefRootSkill2DParentObj = null;
	[SerializeField]
	protected 			GameObject						RefRootSkill3DParentObj = null;


	[SerializeField]
	protected			GameObject						RefRootSkillStartPopParentObj = null;
						public GameObject				RefSkillStartPopParentObj{ get{ return RefRootSkillStartPopParentObj; } }

	[SerializeField]
	protected			GameObject						RefRootUnitDropTargetObj = null;
						public GameObject				RefUnitDropTargetObj	 { get{ return RefRootUnitDropTargetObj; } }

						
	[SerializeField]
	protected			GameObject						RefRootUnitSoulIconObj = null;
						public GameObject				RefUnitSoulIconObj		{ get{ return RefRootUnitSoulIconObj; } }
						
	[SerializeField]
	protected			Transform						RefRootItemParentTrans = null;
						public Transform				RefItemParentTrans		{ get{ return RefRootItemParentTrans; } }
	[SerializeField]
	protected			GameObject						RefRootEquipItemIconObj= null;
						public GameObject				RefEquipItemIconObj		{ get{ return RefRootEquipItemIconObj; } }

	[SerializeField]
	protected			GameObject						RefRootPrefQuestStartDemo= null;
						public GameObject				RefPrefQuestStartDemo	 { get{ return RefRootPrefQuestStartDemo; } }
	[SerializeField]
	protected			GameObject						RefRootDemoParent 		 = null;
						public GameObject				RefDemoParent			 { get{ return RefRootDemoParent; } }
	[SerializeField]
	protected			GameObject						RefRootDemo2DParent 	 = null;
						public GameObject				RefDemo2DParent			 { get{ return RefRootDemo2DParent; } }
	
						public GameObject				RefPlayerParentObj		{ get{ return RefRootPlayerParentObj ; } }
						public GameObject				RefSkill2DParentObj		{ get{ return RefRootSkill2DParentObj; } }
						public GameObject				RefSkill3DParentObj		{ get{ return RefRootSkill3DParentObj; } }
						

	[SerializeField]
	protected			GameObject						RefWaveNumLabelPf 		= null;
						public GameObject				RefWaveNumLabel 		{ get{ return RefWaveNumLabelPf; } }

	[SerializeField]
	protected 			GameObject						RefRootTemp2DDefaultObj = null;
						public GameObject				RefTemp2DDefaultObj		{ get{ return RefRootTemp2DDefaultObj; } }
	[SerializeField]
	protected 			GameObject						RefRootTemp2DMiddleObj = null;
						public GameObject				RefTemp2DMiddleObj		{ get{ return RefRootTemp2DMiddleObj; } }
	[SerializeField]
	protected 			GameObject						RefRootTemp2DForegroundObj = null;
						public GameObject				RefTemp2DForegroundObj	{ get{ return RefRootTemp2DForegroundObj; } }

						
	[SerializeField]
	protected			UIPanel							RefRoot2DDefaultUIPanel 			= null;
						public UIPanel					Ref2DDefaultUIPanel					{ get{ return RefRoot2DDefaultUIPanel; } }
	[SerializeField]
	protected			UIPanel							RefRoot2DMiddleUIPanel 				= null;
						public UIPanel					Ref2DMiddleUIPanel					{ get{ return RefRoot2DMiddleUIPanel; } }
	[SerializeField]
	protected			UIPanel							RefRoot2DForegroundUIPanel 			= null;
						public UIPanel					Ref2DForegroundUIPanel				{ get{ return RefRoot2DForegroundUIPanel; } }

						public GameObject				Ref2DItemParentObj					{ get{ return RefRoot2DItemParentObj; } }
						public GameObject				Ref3DCameraObj						{ get{ return RefRoot3DCameraObj; } }
						public GameObject				Ref3DMiddleCameraObj				{ get{ return RefRoot3DMiddleCameraObj; } }
						public GameObject				Ref3DForegroundCameraObj			{ get{ return RefRoot3DForegroundCameraObj; } }
						public GameObject				Ref3DBackgroundCameraObj			{ get{ return RefRoot3DBackgroundCameraObj; } }
	[SerializeField]
	protected			Camera							RefRoot2DDefaultCamera				= null;
						public Camera					Ref2DDefaultCamera					{ get{ return RefRoot2DDefaultCamera; } }
	[SerializeField]
	protected			Camera							RefRoot2DMiddleCamera				= null;
						public Camera					Ref2DMiddleCamera					{ get{ return RefRoot2DMiddleCamera; } }
	[SerializeField]
	protected			Camera							RefRoot2DForegroundCamera			= null;
						public Camera					Ref2DForegroundCamera				{ get{ return RefRoot2DForegroundCamera; } }

	[SerializeField]
	protected			GameObject						RefRootBattleTrashParentObj = null;
						public GameObject				RefBattleTrashParentObj{ get{ return RefRootBattleTrashParentObj; } }

	[SerializeField]
	protected			Transform						RefRootSkillRangeParentTrans = null;
						public Transform				RefSkillRangeParentTrans{ get{ return RefRootSkillRangeParentTrans; } }
	[SerializeField]
	protected			Transform						RefRootEnemiesShadowParentTrans = null;
						public Transform				RefEnemiesShadowParentTrans{ get{ return RefRootEnemiesShadowParentTrans; } }
	[SerializeField]
	protected			Transform						RefRootTargetIconParentTrans = null;
						public Transform				RefTargetIconParentTrans{ get{ return RefRootTargetIconParentTrans; } }
	[SerializeField]
	protected 			GameObject						RefUnitShadowObj = null;
						public GameObject				RefUnitShadow{ get{ return RefUnitShadowObj; } }

	[SerializeField]
	protected 			GameObject					    RefRootFeverEffectParentObj = null;
						public GameObject               RefFeverEffectParentObj { get{ return RefRootFeverEffectParentObj; } }

    [SerializeField]
	protected           Camera RefRoot3DDefaultCamera = null;
						public Camera Ref3DDefaultCamera                    { get{ return RefRoot3DDefaultCamera; } }
	[SerializeField]
	protected           Camera RefRoot3DMiddleCamera = null;
						public Camera Ref3DMiddleCamera                     { get{ return RefRoot3DMiddleCamera; } }
	[SerializeField]
	protected           Camera RefRoot3DForegroundCamera = null;
						public Camera Ref3DForegroundCamera                 { get{ return RefRoot3DForegroundCamera; } }
	[SerializeField]
	protected           Camera RefRoot3DBackgroundCamera = null;
						public Camera Ref3DBackgroundCamera                 { get{ return RefRoot3DBackgroundCamera; } }

	#endregion

	/// <summary> 特殊クリア条件を管理するクラス </summary>
	private DRSpecialClearConditionManager SpccManager;
	/// <summary>
	/// Null until Awake runs, because the manager is created there and not at field initialisation.
	/// </summary>
	public DRSpecialClearConditionManager SpecialClearConditionManager { get{ return SpccManager; } }


	#region Property
	/// <summary>
	/// Counts direct children of the shot parent only; Unity's Destroy is deferred to the end of
	/// the frame, so right after ClearAllShots this still reports false until those children are
	/// actually removed.
	/// </summary>
	public bool			AreAllShotsClear{ get{ return (RefShotParentTrans.childCount <= 0); } }
	
	/// <summary>
	/// Reports readiness only when all six manager singletons exist and each reports its setup
	/// done; the phase manager contributes its sound-loaded flag rather than an initialisation
	/// flag.
	/// </summary>
	public bool			IsEndAllInitializeSetting
	{
		get
		{
			DREnemyManager enemyManager			= DREnemyManager.Inst;
			DRPlayerManager playerManager		= DRPlayerManager.Inst;
			DRBGCtrl		bgCtrl				= DRBGCtrl.Inst;
			DRPhaseManager	phaseManager		= DRPhaseManager.Inst;
			DRObjectRecycleManager	objRecManager  	= DRObjectRecycleManager.Inst;
			DRBattleItemManager itemManager        	= DRBattleItemManager.Inst;

			// A missing singleton returns false rather than throwing, so this can be polled every
			// frame while managers are still being created.
			if ((enemyManager == null) ||
				(playerManager == null) ||
				(bgCtrl == null) ||
				(phaseManager == null) ||
				(objRecManager == null) ||
				(itemManager == null))
			{
				//	どのマネージャが初期化されてない
				return false;
			}

			// The && chain stops at the first manager that is not yet ready.
			bool isEndAllSetInAll	=	enemyManager.IsEndInitializeSetting &&
										playerManager.IsEndInitializeSetting &&
										bgCtrl.IsEndInitializeSetting &&
										phaseManager.IsLoadedSound &&
										objRecManager.IsEndInitializeSetting &&
										itemManager.IsEndInitializeSetting;


			return isEndAllSetInAll;
		}
	}

	
	# region Active
	
	/// <summary>
	/// The checks run in order and the first failing one returns false, so the timer advances only
	/// with the leader skill initialised, the phase Active, an active player present, no enemy
	/// static skill running and active time not paused.
	/// </summary>
	public bool			IsCanUpdateActiveTimer
	{
		get
		{
			// The singletons are read without null checks, unlike IsEndAllInitializeSetting, so
			// this should be read only after initialisation is complete.
			if(!DRPlayerManager.Inst.IsInitLeaderSkill)								return false;
			if(DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)			return false;
			if(DRPlayerManager.Inst.ActivePlayerCtrl == null)						return false;
			if(DREnemyManager.Inst.IsUseStaticSkill)								return false;
			if(DRPlayerManager.Inst.PauseActiveTime)								return false;

			return true;
		}
	}
	
	#endregion

	/// <summary> エフェクトを削減するオプションの設定値 </summary>
	public bool IsCreateEffectFromReductionOption { get; private set; }
	
	#endregion
	
	
	public delegate void BattleUtilityUpdateDelegate();
	private event BattleUtilityUpdateDelegate _battleUtilityUpdateEventHandler;
	/// <summary>
	/// Subscribers are kept in the private backing event, so only this class can invoke them.
	/// </summary>
	public event BattleUtilityUpdateDelegate BattleUtilityUpdateEventHandler
	{
		add{ _battleUtilityUpdateEventHandler += value; }
		remove{ _battleUtilityUpdateEventHandler -= value; }
	}

	
	#region Singleton
	public static DRBattleUtility		Inst { get; protected set; }
	/// <summary>
	/// Each Awake overwrites Inst, so with more than one instance in the scene the last one to wake
	/// wins.
	/// </summary>
	private void Awake()
	{
		Inst = this;
		SpccManager = new DRSpecialClearConditionManager();
	}
	#endregion
	

	#region EventHander

	/// <summary> シーン開始時のイベント </summary>
	private void OnStartScene()
	{
		// The animation components are removed before the poses are written below, so leftover
		// camera animation cannot move the cameras off the defaults this method sets.
		DestroyCameraAnimComp(Ref3DCameraObj);
		DestroyCameraAnimComp(Ref3DMiddleCameraObj);
		DestroyCameraAnimComp(Ref3DForegroundCameraObj);
		DestroyCameraAnimComp(Ref3DBackgroundCameraObj);

		DestroyAnimComp(Ref3DDefaultCamera);
		DestroyAnimComp(Ref3DMiddleCamera);
		DestroyAnimComp(Ref3DForegroundCamera);
		DestroyAnimComp(Ref3DBackgroundCamera);

		// The four camera holder objects get the shared default local pose from DRConstant; the
		// Camera transforms themselves are reset to identity by ResetBattle3DCamera.
		Ref3DCameraObj.transform.localPosition = DRConstant.Battle3DCameraDefaultPosition;
		Ref3DMiddleCameraObj.transform.localPosition = DRConstant.Battle3DCameraDefaultPosition;
		Ref3DForegroundCameraObj.transform.localPosition = DRConstant.Battle3DCameraDefaultPosition;
		Ref3DBackgroundCameraObj.transform.localPosition = DRConstant.Battle3DCameraDefaultPosition;

		Ref3DCameraObj.transform.localRotation = DRConstant.Battle3DCameraDefaultRotation;
		Ref3DMiddleCameraObj.transform.localRotation = DRConstant.Battle3DCameraDefaultRotation;
		Ref3DForegroundCameraObj.transform.localRotation = DRConstant.Battle3DCameraDefaultRotation;
		Ref3DBackgroundCameraObj.transform.localRotation = DRConstant.Battle3DCameraDefaultRotation;

		ResetBattle3DCamera(Ref3DDefaultCamera);
		ResetBattle3DCamera(Ref3DMiddleCamera);
		ResetBattle3DCamera(Ref3DForegroundCamera);
		ResetBattle3DCamera(Ref3DBackgroundCamera);

		// These spawn parents are reactivated here because OnFinishScene and other code may leave
		// them inactive between battles.
		RefShotEffectTrans.gameObject.SetActive(true);
		RefShotParentTrans.gameObject.SetActive(true);
		RefShotHitParentTrans.gameObject.SetActive(true);
		RefItemParentTrans.gameObject.SetActive(true);
		RefTemp2DDefaultObj.SetActive(true);
		RefTemp2DMiddleObj.SetActive(true);
		
		// Loads the effect option before anything in the battle reads
		// IsCreateEffectFromReductionOption.
		InitIsCreateEffectFromReductionOption();

		// ヒントとコツページへのハッシュの生成
		{
			// Cached once per scene start from the player's current quest group and the player
			// data, for later use by other screens.
			this.HintsAndTipsPageHash = DRCommonUIUtility.SettingOrca(DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group, DRDataManager.Instance.UserManager.Player, null);
		}
	}

	/// <summary> フレーム毎の更新 </summary>
	private void Update()
	{
	}

	/// <summary> Animationコンポーネントを破棄する </summary>
	private void DestroyAnimComp(Camera cam)
	{
		// Destroy only marks the component for removal at the end of the frame, so it can still
		// exist during the rest of this frame.
		Animation anim = cam.GetComponent<Animation>();
		if(anim != null)
		{
			Destroy(anim);
			anim = null;
		}
	}

	/// <summary> DRCameraAnimCtrlを破棄する </summary>
	private void DestroyCameraAnimComp(GameObject obj)
	{
		DRCameraAnimCtrl anim = obj.GetComponent<DRCameraAnimCtrl>();
		if(anim != null)
		{
			Destroy(anim);
			anim = null;
		}
	}

	/// <summary> バトル画面のカメラをリセットする </summary>
	private void ResetBattle3DCamera(Camera cam)
	{
		// Local identity pose with unit scale, so the camera sits exactly on its holder object's
		// pose.
		cam.transform.localPosition = Vector3.zero;
		cam.transform.localRotation = Quaternion.identity;
		cam.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Tears down the battle in a fixed order: spawned objects under every parent, then asset
	/// disposal and unloading, then the skill range and target icon roots are hidden.
	/// </summary>
	private void OnFinishScene()
	{
		// Children are only queued for destruction here and disappear at the end of the frame.
		ClearAllShotEffects();
		ClearAllShotHits();
		ClearAllShots();
		ClearAllItems();
		ClearAll2DTempObj();
		ClearAllTrashObj();

		//	天井ハング対策用バグ回避処理
		DRUtility.DisposeAllTexture();
		DRUtility.DisposeAllPrefab();
		DRUtility.UnloadUnusedAssets();
		
		RefSkillRangeParentTrans.gameObject.SetActive(false);
		// Deactivates the parent of the target icon root, not the root itself, so everything under
		// that parent is hidden too.
		RefTargetIconParentTrans.parent.gameObject.SetActive(false);
	}
	
	#endregion
	
	#region InitializeMethod
	
	/// <summary>
	/// The option defaults to on: a missing key is written as 1 and saved, so the first read below
	/// yields true.
	/// </summary>
	private void InitIsCreateEffectFromReductionOption()
	{
		// キーが存在していない場合は初期値の1をセット
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.IsCreateBattleEffectSaveKey)) {
			DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, 1);
			DRPlayerPrefs.Save();
		}
		
		// オプションの保存値を読み込む
		IsCreateEffectFromReductionOption = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == 1;
	}

	#endregion
	
	#region UtilityMethod
	
	/// <summary>
	/// BroadcastMessage calls the named method on every MonoBehaviour of the controller parent and
	/// its children; the overload without options uses Unity's default of requiring a receiver.
	/// </summary>
	public void		BroadcastMessageForControllers(string               methodName){                                     RefCtrlParentObj.BroadcastMessage(methodName); }
	public void		BroadcastMessageForControllers(string               methodName, SendMessageOptions options){         RefCtrlParentObj.BroadcastMessage(methodName,            options); }
	public void		BroadcastMessageForControllers(string methodName,   object parameter, SendMessageOptions options){ RefCtrlParentObj.BroadcastMessage(methodName,  parameter, options); }
	
	/// <summary>
	/// Maps arrangement coordinates to the master battle field grid with a fixed index offset, for
	/// example PosH 0 and PosW 0 read bf[2,1]; an index that lands outside the array throws.
	/// </summary>
	public Vector3	GetEnemyArrangePos(int PosH,int PosW)
	{
		DRDataBattleField[,] bf=DRDataManager.Instance.MiscManager.BattleFields;
		return bf[PosH+2,PosW+1].Pos;
	}

	/// <summary>
	/// Empty until OnStartScene computes it.
	/// </summary>
	public string HintsAndTipsPageHash = string.Empty;

	/// <summary> 攻撃対象オブジェクトの中心位置が腰のあたりに来るようにオフセットする </summary>
	public Vector3 GetModelCenterOffset(DRData.EUnitSize size)
	{
		// Sizes without a case here, and S, both yield no offset; for example L shifts the centre
		// 1.5 along x and -1.0 along z.
		switch(size)
		{
		case DRData.EUnitSize.S: return new Vector3(  0.0f,  0.0f,  0.0f );
		case DRData.EUnitSize.M: return new Vector3(  0.5f,  0.0f, -0.5f );
		case DRData.EUnitSize.L: return new Vector3(  1.5f,  0.0f, -1.0f );
		case DRData.EUnitSize.LL:return new Vector3(  3.5f,  0.0f, -1.5f );
		}
		return Vector3.zero;
	}
	#endregion
	
	#region RefShotMethod
	
	/// <summary>
	/// Iterating a Transform visits its direct children; because Destroy is deferred, removing them
	/// inside the loop does not disturb the iteration.
	/// </summary>
	public void ClearAllShots()			{ foreach (Transform obj in RefShotParentTrans)			{ UnityEngine.Object.Destroy(obj.gameObject); } }	//	 全ての弾を消滅させる
	public void ClearAllShotEffects()	{ foreach (Transform obj in RefShotEffectTrans)			{ UnityEngine.Object.Destroy(obj.gameObject); } }	//	弾が消滅するときのエフェクト消滅させる
	public void ClearAllShotHits()		{ foreach (Transform obj in RefShotHitParentTrans)		{ UnityEngine.Object.Destroy(obj.gameObject); } }	//	 全てヒットを削除する
	public void ClearAllItems()			{ foreach (Transform obj in RefItemParentTrans)			{ UnityEngine.Object.Destroy(obj.gameObject); } }	//	 全てアイテムを削除する
	/// <summary>
	/// Clears all three temporary 2D layers, including the foreground one that OnStartScene does
	/// not reactivate.
	/// </summary>
	public void ClearAll2DTempObj()		{
		foreach (Transform obj in RefTemp2DDefaultObj.transform)			{ UnityEngine.Object.Destroy(obj.gameObject); }
		foreach (Transform obj in RefTemp2DMiddleObj.transform)				{ UnityEngine.Object.Destroy(obj.gameObject); }
		foreach (Transform obj in RefTemp2DForegroundObj.transform)			{ UnityEngine.Object.Destroy(obj.gameObject); }
	}	//	 全てのを削除する
	public void ClearAllTrashObj()
	{
		foreach( Transform obj in RefBattleTrashParentObj.transform)
		{
			UnityEngine.Object.Destroy( obj.gameObject);
		}
	}	//	 全てのを削除する

	/// <summary>
	/// An index at or past the child count returns null instead of throwing; for example with 3
	/// shots, index 3 returns null.
	/// </summary>
	public Transform	GetShotTransform(int	Index)
	{
		if(RefShotParentTrans.childCount <= Index)	return null;
		return RefShotParentTrans.GetChild(Index);
	}

	/// <summary>
	/// Same bounds rule as GetShotTransform, applied to the item parent.
	/// </summary>
	public Transform	GetItemTransform(int	Index)
	{
		if(RefRootItemParentTrans.childCount <= Index)	return null;
		return RefRootItemParentTrans.GetChild(Index);
	}
	
	public Transform	GetItemTransformbyType(DRConstant.ItemType	Type)
	{
		Transform t = null;
		// If no child matches, the result is null, so callers can treat non-null as a match.
		// With zero children it returns null.
		for( int i = 0 ; i < RefRootItemParentTrans.childCount ; i ++)
		{
			t = RefRootItemParentTrans.GetChild( i);
			// Unity's bool conversion treats a destroyed object as false, so children already
			// destroyed but not yet removed are skipped.
			if(t)
			{
				DRItemObserver ob = t.GetComponent<DRItemObserver>();
				// A child without a DRItemObserver is ignored rather than treated as a mismatch
				// error.
				if( ob && ob.ItemType == Type)
				{
					return t;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first direct item child, in sibling order, whose own hierarchy holds an item
	/// component whose master data has the ComboShot drop type.
	/// </summary>
	public Transform	GetGreadShotItem()
	{
		foreach( Transform t in RefRootItemParentTrans)
		{
			// GetComponentInChildren also checks the child itself, so the component may sit on t
			// or on any descendant of it.
			DRItemCompBase it = t.GetComponentInChildren<DRItemCompBase>();
			if( it && it.RefItemMaster != null && it.RefItemMaster.Type == DRData.EDropType.ComboShot)
			{
				return t;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the transform of the found component, which can be a descendant of the direct child
	/// rather than the child itself.
	/// </summary>
	public Transform	GetGreadShot()
	{
		foreach( Transform t in RefRootShotParentTrans)
		{
			DRPlayerComboShot s = t.GetComponentInChildren<DRPlayerComboShot>();
			if( s)
			{
				return s.transform;
			}
		}
		return null;

	}
	
	#endregion
	
	#region DRBattleEnemyManager

	/// <summary>
	/// Searches appeared enemies, then escaping enemies, then servants, skipping dying ones, and
	/// keeps the closest by local-position distance; it returns null outside the Active phase, for
	/// a null transform, or when no live enemy exists.
	/// </summary>
	public DREnemyCtrlBase NowNearestEnemy(Transform ObjTransform)
	{
		// 攻撃フェイズでなければ生成しない
		if(DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ) return null;

		//	渡されてきたTransformの近い敵を持ってくる
		if(ObjTransform == null)	return null;

		// -1 marks that no candidate has been seen yet, since a real distance is never negative.
		float closeDistance = -1.0f;//近い敵の距離
		DREnemyCtrlBase closeEnemy = null; //プレイヤー自らが攻撃対象を定めるとき用に返しておく近い敵

		DREnemyManager EnemyMng		= DREnemyManager.Inst;
		
		List<DREnemyManager.EnemyCtrlInfo>	enemies	= EnemyMng.WaveInfo.AppearedInfos;
		foreach(DREnemyManager.EnemyCtrlInfo enemy in enemies)
		{
			if(enemy.Ctrl.IsDying)	continue;

			// The value compared is the plain straight-line distance from Vector3.Distance,
			// measured in local positions, so it only compares correctly when both transforms
			// share a parent space.
			float DistancePow = Vector3.Distance(enemy.Ctrl.MyTransform.localPosition,ObjTransform.localPosition);

			// A strict greater-than keeps the earlier candidate on ties; for example enemies at
			// distances 3 and 3 keep the first, and then one at 5 does not replace it.
			if((closeDistance == -1.0f) ||
				(closeDistance > DistancePow))
			{
				closeEnemy = enemy.Ctrl;
				closeDistance = DistancePow; 
			}
		}
		// Escape entries are controllers themselves, so the check reads IsDying directly instead
		// of going through Ctrl.
		if(EnemyMng.WaveInfo.EscapeInfos.Count > 0)
		{
			foreach(DREnemyCtrlBase enemy in EnemyMng.WaveInfo.EscapeInfos)
			{
				if(enemy.IsDying)	continue;

				float DistancePow	=	Vector3.Distance(enemy.MyTransform.localPosition,ObjTransform.localPosition);

				if((closeDistance == -1.0f) || (closeDistance > DistancePow))
				{
					closeEnemy		=	enemy;
					closeDistance	=	DistancePow; 
				}
			}
		}
		// Servants are compared against the same running minimum, so a servant wins only when it
		// is strictly closer than every enemy already seen.
		if( EnemyMng.WaveInfo.AppearedServants.Count > 0)
		{
			foreach( DREnemyManager.EnemyCtrlInfo enemy in EnemyMng.WaveInfo.AppearedServants)
			{
				if(enemy.Ctrl.IsDying)	continue;

				float DistancePow = Vector3.Distance(enemy.Ctrl.MyTransform.localPosition,ObjTransform.localPosition);
				
				if((closeDistance == -1.0f) || (closeDistance > DistancePow))
				{
					closeEnemy		=	enemy.Ctrl;
					closeDistance	=	DistancePow; 
				}
			}
		}

		return closeEnemy;
	}
	
	#endregion
	#region SpecialShot

	/// <summary>
	/// Picks the nearest live, collidable enemy special shot under the shot parent that is not
	/// behind the given transform; it returns null outside the Active phase, for a null transform,
	/// or when no shot qualifies.
	/// </summary>
	public DREnemySpecialShot NowNearestEnemySpecialShot(Transform ObjTransform)
	{
		// 攻撃フェイズでなければ生成しない
		if(DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ) return null;
		
		//	渡されてきたTransformの近い敵を持ってくる
		if(ObjTransform == null)	return null;
		
		float closeDistance = -1.0f;//近い敵の距離
		DREnemySpecialShot closeEnemy = null; //プレイヤー自らが攻撃対象を定めるとき用に返しておく近い敵
		
		// Reads through Inst rather than this, and GetComponentsInChildren without arguments
		// returns components on active objects only.
		DREnemySpecialShot[]	Shots	= Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>();

		foreach(DREnemySpecialShot enemy in Shots)
		{
			if(enemy.IsCollision == false)	continue;
			if(enemy.IsDying)	continue;

			//	自機より奥（奥が-なので）だったら対象としない
			if(enemy.MyTransform.localPosition.z < ObjTransform.localPosition.z)	continue;
			
			float DistancePow = Vector3.Distance( enemy.MyTransform.localPosition, ObjTransform.localPosition);
			
			if((closeDistance == -1.0f) || (closeDistance > DistancePow))
			{
				closeEnemy = enemy;
				closeDistance = DistancePow; 
			}
		}
		
		return closeEnemy;
	}

	#endregion

	#region DRBattleShot

	/// <summary>
	/// キャラクターの発射座標を計算
	/// </summary>
	public Vector3 CalcCharacterShootPosition(DRCharacterCtrlBase Ctrl, DRDataGun GunData)
	{
		// The x and z launch axes are each either left as the character's position, offset from
		// it, or replaced outright; for example a character at (2, 0, 5) with X Relative 1 and Y
		// Absolute 10 shoots from (3, BattleShotHeight, 10).
		Vector3 pos = Ctrl.MyTransform.localPosition;
		//	X座標
		switch(GunData.CoordinateXType)
		{
		case DRData.ECoordinateType.None:
			break;
		case DRData.ECoordinateType.Relative:	pos.x  	=	pos.x  	+	GunData.LaunchingCoordinatesX;	
			break;
		case DRData.ECoordinateType.Absolute:	pos.x	=	GunData.LaunchingCoordinatesX;	
			break;
		}
		
		//	Y座標
		switch(GunData.CoordinateYType)
		{
		case DRData.ECoordinateType.None:
			break;
		// The gun data's Y coordinate drives world z, because shots travel on the x-z plane.
		case DRData.ECoordinateType.Relative:	pos.z  	=	pos.z  	+	GunData.LaunchingCoordinatesY;
			break;
		case DRData.ECoordinateType.Absolute:	pos.z  	=	GunData.LaunchingCoordinatesY;
			break;
		}
		//	Z座標は常に固定
		pos.y = DRConstant.BattleShotHeight;
		return pos;
	}

	/// <summary>
	/// True only when the enemy is inside a damage amplify field and that field belongs to this
	/// exact player object, matched by Unity instance ID.
	/// </summary>
	public bool IsDamageAmplifyEnable(DRPlayerCtrl playerCtrl, DREnemyCtrlBase enemyCtrl)
	{
		return enemyCtrl.IsInDamageAmplifyField && (enemyCtrl.DamageAmplifyFieldOwnerID == playerCtrl.GetInstanceID());
	}

	/// <summary>
	/// Same rule as the enemy overload, applied to an enemy special shot.
	/// </summary>
	public bool IsDamageAmplifyEnable(DRPlayerCtrl playerCtrl, DREnemySpecialShot enemySpecialShot)
	{
		return enemySpecialShot.IsInDamageAmplifyField && (enemySpecialShot.DamageAmplifyFieldOwnerID == playerCtrl.GetInstanceID());
	}
	#endregion

	#region SkillIcon
	/// <summary>
	/// 非注目中のスキルアイコンを可能な限り指定した親、レイヤーにを
	/// </summary>
	public void SwitchUnfocusedEnemySkillIconLayer(DREnemyCtrlBase skillUser, Transform parent, UIPanel outPanel, UIPanel inPanel)
	{

		//	現在ウェーブ出現中の敵のスキルアイコンのレイヤーを変更
		var man = DREnemyManager.Inst;
		// Appeared enemies are skipped when they have no skill in use, when they are the skill
		// user, or, when a skill user is given, when they are coop members; a null skillUser
		// therefore re-layers coop members as well.
		for (int i = 0; i < man.WaveInfo.AppearedInfos.Count; i++)
		{
			var info = man.WaveInfo.AppearedInfos[i];
			if(info.Ctrl.UseSkill == null)	continue;
			if(info.Ctrl == skillUser)		continue;
			//スキル使用者がlbの場合は味方も変えない
			if(skillUser && info.Ctrl.IsCoopMember)	continue;
			// SkillIconAnim is dereferenced without a null check here, whereas the loops below
			// check it.
			info.Ctrl.SkillIconAnim.SetLayer(parent, outPanel, inPanel);
		}

		//	敵ウェーブ完了後にも、敵スキル演出があるようなので
		//	現在ウェーブ出現中と敵のアイコンやレイヤーを変更
		for (int i = 0; i < man.WaveInfo.EscapeInfos.Count; i++)
		{
			// Escaping enemies without a skill icon are skipped, as in the servant loop below.
			if(man.WaveInfo.EscapeInfos[i].SkillIconAnim != null)
			{
				man.WaveInfo.EscapeInfos[i].SkillIconAnim.SetLayer(parent, outPanel, inPanel);
			}
		}

		// 期間限定対応の召喚コマンド用
		for (int i = 0; i < man.WaveInfo.AppearedServants.Count; i++)
		{
			// Servants are filtered only on having a skill icon, not on the skill user or coop
			// status.
			var EnemyCtrl = man.WaveInfo.AppearedServants[i].Ctrl;
			if(EnemyCtrl.SkillIconAnim != null)
			{
				man.WaveInfo.AppearedServants[i].Ctrl.SkillIconAnim.SetLayer(parent, outPanel, inPanel);
			}
		}
	}
	#endregion

	#region NGUIObject

	/// <summary>
	/// NGUIオブジェクトのレイヤーを手動で設定（子のレイヤーも変える）
	/// GameObject.SetActive(false/true)によりNGUI側でもレイヤー情報を更新させる処理内包
	/// </summary>
	/// <param name="target">The target.</param>
	/// <param name="parent">The parent.</param>
	/// <param name="outPanel">Out panel.</param>
	/// <param name="inPanel">In panel.</param>
	public void SetNGUIObjectLayer(GameObject target, Transform parent, UIPanel outPanel, UIPanel inPanel)
	{
		//親を再設定
		target.transform.parent = parent;

		//子レイヤーも引き連れてLayerChange
		DRUtility.SetLayer(parent, inPanel.gameObject.layer);

		//レイヤー情報を更新させるために一度off/on
		target.SetActive(false);
		// The off-on toggle makes NGUI re-register the widgets under the new layer and parent.
		target.SetActive(true);
	}
	#endregion

	#region DRCommonUISystem

	/// <summary>
	/// 初回チュートリアル以外のバトル開始時（配置画面・PtSetupBase画面）の[SharedUI]以外の、CommonSystemUIの前処理。
	/// バトルシーン遷移後、CommonSystemUIの初期化完了後に呼出タイミング。
	/// ここでは、Backgroundの無効化、SharedUIの無効化、TutorialUIの無効化をおこなう。
	/// ※初回チュートリアル時は、Frameが必要になるため初回チュートリアル以外としている。
	/// </summary>
	public void InitializeCommonUIBattleSetting()
	{
		// Only runs after the tutorial is finished, so during the first tutorial the common UI
		// stays as it is; this disables the background, shared and tutorial UIs.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;

		// The three calls are independent, so their order does not matter.
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, false);
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, false);
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.TutorialUI, false);
	}

	/// <summary>
	/// バトルシーン遷移前、フェードアウト直前（BPEndGame直前のクエストクリア・フェードイン開始時点）の[SharedUI]以外の、CommonSystemUIの終了処理。
	/// ここでは、Backgroundの有効化、SharedUIの有効化をおこなう。
	/// ※Battleシーンに戻るため、BattleByTutorial画面初回表示処理「RefreshTutorialBG」でTutorialUIが表示される。もしくは、リザルト画面にてTutorialUIは表示処理される。
	/// ※フレームワーク側で、時間差でCommonSystemUI.SetActiveG(false)されるため一旦、強制的に表示状態。
	/// </summary>
	public void FinalizeCommonUIBattleSetting()
	{
		// Restores only the background and shared UIs that the initialise step turned off; the
		// tutorial UI is left hidden here.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;

		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
		DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
	}

	/// <summary>
	/// バトルシーンを続けてプレイ時、（Reset前に初回の[BattleByTutorial]or[BattleContinue]、もしくはリザルト[Result9][BonusStory]からの再チャレンジで、[BattleContinue]）の[SharedUI]以外の、CommonSystemUIの前処理。
	/// BPEndGame直後・ResultEnemyで敵のアニメでも使用していない状態だが、場当たり的に処理する必要になったら追加する。
	/// ここでは、特になにもおこなわない。
	/// ※悠長に使わないと想定している(PtSetupBaseから抜けて、ResultHeadでPtSetupBase再度呼出できないため)
	/// </summary>
	public void InitializeCommonUIBattleSettingOnContinue()
	{
		// Only the tutorial guard exists here, so this returns without changing any UI.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;
	}

	/// <summary>
	/// バトルシーンを続けてプレイ時、（Reset前に初回の[BattleByTutorial]or[BattleContinue]、もしくはリザルト[Result9][BonusStory]からの再チャレンジで、[BattleContinue]）の[SharedUI]以外の、CommonSystemUIの前処理。
	/// ここでは、特になにもおこなわない。
	/// ※悠長に使わないと想定している(PtSetupBaseから抜けて、ResultHeadでPtSetupBase再度呼出できないため)
	/// </summary>
	public void FinalizeCommonUIBattleSettingOnContinue()
	{
		// Same guard with no further work, kept as the counterpart to the continue initialise
		// step.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;
	}
		
	/// <summary>
	/// リザルト画面開始直前の[SharedUI]以外の、CommonSystemUIの前処理。
	/// ここでは、特になにもおこなわない。
	/// ※Battle初回チュートリアルのときは、ResultHead次の再表示BG作成が特に問題になるため、Result上で前処理後始末が困難。リザルトシーンに戻るタイミングで、前処理を実施する必要がある。
	/// ※そのため、バトル用初回チュートリアルに場合も、[Result5]のバトル画面が切り替わるタイミングで[Result6]CommonSystemUIの設定をおこなう必要があることに注意。
	/// </summary>
	public void InitializeCommonUIBattleSettingOnResult()
	{
		// Returns after the tutorial guard without changing any UI.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;
	}

	/// <summary>
	/// バトルシーンにおいて、[SkillWarning]前処理をおこなう。
	/// ここでは、特になにもおこなわない。
	/// </summary>
	public void InitializeCommonUIBattleSettingOnSkillWarning()
	{
		// The skill warning pre-step only runs the tutorial guard.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;
	}

	/// <summary>
	/// バトルシーンにおいて、[SkillWarning]後の後始末処理をおこなう。
	/// ここでは、特になにもおこなわない。
	/// </summary>
	public void FinalizeCommonUIBattleSettingOnSkillWarning()
	{
		// The skill warning post-step only runs the tutorial guard, matching its pre-step.
		var tut = DRDataManager.Instance.MiscManager.Tutorial;
		if (tut == null || !tut.IsFinishedTutorial) return;
	}
	#endregion
}
