/*
 * Fills each bonus slot with ranks Level+1, Level+2 and so on, and shows only the slots whose rank
 * has rewards. It also writes the names of the nearest rank's rewards into NextBonusLabel. Update
 * keeps the slots with two or more rewards switching their icons together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランクアップボーナスのポップアップウィンドウ.
/// </summary>
public class DRRankUpBonusPopUpWindow : MonoBehaviour
{
	/// <summary>
	/// 次回ボーナスの言葉.
	/// </summary>
	public UILabel NextBonusLabel;

	/// <summary>
	/// アイテムデータ.
	/// </summary>
	public List<DRRankUpBonusItemData> BonusItemDataList = new List<DRRankUpBonusItemData>();

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// 2つ以上の報酬がない場合には表示しない.
		bool isAllView = true;
		// isAllView stays true only when every slot with two or more rewards has finished its
		// fade; slots with no rewards or one reward are ignored.
		for (int i = 0; i < this.BonusItemDataList.Count; i++)
		{
			if (this.BonusItemDataList[i].LevelUpRewardList == null)
			{
				continue;
			}

			if (this.BonusItemDataList[i].LevelUpRewardList.Count <= 0)
			{
				continue;
			}

			if (this.BonusItemDataList[i].LevelUpRewardList.Count <= 1)
			{
				continue;
			}

			if (this.BonusItemDataList[i].SwitchViewFinish == false)
			{
				isAllView = false;
			}
		}

		if (isAllView == false)
		{
			return;
		}

		// Restarts every multi-reward slot in the same frame, so they switch in step.
		for (int i = 0; i < this.BonusItemDataList.Count; i++)
		{
			if (this.BonusItemDataList[i].LevelUpRewardList == null)
			{
				continue;
			}

			if (this.BonusItemDataList[i].LevelUpRewardList.Count <= 0)
			{
				continue;
			}

			if (this.BonusItemDataList[i].LevelUpRewardList.Count <= 1)
			{
				continue;
			}

			// リスト開始.
			this.BonusItemDataList[i].StartItemIconView();
		}
	}

	/// <summary>
	/// OnEnable.
	/// </summary>
	private void OnEnable()
	{
		DRData.DRDataLevelUp levelUpTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(DRData.DRDataManager.Instance.UserManager.Player.Level + 1);
		// With no next level, the slots keep their previous state and the label is not changed.
		if (levelUpTable == null)
		{
			return;
		}

		//データを取得.
		int nowRank = DRData.DRDataManager.Instance.UserManager.Player.Level;
		int firstDataNum = -1;
		for (int i = 0; i < this.BonusItemDataList.Count; i++)
		{
			this.BonusItemDataList[i].gameObject.SetActive(false);

			// Example: at level 10 with three slots, the ranks are 11, 12 and 13.
			nowRank += 1;

			DRData.DRDataLevelUp levelUpData = DRData.DRDataManager.Instance.TableManager.GetLevelUp(nowRank);
			if (levelUpData != null)
			{
				if (levelUpData.RewardSet != null)
				{
					this.BonusItemDataList[i].gameObject.SetActive(true);
					this.BonusItemDataList[i].SettingItemData(levelUpData.RewardSet.RewardList, nowRank);

					// firstDataNum becomes the first slot whose rank has a reward set.
					if (firstDataNum < 0)
					{
						firstDataNum = i;
					}
				}
			}

			// The rank label is set even for slots left hidden.
			this.BonusItemDataList[i].SetRankNum(nowRank);
		}

		// 次回報酬ラベル設定.
		string nextRewardName = string.Empty;
		if (firstDataNum >= 0 && this.BonusItemDataList[firstDataNum].LevelUpRewardList != null)
		{
			for (int i = 0; i < this.BonusItemDataList[firstDataNum].LevelUpRewardList.Count; i++)
			{
				if (i > 0)
				{
					// Names are joined with newlines, so rewards A and B give A, a newline, then
					// B; if no slot has rewards, the format gets an empty string.
					nextRewardName += System.Environment.NewLine;
				}

				nextRewardName += DRCommonUIUtility.GetRewardDataName(this.BonusItemDataList[firstDataNum].LevelUpRewardList[i]);
			}
		}

		this.NextBonusLabel.text = string.Format(Localization.Get("RankUp_Bonus"), nextRewardName);
	}
}
