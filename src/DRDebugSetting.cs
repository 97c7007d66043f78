/*
 * Registers a named debug-menu callback with SysDebug for each entry and implements those
 * callbacks. Add must be called before any entry does anything. Each callback gets the
 * SysDebugNode of its entry and a SysDebug.DebugFuncAct value saying why it is being called. Most
 * callbacks work only when that value is Act, but a few also run on other calls such as Init, to
 * refresh the node's toggle, its selState text or a flag. The callbacks change process-wide static
 * settings on DRConstant, SysDebug and Application, edit or delete DRPlayerPrefs keys, or call
 * into singleton managers; the class itself keeps no state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Has no fields. An instance only serves as the target of the delegates bound in Add, so the menu
/// calls back into whichever instance Add was called on.
/// </summary>
public class DRDebugSetting
{
	public DRDebugSetting()
	{
	}
	
	/// <summary>
	/// キーの追加関数
	/// </summary>
	public void Add()
	{
        // All six tab entries share one handler. The key name does not choose the tab:
        // ChangeTabMenu reads the tab name from the node's own selection text.
        SysDebug.AddFunc("ChangeTabMenu0", this.ChangeTabMenu);
        SysDebug.AddFunc("ChangeTabMenu1", this.ChangeTabMenu);
        SysDebug.AddFunc("ChangeTabMenu2", this.ChangeTabMenu);
        SysDebug.AddFunc("ChangeTabMenu3", this.ChangeTabMenu);
        SysDebug.AddFunc("ChangeTabMenu4", this.ChangeTabMenu);
        SysDebug.AddFunc("ChangeTabMenu5", this.ChangeTabMenu);

		// Display and process controls: menu visibility, capture-mode text, the log overlay, game
		// reset and application quit.
		SysDebug.AddFunc("MenuDraw", this.DebugMenuDraw);
		SysDebug.AddFunc("CapturedModeDraw", this.CapturedModeDraw);
		SysDebug.AddFunc("DebugFPSDraw", this.DebugFPSDraw);
		SysDebug.AddFunc("DebugIDDraw", this.DebugIDDraw);
		SysDebug.AddFunc("DebugLogToggle", this.DebugLogToggle);
		SysDebug.AddFunc("Reset", this.Reset);
		SysDebug.AddFunc("Exit", this.Exit);

		// Unlike the static switches set by most handlers, this setting is written through
		// DRPlayerPrefs and saved.
		SysDebug.AddFunc("IsCreateBattleEffect", this.IsCreateBattleEffect);
        
		SysDebug.AddFunc("CompileLog", this.CompileLog);
		SysDebug.AddFunc("DisplayLog", this.DisplayLog);
		SysDebug.AddFunc("ClearLog", this.ClearLog);
		SysDebug.AddFunc("OpenMailer", this.OpenMailer);

		// Cache and memory actions: deleting the local database files and asking Unity to unload
		// unused assets.
		SysDebug.AddFunc("CacheClear", this.CacheClear);
		SysDebug.AddFunc("ExecuteUnloadUnusedAssets", this.ExecuteUnloadUnusedAssets);

		SysDebug.AddFunc("BattleInfoDraw", this.BattleInfoDraw);
		SysDebug.AddFunc("KillAllEnemys", this.KillAllEnemys);
		SysDebug.AddFunc("SettingInstantKillShot", this.SettingInstantKillShot);
		SysDebug.AddFunc("SetPlayerDying", this.SetPlayerDying);
		SysDebug.AddFunc("SetBattleClear", this.SetBattleClear);
		SysDebug.AddFunc("SetFeverMode", this.SetFeverMode);
		SysDebug.AddFunc("SetHomingGold", this.SetHomingGold);
		SysDebug.AddFunc("SetFastWaveSpeed", this.SetFastWaveSpeed);
		SysDebug.AddFunc("SetUnitChangeTimeFreeze", this.SetUnitChangeTimeFreeze);
		SysDebug.AddFunc("SetPlayerCanDie", this.SetPlayerCanDie);
		SysDebug.AddFunc("SetPlayerHPFull", this.SetPlayerHPFull);
		SysDebug.AddFunc("SetPlayerMoveSameFinger", this.SetPlayerMoveSameFinger);
		SysDebug.AddFunc("SetChangeIconAlways", this.SetChangeIconAlways);
		SysDebug.AddFunc("SetSideActiveGauge", this.SetSideActiveGauge);
		SysDebug.AddFunc("SetAlwaysDropUnit", this.SetAlwaysDropUnit);
		SysDebug.AddFunc("SetAlwaysDropEquipItem", this.SetAlwaysDropEquipItem);
		SysDebug.AddFunc("GeneratedPopUpInfoDraw", this.GeneratedPopUpInfoDraw);
		SysDebug.AddFunc("ForcingDateChange", this.ForcingDateChange);
		SysDebug.AddFunc("SetUnitDropIconRarity", this.SetUnitDropIconRarity);
		SysDebug.AddFunc("SetUnitDropIconDoped", this.SetUnitDropIconDoped);
		SysDebug.AddFunc("ActiveAutoSupportFormationLog", this.ActiveAutoSupportFormationLog);
		SysDebug.AddFunc("OpenStoreReviewPage", this.OpenStoreReviewPage);
		SysDebug.AddFunc("RegisterTestSystemMessage", this.RegisterTestSystemMessage);


		// Frame-rate control, and the system, device and allocation info entries.
		SysDebug.AddFunc("DebugFPSControll", this.DebugFPSControll);
		SysDebug.AddFunc("SystemInfoDraw", this.SystemInfoDraw);
		SysDebug.AddFunc("DeviceInfoDraw", this.DeviceInfoDraw);
		SysDebug.AddFunc("AllocationInfoDraw", this.AllocationInfoDraw);
		
		// These are registered without the this qualifier. The method group still binds to this
		// instance, so they behave the same as the entries above.
		SysDebug.AddFunc("SetAlwaysCritical" , SetAlwaysCritical);
		SysDebug.AddFunc("SkillGaugeMax" , SkillGaugeMax);
		SysDebug.AddFunc("SetConsumeSkillGauge" , SetConsumeSkillGauge);
		SysDebug.AddFunc("SetDamageSkillEffectLevel" , SetDamageSkillEffectLevel);
		SysDebug.AddFunc("SetDamageSkillEffectType" , SetDamageSkillEffectType);
		SysDebug.AddFunc("SetDamageSkillEffectAttribute" , SetDamageSkillEffectAttribute);

		SysDebug.AddFunc("IsChangeShot" , IsChangeShot);
		SysDebug.AddFunc("SetDebugData" , SetDebugData);
		SysDebug.AddFunc("SetDefaultData" , SetDefaultData);
		SysDebug.AddFunc("ClearShotData" , ClearShotData);
		SysDebug.AddFunc("SetPresetData" , SetPresetData);
		SysDebug.AddFunc("WriteDebugShotData" , WriteDebugShotData);
		SysDebug.AddFunc("SetShotId" , SetShotId);
		SysDebug.AddFunc("SetShotElem" , SetShotElem);
		SysDebug.AddFunc("SetBurstCount" , SetBurstCount);
		SysDebug.AddFunc("SetFireCount" , SetFireCount);
		SysDebug.AddFunc("SetShotAngle" , SetShotAngle);
		SysDebug.AddFunc("SetShotRange" , SetShotRange);
		SysDebug.AddFunc("SetPenetratingNum" , SetPenetratingNum);
		SysDebug.AddFunc("SetNormalShotEffect" , SetNormalShotEffect);
		SysDebug.AddFunc("SetLaserShotEffect" , SetLaserShotEffect);
		SysDebug.AddFunc("SetExplosiveShotEffect" , SetExplosiveShotEffect);
		SysDebug.AddFunc("SetBoomerangShotEffect" , SetBoomerangShotEffect);
		SysDebug.AddFunc("SetDamageAreaShotEffect" , SetDamageAreaShotEffect);
		SysDebug.AddFunc("SetOptionEffectClass" , SetOptionEffectClass);
		SysDebug.AddFunc("SetOptionNum" , SetOptionNum);
		SysDebug.AddFunc("SetOptionType" , SetOptionType);
		SysDebug.AddFunc("SetEnemySPShotType" , SetEnemySPShotType);
		SysDebug.AddFunc("SetEnemySPShotArmour" , SetEnemySPShotArmour);
		SysDebug.AddFunc("SetEnemySPShotSize" , SetEnemySPShotSize);
		SysDebug.AddFunc("SetEnemySPShotColor" , SetEnemySPShotColor);
		SysDebug.AddFunc("SetEnableEnemyShotPos" , SetEnableEnemyShotPos);
		SysDebug.AddFunc("SetEnemyShotPosX" , SetEnemyShotPosX);
		SysDebug.AddFunc("SetEnemyShotPosZ" , SetEnemyShotPosZ);
		SysDebug.AddFunc("SetFieldShotType" , SetFieldShotType);

		// Log view switches and unit parameter view entries.
		SysDebug.AddFunc("SetDebugDebugViewAll" , this.SetDebugDebugViewAll);
		SysDebug.AddFunc("SetDebugDamageView" , this.SetDebugDamageView);
		SysDebug.AddFunc("SetDebugRecoverView" , this.SetDebugRecoverView);
		SysDebug.AddFunc("SetDebugResourceView" , this.SetDebugResourceView);

		SysDebug.AddFunc("ViewLeaderSkillParam" , this.ViewLeaderSkillParam);
		SysDebug.AddFunc("ViewUnitHP" , this.ViewUnitHP);
		SysDebug.AddFunc("ViewUnitAttack" , this.ViewUnitAttack);
		SysDebug.AddFunc("ViewUnitRecover" , this.ViewUnitRecover);
		SysDebug.AddFunc("ViewUnitMP" , this.ViewUnitMP);

		//NewFlag
		SysDebug.AddFunc("ResetNewUnit", this.ResetNewUnit);
		// Each of these clears the "new" markers held by one DRData sub-manager.
		SysDebug.AddFunc("ResetNewQuestEvent", this.ResetNewQuestEvent);
		SysDebug.AddFunc("ResetViewedSpecialQuestGroup", this.ResetViewedSpecialQuestGroup);
		SysDebug.AddFunc("ResetNewTreasure", this.ResetNewTreasure);
		SysDebug.AddFunc("ResetNewGacha", this.ResetNewGacha);
		SysDebug.AddFunc("ResetNewFriend", this.ResetNewFriend);

        //OAuth
        SysDebug.AddFunc("DebugFacebookLogout", this.DebugFacebookLogout);
        SysDebug.AddFunc("DebugTwitterLogout", this.DebugTwitterLogout);

		//PlayerPrefsData
		SysDebug.AddFunc("DeleteUnitListSortData", this.DeleteUnitListSortData);
		// Each of these deletes one saved DRPlayerPrefs key, which clears a remembered sort order,
		// caution or notice state.
		SysDebug.AddFunc("DeletePictorialListSortData", this.DeletePictorialListSortData);
		SysDebug.AddFunc("DeleteFriendListSortData", this.DeleteFriendListSortData);
		SysDebug.AddFunc("DeleteQuestHelperListSortData", this.DeleteQuestHelperListSortData);
		SysDebug.AddFunc("DeleteTuroialProgressData", this.DeleteTuroialProgressData);
		SysDebug.AddFunc("DeleteUUIDData", this.DeleteUUIDData);
		SysDebug.AddFunc("DeleteQuestResumeData", this.DeleteQuestResumeData);
		SysDebug.AddFunc("DeleteTechnicalQuestCautionData", this.DeleteTechnicalQuestCautionData);
		SysDebug.AddFunc("DeleteSpecialPointQuestCautionData", this.DeleteSpecialPointQuestCautionData);
		SysDebug.AddFunc("DeleteFierceBattleQuestCautionData", this.DeleteFierceBattleQuestCautionData);
		SysDebug.AddFunc("DeleteImpossibleContinueQuestCautionData", this.DeleteImpossibleContinueQuestCautionData);
		SysDebug.AddFunc("DeleteCapableGuerrillaNoticeData", this.DeleteCapableGuerrillaNoticeData);
		SysDebug.AddFunc("DeleteTalkAlreadyRead", this.DeleteTalkAlreadyRead);
		SysDebug.AddFunc("SwitchOpenFriendQuestNotice", this.SwitchOpenFriendQuestNotice);
		SysDebug.AddFunc("DeleteFierceMissionCautionData", this.DeleteFierceMissionCautionData);
		SysDebug.AddFunc("DeleteStartEventSplashData", this.DeleteStartEventSplashData);

		// Friend point and gacha direction route entries.
		SysDebug.AddFunc("SetFriendPointChargeCompleteTime" , this.SetFriendPointChargeCompleteTime);

		SysDebug.AddFunc("GachaDirectionRouteDebugCheck" , this.GachaDirectionRouteDebugCheck);
		SysDebug.AddFunc("SetGachaDirectionRouteType" , this.SetGachaDirectionRouteType);

		// Simulated failure entries. They set static switches on DRConstant, or write broken
		// quest-resume values into DRPlayerPrefs.
		SysDebug.AddFunc("ConnectionTimeOut", this.ConnectionTimeOut);
		SysDebug.AddFunc("OutOfSession", this.OutOfSession);
		SysDebug.AddFunc("ResourceSaveFail", this.ResourceSaveFail);
		SysDebug.AddFunc("MasterDataCheck", this.MasterDataCheck);

		SysDebug.AddFunc("DestroyQuestResumeParam", this.DestroyQuestResumeParam);

		SysDebug.AddFunc("RegisterLogEnable", this.RegisterLogEnable);
		SysDebug.AddFunc("OpenEmail", this.OpenEmail);

		SysDebug.AddFunc("UseDummyIp", this.UseDummyIp);

		// Server time offsets. Each activation adds to the current offset instead of replacing it.
		SysDebug.AddFunc("ServerDate", this.ServerDate);
		SysDebug.AddFunc("ServerHour", this.ServerHour);
		SysDebug.AddFunc("TransactionShort", this.TransactionShort);

		// Forced drop and forced special point entries for the next enemy defeat.
		SysDebug.AddFunc("SetForceSpecialPointEffect", this.SetForceSpecialPointEffect);
		SysDebug.AddFunc("SetForceDropCopper", this.SetForceDropCopper);
		SysDebug.AddFunc("SetForceDropSilver", this.SetForceDropSilver);
		SysDebug.AddFunc("SetForceDropGold", this.SetForceDropGold);
		SysDebug.AddFunc("SetForceDropSilverGot", this.SetForceDropSilverGot);
		SysDebug.AddFunc("SetForceDropGoldGot", this.SetForceDropGoldGot);

		SysDebug.AddFunc("SetIsEnemyWaveMove", this.SetIsEnemyWaveMove);
		SysDebug.AddFunc("SetIsShotCollision", this.SetIsShotCollision);

		SysDebug.AddFunc("ResetEnemySkill", this.ResetEnemySkill);

		SysDebug.AddFunc("SetBattleState", this.SetBattleState);
		SysDebug.AddFunc("SetCollisionCountPerFrame", this.SetCollisionCountPerFrame);

		// Local notification tests: registration, info output and a test notification.
		SysDebug.AddFunc("RegisterLocalNotification", this.RegisterLocalNotification);
		SysDebug.AddFunc("OutputRegisteredLocalNotificationInfo", this.OutputRegisteredLocalNotificationInfo);
		SysDebug.AddFunc("TestLocalNotificationFire", this.TestLocalNotificationFire);

		SysDebug.AddFunc("LobiSignup", this.LobiSignup);
		SysDebug.AddFunc("LobiStartRecoding", this.LobiStartRecoding);
		SysDebug.AddFunc("LobiStopRecoding", this.LobiStopRecoding);
		SysDebug.AddFunc("LobiPost", this.LobiPost);
		SysDebug.AddFunc("LobiPlay", this.LobiPlay);
		SysDebug.AddFunc("LobiMicEnable", this.LobiMicEnable);
		SysDebug.AddFunc("LobiIsMicEnable", this.LobiIsMicEnable);
		SysDebug.AddFunc("OpenLobiCommunity", this.OpenLobiCommunity);
	}

	#region SysDebug.AddFuncで登録する関数群

	void ChangeTabMenu(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// On Act, the tab is looked up from the node's current selection. Other act values are
		// ignored, so initialising the node does not switch tabs.
		if(act == SysDebug.DebugFuncAct.Act)
		{
            // The tab name is seltext indexed by selIdx. selIdx must be a valid index into
            // seltext, or the lookup fails.
            SysDebug.Instance.ChangeTab(node.seltext[node.selIdx]);
		}
	}

	void DebugMenuDraw(SysDebugNode node, SysDebug.DebugFuncAct act){
		// On Init the debug menu is drawn and the entry shows as checked, so the menu is visible
		// from the start.
		if(act == SysDebug.DebugFuncAct.Init){
			SysDebug.Draw = true;
			node.toggle = true;
		}else if(act == SysDebug.DebugFuncAct.Act){
			// On Act the menu is always hidden, whatever node.toggle holds. The profile data
			// object is hidden and the gesture data object is shown instead.
			SysDebug.Draw = false;
			SysDebug.ProfileDataObj.SetActive(false);
			SysDebug.GestureDataObj.SetActive(true);
		}
	}
	
	void CapturedModeDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act )
		{
			// Both branches pass the same boolean, node.toggle, to the capture-mode text and to
			// the stopwatch position. The stopwatch call is skipped when no
			// DRBattleStopwatchManager instance exists, so the text can still be toggled in that
			// case.
			if ( node.toggle )
			{
				DRSystemUIUtility.EnableDevelopCapturedModeText(true);
				if( DRBattleStopwatchManager.Inst!=null)
				{
					DRBattleStopwatchManager.Inst.RefleshStopwatchPosition(true);
				}
			}
			else
			{
				DRSystemUIUtility.EnableDevelopCapturedModeText(false);
				if( DRBattleStopwatchManager.Inst!=null)
				{
					DRBattleStopwatchManager.Inst.RefleshStopwatchPosition(false);
				}
			}
		}
	}
	

	void DebugFPSDraw(SysDebugNode node, SysDebug.DebugFuncAct act){
	}
	void DebugIDDraw(SysDebugNode node, SysDebug.DebugFuncAct act){
	}	
	void DebugLogToggle(SysDebugNode node, SysDebug.DebugFuncAct act){
		if( act == SysDebug.DebugFuncAct.Act ){
			// Copies the entry's checkbox into the static SysDebugLog.LogDrawSw on each Act. On
			// other calls the log switch is left as it is.
			SysDebugLog.LogDrawSw = node.toggle;
		}
	}
	void SetUnitChangeTimeFreeze(SysDebugNode node, SysDebug.DebugFuncAct act){
	}
	void SetPlayerCanDie(SysDebugNode node, SysDebug.DebugFuncAct act){
	}
	void SetPlayerHPFull(SysDebugNode node, SysDebug.DebugFuncAct act){
	}
	void SetPlayerMoveSameFinger(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetChangeIconAlways(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetSideActiveGauge(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void Reset(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Debug activation is switched off before SysGame.Reset runs. After the call it stays
			// false unless something sets it again.
			SysDebug.Activate = false;
			SysGame.Reset();
		}
	}
	void Exit(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Application.Quit closes a player build. The Unity editor ignores it.
			Application.Quit();
		}
	}
	
	void IsCreateBattleEffect(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Reads the stored value and writes (value + 1) % 2. So 0 becomes 1, 1 becomes 0, and
			// 4 becomes 1. C# % keeps the sign, so a stored -2 becomes -1, not 0 or 1.
			int isCreateBattleEffect = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey);
			DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, (isCreateBattleEffect + 1) % 2);
			// Save is called straight away, so the flipped value is written out without waiting
			// for any later save.
			DRPlayerPrefs.Save();
		}
		// Runs on every call, not only Act, so the checkbox follows the stored value on
		// initialisation as well as after a flip. It is checked only when the stored int equals
		// EIsCreateBattleEffectData.Enable.
		node.toggle = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable;
	}
	
	void CacheClear(SysDebugNode node, SysDebug.DebugFuncAct act){
		
		if(act == SysDebug.DebugFuncAct.Act) {
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			// If there is no database manager instance, the call ends with no effect.
			if (null == dbManager) {
				return;
			}
			// Deletes the database files first, then resets the manager's recorded master download
			// times and table definitions. All three happen in one activation.
			dbManager.DeleteDatabaseFiles();
			dbManager.ResetMasterDownloadTimes();
			dbManager.ResetTableDefinitions();
		}
	}
	
	void ExecuteUnloadUnusedAssets(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Unity starts this unload as an asynchronous operation, and the result is not awaited
			// here.
			Resources.UnloadUnusedAssets();
		}
	}
	
	void BattleInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act){
	}
	void KillAllEnemys(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// DREnemyManager.Inst is dereferenced without a check, so an enemy manager instance
			// must exist whenever this entry is activated.
			DREnemyManager.Inst.DebugKillAllEnemys();
		}
	}
	void SettingInstantKillShot(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	
	void SetPlayerDying(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetBattleClear(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetFeverMode(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetHomingGold(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetFastWaveSpeed(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetAlwaysDropUnit(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void SetAlwaysDropEquipItem(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	void GeneratedPopUpInfoDraw (SysDebugNode node, SysDebug.DebugFuncAct act) {
	}

	#region デバッグ時間設定
	void ForcingDateChange(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region ユニットドロップ時のアイコン演出を完全に設定できます
	void SetUnitDropIconRarity(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region ユニットドロップ時のアイコン演出を完全に設定できます
	void SetUnitDropIconDoped(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region 自動支援編成ログの出力
	void ActiveAutoSupportFormationLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region ストアレビューページを開く
	void OpenStoreReviewPage(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region システムメッセージの読み込みテスト
	void RegisterTestSystemMessage(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region FPS管理
	void DebugFPSControll(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Starts from the current target frame rate. Non-Act calls and unlisted indices keep that
		// value, and it is re-applied and shown unchanged.
		int fpsLimit = Application.targetFrameRate;
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// selIdx picks the limit: 0..6 map to 1, 5, 10, 15, 20, 30 and 60. Index 7 maps to -1,
			// which Unity treats as the platform default rate. For example, selIdx 3 sets 15, and
			// selState becomes a new line followed by " = 15".
			switch (node.selIdx)
			{
				case 0: fpsLimit = 1; break;
				case 1: fpsLimit = 5; break;
				case 2: fpsLimit = 10; break;
				case 3: fpsLimit = 15; break;
				case 4: fpsLimit = 20; break;
				case 5: fpsLimit = 30; break;
				case 6: fpsLimit = 60; break;
				case 7: fpsLimit = -1; break;
			}
			Application.targetFrameRate = fpsLimit;
		}
		// Runs on every call, so the entry shows the current limit even before the first Act.
		node.selState = System.Environment.NewLine + " = " + fpsLimit;
	}
	#endregion

	#region SystemInfoの描画
	void SystemInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region DeviceInfoの描画
	void DeviceInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region AllocationInfoの描画
	void AllocationInfoDraw(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region クリティカル常時化
	void SetAlwaysCritical(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region スキルゲージmax化
	void SkillGaugeMax(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region スキルゲージ消費の有無
	void SetConsumeSkillGauge(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region クリティカルスキルエフェクトレベル
	void SetDamageSkillEffectLevel(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region クリティカルスキルエフェクトタイプ
	void SetDamageSkillEffectType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region クリティカルスキルエフェクト属性
	void SetDamageSkillEffectAttribute(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	#region ショット上書きモード変更
	void IsChangeShot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region デフォルト値設定
	void SetDefaultData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region ショット時の動作情報を保存モード変更
	void SetDebugData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 一度保存したデータをプリセットとして読み込む
	void SetPresetData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region ショット情報のリセット
	void ClearShotData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 保存したデータをDebugShotDataに書き込む
	void WriteDebugShotData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region ショットID指定
	void SetShotId(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region ショットエレメント指定
	void SetShotElem(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region バースト情報 : 弾数設定
	void SetBurstCount(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region バースト情報 : リロードタイム設定
	void SetFireCount(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region バースト情報 : 角度設定
	void SetShotAngle(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region バースト情報 : 射程設定
	void SetShotRange(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region バースト情報 : 貫通時設定
	void SetPenetratingNum(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region オプションの数
	void SetOptionNum(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region オプションのタイプ
	void SetOptionType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region 射撃の演出：通常
	void SetNormalShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 射撃の演出：レーザー
	void SetLaserShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 射撃の演出：爆発
	void SetExplosiveShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 射撃の演出：ブーメラン
	void SetBoomerangShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 射撃の演出：範囲ダメージ
	void SetDamageAreaShotEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region オプションのエフェクトクラスセット
	void SetOptionEffectClass(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		// Set on every call, including Init, before the act check. Nothing here sets it back to
		// false, so it stays true once the menu has called this handler.
		DRDebugShotUtility._debugShotParam.IsChangeOptionEffect = true;
		if (act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region 敵のショットのタイプを設定
	void SetEnemySPShotType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 敵のショットの装甲を設定
	void SetEnemySPShotArmour(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 敵のショットのサイズを設定
	void SetEnemySPShotSize(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	#region 敵のショットの色を設定
	void SetEnemySPShotColor(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region 
	void SetEnableEnemyShotPos(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}

	void SetEnemyShotPosX(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}

	void SetEnemyShotPosZ(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion
	
	#region 技：フィールド
	void SetFieldShotType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	#endregion

	#region 画面内部全体のログを表示（_の数だけログ出る組み込みトレースがでるので注意）
	void SetDebugDebugViewAll(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ダメージログを表示
	void SetDebugDamageView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region 回復ログを表示
	void SetDebugRecoverView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region リソースログを表示
	void SetDebugResourceView(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ユニットマナーパラメータ選択
	void ViewLeaderSkillParam(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ユニットHPバー表示系
	void ViewUnitHP(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ユニット攻撃力バー表示系
	void ViewUnitAttack(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ユニット回復力バー表示系
	void ViewUnitRecover(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion

	#region ユニットMPバー表示系
	void ViewUnitMP(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if ( act == SysDebug.DebugFuncAct.Act ) {
		}
	}
	#endregion
	#region NewFlag削除
	void ResetNewUnit(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Only the sub-manager is null-checked. DRDataManager.Instance itself is dereferenced
			// directly and must exist. The same pattern holds for the other flag resets below.
			DRData.DRDataUnitManager dataUnitManager = DRData.DRDataManager.Instance.UnitManager;
			if (null == dataUnitManager)
			{
				return;
			}

			// Clears the "new" state of owned player units. A null unit manager ends the call with
			// no effect.
			dataUnitManager.ResetPlayerUnitOwnedIsNew();
		}
	}
	#endregion

	#region NewFlag削除
	void ResetNewQuestEvent(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			DRData.DRDataQuestManager dataQuestManager = DRData.DRDataManager.Instance.QuestManager;
			if (null == dataQuestManager)
			{
				return;
			}

			// Clears the "new" state of quest events held by the quest manager.
			dataQuestManager.ResetQuestEventIsNew();
		}
	}
	#endregion

	#region NewFlag削除
	void ResetViewedSpecialQuestGroup(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			DRData.DRDataQuestManager dataQuestManager = DRData.DRDataManager.Instance.QuestManager;
			if (dataQuestManager == null)
			{
				return;
			}
			// Clears the viewed state of special quest groups. This is a different reset on the
			// same quest manager used by ResetNewQuestEvent.
			dataQuestManager.ResetSpecialQuestGroupViewed();
		}
	}
	#endregion

	#region NewFlag削除
	void ResetNewTreasure(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			DRData.DRDataEconomyManager dataEconomyManager = DRData.DRDataManager.Instance.EconomyManager;
			if (null == dataEconomyManager)
			{
				return;
			}

			// Clears the "new" state of treasures on the economy manager.
			dataEconomyManager.ResetTreasureIsNew();
		}
	}
	#endregion

	#region NewFlag削除
	void ResetNewGacha(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			DRData.DRDataEconomyManager dataEconomyManager = DRData.DRDataManager.Instance.EconomyManager;
			if (null == dataEconomyManager)
			{
				return;
			}

			// Clears the "new" state of gacha tables. This uses the same economy manager as the
			// treasure reset.
			dataEconomyManager.ResetGachaTableIsNew();
		}
	}
	#endregion
	#region NewFlag削除
	void ResetNewFriend(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			DRData.DRDataUserManager dataUserManager = DRData.DRDataManager.Instance.UserManager;
			if (null == dataUserManager)
			{
				return;
			}

			// Clears the "new" state of friends held by the user manager.
			dataUserManager.ResetFriendIsNew();
		}
	}
	#endregion

    void DebugFacebookLogout(SysDebugNode node, SysDebug.DebugFuncAct act)
    {
        if (act == SysDebug.DebugFuncAct.Act)
        {
            // Logs out of that SNS account, then disposes the shared DRSNSUtility instance. Both
            // calls go through Inst without a null check.
            DRSNSUtility.Inst.LogoutFacebook();
			DRSNSUtility.Inst.Dispose();
        }
    }
    void DebugTwitterLogout(SysDebugNode node, SysDebug.DebugFuncAct act)
    {
        if (act == SysDebug.DebugFuncAct.Act)
        {
            // Same two-step order as the logout above: log out first, then dispose the shared
            // utility.
            DRSNSUtility.Inst.LogoutTwitter();
			DRSNSUtility.Inst.Dispose();
        }
    }

	void DeleteUnitListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// HasKey guards DeleteKey, so an absent key leads to no call. Unlike
			// IsCreateBattleEffect and DestroyQuestResumeParam, no Save follows the deletion here.
			// The same holds for every key deletion below.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
			}
		}
	}
	void DeletePictorialListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.PictorialBookListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListSortTypeSaveKey);
			}
		}
	}
	void DeleteFriendListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FriendListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FriendListSortTypeSaveKey);
			}
		}
	}
	void DeleteQuestHelperListSortData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey);
			}
		}
	}
	void DeleteTuroialProgressData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Uses a literal key string instead of a DRCommonUIUtility constant, so this text must
			// match the key under which tutorial progress is stored.
			if (DRPlayerPrefs.HasKey("TutorialProgress"))
			{
				DRPlayerPrefs.DeleteKey("TutorialProgress");
			}
		}
	}
	void DeleteUUIDData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	void DeleteQuestResumeData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Hands the deletion to DRNetworkUtility.Quest instead of removing a single
			// DRPlayerPrefs key.
			DRNetworkUtility.Quest.DeleteQuestParams();
		}
	}	
	void DeleteTechnicalQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey);
			}
		}
	}	
	void DeleteSpecialPointQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey);
			}
		}
	}
	void DeleteFierceBattleQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey);
			}
		}
	}	
	void DeleteImpossibleContinueQuestCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey);
			}
		}
	}
	
	void DeleteCapableGuerrillaNoticeData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey);
			}
		}
	}

    void DeleteTalkAlreadyRead(SysDebugNode node, SysDebug.DebugFuncAct act)
    {
        if (act == SysDebug.DebugFuncAct.Act)
        {
			// Neither DRDataManager.Instance nor its TalkManager is checked here, so both must
			// exist when this entry is activated.
			DRData.DRDataManager.Instance.TalkManager.DebugAllSaveDataDelete();
        }
    }

	void SwitchOpenFriendQuestNotice(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}	
	void DeleteFierceMissionCautionData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Removes the saved first-mission caution key, so its presence is no longer recorded.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstMissionCautionSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FirstMissionCautionSaveKey);
			}
		}
	}	
	void DeleteStartEventSplashData(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Removes the saved key for the last event-start splash.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey))
			{
				DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey);
			}
		}
	}
	#region フレンドポイント完了日時再設定
	void SetFriendPointChargeCompleteTime(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region ガチャ演出ルート関連
	/// <summary>
	/// ガチャ演出ルート関連
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void GachaDirectionRouteDebugCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// ガチャ演出ルート関連
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetGachaDirectionRouteType(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region 通信ダミーエラー
	void ConnectionTimeOut(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			{
				// This default is written when selIdx is outside 0..5. For example, selIdx 9
				// stores 30.
				float time = 30.0f;
				if (act == SysDebug.DebugFuncAct.Act)
				{
					// selIdx 0..5 maps to 0.5, 1, 10, 20, 30 and 60. For example, selIdx 2 stores
					// 10 in DRConstant.DebugConnectionTimeOut and shows " = 10" on a new line.
					switch (node.selIdx)
					{
						case 0: time = 0.5f; break;
						case 1: time = 1f; break;
						case 2: time = 10f; break;
						case 3: time = 20f; break;
						case 4: time = 30f; break;
						case 5: time = 60f; break;
					}
					DRConstant.DebugConnectionTimeOut = time;
				}
				// selState is only set inside the Act branch, so the entry shows no value until it
				// is activated for the first time.
				node.selState = System.Environment.NewLine + " = " + time;
			}
		}
	}
	#endregion

	#region セッションアウトのダミーエラー
	void OutOfSession(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Copies the entry's checkbox into the static DRConstant.OutOfSession on each Act.
			DRConstant.OutOfSession = node.toggle;
			if (DRConstant.OutOfSession)
			{
			}
		}
	}
	#endregion

	#region ファイル書き込みのダミーエラー
	void ResourceSaveFail(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			if(act == SysDebug.DebugFuncAct.Act) {
				
				// selIdx 0 restores Success. Indices 1..9 choose one save-failure result each; for
				// example, 5 selects FailSaveIO. Any other index leaves the previous
				// DummyDownloadResult in place.
				switch (node.selIdx) {
					case 0: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.Success; break;
					case 1: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveArgument; break;
					case 2: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveArgumentNull; break;
					case 3: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSavePathTooLong; break;
					case 4: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveDirectoryNotFound; break;
					case 5: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveIO; break;
					case 6: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveUnauthorizedAccess; break;
					case 7: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveNotSupported; break;
					case 8: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveSecurity; break;
					case 9: DRConstant.DummyDownloadResult = DRConstant.EDownloadResultType.FailSaveUnknown; break;
				}
			}
			// Index 0 is labelled "なし". Any other index is shown as its number, even an unlisted
			// one. For example, index 10 shows "10" while the previous result stays in effect.
			string dummyResultLabel = node.selIdx == 0 ? "なし" : node.selIdx.ToString();
			node.selState = System.Environment.NewLine + " = " + dummyResultLabel;
		}
	}
	#endregion

	#region マスタデータ更新制御
	void MasterDataCheck(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Stays empty for an index outside 0..2. In that case MasterUpdateCheckType is left
			// unchanged, and the entry shows " = " with no text.
			string masterUpdateStatus = string.Empty;
			// 0 restores the default check, 1 forces a master update every time, and 2 ignores
			// master updates every time.
			switch (node.selIdx)
			{
				case 0: 
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.Default;
					masterUpdateStatus = "通常通り";
				break;
				case 1:
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.ForceMasterUpdate;
					masterUpdateStatus = "常に更新あり";
				break;
				case 2:
					DRConstant.MasterUpdateCheckType = DRConstant.EMasterUpdateCheckType.IgnoreMasterUpdate;
					masterUpdateStatus = "常に更新なし";
				break;
			}
			node.selState = System.Environment.NewLine + " = " + masterUpdateStatus;
		}
	}
	#endregion

	#region クエスト情報破壊
	void DestroyQuestResumeParam(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
			// Stays empty for an index outside 0..3. In that case no key is written and the label
			// shows nothing.
			string resumeErrorLabel = string.Empty;
			switch (node.selIdx)
			{
				// Each case writes one deliberately inconsistent quest-resume value, as its label
				// describes. Index 3 writes nothing and only sets a label.
				case 0:
					DRPlayerPrefs.SetString("LastQuestAssistUserCsv", "1,");
					resumeErrorLabel = "助っ人データ破損";
				break;
				case 1:
					DRPlayerPrefs.SetString("LastQuestUserPartyId", "10000000");
					resumeErrorLabel = "パーティID不正";
				break;
				case 2:
					DRPlayerPrefs.SetInt("LastQuestQuestKey", -1);
					resumeErrorLabel = "クエストキー相違";
				break;
				case 3:
					resumeErrorLabel = "通信後強制エラー";
				break;
			}
			// Save runs for every index, including those that wrote nothing.
			DRPlayerPrefs.Save();
			node.selState = System.Environment.NewLine + " = " + resumeErrorLabel;
		}
	}
	#endregion
	#region iMD_RegisterLogのON/OFF
	void RegisterLogEnable(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region メール起動プリセット
	void OpenEmail(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region 固定IP設定
	void UseDummyIp(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion

	void ServerDate(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Adds to the running offset instead of setting it. Starting from 0, index 1 gives -1,
			// and index 3 twice then gives -1 + 5 + 5 = 9. An index outside 0..3 leaves the offset
			// unchanged but still refreshes the text.
			switch (node.selIdx)
			{
				case 0: DRConstant.ServerDateAdd += -5; break;
				case 1: DRConstant.ServerDateAdd += -1; break;
				case 2: DRConstant.ServerDateAdd += 1; break;
				case 3: DRConstant.ServerDateAdd += 5; break;
			}
			// テキスト表示
			node.selState = System.Environment.NewLine;
			if (DRConstant.ServerDateAdd > 0)
			{
				node.selState += "+";
			}
			node.selState += DRConstant.ServerDateAdd + "日";
		}
	}
	void ServerHour(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if (act == SysDebug.DebugFuncAct.Act)
		{
			// Works like ServerDate but on the hour offset. For example, from 0, index 0 gives -5
			// and index 2 then gives -4.
			switch (node.selIdx)
			{
				case 0: DRConstant.ServerHourAdd += -5; break;
				case 1: DRConstant.ServerHourAdd += -1; break;
				case 2: DRConstant.ServerHourAdd += 1; break;
				case 3: DRConstant.ServerHourAdd += 5; break;
			}
			// テキスト表示
			node.selState = System.Environment.NewLine;
			if (DRConstant.ServerHourAdd > 0)
			{
				node.selState += "+";
			}
			node.selState += DRConstant.ServerHourAdd + "時間";
		}
	}

	#region 
	void TransactionShort(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
	}
	#endregion


	#region （未実装）
	/// <summary>
	/// エフェクトのかかっているタイルを次の敵撃墜後強制配置できます
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceSpecialPointEffect(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// 銅鉱石を次の敵撃墜後強制ドロップ
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceDropCopper(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// 銀鉱石を次の敵撃墜後強制ドロップ
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceDropSilver(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// 金鉱石を次の敵撃墜後強制ドロップ
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceDropGold(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// 銅.銀鉱石をコレクション機能にて発見済み扱いとする
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceDropSilverGot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	/// <summary>
	/// 金鉱石をコレクション機能にて発見済み扱いとする
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetForceDropGoldGot(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion

	#region ログのコンパイルモード
	void CompileLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region ログの表示
	void DisplayLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region ログを削除
	void ClearLog(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region メーラーを起動
	void OpenMailer(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region 敵の移動を移動しないように設定
	void SetIsEnemyWaveMove(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region 敵・見方の弾の当たり判定をなくす
	void SetIsShotCollision(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region 敵スキル初期化
	/// <summary>
	/// 敵のスキル初期化
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void ResetEnemySkill(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region バトルの進行度をセット
	/// <summary>
	/// バトルの進行度をセット
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetBattleState(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region フレームあたりの当たり判定のタイミング編集処置
	/// <summary>
	/// フレームあたりの当たり判定のタイミング編集処置
	/// </summary>
	/// <param name="node">Node.</param>
	/// <param name="act">Act.</param>
	void SetCollisionCountPerFrame(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	
	#region ローカル通知機能：登録
	void RegisterLocalNotification(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Hands registration to the shared UI utility; this entry adds nothing of its own.
			DRCommonUIUtility.RegisterLocalNotification();
		}
	}
	#endregion
	#region ローカル通知機能：登録情報出力
	void OutputRegisteredLocalNotificationInfo(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}
	#endregion
	#region ローカル通知機能：通知テスト
	void TestLocalNotificationFire(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			// Cancels every pending notification first, so only the test one scheduled next
			// remains pending.
			EtceteraAndroid.cancelAllNotifications();
			// Schedules one notification whose title and body come from Localization keys, with
			// the configured small icon name and empty strings for the other text fields.
			EtceteraAndroid.scheduleNotification(
				60,
				Localization.Get("Common_Fullbokko"),
				Localization.Get("LocalNotification_ReturnParty"),
				String.Empty,
				String.Empty,
				DRPluginConstant.Const.LocalAlarmSmallIconName,
				String.Empty,
				-1);
		}
	}
	#endregion

	#region LOGIN

	void LobiSignup(SysDebugNode node, SysDebug.DebugFuncAct act)
	{
		if(act == SysDebug.DebugFuncAct.Act)
		{
		}
	}

	#endregion

	#region 録画

	//録画開始
	void LobiStartRecoding(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}
	//録画終了
	void LobiStopRecoding(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}

	#endregion

	#region LobiNews

	// 投稿テスト
	void LobiPost(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			Dictionary<string, List<string>> parts = new Dictionary<string, List<string>> ();
		}
		
	}
	// プレイ投稿
	void LobiPlay(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
			Dictionary<string, List<string>> parts = new Dictionary<string, List<string>> ();
		}
		
	}

	#endregion

	#region LobiMic

	//マイクボタンの揚表示、非表示設定
	void LobiMicEnable(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}

	// 表示中かどうか
	void LobiIsMicEnable(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}
	}

	#endregion

	#region LobiCommunity

	// コミュニティを開く
	void OpenLobiCommunity(SysDebugNode node, SysDebug.DebugFuncAct act){
		if(act == SysDebug.DebugFuncAct.Act) {
		}		
	}
	#endregion

	#endregion
}
