/*
 * Owns one DRPopUpLayerDisplayStack per priority level and routes each request to the stack
 * indexed by its PriorityLevel. Awake builds the stacks with the shared prefabs and each level's
 * root transform. Start publishes the instance through Inst, and Update copies into
 * DRPopUpUtility.IsCreatedPopUp whether any root has children. The IsCreated checks count the
 * children of the root transforms directly, so any object parented under a root counts.
 */
using UnityEngine;

/// <summary>
/// 共通UIのポップアップ管理。
/// </summary>
public class DRPopUpUIManager : MonoBehaviour
{
	public Transform RefPopupRootGame;
	public Transform RefPopupRootSystem;
	public Transform RefPopupRootCommunication;

	public UIPanel PrefabPopupMessageBox;					//メッセージ表示用のプレハブ.
	public UIPanel PrefabPopupAttachmentBox;				//添付ファイル表示用のプレハブ.
	public UIPanel PrefabPopupOriginalBox;					//オリジナルのポップアップのプレハブ.

	private DRPopUpLayerDisplayStack[] PopUpStackList;		//階層表示スタック.

	private static DRPopUpUIManager Instance;

	private DRCommonPopUpUIBase PopUpUIData;

	public static DRPopUpUIManager Inst
	{
		get
		{
			return Instance;
		}
	}

	public static GameObject PopUpUIObj
	{
		get;
		protected set;
	}

	/// <summary>
	/// PopUpUIの初期化処理.
	/// </summary>
	private void Awake()
	{
		// The array length is the number of enum members, and each level's int value is used as
		// its index, so the levels must be numbered from 0 with no gaps.
		this.PopUpStackList = new DRPopUpLayerDisplayStack[System.Enum.GetValues(typeof(DRCommonPopUpUIBase.EPriorityLevel)).Length];

		for (int i = 0; i < this.PopUpStackList.Length; ++i)
		{
			this.PopUpStackList[i] = new DRPopUpLayerDisplayStack();
			this.PopUpStackList[i].PrefabPopUpOriginalBox = this.PrefabPopupOriginalBox;
			this.PopUpStackList[i].PrefabPopUpMessageBox = this.PrefabPopupMessageBox;
			this.PopUpStackList[i].PrefabPopUpAttachmentBox = this.PrefabPopupAttachmentBox;
		}

		this.PopUpStackList[(int)DRCommonPopUpUIBase.EPriorityLevel.Game].RefPopupLayerRoot = this.RefPopupRootGame.gameObject;
		this.PopUpStackList[(int)DRCommonPopUpUIBase.EPriorityLevel.System].RefPopupLayerRoot = this.RefPopupRootSystem.gameObject;
		this.PopUpStackList[(int)DRCommonPopUpUIBase.EPriorityLevel.Communication].RefPopupLayerRoot = this.RefPopupRootCommunication.gameObject;
	}

	private void Start()
	{
		// Inst stays null until Start runs, so code in other objects' Awake cannot rely on it.
		Instance = this;
	}

	private void Update()
	{
		// Refreshed once per frame, so the flag can lag behind a popup created or destroyed later
		// in the same frame.
		this.CheckCreatedPopUp();
	}

	/// <summary>
	/// ポップアップ生成.
	/// </summary>
	/// <param name="settings">設定</param>
	public void Add(DRCommonPopUpUIBase.Settings settings)
	{
		this.PopUpStackList[(int)settings.PriorityLevel].Add(settings);
	}

	/// <summary>
	/// ポップアップ削除.
	/// </summary>
	/// <param name="settings">設定</param>
	public void Close(DRCommonPopUpUIBase.Settings settings)
	{
		// Only the level is read from the settings; the top box of that level closes, whichever
		// settings it was built from.
		this.PopUpStackList[(int)settings.PriorityLevel].Close();
	}

	/// <summary>
	/// 全て削除.
	/// </summary>
	public void CloseAll()
	{
		for (int i = 0; i < this.PopUpStackList.Length; ++i)
		{
			this.PopUpStackList[i].CloseAll();
		}
	}

	/// <summary>
	/// ポップアップ個数取得.
	/// </summary>
	/// <param name="priorityLevel">優先度</param>
	/// <returns>個数</returns>
	public int Count(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		// Queued settings that are not yet shown are not counted.
		return this.PopUpStackList[(int)priorityLevel].Count();
	}

	/// <summary>
	/// ポップアップクリア.
	/// </summary>
	/// <param name="priorityLevel">優先度</param>
	public void Clear(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		this.PopUpStackList[(int)priorityLevel].Clear();
	}

	/// <summary>
	/// 通信ポップアップが作成されているか.
	/// </summary>
	/// <returns>true:作成されている false：作成されていない</returns>
	public bool IsCreatedCommunicationPopUp()
	{
		return (this.RefPopupRootCommunication.childCount > 0);
	}

	/// <summary>
	/// システムポップアップが作成されているか.
	/// </summary>
	/// <returns>true:作成されている false：作成されていない</returns>
	public bool IsCreatedSystemPopUp()
	{
		return (this.RefPopupRootSystem.childCount > 0);
	}

	/// <summary>
	/// ゲームポップアップが作成されているか.
	/// </summary>
	/// <returns>true:作成されている false：作成されていない</returns>
	public bool IsCreatedGamePopUp()
	{
		return (this.RefPopupRootGame.childCount > 0);
	}

	/// <summary>
	/// ポップアップの生成状態のチェックをする.
	/// </summary>
	private void CheckCreatedPopUp()
	{
		DRPopUpUtility.IsCreatedPopUp = (this.RefPopupRootGame.childCount > 0 || this.RefPopupRootSystem.childCount > 0 || this.RefPopupRootCommunication.childCount > 0);
	}
}
