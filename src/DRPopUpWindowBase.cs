/*
 * Lets a popup panel close itself with the Escape key, which is the Android back button in Unity,
 * by closing the top box of its settings' layer. It does nothing while a higher layer has popups.
 * Settings and DRPopUpUIManager.Inst must be available before a key press is read.
 */
using UnityEngine;

/// <summary>
/// 汎用的なポップアップ.
/// </summary>
public class DRPopUpWindowBase : MonoBehaviour
{
	/// <summary>
	/// ポップアップの設定.
	/// </summary>
	public DRCommonPopUpUIBase.Settings Settings
	{
		get;
		set;
	}

	/// <summary>
	/// バックボタンを押したかタグ.
	/// </summary>
	private bool IsBackButtonPush = false;

	/// <summary>
	/// 毎フレーム呼び出し.
	/// </summary>
	private void Update()
	{
		if (this.IsPushingAndroidBackButton())
		{
			this.ClosePopUpWindow();
		}
	}


	/// <summary>
	/// ポップアップを閉じる.
	/// </summary>
	public void ClosePopUpWindow()
	{
		DRPopUpUtility.Close(this.Settings);
	}

	/// <summary>
	/// Androidを対象にバックキーを処理を行います.
	/// </summary>
	/// <returns>バックキーを押したかどうか</returns>
	protected bool IsPushingAndroidBackButton()
	{
		// バックキー押された?
		if (Input.GetKeyUp(KeyCode.Escape) == false)
		{
			return false;
		}

		// Game階層の動き.
		if (this.Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Game)
		{
			// System階層か通信階時にポップアップが表示していたら消せない.
			if (DRPopUpUIManager.Inst.IsCreatedSystemPopUp() == true || DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() == true)
			{
				return false;
			}
		}

		// System階層の動き.
		if (this.Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System && DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() == true)
		{
			return false;
		}

		// The latch is checked after the layer checks, so a blocked press does not use it up; it
		// is never cleared here, so each instance closes by key at most once.
		if (this.IsBackButtonPush == true)
		{
			return false;
		}

		// 一度押したら連続で押せないようにしておく.
		this.IsBackButtonPush = true;

		return true;
	}
}
