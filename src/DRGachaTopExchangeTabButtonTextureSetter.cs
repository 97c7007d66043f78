using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所のタブボタンのテクスチャを操作するクラス
/// </summary>
public class DRGachaTopExchangeTabButtonTextureSetter : DRUIMonoBehaviour
{
	#region SerializeField
	
	/// <summary>
	/// 交換所のタブの種類
	/// </summary>
	[SerializeField]
	private DRData.EExchangeType type;

	/// <summary>
	/// スプライト参照
	/// </summary>
	[SerializeField]
	private UISprite refSprite;
	#endregion

	#region Variable

	/// <summary>
	/// Active and inactive tabs differ only by the sprite name in the atlas.
	/// </summary>
	private const string ActiveSpriteName = "Other_CreditTab02";
	private const string InactiveSpriteName = "Other_CreditTab01";
	#endregion

	/// <summary>
	/// シーン開始完了時、初期化する
	/// </summary>
	private void OnStartScene()
	{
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
	/// テクスチャ変更
	/// </summary>
	private void Set(DRData.EExchangeType type)
	{
		this.refSprite.spriteName = this.GetSpriteName(type);
	}

	/// <summary>
	/// テクスチャ名取得
	/// </summary>
	/// <param name="type">タブタイプ</param>
	/// <returns>対象テクスチャ名</returns>
	private string GetSpriteName(DRData.EExchangeType type)
	{
		// Shows the active sprite only for this button's own tab.
		return this.type == type ? ActiveSpriteName : InactiveSpriteName;
	}
}
