/*
 * Alternates the level labels of penalty-target players between their level and the active
 * penalty's name. One TweenAlpha is replayed with a finish callback that flips between
 * SetPenaltyToTargetLabel and SettLevelToTargetLabel. LateUpdate copies the tween's value into
 * each target label's alpha, so only those labels fade. StartLevelLabelSwich begins the cycle, and
 * StopSwitchLevelLabel ends it and restores the level text.
 */
using DRData;
using UnityEngine;

public class DRPlayerLevelLabelCtrl : MonoBehaviour
{
	[SerializeField]
	private TweenAlpha RefLevelLabelTweenAlpha;

	[SerializeField]
	private UILabel[] RefLevelLabelArray;

	private void Start()
	{
		// Makes this object the receiver of the method names given to the tween's
		// callWhenFinished.
		RefLevelLabelTweenAlpha.eventReceiver = base.gameObject;
	}

	private void LateUpdate()
	{
		DRPlayerManager pManager = DRPlayerManager.Inst;
		DRPlayerPenaltyManager pPenaltyManager = DRPlayerPenaltyManager.Inst;
		for (int i = 0; i < pManager.RefPlayerCtrls.Length; i++)
		{
			if (pPenaltyManager.PenaltyTarget[i])
			{
				RefLevelLabelArray[i].alpha = RefLevelLabelTweenAlpha.value;
			}
		}
	}

	private void OnFinishScene()
	{
	}

	private void InitializeAllLevelLabel()
	{
		DRPlayerManager pManager = DRPlayerManager.Inst;
		DRPlayerPenaltyManager pPenaltyManager = DRPlayerPenaltyManager.Inst;
		for (int i = 0; i < pManager.RefPlayerCtrls.Length; i++)
		{
			if (pPenaltyManager.PenaltyTarget[i])
			{
				InitializeLevelLabel(i);
			}
		}
	}

	private void SwitchLevelAndPenalty(string callWhenFinished)
	{
		RefLevelLabelTweenAlpha.callWhenFinished = callWhenFinished;
		RefLevelLabelTweenAlpha.ResetToBeginning();
		RefLevelLabelTweenAlpha.Play(true);
	}

	private void SettLevelToTargetLabel()
	{
		InitializeAllLevelLabel();
		SwitchLevelAndPenalty("SetPenaltyToTargetLabel");
	}

	private void SetPenaltyToTargetLabel()
	{
		DRPlayerManager pManager = DRPlayerManager.Inst;
		DRPlayerPenaltyManager pPenaltyManager = DRPlayerPenaltyManager.Inst;
		// With no active penalty, nothing is relabelled and no new switch is started here.
		if (pPenaltyManager.ActivePenalty == null)
		{
			return;
		}
		EPenaltyType type = pPenaltyManager.ActivePenalty.PenaltyType;
		DRDataParameterManager pm = DRDataManager.Instance.ParameterManager;
		for (int i = 0; i < pManager.RefPlayerCtrls.Length; i++)
		{
			if (pPenaltyManager.PenaltyTarget[i])
			{
				switch (type)
				{
				case EPenaltyType.Heat:
					RefLevelLabelArray[i].text = pm.BattleParameters.PenaltyTypeHeat;
					break;
				case EPenaltyType.Curse:
					RefLevelLabelArray[i].text = pm.BattleParameters.PenaltyTypeCurse;
					break;
				case EPenaltyType.Venom:
					RefLevelLabelArray[i].text = pm.BattleParameters.PenaltyTypeVenom;
					break;
				}
				// Any other penalty type keeps the existing text but still turns white.
				RefLevelLabelArray[i].color = Color.white;
			}
			else
			{
				// Non-target players are reset to their level text.
				InitializeLevelLabel(i);
			}
		}
		SwitchLevelAndPenalty("SettLevelToTargetLabel");
	}

	public void InitializeLevelLabel(int playerIndex)
	{
		DRPlayerCtrl player = DRPlayerManager.Inst.RefPlayerCtrls[playerIndex];
		// A unit at its level cap shows the localized max label in its own color; any other unit
		// shows its formatted current level in white.
		if (player.UnitData.Level == player.UnitData.LevelMax)
		{
			RefLevelLabelArray[playerIndex].text = Localization.Get("Common_Max_Level");
			RefLevelLabelArray[playerIndex].color = DRConstant.LevelMaxLabelColor;
		}
		else
		{
			RefLevelLabelArray[playerIndex].text = string.Format(Localization.Get("Common_Now_Level"), player.UnitData.Level.ToString());
			RefLevelLabelArray[playerIndex].color = Color.white;
		}
	}

	public void StartLevelLabelSwich()
	{
		base.gameObject.SetActive(true);
		RefLevelLabelTweenAlpha.enabled = true;
		// SetPenaltyToTargetLabel already replays the tween with the level callback. This call
		// replays it again with the same callback, which also covers the case with no active
		// penalty.
		SetPenaltyToTargetLabel();
		SwitchLevelAndPenalty("SettLevelToTargetLabel");
	}

	public void StopSwitchLevelLabel()
	{
		base.gameObject.SetActive(false);
		RefLevelLabelTweenAlpha.enabled = false;
		InitializeAllLevelLabel();
	}
}
