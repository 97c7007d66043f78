using UnityEngine;

/// <summary>
/// ユニット詳細画面 - 解放アビリティのアイコンデータ
/// </summary>
public class DRUnitDetailArousalAbilityData : MonoBehaviour {
	#region SerializeField
	[SerializeField] GameObject			RefIconButtonObj;//!< @REF アイコンボタン
	[SerializeField] UISprite			RefIconSprite;//!< @REF 解放アビリティのアイコン
	[SerializeField] UILabel			RefNumberLabel;//!< @REF 解放アビリティ全体の表示順番号
	[SerializeField] UISprite			RefLockIconSprite;//!< @REF ロックされている時表示されるアイコン
	#endregion

	#region Privateメンバ変数
	private DRUnitDetailArousalAbilityManager					ArousalAbilityManager;//!< 解放アビリティ管理クラス
	/// <summary>
	/// Slot index in the manager's slot list, not the ability's index. Leading slots can be hidden,
	/// so the first ability may sit at a slot index above 0.
	/// </summary>
	private int										IconIndex;//!< 解放アビリティのアイコン番号
	private DRData.DRDataArousalAbility				ArousalAbilityData;//!< 解放アビリティのデータ
	private bool									IsLock;//!< 解放アビリティがロックされているならばtrue
	#endregion

	#region PublicMethod
	/// <summary>
	/// 解放アビリティのアイコンデータの初期化
	/// </summary>
	/// <param name="manager">DRUnitDetailArousalAbilityManager 管理クラスの参照</param>
	/// <param name="iconIndex">int アイコンのインデックス</param>
	/// <param name="arousalAbility">DRDataArousalAbility 解放アビリティのデータ</param>
	/// <param name="isLock">bool ロックされているならばtrue</param>
	public void Initialize( DRUnitDetailArousalAbilityManager manager, int iconIndex, DRData.DRDataArousalAbility arousalAbility, bool isLock ) {
		ArousalAbilityManager = manager;
		IconIndex = iconIndex;
		ArousalAbilityData = arousalAbility;
		IsLock = isLock;
		// The lock overlay is refreshed on every Initialize, so reused slots do not keep an old
		// state.
		RefLockIconSprite.gameObject.SetActive(IsLock);
	}

	/// <summary>
	/// 解放アビリティアイコンクリック
	/// </summary>
	public void OnAbilityIconClick() {
		// ウィンドウの下矢印は解除してから設定する
		ArousalAbilityManager.RefreshWindowArrow( IconIndex, false );

		// ウィンドウの表示切り替え
		ArousalAbilityManager.SwitchArousalAbilityWindow( ArousalAbilityData, IsLock );
	}
	#endregion
}
