/*
 * Moves the footer effect onto the selected footer button by copying that button's full local
 * position. It does this only when a footer-change message arrives, because no scene-start handler
 * is present.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャトップシーンのフッターボタンのエフェクトポジションを設定するクラス
/// </summary>
public class DRGachaTopFutterButtonEffectPositionSetter : MonoBehaviour
{
	#region SerializeField
	
	[SerializeField]
	private Transform refEffectObject;

	/// <summary>
	/// Needs one entry per footer type that can be selected. Find returns null for a missing type,
	/// and Set then reads SyncObject from it.
	/// </summary>
	[SerializeField]
	private List<FutterButtonEffectData> dataList;

	#endregion

	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		this.Set(arg.NewType);
	}

	private void Set(DRConstant.GachaFutterButtonType type)
	{
		FutterButtonEffectData data = this.dataList.Find((FutterButtonEffectData d) => d.Type == type);
		// The whole local position is copied, not just x as in the arrow setters, so the effect
		// and the buttons must share a parent space.
		this.refEffectObject.localPosition = data.SyncObject.localPosition;
	}

	/// <summary>
	/// エフェクトとボタンのポジションを同期するデータ構造
	/// </summary>
	[System.Serializable]
	public class FutterButtonEffectData
	{
		[SerializeField]
		private DRConstant.GachaFutterButtonType type;

		[SerializeField]
		private Transform refSyncObject;

		public DRConstant.GachaFutterButtonType Type
		{
			get
			{
				return this.type;
			}
		}

		public Transform SyncObject
		{
			get
			{
				return this.refSyncObject;
			}
		}
	}
}
