/*
 * Drives one unit icon on the gacha result grid. It holds the drawn unit, loads its face texture,
 * shows its level or doping info, and each frame watches its TweenRotation progress. At 20%
 * progress it plays an opening sound; past NewGetSceneChangeTiming it reveals the face and, for a
 * newly acquired unit, moves to the item acquisition scene. It shares FinishRotateUnitIconCount
 * and StopUnitIconRotate in GachaResultData with DRContinuityGachaResultManager, and calls the
 * manager to freeze the other icons when it leaves. SetUpUnitData must be called before the icon
 * flips, because Update reads the tween and then the unit data.
 */
using UnityEngine;
using static DRConstant;

/// <summary>
/// ガチャ結果のユニットアイコンのイベントをまとめてある
///
/// 介在機能
/// ・獲得ユニット演出
/// </summary>
public class DRFriendGachaResultUnitData : MonoBehaviour
{
    #region protected member/variable
    /// <summary>
    /// カードユニットデータ
    /// </summary>
    [System.Serializable]
    public class CardUnitData
    {
		/// <summary>ユニットアイコンオブジェクト</summary>
        public GameObject UnitIconObj;
		/// <summary>ユニットのレベル表示を行うテキスト</summary>
		public GameObject UnitDataLabelObj;
        /// <summary>ユニットソウルアイコンオブジェクト</summary>
        public UISprite UnitSoulIconSprite;
        /// <summary>新規獲得演出用オブジェクト</summary>
        public GameObject UnitNewGetIconObj;
    }
    #endregion

    #region public member/variable
    /// <summary>ユニットの変数データ</summary>
    public CardUnitData UnitData;

    /// <summary>回転アニメーション</summary>
    public TweenRotation IconTweenRotation;
    #endregion

    #region protected member/variable
    /// <summary>リザルトマネージャ変数</summary>
    private DRContinuityGachaResultManager ResultManager;

    /// <summary>ユニットデータ</summary>
    private DRData.DRDataPlayerUnitInstance PlayerUnitData;

    /// <summary>図鑑情報</summary>
    private DRData.DRDataPlayerUnitBase PictorialBookUnitData;

	/// <summary>ドーピング総数</summary>
	private int TotalDopingNum;

    /// <summary>遷移中かどうか</summary>
    private bool IsChangingScene;

    /// <summary>UI移動情報データ</summary>
    private DRUIMoveSceneStart SlideFadeUIData;

    /// <summary>新規獲得ユニットかどうか</summary>
    private bool IsNewGetUnit = false;

    /// <summary>アイコン回転がストップしてるかどうか</summary>
    private bool FinishRotate = false;

    /// <summary>新規獲得ユニットのシーン遷移タイミング</summary>
    private float NewGetSceneChangeTiming = 0.5f;

    /// <summary> 開くSE再生済みかどうか</summary>
    private bool IsPlaySE = true;
    #endregion

    #region public method
    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // The sound check runs first, then the reveal and transition check, once per frame.
        PlayUnitOpenSE();

