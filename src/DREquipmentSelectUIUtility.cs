using static DRConstant;
using DRData;
using UnityEngine;

/// <summary>
/// 装飾品一覧.
/// </summary>
public class DREquipmentSelectUIUtility
{
	/// <summary>
	/// 装飾品一覧で操作するリストのタイプ
	/// </summary>
	public enum ListTypeID
	{
		/// <summary>
		/// 装飾品選択.
		/// </summary>
		SelectAttachEquipment,

		/// <summary>
		/// 売却装飾品一覧.
		/// </summary>
		EquipmentSale,

		/// <summary>
		/// 所有している装飾品一覧
		/// </summary>
		PossessionEquipment,
	}

	/// <summary>
	/// リストの種類
	/// </summary>
	public static ListTypeID ListType
	{
		// These are static and survive scene changes. Set them through SetUpEquipmentSelectUI
		// before loading the equipment select scene, because Initialize reads them on entry.
		get;
		protected set;
	}

	/// <summary>
	/// 遷移前のシーン名.
	/// </summary>
	public static string PreviousSceneName
	{
		get;
		protected set;
	}

	/// <summary>
	/// ページタイトルのキー名.
	/// </summary>
	public static string PageTitleName
	{
		get;
		protected set;
	}

	/// <summary>
	/// 装飾品一覧.に必要なパラメータをセットする.
	/// </summary>
	public static void SetUpEquipmentSelectUI(ListTypeID listType, string previousSceneName, string pageTitleNameKey)
	{
		// All three values are replaced together, so a caller cannot leave a stale title or back
		// scene from an earlier setup.
		ListType = listType;
		PreviousSceneName = previousSceneName;
		PageTitleName = pageTitleNameKey;
	}
}
