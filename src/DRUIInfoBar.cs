/*
 * Drives an HP-style bar: setting Value or ValueMax updates the slider, the numeric labels and a
 * DRUIGaugeTrail that shows the change as a colored trail. Awake stores the labels' original texts
 * as format strings, and the max label's starting x, so later updates can reuse them.
 */
using UnityEngine;

// Sliderのパーセンテージ、UILabelのHPの値を
// 簡単にセットできて、残像バーが出るやつ
// タイトルがInfoBarなのに、HPゲージの色を決めているみたいで
// なんか変だが、消してないだけです
public class DRUIInfoBar : MonoBehaviour {

	public UISlider RefUISlider;
	public DRUIGaugeTrail RefGaugeTrail;
	public UILabel RefUILabel;
	public UILabel RefUILabelMax;

	/// <summary>
	///  回復色
	/// </summary>
	private readonly Color recoverColor = new Color( 0.0f, 1.0f, 0.0f, 1.0f );
	/// <summary>
	/// ダメージ色
	/// </summary>
	private readonly Color damageColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );

	string _labelFormat;
	string _labelFormatMax;
	float _hpMaxDefaultPosX;

	/// <summary>
	/// Hpメモリ
	/// </summary>
	int _hpCount = -1;

	/// <summary>
	/// 値保管領域
	/// </summary>
	int _value = 1;

	/// <summary>
	/// 値保管領域
	/// </summary>
	int _valueMax = 1;

	/// <summary>
	///  Awakeイベント
	/// </summary>
	void Awake () {
		// 最初のHP表示時点で呼ばれるので、
		// 見た目を生成してしまっておく
		_labelFormat = this.RefUILabel.text;
		_labelFormatMax = this.RefUILabelMax.text;
		_hpMaxDefaultPosX = this.RefUILabelMax.transform.localPosition.x;
	}

	/// <summary>
	///  残像バーが出ているときに強制的に合わせる
	/// </summary>
	/// <param name="isDamage">真ならプレイヤーに合わせる</param>
	public void SyncTrail(bool isDamage)
	{
		// 無条件でやると出ていないオブジェクトに対して呼んで落ちる可能性があるので
		// ガードをかけて、呼ぶ
		if( this.RefGaugeTrail != null )
		{
			this.RefGaugeTrail.SyncImmediately(isDamage);
		}
	}

	/// <summary>
	/// 表示を初期状態に強制的に戻す
	/// </summary>
	public void Reset()
	{
		// 残像バーの初期化だけ呼ぶ
		// 他はいじる必要はないだろう
		this.RefGaugeTrail.Reset();
	}
	
	/// <summary>
	/// 値を代入できるプロパティ
	/// </summary>
	public int Value
	{
		get
		{
			return this._value;
		}
		set
		{
			// A rise takes the recovery path; an equal or lower value takes the damage path. The
			// ratio is value over max, so 30 of 120 gives 0.25.
			if( _value < value )
			{
				// 回復する場合
				// 先に残像バーを満タンに日、ターゲットをセットしてからUISlider をいじる
				this._value = value;
				this.RefGaugeTrail.SetTrailBarColor( this.recoverColor );
				// For recovery, the trail bar jumps to the new ratio in green, and IsDamage false
				// lets the trail bring the other slider up after the delay.
				this.RefGaugeTrail.SetTrailBarValue( (float)this._value / (float)this._valueMax );
				this.RefGaugeTrail.IsDamage = false;
			}
			else
			{
				// 減る場合
				this._value = value;

				// 残像バーを現在の位置に移動させて ターゲットをセットする
				this.RefGaugeTrail.SetTrailBarColor( this.damageColor );
				// For damage, the main slider drops at once, and IsDamage true sets the red trail
				// to follow it down.
				this.RefUISlider.value = (float)this._value / (float)this._valueMax;
				this.RefGaugeTrail.IsDamage = true;
			}

			// テキストの更新
			this.RefUILabel.text = string.Format( this._labelFormat, _value);
		}
	}

	/// <summary>
	/// 最大値を代入できるプロパティ
	/// </summary>
	public int ValueMax
	{
		get
		{
			return this._valueMax;
		}
		set
		{
			this._valueMax = value;

			// スライダーテキスト、残像バーは特に意味はない更新
			this.RefUISlider.value = (float)this._value / (float)this._valueMax;
			this.RefUILabelMax.text = string.Format( this._labelFormatMax, this._valueMax );

			// 桁数を取る
			int hpCount = this._valueMax.ToString().Length;

			// 前のフレームのものと違っていたら位置の再計算処理を行う
			if( this._hpCount != hpCount )
			{
				// デフォルトの位置から、桁数に応じてオフセットする
				float OffsetPosX = _hpMaxDefaultPosX + ( 8 - hpCount ) * 12;
				{
					// 位置を再設定
					Vector3 pos = this.RefUILabelMax.transform.localPosition;
					pos.x = OffsetPosX;
					this.RefUILabelMax.transform.localPosition = pos;
				}

				// 現在値との区切りの「/」も再設定
				{
					Vector3 pos = this.RefUILabel.transform.localPosition;
					pos.x = OffsetPosX - 1;
					this.RefUILabel.transform.localPosition = pos;
				}

				// 更新したいので保管しておく
				this._hpCount = hpCount;
			}

		}
	}
}