        ChangeNewGetUnitScene();
    }

    /// <summary>
    /// シーン終了時の処理
    /// 回転途中で遷移した場合は回転を止めた状態にする
    /// </summary>
    private void OnFinishScene()
    {
        // まだ回転ストップしていない場合
        if(!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            // If the scene ends mid-flip after the reveal threshold and this icon has not been
            // counted yet, it is counted as finished and the sequence is marked stopped. The
            // manager then shows it face up on return and resumes from the next slot. For example,
            // with a threshold of 0.5 and a tweenFactor of 0.6, the icon is counted.
            if(!FinishRotate && IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
            {
                ++DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount;
                // 回転ストップ
                DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;
                // 回転角を変更
                IconTweenRotation.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// カードの設定
    /// </summary>
    /// <param name="resultManager">リザルトマネージャ</param>
    /// <param name="unitData">ユニットプレイヤーデータ</param>
    /// <param name="NewGet">新規獲得ユニットかどうか</param>
    /// <param name="finishRotate">回転終了済みかどうか</param>
    public void SetUpUnitData
    (
        DRContinuityGachaResultManager resultManager,
        DRData.DRDataPlayerUnitInstance unitData,
        bool NewGet = false,
        bool finishRotate = false
    )
    {
        ResultManager = resultManager;
        PlayerUnitData = unitData;
        IsNewGetUnit = NewGet;

        // Both the new marker and the face stay hidden until ChangeNewGetUnitScene reveals them at
        // the threshold.
        UnitData.UnitNewGetIconObj.SetActive(false);

        UnitData.UnitIconObj.SetActive(false);
        // The label is set up before the texture load starts, and both read the PlayerUnitData
        // assigned just above.
        SettingUnitDataLabel();
        SettingUnitAssetBundle();
        FinishRotate = finishRotate;
        IsChangingScene = false;

        // IsPlaySE starts out true, so an icon that was never set up stays silent; setting it
        // false here arms one sound for this flip.
        IsPlaySE = false;

        // The soul icon sprite is chosen from the unit's rank.
        UnitData.UnitSoulIconSprite.spriteName = DRCommonUIUtility.GetUnitSoulIconName(PlayerUnitData.Rank);
    }

    /// <summary>
    /// セットしているユニットデータのクリア
    /// </summary>
    public void ClearUnitData()
    {
        PlayerUnitData = null;
        UnitData.UnitIconObj.SetActive(false);

        FinishRotate = false;

        IsPlaySE = false;
    }

    /// <summary>
    /// このユニット情報の参照処理
    /// </summary>
    public DRData.DRDataPlayerUnitInstance GetUnitData()
    {
        return PlayerUnitData;
    }

    /// <summary>
    /// 回転終了フラグを立てアイコンを止める
    /// </summary>
    public void FinishUnitIconRotate()
    {
        // Counts only while the sequence is not stopped, so calls made during a stop are not
        // counted. A new unit also sets the stop flag, which halts every remaining icon.
        if(!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            FinishRotate = true;
            ++DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount;
            // 新規入手ユニット出るなら回転ストップさせる
            if(IsNewGetUnit)
            {
                DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;
            }
        }
    }

    /// <summary>
    /// 再ガチャ時に新規獲得表示を切り替える時に使う
    /// </summary>
    public void EnabeledNewGetIcon(bool NewGet)
    {
        // Clearing the flag also stops ChangeNewGetUnitScene from starting the acquisition
        // transition.
        IsNewGetUnit = NewGet;
        UnitData.UnitNewGetIconObj.SetActive(NewGet);
    }

    /// <summary>
    /// 新規獲得ユニットのシーン遷移タイミングを変更する
    /// </summary>
    public void SetNewGetSceneChangeTiming(float Timing)
    {
        NewGetSceneChangeTiming = Timing;
    }

    /// <summary>
    /// 回転止める処理
    /// </summary>
    public void SetFinishRotate(bool finishRotate)
    {
        FinishRotate = finishRotate;
        // 回転済み扱いなのでアイコンを表示する
        if (FinishRotate)
        {
            UnitData.UnitIconObj.SetActive(true);
            // Identity rotation is face up, the same as the tween's to angle of zero.
            IconTweenRotation.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// シーン変更中ならこちら
    /// </summary>
    public bool getChangingScene()
    {
        return IsChangingScene;
    }
    #endregion

    #region protected method
    /// <summary>
    /// 顔グラアセットバンドルリソースをセットする
    /// </summary>
    protected void SettingUnitAssetBundle()
    {
        // The face texture loads asynchronously into the icon's own UITexture.
        UITexture UnitTexture = UnitData.UnitIconObj.GetComponent<UITexture>();
        DRUtility.AsyncLoadAssetBundle(
            DRConstant.DetailedAssetBundleType.TexUnitFace,
            PlayerUnitData.PlayerUnitBase,
            UnitTexture,
            null,
            false);
    }

    /// <summary>
    /// 画面の切り替えを行う
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    /// <param name="slideFadeUIData">スライドフェード情報</param>
    protected void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData )
    {
        // すでに遷移中ならこれ以上押下する必要が無いので返す
        if (IsChangingScene)
        {
            return;
        }

        // The slide fade target is registered before the scene is pushed, and the guard flag is
        // then set so later calls return at once.
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);
        DRSceneTransCtrl.Inst.PushScene( nextSceneName, DRFadeManager.FadeType.SlideFade,  true, false);

        IsChangingScene = true;
    }

    /// <summary>
    /// ユニット回転時のSEを一定値を越えたら鳴らす
    /// </summary>
    private void PlayUnitOpenSE()
    {
        if(IsPlaySE)
        {
            return;
        }

        // The sound plays once, as soon as progress reaches 0.2. Setting IsPlaySE prevents any
        // repeat until the next setup.
        if(IconTweenRotation.tweenFactor >= 0.2f)
        {
            SysGame.Sound.PlaySE("SE_UI_Unit", null);
            IsPlaySE = true;
        }
    }

    /// <summary>
    /// 新規獲得ユニット時シーン遷移する処理
    /// </summary>
    private void ChangeNewGetUnitScene()
    {
        // 遷移中なら無視
        if(IsChangingScene) 
        {
            return;
        }

        // For units that are not new, this branch runs on every frame after the threshold and
        // re-activates the same objects, because only the new-unit path sets IsChangingScene.
        if(IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            UnitData.UnitIconObj.SetActive(true);

            // 新規獲得なら新規獲得アイコンを表示
            UnitData.UnitNewGetIconObj.SetActive(IsNewGetUnit);

            // 新規入手以外の時ここからはする必要なし
            if(!IsNewGetUnit)
            {
                return;
            }

            // ItemAcquisitionSceneChangeScene is passed as the callback that later opens the unit
            // detail scene.
            DRItemAcquisitionSceneUtility.Change(
                PlayerUnitData.PlayerUnitBase,
                ItemAcquisitionSceneChangeScene,
                DRFadeManager.FadeType.WhiteFade);
            // Setting the flag right after starting the change makes the next frames return early.
            // It also makes GachaUnitRotateStop skip this icon.
            IsChangingScene = true;

            // 遷移し始めたので回転をやめる(報酬で戻ってきた時おかしくなる)
            ResultManager.GachaUnitRotateStop();
        }
    }

	/// <summary>
	/// レベル表示に切り替えた時の挙動
	/// </summary>
	protected void StartUnitLevelLabel()
	{
		// The level and doping displays alternate. Each method starts a TweenAlpha whose finish
		// message names the other method, so the label switches back and forth while
		// TotalDopingNum is above zero.
		SettingLevelLabel();
		// ドーピングがあれば数値表示へ切り替える
		if( TotalDopingNum > 0 )
		{
			SwitchUnitDataLabel( "StartUnitDopingValuelabel" );
		}
	}

	/// <summary>
	/// ドーピング値表示に切り替えた時の挙動
	/// </summary>
	protected void StartUnitDopingValuelabel()
	{
		if( TotalDopingNum <= 0 )
		{
			SettingLevelLabel();
		}

		SettingDopingLabel();

		SwitchUnitDataLabel( "StartUnitLevelLabel" );
	}

	/// <summary>
	/// レベルラベルの設定
	/// </summary>
	protected void SettingLevelLabel()
	{
		UILabel LevelLabel = UnitData.UnitDataLabelObj.GetComponent<UILabel>();
		// Reset to white so a colour left over from the max-level or doping display does not carry
		// over.
		UnitData.UnitDataLabelObj.GetComponent<UILabel>().color = Color.white;
		// A unit at or above its maximum level shows "Max" in a fixed highlight colour instead of
		// the number.
		if ( PlayerUnitData.Level >= PlayerUnitData.LevelMax )
		{
			LevelLabel.text = Localization.Format( "Common_Now_Level", "Max" );
			LevelLabel.color = new Color( 0.85098039215686272f, 0.5215686274509804f, 0.17254901960784313f );
		}
		else
		{
			
			LevelLabel.text = Localization.Format( "Common_Now_Level", PlayerUnitData.Level.ToString() );
		}
	}

	/// <summary>
	/// ドーピングラベルの設定
	/// </summary>
	protected void SettingDopingLabel()
	{
		DRCommonUIUtility.LabelTextLocalize( UnitData.UnitDataLabelObj, "Common_Now_Doping" );
		UILabel DopingLabel = UnitData.UnitDataLabelObj.GetComponent<UILabel>();
		DopingLabel.text = Localization.Format( "Common_Now_Doping", TotalDopingNum.ToString() );
		DopingLabel.color = new Color( 0.94117647058823528f, 0.96078431372549022f, 0.070588235294117646f );
	}

    /// <summary>
    /// TweenAlphaでユニット情報ラベルを切り替える
    /// </summary>
    protected void SwitchUnitDataLabel(string callWhenFinished)
    {
        // Without a TweenAlpha on the label object, nothing alternates and the label keeps the
        // text just set.
        TweenAlpha labelTween = UnitData.UnitDataLabelObj.GetComponent<TweenAlpha>();
        if (labelTween == null)
        {
            return;
        }

        // When the fade ends, the tween sends the named method to this object; it is rewound and
        // enabled before being played forward.
        labelTween.eventReceiver = this.gameObject;
        labelTween.callWhenFinished = callWhenFinished;
        labelTween.ResetToBeginning();
        labelTween.enabled = true;
        labelTween.Play(true);
    }
    #endregion

    #region private method
	/// <summary>
	/// ユニット情報ラベルの設定
	/// </summary>
	private void SettingUnitDataLabel()
	{
		// もし0ならレベル表示
		TotalDopingNum = PlayerUnitData.DopingNumHP + PlayerUnitData.DopingNumAttack + PlayerUnitData.DopingNumRecovery;
		// The total is the sum of the HP, Attack and Recovery doping counts. For example, 2 + 0 +
		// 1 = 3, which starts the alternating display.
		if( TotalDopingNum <= 0 )
		{
			SettingLevelLabel();
		}
		// それ以外はレベルとドーピング値を交互に表示
		else
		{
			StartUnitLevelLabel();
		}
	}

    /// <summary>
    /// ユニット得た時のシーン遷移時処理
    /// </summary>
    private void ItemAcquisitionSceneChangeScene()
    {
        // Opens the unit detail with ContinuityGachaResultScene as the scene to return to, where
        // the manager resumes the stopped sequence.
        DRCommonUIUtility.ChangeUnitDetailScene("ContinuityGachaResultScene", PlayerUnitData, false);
    }
    #endregion
}
