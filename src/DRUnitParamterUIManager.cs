/*
 * Shows one unit parameter on a label. When the unit has a doping value, it alternates that label
 * between the plain value and a localized doping text, driven by a TweenAlpha on the label. Each
 * of the two Start methods sets the label content and gives the other's name to the tween as its
 * finish callback. Without SimultaneousSwitchStart the display therefore flips back and forth on
 * its own; with it, no callback is set and each switch has to be started from outside through
 * StartUnitLabelView. The setters cache the TweenAlpha themselves because they may run before
 * Start.
 */
using UnityEngine;

/// <summary>
/// 共通で扱うユニットのパラメータ管理クラス
/// </summary>
public class DRUnitParamterUIManager : MonoBehaviour 
{

	/// <summary>
	/// パラメータの表示
	/// </summary>
	public UILabel RefParameterDataLabel;

	/// <summary>
	/// 充当後の表示
	/// </summary>
	public UILabel RefDopingValueLabel;

	/// <summary>
	/// 同時にアニメーションを開始する？
	/// </summary>
	public bool SimultaneousSwitchStart;

	/// <summary>
	/// 充当値
	/// </summary>
	public int DopingValue;	// プレイヤーのみ

	/// <summary>
	/// パラメータの値 ※達成値も含む
	/// </summary>
	private int ParameterValue;

	/// <summary>
	/// 充当修正値
	/// </summary>
	private int DopingCorrectionValue;	// プレイヤーのみ

	/// <summary>
	/// TweenAlphaコンポーネントのキャッシュ用
	/// </summary>
	private TweenAlpha ParameterDataLabelTweenAlpha;

	/// <summary>
	/// パラメータの通常色
	/// </summary>
	public Color ParameterLabelColor = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// 充当値の通常色
	/// </summary>
	public Color DopingLabelColor = new Color(0.0f, 0.27450982f, 1f, 1f);		// #0046FFFF

	/// <summary>
	/// 表示切り替えが終わったか？
	/// </summary>
	public bool SwitchViewFinish = true;

	/// <summary>
	/// 現在、充当値を表示しているか？
	/// </summary>
	private bool IsDopingView = true;


	/// <summary>
	/// Initialized
	/// </summary>
	private void Start()
	{
		if(null == this.ParameterDataLabelTweenAlpha)
		{
			this.ParameterDataLabelTweenAlpha = this.RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}
	}
	
	/// <summary>
	/// 非表示になって場合、初期状態にする
	/// </summary>
	private void OnDisable()
	{
		// Rewinding on disable makes the label reappear at the tween's start alpha.
		this.ParameterDataLabelTweenAlpha.ResetToBeginning();	
	}

	/// <summary>
	/// 図鑑用ラベルの設定
	/// </summary>
	public void SettingPictorialBookParamterData(int parameterValue)
	{
		if(null == this.ParameterDataLabelTweenAlpha)
		{
			this.ParameterDataLabelTweenAlpha = this.RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}

		this.ParameterValue = parameterValue;

		// Encyclopedia values carry no doping, so the tween is stopped and only the plain value is
		// shown.
		this.DopingValue = 0;
		this.DopingCorrectionValue = 0;

		this.ParameterDataLabelTweenAlpha.enabled = false;
		this.RefDopingValueLabel.text = string.Empty;

		this.SettingParameterLabel();
	}

	/// <summary>
	/// ユニットパラメータのラベル設定
	/// </summary>
	/// <param name="parameterValue"></param>
	/// <param name="dopingValue"></param>
	/// <param name="dopingCorrectionValue"></param>
	public void SettingPlayerUnitParameterData(int parameterValue, int dopingValue, int dopingCorrectionValue)
	{
		if(null == this.ParameterDataLabelTweenAlpha)
		{
			this.ParameterDataLabelTweenAlpha = this.RefParameterDataLabel.gameObject.GetComponent<TweenAlpha>();
		}

		this.ParameterValue = parameterValue;
		this.DopingValue = dopingValue;
		this.DopingCorrectionValue = dopingCorrectionValue;

		// 充当されていなければトゥイーンを止める
		if(this.DopingValue <= 0)
		{
			this.ParameterDataLabelTweenAlpha.enabled = false;
			this.RefDopingValueLabel.text = string.Empty;

			this.SettingParameterLabel();
		}
		else
		{
			// Example: with doping 5 and correction 12, the doping label shows the localized text
			// with 5, and the parameter label first shows the text with 12 in DopingLabelColor
			// before switching to the plain value.
			this.ParameterDataLabelTweenAlpha.enabled = true;
			this.RefDopingValueLabel.text = Localization.Get("Common_Now_Doping").Replace("{0}", this.DopingValue.ToString());

			// 充当修正値を表示
			this.StartUnitDopingValueLabel();
		}	
	}

