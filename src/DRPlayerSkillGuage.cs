/*
 * Drives the skill-point gauge UI: a slider, a two-part number label and a MAX popup. Update polls
 * the player's NowSPValue and redraws only when it differs from the cached NowSkillGaugeValue.
 * That value starts at -1, so nothing redraws until the scene-start reset or
 * InitializeSkillGuageData sets it to 0 and a player is attached. Type1 shows the points held and
 * Type2 the points still needed.
 */
using System;
using UnityEngine;

public class DRPlayerSkillGuage : MonoBehaviour
{
	// 表示数値の種類
	public enum GaugeType
	{
		Type1,
		Type2,
	}

	//=====================================================================
	// プロパティ
	//=====================================================================

	public UISlider						RefSkillGuageSlider;						// スキルゲージ
	public UILabel						RefSkillCountIntegerLabel;					// スキルゲージカウント(整数)
	public UILabel						RefSkillCountDecimalPointLabel;				// スキルゲージカウント(小数部)
	public GameObject					RefSkillMaxObj;                             // スキル満タン(ポップアップ)
	public GameObject					RefSkillMaxBackground;                      // スキル満タン(ポップアップの円エフェクト)

	private GaugeType					_gaugeType		= GaugeType.Type1;
	private DRPlayerCtrl				PlayerCtrl		= null;

	/// <summary>
	/// This is set by InitializeSkillGuageData and is the cap that RefreshSkillGauge clamps the
	/// player's points to.
	/// </summary>
	protected int MaxSkillCount;                                            // 現在のスキルポイントの最大値

	// スキルゲージで使われる値
	private float						NowSkillGaugeValue = -1;
	/// <summary>
	/// Exposes the int maximum as a float.
	/// </summary>
	public float SkillCountMax
	{
		get { return MaxSkillCount; }
	}

	//=====================================================================
	// Unityライフサイクルメソッド
	//=====================================================================

