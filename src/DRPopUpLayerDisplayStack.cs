/*
 * Keeps the popups of one layer: the first request is built and shown at once, and requests made
 * while a box is on screen are cloned onto a settings stack and shown one at a time as boxes
 * close. Show picks the prefab from the runtime type of the settings, parents the new box under
 * RefPopupLayerRoot, sets its depth from the priority and hooks its close event to
 * OnPopUpCloseDelegate. That handler pops and destroys the top box, then shows the most recently
 * queued settings, or re-shows the box below when nothing is queued. RefPopupLayerRoot and the
 * three prefab fields must be set before Add is called.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// ポップアップのレイヤー表示スタックを管理するクラス.
/// </summary>
public class DRPopUpLayerDisplayStack
{
	/// <summary>
	/// ポップアップの親Root
	/// </summary>
	public GameObject RefPopupLayerRoot;

	/// <summary>
	/// オリジナルで作成したポップアップのプレハブ.
	/// </summary>
	public UIPanel PrefabPopUpOriginalBox;

	/// <summary>
	/// メッセージ用のポップアップのプレハブ.
	/// </summary>
	public UIPanel PrefabPopUpMessageBox;

	/// <summary>
	/// 添付ファイル用のポップアップのプレハブ.
	/// </summary>
	public UIPanel PrefabPopUpAttachmentBox;

	/// <summary>
	/// ポップアップの設定のスタック.
	/// </summary>
	private Stack<DRCommonPopUpUIBase.Settings> SettingsStack = new Stack<DRCommonPopUpUIBase.Settings>();

	/// <summary>
	/// ポップアップのスタック.
	/// </summary>
	private Stack<DRCommonPopUpUIBase> PopUpStack = new Stack<DRCommonPopUpUIBase>();

	/// <summary>
	/// ゲームのポップアップの深度.
	/// </summary>
	private readonly int GamePopUpDepth = 500 + 1;

	/// <summary>
	/// システムのポップアップの深度.
	/// </summary>
	private readonly int SystemPopUpDepth = 600 + 1;

	/// <summary>
	/// 通信のポップアップの深度.
	/// </summary>
	private readonly int CommunicationPopUpDepth = 700 + 1;

	/// <summary>
	/// ポップアップ生成.
	/// </summary>
	/// <param name="messageSettings">設定情報.</param>
	public void Add(DRCommonPopUpUIBase.Settings messageSettings)
	{
		// Attachment and original settings carry a content panel, which is hidden here whether the
		// request is shown now or queued; for original boxes, Show activates it again once the box
		// is displayed.
		DeactivatePanel(messageSettings);

		if (this.PopUpStack.Count > 0)
		{
			// Queued requests form a stack, so the last one added is shown first: adding A, B and
			// C while a box is open shows C, then B, then A as each box closes. The result of
			// Clone is stored, not the caller's object.
			this.SettingsStack.Push(messageSettings.Clone());
		}
		else
		{
			this.Show(messageSettings);
		}
	}

	/// <summary>
	/// 個数取得.
	/// </summary>
	/// <returns>個数</returns>
	public int Count()
	{
		// Counts only boxes that have been built; settings still waiting in SettingsStack are not
		// included.
		return this.PopUpStack.Count;
	}

	/// <summary>
	/// スタッククリア.
	/// </summary>
	public void Clear()
	{
		// Only the top box is closed, when any is stacked; PopUpStack is then
		// emptied, so boxes below the top lose their stack entry and queued SettingsStack entries
		// are kept.
		if (this.PopUpStack.Count > 0)
		{
			this.Close();
		}

		this.PopUpStack.Clear();
	}

	/// <summary>
	/// ポップアップ表示.
	/// </summary>
	/// <param name="messageSettings">設定</param>
	private void Show(DRCommonPopUpUIBase.Settings messageSettings)
	{
		// Settings of none of the three types fall through every branch, so nothing is built or
		// pushed and Count does not change.
		DRCommonPopUpMessageBox.Settings messageBoxSettings = messageSettings as DRCommonPopUpMessageBox.Settings;
		DRPopUpAttachmentBox.Settings attachmentSettings = messageSettings as DRPopUpAttachmentBox.Settings;
		DRPopUpOriginalBox.Settings originalSettings = messageSettings as DRPopUpOriginalBox.Settings;

		if (messageBoxSettings != null)
		{
			GameObject popUpObj = DRUtility.Instantiate(this.GetMessagePopUpObject(), this.RefPopupLayerRoot.transform);
			DRCommonPopUpMessageBox boxClass = popUpObj.GetComponent<DRCommonPopUpMessageBox>();
			// The depth comes from the priority level alone, so every box on this layer gets the
			// same depth, for example 601 for System.
			boxClass.gameObject.GetComponent<UIPanel>().depth = this.GetPopUpDepth(messageBoxSettings.PriorityLevel);

			// Each box reports its close to OnPopUpCloseDelegate, which pops the top of PopUpStack
			// whichever box fired.
			boxClass.OnCloseDelegate += this.OnPopUpCloseDelegate;
			boxClass.Setup(messageBoxSettings);
			boxClass.Show();

			this.PopUpStack.Push(boxClass);
		}
		else if (attachmentSettings != null)
		{
			GameObject popUpObj = DRUtility.Instantiate(this.GetAttachmentPopUpObject(), this.RefPopupLayerRoot.transform);
			DRPopUpAttachmentBox boxClass = popUpObj.GetComponent<DRPopUpAttachmentBox>();
			boxClass.gameObject.GetComponent<UIPanel>().depth = this.GetPopUpDepth(attachmentSettings.PriorityLevel);

			boxClass.OnCloseDelegate += this.OnPopUpCloseDelegate;

			boxClass.Setup(attachmentSettings);
			// For original boxes, SetPanelDepth writes the same depth to the attached content
			// panel and refreshes it, so the frame and the content share one value.
			boxClass.SetPanelDepth(this.GetPopUpDepth(attachmentSettings.PriorityLevel));

			boxClass.Show();

			this.PopUpStack.Push(boxClass);
		}
		else if (originalSettings != null)
		{
			GameObject popUpObj = DRUtility.Instantiate(this.GetOriginalPopUpObject(), this.RefPopupLayerRoot.transform);
			DRPopUpOriginalBox boxClass = popUpObj.GetComponent<DRPopUpOriginalBox>();
			boxClass.gameObject.GetComponent<UIPanel>().depth = this.GetPopUpDepth(originalSettings.PriorityLevel);

			boxClass.OnCloseDelegate += this.OnPopUpCloseDelegate;

			boxClass.Setup(originalSettings);
			boxClass.SetPanelDepth(this.GetPopUpDepth(originalSettings.PriorityLevel));

			boxClass.Show();

			this.PopUpStack.Push(boxClass);
		}
	}

	/// <summary>
	/// 表示だけ消す.
	/// </summary>
	public void HideOnly()
	{
		if (this.PopUpStack.Count > 0)
		{
			// Acts on the top box only; boxes underneath and queued settings are untouched.
			this.PopUpStack.Peek().HideOnly();
		}
	}

	/// <summary>
	/// 消す.
	/// </summary>
	public void Close()
	{
		if (this.PopUpStack.Count > 0)
		{
			this.PopUpStack.Peek().Close();
		}
	}

	/// <summary>
	/// 全て消す.
	/// </summary>
	public void CloseAll()
	{
		for (int i = 0; i < this.PopUpStack.Count; ++i)
		{
			// Peek is read again on each pass, so each pass targets whichever box is on top at
			// that moment.
			this.PopUpStack.Peek().Close();
		}
	}

	/// <summary>
	/// ポップアップ 裏側.
	/// </summary>
	private void OnPopUpHideDelegate()
	{
		if (this.SettingsStack.Count > 0)
		{
			DRCommonPopUpUIBase.Settings newBoxSettings = this.SettingsStack.Pop();
			this.Show(newBoxSettings);
		}
	}

	/// <summary>
	/// ポップアップ 完全に消した後.
	/// </summary>
	private void OnPopUpCloseDelegate()
	{
		// Nothing is popped or shown when PopUpStack is empty, which Clear can cause because it
		// empties the stack right after asking the top box to close.
		if (this.PopUpStack.Count == 0)
		{
			return;
		}

		DRCommonPopUpUIBase closeBox = this.PopUpStack.Pop();
		// Object.Destroy takes effect at the end of the frame, so detaching first removes the box
		// from RefPopupLayerRoot's childCount at once; the manager's IsCreated checks read that
		// count.
		closeBox.transform.parent = null;
		Object.Destroy(closeBox.gameObject);
		closeBox = null;

		if (this.SettingsStack.Count > 0)
		{
			// A queued request takes precedence over re-showing the box below, which stays on the
			// stack under the new one.
			DRCommonPopUpUIBase.Settings newBoxSettings = this.SettingsStack.Pop();
			this.Show(newBoxSettings);
		}
		else
		{
			if (this.PopUpStack.Count > 0)
			{
				DRCommonPopUpUIBase peekBox = this.PopUpStack.Peek();
				// With nothing queued, the box that was covered is shown again.
				peekBox.Show();
			}
		}
	}

	/// <summary>
	/// パネルを非表示にする.
	/// </summary>
	/// <param name="messageSettings">設定情報.</param>
	private void DeactivatePanel(DRCommonPopUpUIBase.Settings messageSettings)
	{
		DRPopUpAttachmentBox.Settings attachmentSettings = messageSettings as DRPopUpAttachmentBox.Settings;
		DRPopUpOriginalBox.Settings originalSettings = messageSettings as DRPopUpOriginalBox.Settings;

		if (attachmentSettings != null)
		{
			attachmentSettings.Panel.gameObject.SetActive(false);
		}
		else if (originalSettings != null)
		{
			originalSettings.Panel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// メッセージ表示用のポップアップのオブジェクト取得.
	/// </summary>
	/// <returns>ポップアップのオブジェクト</returns>
	private GameObject GetMessagePopUpObject()
	{
		return this.PrefabPopUpMessageBox.gameObject;
	}

	/// <summary>
	/// 添付ファイルのポップアップのオブジェクト取得.
	/// </summary>
	/// <returns>ポップアップのオブジェクト</returns>
	private GameObject GetAttachmentPopUpObject()
	{
		return this.PrefabPopUpAttachmentBox.gameObject;
	}

	/// <summary>
	/// オリジナルのポップアップのオブジェクト取得.
	/// </summary>
	/// <returns>ポップアップのオブジェクト</returns>
	private GameObject GetOriginalPopUpObject()
	{
		return this.PrefabPopUpOriginalBox.gameObject;
	}

	/// <summary>
	/// 優先度ごとのポップアップのDepth値取得.
	/// </summary>
	/// <param name="priority">ポップアップに設定した優先度</param>
	/// <returns>Depth値</returns>
	private int GetPopUpDepth(DRCommonPopUpUIBase.EPriorityLevel priority)
	{
		// Game maps to 501, System to 601 and Communication to 701; any other value keeps the
		// initial 501.
		int depth = this.GamePopUpDepth;

		switch (priority)
		{
			case DRCommonPopUpUIBase.EPriorityLevel.Game:
				depth = this.GamePopUpDepth;
				break;

			case DRCommonPopUpUIBase.EPriorityLevel.System:
				depth = this.SystemPopUpDepth;
				break;

			case DRCommonPopUpUIBase.EPriorityLevel.Communication:
				depth = this.CommunicationPopUpDepth;
				break;

			default:
				break;
		}

		return depth;
	}
}
