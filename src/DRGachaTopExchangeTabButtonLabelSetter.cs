using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所のタブボタンのラベルの色を操作するクラス
/// </summary>
public class DRGachaTopExchangeTabButtonLabelSetter : MonoBehaviour
{
	#region SerializeField
	
	/// <summary>
	/// 交換所のタブの種類
	/// </summary>
	[SerializeField]
	private DRData.EExchangeType type;

	/// <summary>
	/// ラベル参照
	/// </summary>
	[SerializeField]
	private UILabel refLabel;
	#endregion

	#region NoSerialized variable

	/// <summary>
	/// Label effect colours given as 0-255 RGB divided by 255, for example 95/255 ≈ 0.373.
	/// </summary>
	private readonly Color ActiveColor = new Color(95 / 255f, 34 / 255f, 0, 1);
	private readonly Color InactiveColor = new Color(37 / 255f, 69 / 255f, 7 / 255f, 1);

	#endregion

	/// <summary>
	/// シーン開始完了時、初期化する
	/// </summary>
	private void OnStartScene()
	{
		// Sets the initial colour from the stored tab type.
		this.Set(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
	}

	/// <summary>
	/// 交換所のタブタイプが更新されたら
	/// </summary>
	/// <param name="type">交換所のタブタイプ</param>
	private void OnModifiedExchangeTabType(DRData.EExchangeType type)
	{
		this.Set(type);
	}

	/// <summary>
	/// エフェクト色変更
	/// </summary>
	private void Set(DRData.EExchangeType type)
	{
		this.refLabel.effectColor = this.GetColor(type);
	}

	/// <summary>
	/// エフェクト色取得
	/// </summary>
	/// <param name="type">タブタイプ</param>
	/// <returns>対象の色</returns>
	private Color GetColor(DRData.EExchangeType type)
	{
		// Highlighted only when this button's own tab is the selected one.
		return this.type == type ? this.ActiveColor : this.InactiveColor;
	}
}
