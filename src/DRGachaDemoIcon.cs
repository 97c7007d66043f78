using UnityEngine;

/// <summary>
/// ガチャデモ中のアイコン管理
/// </summary>
public class DRGachaDemoIcon : MonoBehaviour {
	/// <summary>
	/// レアリティ
	/// </summary>
	public int Rank = 0;
	/// <summary>
	/// ガチャの種類
	/// </summary>
	public DRConstant.SelectGachaTypeID GachaType = DRConstant.SelectGachaTypeID.None;

	/// <summary>
	/// アイコン
	/// </summary>
	private UISprite Icon = null;

	////////////////////////////////////////////////////////////////////////////////
	// Monobehaviourの関数(起動時など)

	private void Awake() {
		//アイコンの取得
		Icon = gameObject.GetComponentInChildren<UISprite>();
	}

	////////////////////////////////////////////////////////////////////////////////
	// 独自の関数

	/// <summary>
	/// アイコンスプライトの設定
	/// </summary>
	public void SetSpriteName() {
		//装備 
		if( GachaType == DRConstant.SelectGachaTypeID.EquipmentTicketGacha
			|| GachaType == DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha ) {
			// Equipment draws take the treasure chest icon name for Rank; the "_NoBase" suffix is
			// appended in both branches.
			if( Icon) {
				Icon.spriteName = DRCommonUIUtility.GetTreasureChestIconName( Rank ) + "_NoBase";
			}
		}
		else {
			// Every type other than the two equipment ticket types falls through to the unit soul
			// icon path.
			if( Icon ) {
				Icon.spriteName = DRCommonUIUtility.GetUnitSoulIconName( Rank ) + "_NoBase";
			}
		}
	}
}
