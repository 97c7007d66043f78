/*
 * Runs a battle loading screen: two parent objects bob up and down in opposite directions, and a
 * slider with a label shows load progress. Callers first add to the total with AddLoadMaxValue,
 * then report progress with AddLoadedValue or AddLoadedSound, which set a target fraction. Update
 * eases the slider halfway toward that target each frame and writes its value as a percentage to
 * the label.
 */
using UnityEngine;
using DRData;

/// <summary>
/// バトルローディングシーン用グラフィック制御
/// </summary>
public class DRBattleLoadIconCtrl : MonoBehaviour {

    [SerializeField]
    private Transform
        RefOddParent;       //  移動するオブジェクトの親
    [SerializeField]
    private Transform
        RefEvenParent;       //  移動するオブジェクトの親
    [SerializeField]
    private UISlider
        RefGaugeSlider;      //  ロードゲージ一覧

    [SerializeField]
    private UILabel
        RefProgressLabel;

    /// <summary>
    /// Each Move step shifts a parent by 4 units on the local y axis.
    /// </summary>
    private static readonly Vector3
        MoveValue = new Vector3( 0 , 4.0f , 0 );

    private bool
        IsMoveOddUp;         //  奇数が上に行くか

    private bool
        IsLoadedSound;		 //	サウンドのロードが完了しているか？

	// ロード
	private float
		MaxValue,			//	最大値
		LoadedValue;		//	ロード済みの数値

    //  スライダーの現在値から目標地点までの
    //  補間値
    private const float
        Interpolate = 0.5f;

    //  スライダーの目標地点
    private float
        GaugeTargetValue;

    //
    //  MonoBehavior用関数
    //
    #region MonoBehavior用関数
    private void Awake () {
        // The method is invoked by its name string, first after 0.2 seconds and then every 0.2
        // seconds, and OnDestroy cancels it by the same name.
        InvokeRepeating( "Move" , 0.2f , 0.2f );
	}

	private void Update () {
        //  ゲージが目標地点まで収束するまでは
        //  ずっとその処理を行う
        float diff = RefGaugeSlider.value - GaugeTargetValue;
        // Snapping once the gap is under 0.01 ends the halving, which would otherwise go on in
        // ever smaller steps; from 0.2 toward 1 the value goes 0.6, 0.8, 0.9, 0.95 and so on until
        // it snaps.
        if ( ((diff < 0f)? -diff : diff) < 0.01f ) {
            RefGaugeSlider.value = GaugeTargetValue;
        } else {
            // The two weights sum to 1, so each frame closes half of the remaining gap.
            RefGaugeSlider.value = 
                ( RefGaugeSlider.value * Interpolate ) + 
                ( GaugeTargetValue * Interpolate );
        }

        RefProgressLabel.text = 
            string.Format( 
                Localization.Get("Loading_Progress") ,
                    (RefGaugeSlider.value * 100f).ToString("F2") ,
                    "100");
	}

    //  上下移動
    private void Move () { 
        // The flag flips after every step, so each parent swings between its start position and 4
        // units away from it.
        if ( IsMoveOddUp ) {
            RefOddParent.localPosition += MoveValue;
            RefEvenParent.localPosition -= MoveValue;
        } else {
            RefOddParent.localPosition -= MoveValue;
            RefEvenParent.localPosition += MoveValue;
        }
        IsMoveOddUp = !IsMoveOddUp;
    }

    private void OnDestroy () { 
        CancelInvoke( "Move" );
    }
    #endregion

    //  スライダーの値を操作する
    private void SetSliderValue () {
		// With a total of zero the target is left unchanged, which avoids dividing by zero.
		if ( MaxValue > 0 ) {
			GaugeTargetValue =
				LoadedValue / MaxValue;
		}
	}

	private void SetMax () {
		// Both the slider and the target jump to 1 at once, with no easing.
		RefGaugeSlider.value = 
			GaugeTargetValue =	1;
	}

	//	最大値の加算
	public void AddLoadMaxValue ( float val ) {
		MaxValue += val;
	}

	//	ロード済みの値を加算する
	public void AddLoadedValue ( float val ) {
		LoadedValue += val;
		
		// With a total of 10 and 4 loaded, the target becomes 0.4; once the loaded amount reaches
		// the total, the gauge fills immediately.
		if ( LoadedValue >= MaxValue ) {
			SetMax();
		} else {
			SetSliderValue();
		}
		
	}

	// サウンド用の進捗
	public void AddLoadedSound( float val ) {
		// Sound progress is counted only on the first call, and later calls are ignored.
		if(this.IsLoadedSound) return;
		
		LoadedValue += val;
		SetSliderValue();
		
		this.IsLoadedSound = true;
	}
}
