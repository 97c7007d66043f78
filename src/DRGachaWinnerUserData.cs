/*
 * Fills one winner entry with the player name, a localized unit name line and the unit's face
 * icon.
 */
using UnityEngine;
using DRData;
using static DRConstant;
/// <summary>
/// ガチャ当選者リスト要素
/// </summary>
public class DRGachaWinnerUserData : MonoBehaviour {
	
	[SerializeField] private UILabel refWinnerPlayerNameLabel;//当選プレイヤー名
	[SerializeField] private UILabel refWinnerUnitNameLabel;//当選ユニット名表示
	[SerializeField] private UITexture refWinnerUnitIconTexture;//当選ユニットアイコン texture

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="winnerUserName"></param>
	/// <param name="winnerUnitData"></param>
	public void Initialize(string winnerUserName, DRDataPlayerUnitBase winnerUnitData)
	{
		refWinnerPlayerNameLabel.text = winnerUserName;
		refWinnerUnitNameLabel.text = Localization.Format("Gacha_RareUnit_Get",winnerUnitData.Name);
		// The face texture loads asynchronously, so the icon may change after Initialize has
		// returned.
		DRUtility.AsyncLoadAssetBundle(
			DetailedAssetBundleType.TexUnitFace,
			winnerUnitData,
			refWinnerUnitIconTexture,
			null,
			false);
	}
}
