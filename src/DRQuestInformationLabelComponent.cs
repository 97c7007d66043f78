/*
 * Each time it is shown, restarts its alpha tween from fully transparent and fills the group and
 * quest labels from the player's current quest.
 */
using UnityEngine;

using DRData;

public class DRQuestInformationLabelComponent : MonoBehaviour
{
	public UILabel RefQuestGroupNameUILabel;
	public UILabel RefQuestNameUILabel;

	public TweenAlphaCC2 RefTweenAlpha;

	private void Update()
	{
	}

	//　アクティブ化時に情報を初期化
	private void OnEnable()
	{
		this.RefTweenAlpha.alpha = 0.0f;
		this.RefTweenAlpha.ResetToBeginning();
		this.RefTweenAlpha.enabled = true;

		// 現在のQuestから情報取得
		DRDataQuestChain quest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

		// With no current quest, the labels keep whatever text they last had.
		if(quest != null)
		{
			this.RefQuestGroupNameUILabel.text = quest.Quest.QuestGroup.Name;
			this.RefQuestNameUILabel.text = quest.Quest.Name;
		}
	}
}
