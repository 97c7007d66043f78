/*
 * Holds a quest given through SettingQuestData and, 0.17 seconds after Start, passes it to the
 * list manager. The back key and the close button both close the popup through Settings.
 */
using UnityEngine;

public class DRSpecialClearConditionListPopUp : DRPopUpWindowBase 
{
	[SerializeField]
	DRSpecialClearConditionListManager	RefManager = null;

	DRData.DRDataQuest	QuestData;

	void Start()
	{
		// SettingQuestData must be called before this delay ends, because Initialize passes
		// QuestData to the manager as it stands.
		Invoke("Initialize", 0.17f);
	}
	
	/// <summary>更新</summary>
	void Update()
	{
		// Androidの戻るキー処理
		if (IsPushingAndroidBackButton() == true)
		{
			OnCloseButtonClick();
		}
	}

	/// <summary>クエストデータを取得</summary>
	public void SettingQuestData(DRData.DRDataQuest questData)
	{
		QuestData = questData;
	}
	
	/// <summary>閉じるボタン押下</summary>
	public void OnCloseButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>特級クリア条件リストを初期化</summary>
	public void Initialize()
	{
		RefManager.Initialize(QuestData);
	}
}
