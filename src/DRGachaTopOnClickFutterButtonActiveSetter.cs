/*
 * Shows refTarget only while the footer type in the change message equals activeType, and hides it
 * for every other footer.
 */
using UnityEngine;

/// <summary>
/// 「DRGachaTopFutterButtonMessageReceiver」からのメッセージで
/// アクティブの切り替えを行うクラス 
/// </summary>
public class DRGachaTopOnClickFutterButtonActiveSetter : MonoBehaviour
{
	#region SerializeField
	
	/// <summary>
	/// 対象オブジェクト参照
	/// </summary>
	[SerializeField]
	private GameObject refTarget;

	/// <summary>
	/// アクティブにする対象ボタンタイプ
	/// </summary>
	[SerializeField]
	private DRConstant.GachaFutterButtonType activeType;
	#endregion

	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		// Rechecked on every footer change, so selecting another footer hides the target again.
		refTarget.SetActive(this.activeType == arg.NewType);
	}
}
