/*
 * Places the fragment tab arrow under the selected exchange tab. On scene start it uses the tab
 * stored in DRTemporaryGameData, and after a ModifiedExchangeTabType message it uses the message's
 * type. It looks up the matching ArrowData entry and copies the entry's local x into the arrow,
 * leaving y and z unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所のタブボタンの矢印表示の位置を設定するクラス
/// </summary>
public class DRGachaTopFragmentSoulTabButtonArrowPositionSetter : MonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// 矢印オブジェクト参照
	/// </summary>
	[SerializeField]
	private Transform refArrowObject;

	/// <summary>
	/// Needs one entry for each tab type that can be selected. Find yields null for a missing type,
	/// and Set then dereferences that null entry.
	/// </summary>
	[SerializeField]
	private List<ArrowData> arrowDataList;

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
	/// <param name="type">タブタイプ</param>
	private void OnModifiedExchangeTabType(DRData.EExchangeType type)
	{
		this.Set(type);
	}

	private void Set(DRData.EExchangeType type)
	{
		ArrowData data = this.arrowDataList.Find((ArrowData a) => a.Type == type);
		Vector3 pos = this.refArrowObject.localPosition;
		// Local x values line up only if the arrow and the sync objects share a parent space.
		pos.x = data.SyncObject.localPosition.x;
		this.refArrowObject.localPosition = pos;
	}

	/// <summary>
	/// 矢印とボタンのポジションを同期するデータ構造
	/// </summary>
	[System.Serializable]
	public class ArrowData
	{
		[SerializeField]
		private DRData.EExchangeType type;

		[SerializeField]
		private Transform refSyncObject;

		public DRData.EExchangeType Type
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
