/*
 * Debug login screen where a tester picks an account from a scrolling list and a target server,
 * then moves to the boot title scene. Start restores a persisted mode flag (1 for account, 0 for
 * UUID) that drives two check sprites and a cover over the account list. OnStartScene fills the
 * list from the UUID dictionary keys using pooled rows and scrolls back to the previously saved
 * account. While the object is enabled, the scroll-centering callback keeps SelectAccountName in
 * step with the centred row. Each server button stores its target URL and runs
 * OnSelectButtonClick, which fills the static SysDebugUUIDSetting values and persists the chosen
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using static DRUtility;

/// <summary>
/// PlayURLランダム選択
/// </summary>
public class SysDebugAccountSelect : MonoBehaviour
{
	/// <summary>
	/// Prefix for the UUID label; RenewNowUUIDLabel appends the stored value or a fallback to it.
	/// </summary>
	private const string SUBJECTUUID_STR = "現在のUUID：";

	public GameObject RefAccountNameListObj;
	public GameObject RefAccountNameLabelObj;
	public GameObject RefGridObj;
	public UICenterOnChild RefUICenterOfChild;
	public UISprite RefAccountCheck;
	public UISprite RefUUIDCheck;
	public GameObject RefCoveringAccountObj;
	public UILabel RefNowUUIDLabel;

	private DRWWWConstant.EURL TryTransURL;
	private List<string> TempUUIDKeyList = new List<string>();
	private List<GameObject> AccountNameList = new List<GameObject>();
	private bool _nowSelectAccount;
	private bool _nowSelectUUID;
	/// <summary>
	/// The same spacing is used to lay out rows and to compute the scroll offset in
	/// RepositionAccountNameList, so the two stay aligned.
	/// </summary>
	private float ListHeight = 60.0f;			///< リストアイテム一つ分のサイズ.
	/// <summary>
	/// OnSelectButtonClick proceeds only when this holds a key of SysDebugUUIDSetting.UUIDDict.
	/// </summary>
	private string SelectAccountName = string.Empty;

	//------------------------------------
	// Startイベント
	//------------------------------------
	private void Start()
	{
		gameObject.SetActive(true);

		// On first run the mode defaults to account selection (1), so the GetInt below always
		// finds a key.
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountSelect))
		{
			DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 1);
		}

		int account = DRPlayerPrefs.GetInt(DRCommonUIUtility.DebugAccountSelect);

		// アカウント設定の適用
		_nowSelectAccount = (account == 1);
		RefAccountCheck.enabled = _nowSelectAccount;

		// UUID設定の適用
		_nowSelectUUID = (account == 0);
		RefUUIDCheck.enabled = _nowSelectUUID;

		// The cover is shown whenever account mode is off, that is, in UUID mode.
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);

		RenewNowUUIDLabel();
	}

	//------------------------------------
	// Updateイベント
	//------------------------------------
	private void Update()
	{
	}

	//------------------------------------
	// OnEnableイベント
	//------------------------------------
	private void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means a hidden screen ignores scroll
		// events and re-enabling does not register the handler twice.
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
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountNameSaveKey))
		{
			SelectAccountName = DRPlayerPrefs.GetString(DRCommonUIUtility.DebugAccountNameSaveKey);

			// The saved name is matched against row labels. On a match the list scrolls to that
			// row. With no match the list stays where it is, but SelectAccountName still holds the
			// saved name.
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
			// With no saved name the first dictionary key is used; an empty dictionary makes this
			// index throw ArgumentOutOfRangeException.
			SelectAccountName = TempUUIDKeyList[0];
		}
	}

	public void OnChangeUUIDSelect()
	{
		// Re-tapping the active mode returns early, so the check sprites and the stored pref are
		// not rewritten.
		if (_nowSelectUUID)
		{
			return;
		}

		_nowSelectUUID = true;
		RefUUIDCheck.enabled = true;
		_nowSelectAccount = false;
		RefAccountCheck.enabled = false;
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);

		// 0 persists UUID mode, which Start reads back on the next launch.
		DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 0);
	}

	public void OnChangeAccountSelect()
	{
		if (_nowSelectAccount)
		{
			return;
		}

		_nowSelectAccount = true;
		RefAccountCheck.enabled = true;
		_nowSelectUUID = false;
		RefUUIDCheck.enabled = false;
		RefCoveringAccountObj.SetActive(!_nowSelectAccount);

		DRPlayerPrefs.SetInt(DRCommonUIUtility.DebugAccountSelect, 1);
	}

	/// <summary>
	/// Each server button stores an enum value and shares one path. The value is later cast to int
	/// to index WWWTemplete.urlList, so the enum order must match the list order.
	/// </summary>
	public void OnSelectStaging01ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Staging01;
		OnSelectButtonClick();
	}

	public void OnSelectStaging02ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Staging02;
		OnSelectButtonClick();
	}

	public void OnSelectStaging03ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Staging03;
		OnSelectButtonClick();
	}

	public void OnSelectTest01ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Test01;
		OnSelectButtonClick();
	}

	public void OnSelectTest02ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Test02;
		OnSelectButtonClick();
	}

	public void OnSelectTest03ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Test03;
		OnSelectButtonClick();
	}

	public void OnSelectDevelop01ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop01;
		OnSelectButtonClick();
	}

	public void OnSelectMasterButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Master;
		OnSelectButtonClick();
	}

	public void OnSelectDevelop03ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Develop03;
		OnSelectButtonClick();
	}

	public void OnSelectReview01ButtonClick()
	{
		TryTransURL = DRWWWConstant.EURL.Review;
		OnSelectButtonClick();
	}

	/// <summary>
	/// UUIDの削除ボタンが押された
	/// </summary>
	public void OnResetUUIDButtonClick()
	{
		// Clears the stored editor GUID and tutorial progress, then refreshes the label, which
		// then shows its fallback text.
		if (DRPlayerPrefs.HasKey("EditorGUID"))
		{
			DRPlayerPrefs.DeleteKey("EditorGUID");
		}

		if (DRPlayerPrefs.HasKey("TutorialProgress"))
		{
			DRPlayerPrefs.DeleteKey("TutorialProgress");
		}

		RenewNowUUIDLabel();
	}

	//------------------------------------
	// URL選択ボタンを押したとき
	//------------------------------------
	public void OnSelectButtonClick()
	{
		// Does nothing when the selection is not a dictionary key, for example while it is still
		// the initial empty string.
		if (!SysDebugUUIDSetting.UUIDDict.ContainsKey(SelectAccountName))
		{
			return;
		}

		// UUID mode sets UseGUID to true; account mode sets it to false.
		SysDebugUUIDSetting.UseGUID    = !_nowSelectAccount;
		SysDebugUUIDSetting.PlayerUUID = SysDebugUUIDSetting.UUIDDict[SelectAccountName];
		SysDebugUUIDSetting.PlayURL    = WWWTemplete.urlList[(int)TryTransURL];
		
		// 前回と異なるアカウントを選択したら前回情報を削除.
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.DebugAccountNameSaveKey) && SelectAccountName != DRPlayerPrefs.GetString(DRCommonUIUtility.DebugAccountNameSaveKey))
		{
			PlayerPrefs.DeleteAll();
		}

		// アカウント情報を保存.
		DRPlayerPrefs.SetString(DRCommonUIUtility.DebugAccountNameSaveKey, SelectAccountName);

		// The scene change comes last, after all static settings are in place.
		DRCommonUIUtility.ChangeScene("BootTitleScene");
	}

	//------------------------------------
	/// <summary>
	/// 各種スクロールを止めたとき.
	/// </summary>
	//------------------------------------
	public void OnScrollMoveFinish()
	{
		// A centred row whose label is not a dictionary key is ignored, and the previous selection
		// stays.
		if (SysDebugUUIDSetting.UUIDDict.ContainsKey(RefUICenterOfChild.centeredObject
				.GetComponentInChildren<UILabel>().text))
		{
			SelectAccountName = RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text;
		}
	}

	private void CreateAccountNameList()
	{
		// Rows from an earlier call go back to the named pool first, so repeated calls do not
		// stack duplicate rows.
		PathologicalGames.SpawnPool TmpPool = PathologicalGames.PoolManager.Pools["DebugAccountNamePool"];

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
			// Rows stack downward ListHeight apart: row 0 sits at y=0 and row 3 at y=-180. baseY is
			// the vertical base.
			localTransform.localPosition = new Vector3(0.0f, baseY - ListHeight * count, 0.0f);
			localTransform.gameObject.GetComponentInChildren<UILabel>().text = TempUUIDKeyList[i];

			AccountNameList.Add(localTransform.gameObject);
			count++;
		}
	}

	//------------------------------------
	/// <summary>
	/// アカウントリストを再配置.
	/// </summary>
	/// <param name="count">アカウント番号.</param>
	//------------------------------------
	private void RepositionAccountNameList(int count)
	{
		// Moving the list object up by AddY and its clip region down by the same amount scrolls
		// the content while the visible window stays put. For row 3, AddY = 180.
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
	
	/// <summary>
	/// UUIDの表示を更新する
	/// </summary>
	private void RenewNowUUIDLabel()
	{
		// With no EditorGUID key stored, the label shows fixed fallback text.
		string nowUUID = DRPlayerPrefs.HasKey("EditorGUID") ? DRPlayerPrefs.GetString("EditorGUID") : "なし";
		RefNowUUIDLabel.text = SUBJECTUUID_STR + nowUUID;
	}
}
