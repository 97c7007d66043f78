/*
 * Shows and stores the battle option settings on the options panel. On enable it turns off the
 * music filter, sets each button pair to match the values saved in DRPlayerPrefs, loads the slider
 * volumes and hooks the slider change events. On disable it restores the filter and unhooks those
 * events. Each button handler passes false to ChangeButtonGrayOut for the chosen button and true
 * for the others, then saves the choice. Where a setting affects the running battle, the handler
 * also tells DRPlayerManager or the command controller. Two-way options are saved as bool strings,
 * and the change-button position as an int.
 */
using System;
using UnityEngine;

public class DRBattlePauseMenuOptionManager : MonoBehaviour 
{
	[SerializeField] public UISlider BGMSlider;
	[SerializeField] public UISlider SESlider;

	// Element icon option
	[SerializeField] public GameObject	ElementEnableButtonObj;
	[SerializeField] public GameObject	ElementDisableButtonObj;

	// Skill gauge option
	[SerializeField] public GameObject	SkillGaugeType1ButtonObj;
	[SerializeField] public GameObject	SkillGaugeType2ButtonObj;

	// Shot timer option
	[SerializeField] public GameObject	ShotTimerType1ButtonObj;
	[SerializeField] public GameObject	ShotTimerType2ButtonObj;

	// Change button option
	[SerializeField] public GameObject	ChangeLeftButtonObj;
	[SerializeField] public GameObject	ChangeCenterButtonObj;
	[SerializeField] public GameObject	ChangeRightButtonObj;

	// Introduction of enemies option
	[SerializeField] public GameObject IntroductionEnableButtonObj;
	[SerializeField] public GameObject IntroductionDisableButtonObj;

	[SerializeField] public GameObject	ElementFlowObj;
	[SerializeField] public UILabel		IntroductionCautionLabel;

	private void OnEnable()
	{
		// The music filter is off while the options are open, and OnDisable turns it back on.
		SysGame.Sound.SetMusicFilter(false);
		
		// Initialize all
		InitializeOptionData();
		
		// Set the event
		EventDelegate.Add(BGMSlider.onChange, SaveBGMData);
		// The handlers are attached only after InitializeOptionData has set the slider values, so
		// loading the saved volumes happens while they are not yet registered.
		EventDelegate.Add(SESlider.onChange, SaveSEData);
	}
	
	private void OnDisable()
	{
		SysGame.Sound.SetMusicFilter(true);
		
		// Remove the event
		EventDelegate.Remove(BGMSlider.onChange, SaveBGMData);
		// Pairs with the Add calls in OnEnable, so each enable starts from the same set of
		// handlers.
		EventDelegate.Remove(SESlider.onChange, SaveSEData);
	}

