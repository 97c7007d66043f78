/*
 * Account picker with a single login button and no mode switch. Start deactivates the object at
 * once, so the screen stays hidden until something enables it again, and OnEnable and OnDisable
 * attach and detach the scroll-centering callback. OnStartScene builds pooled rows from
 * SysDebugUUIDSetting.UUIDDict keys and scrolls back to the name saved under
 * OutsideAccountNameSaveKey. OnLoginButtonClick uses the current URL with UseGUID false, saves the
 * name and loads the boot title scene.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using static DRUtility;

/// <summary>
/// 外部アカウントランダム選択
/// </summary>
public class SysOutsideAccountSelect : MonoBehaviour
{
	public GameObject RefAccountNameListObj;
	public GameObject RefAccountNameLabelObj;
	public GameObject RefGridObj;
	public UICenterOnChild RefUICenterOfChild;

	private DRWWWConstant.EURL TryTransURL;
	private List<string> TempUUIDKeyList = new List<string>();
	private List<GameObject> AccountNameList = new List<GameObject>();
	/// <summary>
	/// Shared by row layout and the scroll offset in RepositionAccountNameList, which keeps them
	/// aligned.
	/// </summary>
	private float ListHeight = 60.0f;			///< リストアイテム一つ分のサイズ.
	private string SelectAccountName = string.Empty;

	//------------------------------------
	// Startイベント
	//------------------------------------
	private void Start()
	{
		// Deactivating also triggers OnDisable, so the callback is detached while the screen is
		// hidden.
		gameObject.SetActive(false);
	}

	//------------------------------------
	// OnEnableイベント
	//------------------------------------
	private void OnEnable()
	{
		RefUICenterOfChild.onFinished += OnScrollMoveFinish;
	}

	//------------------------------------
	// OnDisableイベント
	//------------------------------------
	private void OnDisable()
	{
		RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
	}

	//------------------------------------
	/// <summary>
	/// シーン切り替え開始イベント
	/// </summary>
	//------------------------------------
	private void OnStartScene()
	{
		// UUID保存
		TempUUIDKeyList = new List<string>(SysDebugUUIDSetting.UUIDDict.Keys);

		// アカウントの生成
		CreateAccountNameList();

		// アカウント情報を読み込み
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.OutsideAccountNameSaveKey))
		{
			SelectAccountName = DRPlayerPrefs.GetString(DRCommonUIUtility.OutsideAccountNameSaveKey);

			// If no row label matches the saved name, the list does not move, but the saved name
			// stays selected.
			for (int i = 0; i < AccountNameList.Count; i++)
			{
				if (SelectAccountName == AccountNameList[i].GetComponentInChildren<UILabel>().text)
				{
					RepositionAccountNameList(i);
					break;
				}
			}
		}
		else
		{
			// An empty dictionary makes this index throw ArgumentOutOfRangeException.
			SelectAccountName = TempUUIDKeyList[0];
		}
	}

	public void OnLoginButtonClick()
	{
		// A selection that is not a dictionary key makes the button do nothing.
		if (!SysDebugUUIDSetting.UUIDDict.ContainsKey(SelectAccountName))
		{
			return;
		}

		SysDebugUUIDSetting.UseGUID    = false;
		SysDebugUUIDSetting.PlayerUUID = SysDebugUUIDSetting.UUIDDict[SelectAccountName];
		// Reassigning the current URL still runs the PlayURL setter, which aligns the resource and
		// master servers with it.
		SysDebugUUIDSetting.PlayURL    = WWWTemplete.url;

		// アカウント情報を保存.
		DRPlayerPrefs.SetString(DRCommonUIUtility.OutsideAccountNameSaveKey, SelectAccountName);

		DRCommonUIUtility.ChangeScene("BootTitleScene");
	}

	public void OnScrollMoveFinish()
	{
		if (SysDebugUUIDSetting.UUIDDict.ContainsKey(RefUICenterOfChild.centeredObject
				.GetComponentInChildren<UILabel>().text))
		{
			SelectAccountName = RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text;
		}
	}

	private void CreateAccountNameList()
	{
		// Earlier rows go back to this pool before the list is rebuilt, so rows never accumulate.
		PathologicalGames.SpawnPool TmpPool = PathologicalGames.PoolManager.Pools["OutsideAccountNamePool"];

		for (int i = 0; i < AccountNameList.Count; i++)
		{
			TmpPool.Despawn(AccountNameList[i].transform);
		}
		AccountNameList.Clear();

		int   count = 0;        // アカウント個数道理の行数
		float baseY  = 0.0f;      // 縦座標の基準値
		for (int i = 0; i < TempUUIDKeyList.Count; i++)
		{
			Transform localTransform = TmpPool.Spawn(RefAccountNameLabelObj.transform);
			localTransform.parent        = RefGridObj.transform;
			// Rows stack downward ListHeight apart, for example row 2 at y = -120.
			localTransform.localPosition = new Vector3(0.0f, baseY - ListHeight * count, 0.0f);
			localTransform.gameObject.GetComponentInChildren<UILabel>().text = TempUUIDKeyList[i];

			AccountNameList.Add(localTransform.gameObject);
			count++;
		}
	}

	private void RepositionAccountNameList(int count)
	{
		// The list moves up by AddY while the clip region moves down by the same amount, so the
		// visible window stays fixed and row count is scrolled into view; row 2 gives 120.
		float AddY = ListHeight * count;
		RefAccountNameListObj.transform.localPosition = new Vector3(RefAccountNameListObj.transform.localPosition.x,
					AddY,
					RefAccountNameListObj.transform.localPosition.z);

		RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion = new Vector4(RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.x,
					-AddY,
					RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.z,
					RefAccountNameListObj.GetComponent<UIPanel>().baseClipRegion.w);

		// UICenterOnChild then snaps to the child nearest the new position.
		RefUICenterOfChild.Recenter();
	}
}