	/// <summary>
	/// 切り替えを開始する
	/// </summary>
	public void StartUnitLabelView()
	{
		// IsDopingView tells which content is shown now, so the call switches to the other one.
		if(this.IsDopingView)
		{
			StartUnitParamterLabel();
		}
		else
		{
			StartUnitDopingValueLabel();
		}
	}

	/// <summary>
	/// ユニットの充当値を切り替えを開始する
	/// </summary>
	protected void StartUnitDopingValueLabel()
	{
		this.SwitchViewFinish = false;
		// The flag is set before the check, so a zero doping value still marks the view as doping
		// while the plain value is shown.
		this.IsDopingView = true;

		// 充当されていなければ終了
		if(this.DopingValue <= 0)
		{
			this.SettingParameterLabel();
		}
		else
		{
			this.SettingDopingLabel();
			// When this tween ends it calls StartUnitParamterLabel, which schedules this method in
			// turn, giving the back-and-forth loop.
			this.SwitchUnitDataLabel("StartUnitParamterLabel");
		}
	}

	/// <summary>
	/// ユニットのパラメータ切り替えを開始する
	/// </summary>
	protected void StartUnitParamterLabel()
	{
		this.SwitchViewFinish = false;
		this.IsDopingView = false;

		this.SettingParameterLabel();

		// 充当されていなければ終了
		if(this.DopingValue > 0)
		{
			// Without doping no tween is started, so the plain value stays.
			this.SwitchUnitDataLabel("StartUnitDopingValueLabel");
		}
	}

	/// <summary>
	/// パラメータラベルを設定する
	/// </summary>
	protected void SettingParameterLabel()
	{
		this.RefParameterDataLabel.color = this.ParameterLabelColor;
		this.RefParameterDataLabel.text = this.ParameterValue.ToString();
	}

	/// <summary>
	/// 充当修正値を設定する
	/// </summary>
	protected void SettingDopingLabel()
	{
		this.RefParameterDataLabel.color = this.DopingLabelColor;
		// Uses DopingCorrectionValue; DopingValue goes only to the separate doping label.
		this.RefParameterDataLabel.text = Localization.Get("Common_Now_Doping").Replace("{0}", this.DopingCorrectionValue.ToString());
	}

	/// <summary>
	/// ユニットのデータ表示切り替えを開始する
	/// </summary>
	/// <param name="callWhenFinished">呼び出すメソッド</param>
	protected void SwitchUnitDataLabel(string callWhenFinished)
	{
		if(null == this.ParameterDataLabelTweenAlpha)
		{
			return;
		}

		// 自動切り替えじゃない場合はコールバックイベントを飛ばす
		if(false == this.SimultaneousSwitchStart)
		{
			// These receiver fields are not cleared here, so a callback set earlier stays on the
			// tween afterwards.
			this.ParameterDataLabelTweenAlpha.eventReceiver = base.gameObject;
			this.ParameterDataLabelTweenAlpha.callWhenFinished = callWhenFinished;
		}
		// Rewinding before Play(true) restarts the fade from its first frame on every switch.
		this.ParameterDataLabelTweenAlpha.ResetToBeginning();
		this.ParameterDataLabelTweenAlpha.enabled = true;
		this.ParameterDataLabelTweenAlpha.Play(true);
	}

	/// <summary>
	/// ユニットのデータ表示切り替え完了
	/// </summary>
	private void FinishUnitDataLabelView()
	{
		// Sets SwitchViewFinish back to true; each Start method clears it.
		this.SwitchViewFinish = true;
	}
}