	//==================================================
	//==================================================
	// button event function
	//==================================================
	public void OnElementTableEnableButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Attribute chart enable");
		// The chosen button gets false for both flags and the other button gets true;
		// SettingOptionButton rebuilds the same pattern from the saved value.
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ElementEnableButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ElementDisableButtonObj);
		ElementFlowObj.SetActive(true);
		// Saved as bool.TrueString so that SettingOptionButton's bool.Parse reads it back as the
		// first button being chosen.
		DRPlayerPrefs.SetString(DRCommonUIUtility.ElementSaveKey, bool.TrueString);
	}
	
	public void OnElementTableDisableButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Attribute chart disable");
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ElementEnableButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ElementDisableButtonObj);
		ElementFlowObj.SetActive(false);
		DRPlayerPrefs.SetString(DRCommonUIUtility.ElementSaveKey, bool.FalseString);
	}
	
	public void OnSkillGaugeType1ButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Skill guage : Amount Collected");
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, SkillGaugeType1ButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, SkillGaugeType2ButtonObj);
		// True means Type1, matching the first button in SettingOptionButton.
		DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, bool.TrueString);
		
		// If user changed the setting during battle
		DRPlayerManager.Inst.OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType.Type1);
	}
	
	public void OnSkillGaugeType2ButtonClick()
	{		
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Skill guage : Amount Needed");

		DRCommonUIUtility.ChangeButtonGrayOut(true, true, SkillGaugeType1ButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, SkillGaugeType2ButtonObj);
		DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, bool.FalseString);
		
		// If user changed the setting during battle
		DRPlayerManager.Inst.OnChangeSkillGaugeOption(DRPlayerSkillGuage.GaugeType.Type2);
	}
	
	public void OnShotTimerType1ButtonClick()
	{		
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Shot gauge : On the left");

		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ShotTimerType1ButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ShotTimerType2ButtonObj);

		// The new gauge is applied to the running battle before the choice is saved.
		DRPlayerManager.Inst.ChangeShotTimerActiveGauge(DRPlayerManager.ShotTimerType.Type1);
		DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, bool.TrueString);
	}
	
	public void OnShotTimerType2ButtonClick()
	{		
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Shot gauge : At Hand");

		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ShotTimerType1ButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ShotTimerType2ButtonObj);
		
		DRPlayerManager.Inst.ChangeShotTimerActiveGauge(DRPlayerManager.ShotTimerType.Type2);
		DRPlayerPrefs.SetString(DRCommonUIUtility.ShotTimerTypeSaveKey, bool.FalseString);
	}
	
	public void OnLeftChangeIconButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Switch Button : Left");

		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeLeftButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeCenterButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeRightButtonObj);
		// Stored as the enum's int value; the three-button SettingOptionButton reads it back with
		// GetInt.
		DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Left);
			
		// If user changed the setting during battle
		DRPlayerManager refPlayerManager = DRPlayerManager.Inst;
		DRUIBattleUnitCommandCtrl refCommandCtrl = refPlayerManager.RefCommandButtonCtrl;
		
		// When no command controller is present, only the saved setting changes.
		if (refCommandCtrl != null)
		{
			refCommandCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Left);
		}
	}
	
	public void OnCenterChangeIconButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Switch Button : Center");

		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeLeftButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeCenterButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeRightButtonObj);
		DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Center);
		
		// If user changed the setting during battle
		DRPlayerManager refPlayerManager = DRPlayerManager.Inst;
		DRUIBattleUnitCommandCtrl refCommandCtrl = refPlayerManager.RefCommandButtonCtrl;
		
		if (refCommandCtrl != null)
		{
			refCommandCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Center);
		}
	}
	
	public void OnRightChangeIconButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Switch Button : Right");

		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeLeftButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, ChangeCenterButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, ChangeRightButtonObj);
		DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Right);
			
		// If user changed the setting during battle
		DRPlayerManager refPlayerManager = DRPlayerManager.Inst;
		DRUIBattleUnitCommandCtrl refCommandCtrl = refPlayerManager.RefCommandButtonCtrl;

		if (refCommandCtrl != null)
		{		
			refCommandCtrl.OnChangeButtonOptionSetting(DRConstant.ChangeButtonType.Right);
		}
	}
	
	public void OnIntroductionEnableButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Enemy intro : Enable");
		
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, IntroductionEnableButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(true, true, IntroductionDisableButtonObj);
		// The caution label is visible only while the enemy introduction is disabled.
		IntroductionCautionLabel.gameObject.SetActive(false);
		DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, bool.TrueString);
	}
	
	public void OnIntroductionDisableButtonClick()
	{
		JALMEVIOAnalytic.Log(JALMEVIOAnalytic.BATTLE_OPTION, "Enemy intro : Disable");

		DRCommonUIUtility.ChangeButtonGrayOut(true, true, IntroductionEnableButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(false, false, IntroductionDisableButtonObj);
		IntroductionCautionLabel.gameObject.SetActive(true);
		DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, bool.FalseString);
	}
	//==================================================
	//==================================================
	// function
	//==================================================
	private void InitializeOptionData()
	{
		// Set the saved options on pause opened
		SettingOptionButton(DRCommonUIUtility.ElementSaveKey, ElementEnableButtonObj, ElementDisableButtonObj);
		SettingOptionButton(DRCommonUIUtility.SkillGaugeTypeSaveKey, SkillGaugeType1ButtonObj, SkillGaugeType2ButtonObj);
		SettingOptionButton(DRCommonUIUtility.ShotTimerTypeSaveKey, ShotTimerType1ButtonObj, ShotTimerType2ButtonObj);
		SettingOptionButton(DRCommonUIUtility.ChangeIconTypeSaveKey, ChangeLeftButtonObj, ChangeCenterButtonObj, ChangeRightButtonObj);
		SettingOptionButton(DRCommonUIUtility.IntroductionSaveKey, IntroductionEnableButtonObj, IntroductionDisableButtonObj);
		// The label starts hidden and is shown only when the saved value parses as false; with no
		// saved value it stays hidden.
		IntroductionCautionLabel.gameObject.SetActive(false);

		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.IntroductionSaveKey))
		{
			// bool.Parse throws FormatException for a saved string that is not True or False.
			bool isDisable = !bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.IntroductionSaveKey));
			IntroductionCautionLabel.gameObject.SetActive(isDisable);
		}
		
		// Set the slider on pause opened
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.BGMSaveKey))
			BGMSlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey);
		
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SESaveKey))
			SESlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey);
	}
	
	private void SettingOptionButton(string saveKeyName, GameObject button1Obj, GameObject button2Obj)
	{
		if (DRPlayerPrefs.HasKey(saveKeyName))
		{
			// A saved true marks button1 as chosen (false to it, true to button2); with no saved
			// key the result is the same as true.
			bool isType1 = bool.Parse(DRPlayerPrefs.GetString(saveKeyName));
			DRCommonUIUtility.ChangeButtonGrayOut(!isType1, !isType1, button1Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(isType1, isType1, button2Obj);
		}
		else
		{
			DRCommonUIUtility.ChangeButtonGrayOut(false, false, button1Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(true, true, button2Obj);
		}
	}
	
	private void SettingOptionButton(string saveKeyName, GameObject button1Obj, GameObject button2Obj, GameObject button3Obj)
	{
		// Only Change Button options is different in data types, so call another function
		if (DRPlayerPrefs.HasKey(saveKeyName))
		{
			int optionNo = DRPlayerPrefs.GetInt(saveKeyName);
			
			bool isLeftActive = false;
			bool isCenterActive = false;
			bool isRightActive = false;
			
			// The chosen button gets false and the others true; a saved Right gives true, true,
			// false. An unrecognised value falls back to the Center pattern, the same as having no
			// saved key.
			switch ((DRConstant.ChangeButtonType)optionNo)
			{
				case DRConstant.ChangeButtonType.Left:
					isCenterActive = true;
					isRightActive = true;
					break;
				case DRConstant.ChangeButtonType.Center:
					isLeftActive = true;
					isRightActive = true;
					break;
				case DRConstant.ChangeButtonType.Right:
					isLeftActive = true;
					isCenterActive = true;
					break;
				default:
					isLeftActive = true;
					isRightActive = true;
					break;
			}

			DRCommonUIUtility.ChangeButtonGrayOut(isLeftActive, isLeftActive, button1Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(isCenterActive, isCenterActive, button2Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(isRightActive, isRightActive, button3Obj);
		}
		else
		{
			DRCommonUIUtility.ChangeButtonGrayOut(true, true, button1Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(false, false, button2Obj);
			DRCommonUIUtility.ChangeButtonGrayOut(true, true, button3Obj);
		}
	}

	private void SaveBGMData()
	{
		DRPlayerPrefs.SetFloat(DRCommonUIUtility.BGMSaveKey, BGMSlider.value);
		// Saved on every slider change, then applied to playback.
		DRPlayerPrefs.Save();

		SysGame.Sound.SetBGMVolume(BGMSlider.value);
	}

	private void SaveSEData()
	{
		// Check if SE sound is changed then save.
		SysGame.Sound.SetSEVolume(SESlider.value);
		// The volume is applied first; the test sound plays only when the value differs from the
		// saved one, which is then overwritten.
		if ( DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey) != SESlider.value )
		{
			SysGame.Sound.PlaySE("SE_Cmn_Option_SETest");
		}

		DRPlayerPrefs.SetFloat(DRCommonUIUtility.SESaveKey, SESlider.value);
		DRPlayerPrefs.Save();
	}
	//==================================================
}