	// Use this for initialization
	void OnStartScene()
	{
		// スキルゲージの表示設定
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SkillGaugeTypeSaveKey) == true)
		{
			// A saved string of "True" selects Type1 and any other value selects Type2; when no
			// key exists, "True" is written and Type1 is used.
			_gaugeType = DRPlayerPrefs.GetString(DRCommonUIUtility.SkillGaugeTypeSaveKey) == bool.TrueString ? GaugeType.Type1 : GaugeType.Type2;
		}
		else
		{
			DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, true.ToString());
			_gaugeType = GaugeType.Type1;
		}

		ResetSkillGauge();
	}

	public void OnChangeSkillGaugeOption( GaugeType type )
	{
		_gaugeType = type;
		RefreshSkillGauge();
	}

	public void InitializeSkillGuageData(DRPlayerCtrl playerCtrl , int maxSkillCount)
	{
		PlayerCtrl = playerCtrl;
		NowSkillGaugeValue = 0;
		MaxSkillCount = maxSkillCount;

		// 現在のスキルポイントによってMAXポップアップを表示するか決定する
		if (PlayerCtrl.NowSPValue < MaxSkillCount)
		{
			// This only hides the popup. If points are already at the maximum, the next Update
			// sees that 0 differs from NowSPValue, and the refresh then shows the popup.
			SwitchSkillCountMaxUI(false);
		}
	}

	public void SwitchSkillCountMaxUI(bool enable)
	{
		if (RefSkillMaxObj != null)
		{
			RefSkillMaxObj.SetActive(enable);
		}
		if (RefSkillMaxBackground != null)
		{
			RefSkillMaxBackground.SetActive(enable);
		}
	}

	// スキルゲージリフレッシュ
	public void RefreshNowSkillCount()
	{
		RefreshSkillGauge();
	}

	// スキルポイント加算
	public void CountUpSkillPointValue()
	{
		// Adds one point and redraws at once instead of waiting for Update.
		PlayerCtrl.NowSPValue += 1;
		RefreshSkillGauge();
	}

	// ゲージを増加させる呼び出し
	// 毎フレーム処理での更新が必要
	void Update()
	{
		// スキルゲージ更新に必要な値がない場合かゲージに変更がなければ処理はしない
		if(IsCanRefreshSkillGauge() == false)
		{
			return;
		}

		RefreshSkillGauge();
	}

	//=====================================================================
	// メソッド
	//=====================================================================

	// スキルゲージ更新に必要な値がある場合かスキルゲージに変更があるかのチェック
	private bool IsCanRefreshSkillGauge()
	{
		// スキルゲージ情報がない場合
		if( PlayerCtrl == null)
		{
			// ゲージ更新に必要な値がない
			return false;
		}

		// 数を変化させる必要がなければ
		if( NowSkillGaugeValue < 0 || PlayerCtrl.NowSPValue == NowSkillGaugeValue )
		{
			// ゲージに変化はない
			return false;
		}

		// ゲージに変化がある
		return true;
	}

	// スキルゲージ更新
	private void RefreshSkillGauge()
	{
		// At or above the maximum, points are clamped back to MaxSkillCount, so any overflow is
		// lost, and the slider keeps its previous value.
		if( MaxSkillCount <= PlayerCtrl.NowSPValue)
		{
			SwitchSkillCountMaxUI(true);

			PlayerCtrl.NowSPValue		= MaxSkillCount;
			NowSkillGaugeValue			= MaxSkillCount;
		}
		else
		{
			if(RefSkillMaxObj.activeSelf)
			{
				SwitchSkillCountMaxUI(false);
			}

			NowSkillGaugeValue = PlayerCtrl.NowSPValue;
			// InverseLerp(0, 1, x) clamps the ratio to the range 0..1, so 3.5 of 10 gives 0.35.
			// The divisor is the maximum held by the player's own gauge.
			RefSkillGuageSlider.value = Mathf.InverseLerp(0, 1, NowSkillGaugeValue / PlayerCtrl.PlayerSkillGuage.MaxSkillCount);
		}

		UpdateSkillCountLabel();
	}

	// スキルゲージ数値表示を更新。
	// 注意：描画処理ではないので毎フレームではなく
	//		 倍率の変更があった場合に呼び出されるようにしています。
	private void UpdateSkillCountLabel()
	{
		// スキルポイントが設定されていないか上限に達している場合は表示しない
		if (0 >= PlayerCtrl.NowSPValue || MaxSkillCount <= PlayerCtrl.NowSPValue)
		{
			RefSkillCountIntegerLabel.gameObject.SetActive(false);
			RefSkillCountDecimalPointLabel.gameObject.SetActive(false);
		}
		else
		{
			if(RefSkillCountIntegerLabel.gameObject.activeSelf == false)
			{
				RefSkillCountIntegerLabel.gameObject.SetActive(true);
			}
			if(RefSkillCountDecimalPointLabel.gameObject.activeSelf == false)
			{
				RefSkillCountDecimalPointLabel.gameObject.SetActive(true);
			}

			float resultSkillPoint = 0;
			if (_gaugeType == GaugeType.Type1)
			{
				resultSkillPoint = PlayerCtrl.NowSPValue;
			}
			else
			{
				// Type2 shows what remains: with a maximum of 10 and 6.5 held, it shows 3.5.
				resultSkillPoint = PlayerCtrl.PlayerSkillGuage.MaxSkillCount - PlayerCtrl.NowSPValue;
			}

			int integer = System.Convert.ToInt32(Math.Floor((double)(resultSkillPoint)));
			// Values under 1 get 1 added; the % 1 below gives the same fraction either way, for
			// example 0.5 becomes 1.5 and then 0.5 again.
			float decimalPoint = resultSkillPoint >= 1.0f ? resultSkillPoint : resultSkillPoint + 1;
			string decimalPointStr = (decimalPoint % 1).ToString();
			// For 2.375 the labels read "2." and "375". A whole number prints with no '.', so its
			// fraction becomes "000".
			int decimalPointPos = decimalPointStr.ToString().IndexOf('.');

			// Keeps the first three digits after the point, padding with zeros when fewer exist:
			// 0.25 has only two digits and shows as "250", while 0.125 shows as "125".
			decimalPointStr = decimalPointPos >= 0 ? (decimalPointStr + "000").Substring(decimalPointPos + 1, 3) : "000";

			RefSkillCountIntegerLabel.text = integer.ToString() + ".";
			RefSkillCountDecimalPointLabel.text = decimalPointStr;
		}
	}

	// スキルゲージをゼロに戻す
	private void ResetSkillGauge()
	{
		// This runs at scene start and leaves NowSkillGaugeValue at 0, so Update starts redrawing
		// once a player is attached.
		NowSkillGaugeValue = 0;
		RefSkillGuageSlider.value = 0;
		SwitchSkillCountMaxUI(false);

		RefSkillCountIntegerLabel.gameObject.SetActive(false);
		RefSkillCountDecimalPointLabel.gameObject.SetActive(false);
	}
}
