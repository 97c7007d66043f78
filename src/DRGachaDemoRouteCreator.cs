/*
 * Plays a gacha draw effect sequence from fixed timings and then spawns the result icon prefab.
 * Awake reads the selected gacha type from DRTemporaryGameData, derives a rank from the draw
 * results, fills DemoRouteParam with the effect IDs for that gacha family and starts a sound. Each
 * Update advances CurrentDropDemoTime, and PlayDemoRoute spawns each timeline's effect once its
 * delay has passed. For RareGacha and RareContinuationGacha, the timeline stays frozen until an
 * outside caller runs RareGachaInitialize, then OnStartEnergyCharge on press, then
 * OnStartRareGachaDropDemo on release, in that order, because each step uses objects the previous
 * one created.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ガチャデモをエフェクトを生成して、再生するクラス
/// </summary>
public class DRGachaDemoRouteCreator : MonoBehaviour {
	/// <summary>
	/// エフェクトリソースID
	/// </summary>
	private enum ResourceId {
		/// <summary>
		/// The -1 value marks "no effect": PlayResource returns early for it without setting its
		/// played flag, so a timeline left at None never counts as played.
		/// </summary>
		ResourceIdNone = -1,
		/// <summary>
		/// The five energy charge IDs map, in declaration order, to indices 0 to 4 of
		/// RefPref_EnergyChargeEffectList through the explicit switch in CreateResource, not
		/// through their numeric values.
		/// </summary>
		RareGachaBackgroundEffect,		//レア(蘇生)ガチャ：背景
		RareGachaStartEnergyChargeEffect,	//レア(蘇生)ガチャ：開始直後のエネルギーチャージ
		RareGachaChargingEffect,		//レア(蘇生)ガチャ：エネルギーチャージ中
		RareGachaFinishedEnergyChargeEffect,        //レア(蘇生)ガチャ：エネルギーチャージ完了エフェクト
		RareGachaFinishedEnergyChargeFlashEffect,       //レア(蘇生)ガチャ：エネルギーチャージ完了エフェクト(フラッシュ時)
		/// <summary>
		/// Drop symbol IDs map to RefPref_DropSymbolEffectList indices 0 (friend), 1 (ticket) and 2
		/// (rare) in CreateResource.
		/// </summary>
		DropSymbolFriendEffect,      //雪の結晶の缶
		DropSymbolTicketEffect,      //星の結晶の缶
		DropSymbolRerEffect,         //心の結晶の缶
		/// <summary>
		/// The start base IDs map to RefPref_StartBaseEffectList indices 0 to 5 in declaration
		/// order, and the fix pattern IDs below map to RefPref_FixPatternEffectList indices 0 to 4.
		/// </summary>
		StartBaseFrendEffect,       //銅のガチャ機
		StartBaseTicketEffect,       //銀のガチャ機
		StartBaseSilverEffect,      //鉄のガチャ機
		StartBaseGoldEffect,        //金のガチャ機
		StartBaseRainbowEffect,     //虹のガチャ機
		StartBaseRedEffect,         //赤いガチャ機
		FixPatternFrendEffect,   //フレンドガチャ
		FixPatternTicketEffect,  //チケットガチャ
		FixPatternSilverEffect,  //鉄
		FixPatternGoldEffect,    //金
		FixPatternRainbowEffect,   //虹
		UnitOpenShineEffect,       //ユニット登場
	}

	/// <summary>
	/// タイムライン
	/// </summary>
	private enum TimelineType {
		/// <summary>
		/// Each value is an index into IsPlayResource, which is sized UnitOpenShine + 1, so
		/// UnitOpenShine must remain the last member.
		/// </summary>
		DemoCamera,         //カメラの動き
		DropSymbol,         //落下するずっと光る缶
		StartBase,          //ガチャを開始する機体演出
		SwitchSymbolThunder,    //電撃を纏うスイッチ部分
		MixPatternWin,          //窓のビカビカ
		MixPatternTop,          //上のぐるぐる部分
		MixPatternBottom,       //下のキラキラ部分
		FixPattern,             //出現演出
		UnitOpenShine,          //ユニット登場時の光
	}

	/// <summary>
	/// デモ演出に使用するデータ
	/// </summary>
	class DemoRouteData {
		//カメラ演出開始遅延
		public float CameraAnimDelay = 0f;
		//カメラ演出持続時間
		public float CameraAnimDuration = 6.83f;
		//缶落下演出開始遅延
		public float DropSymbolDelay = 0f;
		//缶落下演出持続時間
		public float DropSymbolDuration = 3.0f;
		//落下するリソース
		public ResourceId DropSymbolId = ResourceId.ResourceIdNone;
		//いろいろ演出開始遅延
		public float StartBaseDelay = 0f;
		//いろいろ演出持続時間
		public float StartBaseDuration = 6.83f;
		//生成するオブジェクトのリソースID
		public ResourceId StartBaseId = ResourceId.ResourceIdNone;
		//固定演出開始遅延
		public float FixPatternDelay = 2.55f;
		//固定演出持続時間
		public float FixPatternDuration = 2.67f;
		//固定演出オブジェクトのリソースID
		public ResourceId FixPatternId = ResourceId.ResourceIdNone;
		//ユニット演出開始遅延
		public float UnitOpenShineDelay = 5.2f;
		//ユニット演出持続時間
		public float UnitOpenShineDuration = 1.83f;
		//ユニット演出オブジェクトのリソース
		public ResourceId UnitOpenShineId = ResourceId.ResourceIdNone;
		//アニメーション終了時間
		public float AnimAllEndTime = 6.83f;
	}

	/// <summary>
	/// ユニット登場エフェクトリソース
	/// </summary>
	[SerializeField]
	private GameObject RefPref_UnitOpenShine_effect;

	//エネルギーチャージ演出で使用している物
	[SerializeField]
	private List<GameObject> RefPref_EnergyChargeEffectList = new List<GameObject>();
	/// <summary>
	/// Played once by RareGachaInitialize when the energy charge stage opens.
	/// </summary>
	[SerializeField]
	private AnimationClip RefRareGachaStartCameraAnimationClip;
	/// <summary>
	/// OnStartEnergyCharge switches this clip to looping, and OnStartRareGachaDropDemo stops it.
	/// </summary>
	[SerializeField]
	private AnimationClip RefChargeShakeCameraAnimationClip;

	//通常ガチャで使用しているリソース
	[SerializeField]
	private List<GameObject> RefPref_DropSymbolEffectList = new List<GameObject>();
	/// <summary>
	/// Index order must match the StartBase cases in CreateResource, and the list needs at least
	/// six entries for the red base.
	/// </summary>
	[SerializeField]
	private List<GameObject> RefPref_StartBaseEffectList = new List<GameObject>();
	/// <summary>
	/// Index order must match the FixPattern cases in CreateResource, which read indices 0 to 4.
	/// </summary>
	[SerializeField]
	private List<GameObject> RefPref_FixPatternEffectList = new List<GameObject>();
	/// <summary>
	/// Started by PlayCameraResource on the first timeline tick, because CameraAnimDelay is 0.
	/// </summary>
	[SerializeField]
	private AnimationClip RefGachaDropCameraAnimationClip;

	/// <summary>
	/// Instantiated once under this object in the first Update after the UnitOpenShine effect has
	/// spawned.
	/// </summary>
	[SerializeField] private GameObject RefPref_GachaDemoIcon;

	/// <summary>
	/// デモ情報
	/// </summary>
	private DemoRouteData DemoRouteParam = new DemoRouteData();

	/// <summary>
	/// アニメーション開始から数えたタイマー
	/// </summary>
	private float CurrentDropDemoTime = 0f;
	/// <summary>
	/// リソース生成フラグ
	/// </summary>
	private bool[] IsPlayResource = new bool[(int)TimelineType.UnitOpenShine + 1];
	/// <summary>
	/// 全ての演出終了フラグ
	/// </summary>
	private bool IsEnd = false;
	/// <summary>
	/// ユニット登場エフェクトのレア度
	/// </summary>
	private int UnitRank = 0;
	/// <summary>
	/// ガチャの種類
	/// </summary>
	private DRConstant.SelectGachaTypeID GachaType = DRConstant.SelectGachaTypeID.None;
	/// <summary>
	/// Cached in Awake and used as the parent for every timeline effect, so destroying this object
	/// also removes them.
	/// </summary>
	private Transform MyTransform = null;
	/// <summary>
	/// エネルギーチャージ演出で使用する変数
	/// </summary>
	private bool IsWaitRareGachaCharge = false;
	/// <summary>
	/// エネルギーチャージの背景テクスチャ
	/// </summary>
	private GameObject RareGachaBackgroundObj = null;
	/// <summary>
	/// エネルギーチャージ開始演出オブジェクト
	/// </summary>
	private GameObject RareGachaStartEnergyChargeEffectObj = null;
	/// <summary>
	/// エネルギーチャージ中演出オブジェクト
	/// </summary>
	private GameObject RareGachaEnergyChargingEffectObj = null;
	/// <summary>
	/// エネルギーチャージ終了演出オブジェクト
	/// </summary>
	private GameObject RareGachaFinishedEnergyChargeEffectObj = null;
	/// <summary>
	/// エネルギーチャージ終了演出フラッシュ
	/// </summary>
	private GameObject RareGachaFinishedEnergyChargeFlashEffectObj = null;


	/// <summary>
	/// エネルギーチャージボタンのスケール合わせに使うTweenScale
	/// </summary>
	private TweenScale EnergyChargeButtonTweenScale = null;
	/// <summary>
	/// Set true on press and false on release. Update adds frame time to PressTimeCounter while it
	/// is true.
	/// </summary>
	private bool IsPressChargeButton = false;
	/// <summary>
	/// Read by WaitEnergyChargeFlash to decide whether release must wait for the minimum charge
	/// time.
	/// </summary>
	private float PressTimeCounter = 0.0f;

	/// <summary>
	/// Holds the controller last found or added by AddCameraAnimComponent, so StopCameraAnimation
	/// can stop that camera's Animation.
	/// </summary>
	private DRCameraAnimCtrl CameraAnimationCtrl = null;

	////////////////////////////////////////////////////////////////////////////////
	// Monobehaviourの関数(起動時など)

	/// <summary>
	/// 起動時、デモを作成する
	/// </summary>
	void Awake() {
		// Awake must read GachaType before SetUnitRank, because SetUnitRank uses it to choose
		// between the highest rank and the first result. CreateDemoRoute must come after
		// SetUnitRank, because the rare route picks its effect from UnitRank.
		MyTransform = gameObject.transform;

		//ガチャの種類から設定する
		GachaType = DRTemporaryGameData.GachaResultData.SelectGachaType;
		// The rare types start in the waiting state, so Update does not advance the timeline until
		// the charge sequence clears this flag.
		IsWaitRareGachaCharge = ( GachaType == DRConstant.SelectGachaTypeID.RareGacha ||
									GachaType == DRConstant.SelectGachaTypeID.RareContinuationGacha );
		//レアリティを設定
		SetUnitRank();
		//演出ルートを作成する
		CreateDemoRoute();

        // The waiting loop sound is stopped in OnStartEnergyCharge. Other types get the normal
        // start sound at once, and rare types get it when WaitEnergyChargeFlash finishes.
        if (IsWaitRareGachaCharge)
        {
            SysGame.Sound.PlaySE("SE_Cmn_Gacha_FlortLP");
        }
        else
        {
            SysGame.Sound.PlaySE("SE_Cmn_Gacha00");
        }
	}

	////////////////////////////////////////////////////////////////////////////////
	// Monobehaviourの関数(毎フレーム)

	/// <summary>
	/// ボタン押下時間カウント
	/// </summary>
	void Update() {
		// The press counter keeps running during the rare wait, because this step comes before the
		// early return.
		if( IsPressChargeButton ) {
			PressTimeCounter += Time.deltaTime;
		}
//蘇生ガチャの時にはエネルギーチャージ演出を再生して呼ばれるまで演出は再生しない
		if (IsWaitRareGachaCharge) {
			// CurrentDropDemoTime is not advanced while waiting, so for rare gachas every delay
			// counts from the end of the charge flash. For example, FixPattern appears 2.55
			// seconds after that point.
			return;
		}
		// Delta time builds up here, so each timeline fires on the first frame whose total time
		// reaches its delay, not at that exact instant.
		CurrentDropDemoTime += Time.deltaTime;
		//演出を再生する
		PlayDemoRoute(MyTransform);
		//終了フラグがなければ
		if( IsPlayResource[(int)TimelineType.UnitOpenShine] == false ) {
			// This flag becomes true only when the UnitOpenShine effect spawns, at 5.2 seconds
			// with the default delay. A route whose UnitOpenShineId is None never sets it, so no
			// icon is created.
			return;
		}
		//最後の処理が終了していたら
		if( IsEnd ) {
			return;
		}
		//カードの作成は1回のみ
		DRUtility.Instantiate( RefPref_GachaDemoIcon, MyTransform );
		IsEnd = true;
	}

    private void OnDestroy()
    {
        // The flash effect is parented under the 2D middle object, not under this transform, so it
        // is destroyed here by hand. The timeline and charge effects are children of this object
        // and are removed with it.
        if (RareGachaFinishedEnergyChargeFlashEffectObj != null)
        {
            Destroy(RareGachaFinishedEnergyChargeFlashEffectObj);
        }
    }
	////////////////////////////////////////////////////////////////////////////////
	// 独自の関数

	/// <summary>
	/// 外部からエネルギーチャージ演出を開始する
	/// </summary>
	public void RareGachaInitialize() {
		//背景テクスチャ生成
		RareGachaBackgroundObj = CreateResource( ResourceId.RareGachaBackgroundEffect, gameObject.transform );
		//TweenScale
		EnergyChargeButtonTweenScale = RareGachaBackgroundObj.GetComponentInChildren<TweenScale>();
		// Simulate steps each particle system forward by 0.005 seconds, and Play then starts it.
		// The same pattern is used for every effect in this class.
		foreach( ParticleSystem Eff in RareGachaBackgroundObj.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}

		//エネルギーチャージ演出生成
		RareGachaStartEnergyChargeEffectObj = CreateResource( ResourceId.RareGachaStartEnergyChargeEffect, MyTransform );
		foreach( ParticleSystem Eff in RareGachaStartEnergyChargeEffectObj.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}
		//開始時のカメラアニメーション再生
		PlayCameraAnimation( RefRareGachaStartCameraAnimationClip );
	}

	/// <summary>
	/// 外部からエネルギーチャージ中演出を開始する
	/// </summary>
	public void OnStartEnergyCharge() {
        // Swaps the waiting loop sound for the button push sound and its loop. The loop is stopped
        // again on release.
        SysGame.Sound.StopSE("SE_Cmn_Gacha_FlortLP");
        SysGame.Sound.PlaySE("SE_Cmn_Gacha_Button_Push");
        SysGame.Sound.PlaySE("SE_Cmn_Gacha_Button_PushLP");

		// PressTimeCounter restarts at 0 on each press, so only the latest hold counts toward the
		// release threshold.
		IsPressChargeButton = true;
		PressTimeCounter = 0;

		// Only emission stops here. The object itself is destroyed later by WaitEnergyChargeFlash.
		foreach (ParticleSystem Eff in RareGachaStartEnergyChargeEffectObj.GetComponentsInChildren<ParticleSystem>()) {
			if (Eff == null) {
				continue;
			}
			Eff.Stop();
		}
        
		//蘇生ガチャのチャージ演出生成
		RareGachaEnergyChargingEffectObj = CreateResource( ResourceId.RareGachaChargingEffect, MyTransform );
		foreach( ParticleSystem Eff in RareGachaEnergyChargingEffectObj.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}

		//エネルギーチャージボタンにTweenScale     ボタン再度取得
		if( EnergyChargeButtonTweenScale == null ) { EnergyChargeButtonTweenScale = RareGachaBackgroundObj.GetComponentInChildren<TweenScale>(); }
		// Squashes the button's z scale from 1 to 0.45 over 0.08 seconds. WaitEnergyChargeFlash
		// plays the reverse on release.
		ButtonTweenScale(new Vector3( 1, 1, 1 ), new Vector3(1.0f, 1.0f, 0.45f));

		//カメラ微振動再生
		if( RefChargeShakeCameraAnimationClip != null ) {
			// The wrap mode is set on the clip asset, so the shake repeats until
			// StopCameraAnimation runs on release.
			RefChargeShakeCameraAnimationClip.wrapMode = WrapMode.Loop;
			PlayCameraAnimation( RefChargeShakeCameraAnimationClip );
		}
	}
	/// <summary>
	/// ボタンリリース、レアガチャの通常ガチャ演出開始
	/// </summary>
	public void OnStartRareGachaDropDemo() {
        // The camera shake is stopped before the coroutine, so the release sequence starts from a
        // still camera.
        SysGame.Sound.StopSE("SE_Cmn_Gacha_Button_PushLP");

		//微振動アニメ終了
		StopCameraAnimation();	// AddCameraAnimComponentしたときにPlayしているのでPlayの前にStopを入れる

		//待機状態でない
		IsPressChargeButton = false;

		// The coroutine adds the minimum wait, the finish effects and the flash, and then clears
		// IsWaitRareGachaCharge so Update starts the timeline.
		StartCoroutine( WaitEnergyChargeFlash() );
	}

	/// <summary>
	/// アニメーション再生終了時間取得
	/// </summary>
	public float GetAnimEndTime() {
		// Returns the fixed 6.83 seconds from DemoRouteData. It is not computed from the
		// individual timeline delays or durations.
		return DemoRouteParam.AnimAllEndTime;
	}

	/// <summary>
	/// エネルギーチャージ演出中
	/// </summary>
	public bool IsNowRareGachaChargeDemo() {
		// True only for rare gacha types, from Awake until the charge flash wait in
		// WaitEnergyChargeFlash ends.
		return IsWaitRareGachaCharge;
	}

	/// <summary>
	/// 全ての終了演出終了
	/// </summary>
	public bool IsAllEndDemo() {
		// Becomes true in the same Update that instantiates the result icon prefab.
		return IsEnd;
	}

	/// <summary>
	/// エフェクトを一定時間に再生を始める
	/// ただし生成するのは最初に来た時だけ ※生成して再生
	/// また、エフェクトを再生したら削除
	/// </summary>
	/// <param name="timeline">タイムラインの種類</param>
	/// <param name="id">リソースID</param>
	/// <param name="delay">再生開始タイミング(秒)</param>
	/// <param name="duration">継続時間</param>
	private void PlayResource(TimelineType timeline, ResourceId id, float delay, float duration) {
		// Each timeline fires once: after creation its IsPlayResource slot stays true. A None id
		// returns here every frame without setting the flag.
		if( ( id == ResourceId.ResourceIdNone ) || IsPlayResource[(int)timeline] ) {
			return;
		}
		//delayまで再生されない
		if ( CurrentDropDemoTime < delay ) {
			// For example, with FixPatternDelay 2.55, a frame at 2.50 seconds returns here, and
			// the first frame at or past 2.55 seconds spawns the effect.
			return;
		}

		//リソースをプレハブの子に生成
		GameObject TargetResource = CreateResource( id, MyTransform );
		//durationの時間後に削除
		Destroy( TargetResource, duration );
		//パーティクルがあるなら再生する
		foreach( ParticleSystem Eff in TargetResource.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}
		//リソースを生成したのでフラグをオン
		IsPlayResource[(int)timeline] = true;
	}
	/// <summary>
	/// カメラアニメーションを再生
	/// </summary>
	/// <param name="timeline">タイムラインの種類</param>
	/// <param name="delay">再生開始タイミング(秒)</param>
	/// <param name="duration">継続時間</param>
	private void PlayCameraResource(TimelineType timeline, float delay, float duration) {
		// Same one-shot rule as PlayResource, using the DemoCamera slot, but without an id check.
		if( IsPlayResource[(int)timeline] ) {
			return;
		}
		//delayまで再生されない
		if( CurrentDropDemoTime < delay ) {
			return;
		}
		//エフェクトのPlayタイミングでカメラアニメーションも始める
		if( RefGachaDropCameraAnimationClip != null ) {
			PlayCameraAnimation( RefGachaDropCameraAnimationClip );
		}
		//再生済みにする
		IsPlayResource[(int)timeline] = true;
	}
	/// <summary>
	/// 現在時間からエフェクトの再生タイミングを確認
	/// 再生タイミングであればエフェクトとカメラアニメーションを再生する
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	private void PlayDemoRoute(Transform parent) {
		//カメラアニメーション再生
		PlayCameraResource( TimelineType.DemoCamera, DemoRouteParam.CameraAnimDelay, DemoRouteParam.CameraAnimDuration );
		//缶エフェクトの再生判定
		PlayResource( TimelineType.DropSymbol,
						DemoRouteParam.DropSymbolId,
						DemoRouteParam.DropSymbolDelay,
						DemoRouteParam.DropSymbolDuration );
		//機体エフェクトと床エフェクトの判定
		PlayResource( TimelineType.StartBase,
						DemoRouteParam.StartBaseId,
						DemoRouteParam.StartBaseDelay,
						DemoRouteParam.StartBaseDuration );
		//出現エフェクトの判定
		PlayResource( TimelineType.FixPattern,
						DemoRouteParam.FixPatternId,
						DemoRouteParam.FixPatternDelay,
						DemoRouteParam.FixPatternDuration);
		//ユニット登場光の判定
		PlayResource( TimelineType.UnitOpenShine,
						DemoRouteParam.UnitOpenShineId,
						DemoRouteParam.UnitOpenShineDelay,
						DemoRouteParam.UnitOpenShineDuration);
	}
	/// <summary>
	/// エフェクトと一緒にカメラを動かすアニメーションを再生
	/// </summary>
	/// <param name="clip">クリップ</param>
	private void PlayCameraAnimation(AnimationClip clip) {
		// No camera means no animation. The caller's state is unchanged.
		GameObject camera = DRGachaGetDemoUIUtility.GetDemo3DCamera();
		if( camera != null ) {
			AddCameraAnimComponent( camera, clip );
		}
	}
	/// <summary>
	/// カメラ微振動アニメ終了
	/// </summary>
	private void StopCameraAnimation() {
		// Both checks return quietly if no camera animation has started yet.
		if( CameraAnimationCtrl == null ) {
			return;
		}
		if( CameraAnimationCtrl.Anim == null ) {
			return;
		}
		CameraAnimationCtrl.Anim.Stop();
	}
	/// <summary>
	/// カメラにアニメーションのコンポーネントを追加してアニメーション再生
	/// </summary>
	/// <param name="cameraObj">カメラオブジェクト</param>
	/// <param name="clip">クリップ</param>
	private void AddCameraAnimComponent( GameObject cameraObj, AnimationClip clip ) {
		// CameraAnimationCtrl is updated only when a camera object is given.
		if (cameraObj == null) {
			return;
		}
		// DRCameraAnimCtrl and Animation components are reused if the camera already has them,
		// and added only when missing.
		CameraAnimationCtrl = cameraObj.GetComponent<DRCameraAnimCtrl>();
		// Existing components on the camera are reused, and each is added only when missing, so
		// repeated calls do not stack components.
		if( CameraAnimationCtrl == null ) {
			CameraAnimationCtrl = cameraObj.AddComponent<DRCameraAnimCtrl>();
		}
		CameraAnimationCtrl.Anim = cameraObj.GetComponent<Animation>();
		if( CameraAnimationCtrl.Anim == null ) {
			CameraAnimationCtrl.Anim = cameraObj.AddComponent<Animation>();
		}
		// Returns without playing if the Animation component cannot be obtained even after adding
		// one.
		if( CameraAnimationCtrl.Anim == null ) {
			return;
		}
		// The clip is registered under its own name, so Play can select it by that name.
		CameraAnimationCtrl.Anim.AddClip( clip, clip.name );
		// Once is set on the Animation component for every call, including the looping shake clip.
		CameraAnimationCtrl.Anim.wrapMode = WrapMode.Once;
		// StopAll halts any clip playing on this Animation before the given clip starts.
		CameraAnimationCtrl.Anim.Play( clip.name, PlayMode.StopAll );
	}

	////////////////////////////////////////////////////////////////////////////////
	// ルートのタイムテーブルの作成

	/// <summary>
	/// ガチャ種類に応じたルートを作成する
	/// </summary>
	private void CreateDemoRoute() {
		//ガチャの種類毎に生成するオブジェクトのリソースを入れる
		switch( GachaType ) {
		//蘇生ガチャ(場合によって演出は違う)
		case DRConstant.SelectGachaTypeID.RareGacha:
		// Both rare types share one route. Their rank differs only in how SetUnitRank computes it.
		case DRConstant.SelectGachaTypeID.RareContinuationGacha:
			CreateRareGachaRoute();
			break;
		//フレンドガチャ
		case DRConstant.SelectGachaTypeID.FriendGacha:
		case DRConstant.SelectGachaTypeID.FriendContinuationGacha:
		// HighFriendGacha uses the same effects as the normal friend gacha.
		case DRConstant.SelectGachaTypeID.HighFriendGacha:
			CreateFriendRoute();
			break;
		//チケットガチャ(装備も)
		case DRConstant.SelectGachaTypeID.TicketGacha:
		case DRConstant.SelectGachaTypeID.TicketContinuationGacha:
		// Equipment ticket gachas reuse the ticket route. Their rank comes from equipment rarity,
		// but the ticket route does not use rank.
		case DRConstant.SelectGachaTypeID.EquipmentTicketGacha:
		case DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha:
			CreateTicketRoute();
			break;
		// Unlisted types leave every id at None: only the camera timeline runs, IsEnd stays false,
		// and no icon is created.
		default:
			break;
		}
	}
	/// <summary>
	/// 蘇生ガチャの演出
	/// </summary>
	private void CreateRareGachaRoute() {
		//生成するリソースID
		DemoRouteParam.DropSymbolId		= ResourceId.DropSymbolRerEffect;
		// The rare route always uses the red start base.
		DemoRouteParam.StartBaseId		= ResourceId.StartBaseRedEffect;
		//生成オブジェクトのレア度による違い
		switch( UnitRank ) {
		// Ranks 1 to 3 map to silver and rank 4 to gold. Every other value, including 0 or
		// anything above 4, falls to rainbow.
		case 1:
		case 2:
		case 3:
			DemoRouteParam.FixPatternId = ResourceId.FixPatternSilverEffect;
			break;
		case 4:
			DemoRouteParam.FixPatternId = ResourceId.FixPatternGoldEffect;
			break;
		default:
			DemoRouteParam.FixPatternId = ResourceId.FixPatternRainbowEffect;
			break;
		}
		// Every route uses the same unit appearance shine effect.
		DemoRouteParam.UnitOpenShineId	= ResourceId.UnitOpenShineEffect;
	}
	/// <summary>
	/// フレンドガチャの演出
	/// </summary>
	private void CreateFriendRoute() {
		//生成するリソースID
		DemoRouteParam.DropSymbolId		= ResourceId.DropSymbolFriendEffect;
		// Friend routes use the same index 0 slot across the drop, start base and fix pattern
		// lists.
		DemoRouteParam.StartBaseId		= ResourceId.StartBaseFrendEffect;
		DemoRouteParam.FixPatternId		= ResourceId.FixPatternFrendEffect;
		DemoRouteParam.UnitOpenShineId	= ResourceId.UnitOpenShineEffect;
	}
	/// <summary>
	/// チケットガチャの演出
	/// </summary>
	private void CreateTicketRoute() {
		//生成するリソースID
		DemoRouteParam.DropSymbolId		= ResourceId.DropSymbolTicketEffect;
		// Ticket routes take index 1 in each list.
		DemoRouteParam.StartBaseId		= ResourceId.StartBaseTicketEffect;
		DemoRouteParam.FixPatternId		= ResourceId.FixPatternTicketEffect;
		DemoRouteParam.UnitOpenShineId	= ResourceId.UnitOpenShineEffect;
	}

	////////////////////////////////////////////////////////////////////////////////
	// 演出で使用するリソースの生成

	/// <summary>
	/// デモで使われるリソースを生成する
	/// </summary>
	/// <param name="id">リソース元ID</param>
	/// <param name="parent">生成した親オブジェクト</param>
	/// <returns>生成したリソース</returns>
	private GameObject CreateResource(ResourceId id, Transform parent) {
		// Each case fixes an inspector list index, so reordering a list or shortening it below the
		// highest index used changes or breaks the effect spawned.
		switch( id ) {
		//蘇生ガチャの背景テクスチャ
		case ResourceId.RareGachaBackgroundEffect:
			return DRUtility.Instantiate( RefPref_EnergyChargeEffectList[0], parent );
		//蘇生ガチャ開始直後のエネルギーチャージ演出
		case ResourceId.RareGachaStartEnergyChargeEffect:
			return DRUtility.Instantiate( RefPref_EnergyChargeEffectList[1], parent );
		//蘇生ガチャのエネルギーチャージ演出
		case ResourceId.RareGachaChargingEffect:
			return DRUtility.Instantiate( RefPref_EnergyChargeEffectList[2], parent );
		//蘇生ガチャのチャージ終了演出
		case ResourceId.RareGachaFinishedEnergyChargeEffect:
			return DRUtility.Instantiate( RefPref_EnergyChargeEffectList[3], parent );
		//蘇生ガチャのチャージ終了演出(フラッシュ)
		case ResourceId.RareGachaFinishedEnergyChargeFlashEffect:
			return DRUtility.Instantiate( RefPref_EnergyChargeEffectList[4], parent );

		//フレンド缶落下
		case ResourceId.DropSymbolFriendEffect:
			return DRUtility.Instantiate( RefPref_DropSymbolEffectList[0], parent );
		//チケット缶落下
		case ResourceId.DropSymbolTicketEffect:
			return DRUtility.Instantiate( RefPref_DropSymbolEffectList[1], parent );
		//蘇生缶落下
		case ResourceId.DropSymbolRerEffect:
			return DRUtility.Instantiate( RefPref_DropSymbolEffectList[2], parent );

		//フレンド機体登場
		case ResourceId.StartBaseFrendEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[0], parent );
		//チケット機体登場
		case ResourceId.StartBaseTicketEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[1], parent );
		//レアガチャの（銀）機体登場
		case ResourceId.StartBaseSilverEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[2], parent );
		//レアガチャの（金）機体登場
		case ResourceId.StartBaseGoldEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[3], parent );
		//レアガチャの（虹）機体登場
		case ResourceId.StartBaseRainbowEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[4], parent );
		//蘇生ガチャの機体登場
		case ResourceId.StartBaseRedEffect:
			return DRUtility.Instantiate( RefPref_StartBaseEffectList[5], parent );

		//フレンドガチャ演出出現
		case ResourceId.FixPatternFrendEffect:
			return DRUtility.Instantiate( RefPref_FixPatternEffectList[0], parent );
		//チケットガチャ演出出現
		case ResourceId.FixPatternTicketEffect:
			return DRUtility.Instantiate( RefPref_FixPatternEffectList[1], parent );
		//レアガチャの（銀）演出出現
		case ResourceId.FixPatternSilverEffect:
			return DRUtility.Instantiate( RefPref_FixPatternEffectList[2], parent );
		//レアガチャの（金）演出出現
		case ResourceId.FixPatternGoldEffect:
			return DRUtility.Instantiate( RefPref_FixPatternEffectList[3], parent );
		//レアガチャの（虹）演出出現
		case ResourceId.FixPatternRainbowEffect:
			return DRUtility.Instantiate( RefPref_FixPatternEffectList[4], parent );

		//ユニット登場時演出
		case ResourceId.UnitOpenShineEffect:
			return DRUtility.Instantiate( RefPref_UnitOpenShine_effect, parent );

		default: break;
		};
		// Reached only for ResourceIdNone. PlayResource filters None out before calling here.
		return null;
	}
	/// <summary>
	/// 生成するエフェクトのレア度を設定する
	/// </summary>
	private void SetUnitRank() {
		//ユニットが生成される時
		if( DRTemporaryGameData.GachaResultData.IsUnitGacha ) {
			//全ユニットから最も高いレア度を探す
			if( GachaType == DRConstant.SelectGachaTypeID.RareContinuationGacha ) {
				// Keeps the highest rank, starting from 0. For example, ranks 3, 5, 4 give 3, then
				// 5, then 4 is skipped because 5 > 4. A tie simply writes the same value again.
				foreach( DRData.DRDataPlayerUnitInstance Unit in DRTemporaryGameData.GachaResultData.GachaResultUnitList ) {
					//最も高いレア度を記録
					if( UnitRank > Unit.Rank ) {
						continue;
					}
					UnitRank = Unit.Rank;
				}
			}
			//最初のユニットを取得する
			else {
				// Other unit gachas use only the first result's rank, which needs at least one
				// entry in the list.
				UnitRank = DRTemporaryGameData.GachaResultData.GachaResultUnitList[0].Rank;
			}
		}
		//装備が生成される
		else {
			//最初の装備を取得する
			UnitRank = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList[0].MasterEquipMent.Rarity;
		}
	}
	/// <summary>
	/// エネルギーチャージ終了演出を再生して通常演出へ進む
	/// </summary>
	private IEnumerator WaitEnergyChargeFlash() {
		//エネルギーチャージボタンにTweenScale ボタン再度取得
		if( EnergyChargeButtonTweenScale == null ) { EnergyChargeButtonTweenScale = RareGachaBackgroundObj.GetComponentInChildren<TweenScale>(); }
		// Releases the button back from z scale 0.45 to 1 over the same 0.08 seconds.
		ButtonTweenScale(new Vector3( 1, 1, 0.45f ), new Vector3(1, 1, 1));

		//指を離す時間が閾値以下なら閾値までwait
		if( PressTimeCounter <= DRGachaGetDemoUIUtility.WaitAfterChargeButtonReleaseTimer ) {
			// A hold up to the threshold waits the full threshold again, not the remaining time. A
			// longer hold continues at once.
			yield return new WaitForSeconds( DRGachaGetDemoUIUtility.WaitAfterChargeButtonReleaseTimer );
		}

		//エネルギーチャージ終了演出生成
        SysGame.Sound.PlaySE("SE_Cmn_Gacha_Button_Pull");

		// This object is created under MyTransform and not destroyed here, so it stays until this
		// object is destroyed.
		RareGachaFinishedEnergyChargeEffectObj = CreateResource( ResourceId.RareGachaFinishedEnergyChargeEffect, MyTransform );
		foreach( ParticleSystem Eff in RareGachaFinishedEnergyChargeEffectObj.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}
		//エネルギーチャージ終了フラッシュ演出生成
		RareGachaFinishedEnergyChargeFlashEffectObj = CreateResource( ResourceId.RareGachaFinishedEnergyChargeFlashEffect, DRGachaGetDemoUIUtility.GetDemo2DMiddle().transform );
		foreach( ParticleSystem Eff in RareGachaFinishedEnergyChargeFlashEffectObj.GetComponentsInChildren<ParticleSystem>() ) {
			if( Eff == null ) {
				continue;
			}
			Eff.Simulate( 0.005f );
			Eff.Play();
		}
		//エネルギーチャージ中演出終了
		foreach( ParticleSystem Eff in RareGachaEnergyChargingEffectObj.GetComponentsInChildren<ParticleSystem>() ) {
			// Charging particles stop emitting now. Their object is destroyed after the flash
			// wait.
			if( Eff == null ) {
				continue;
			}
			Eff.Stop();
		}

		//背景テクスチャとエネルギーチャージ演出破棄
		yield return new WaitForSeconds( DRGachaGetDemoUIUtility.WaitEnergyChargeFlashTimer );
		// Clearing the flag lets the next Update begin the drop timeline from CurrentDropDemoTime
		// 0.
		IsWaitRareGachaCharge = false;
		// The background, start effect and charging effect objects are removed together. The
		// finished effect and the flash stay.
		Destroy( RareGachaBackgroundObj );
		Destroy( RareGachaStartEnergyChargeEffectObj );
		Destroy( RareGachaEnergyChargingEffectObj );

        // Plays the same start sound that non-rare gachas play in Awake, at the moment their
        // timeline would begin.
        SysGame.Sound.PlaySE("SE_Cmn_Gacha00");
	}
	/// <summary>
	/// エネルギーチャージボタンのスケールをTweenさせる
	/// </summary>
	private void ButtonTweenScale(Vector3 from, Vector3 to) {
		// Returns quietly when no TweenScale was found under the background object.
		if ( EnergyChargeButtonTweenScale == null ) {
			return;
		}
		EnergyChargeButtonTweenScale.duration = 0.08f;
		EnergyChargeButtonTweenScale.from = from;
		EnergyChargeButtonTweenScale.to = to;
		// ResetToBeginning restarts from from, so a tween already running is replaced and not
		// continued.
		EnergyChargeButtonTweenScale.ResetToBeginning();
		EnergyChargeButtonTweenScale.Play( true );
	}
}
