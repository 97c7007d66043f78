/*
 * Runs the battle's phase flow as a MonoBehaviour singleton. Each phase is a serialized
 * DRPhaseCtrlBase, and SetEnableCtrl disables the current one before enabling the requested one,
 * so at most one is enabled. OnStartScene sets up the loading UI, time scales, the quest event and
 * sound loading, then starts the quest-start demo phase. That phase's coroutine waits for
 * initialization, applies resume data and starts the BGM. NowTournament indexes the current
 * route's wave list; it starts at -1 and is advanced or restored by StartInitialWavePhase, and
 * NowWaveData depends on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;
using UnityEngine;

public class DRPhaseManager : MonoBehaviour {
	/// <summary>
	/// Set both in OnStartScene and in OnEnable.
	/// </summary>
	public static DRPhaseManager Inst { get; protected set; }
	
	public Camera Ref3DCamera;
	public Camera Ref2DCommonUICamera;
	public GameObject CtrlsObj { get; protected set; }

	public GameObject TestDemoParent;

	/// <summary>
	/// A value of -1 means no wave has started yet.
	/// </summary>
	public int NowTournament { get; set; }	// The number of rounds is 0 to max.

	public DRPhaseCtrlBase NowPhaseCtrl { get; protected set; }
	
	[SerializeField] private DRBackgroundMove RefBgMove;
	[SerializeField] private DRPhaseCtrlBase QuestStartDemoPhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase BattleStartPhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase InitialWavePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase StandbyPhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase WaitPhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase ActivePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase FeverModePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase IntervalPhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase DeadlinePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase NextWavePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase ContinuePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase TutorialContinuePhaseCtrl;
	[SerializeField] private DRPhaseCtrlBase ResultPhaseCtrl;

	protected DRConstant.PhaseType NowPhaseType = DRConstant.PhaseType.Nothing;
	protected DRConstant.PhaseType PrePhaseType = DRConstant.PhaseType.Nothing;

	/// <summary>
	/// Stays at -1 until a standby phase begins; each StartStandbyPhase adds one, so the first
	/// standby of a wave gives 0.
	/// </summary>
	public int NowPhaseLoopCount { get; protected set; }
	
	public GameObject RefLoadingUIPf;
	public DRBattleLoadIconCtrl BattleLoadingCtrl { get; protected set; }

	public DRData.DRDataQuestEvent NowQuestEventData { get; protected set; }

	public DRData.DRDataQuestGroup QuestGroupData {
		get {
			// With no current quest, group 1 is used, and QuestData and UseWaveRouteData then fall
			// back to its first quest and that quest's first route.
			return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null 
				? DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(1)
				: DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group;
		}
	}
	public DRData.DRDataQuest QuestData {
		get {
			return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null
				? QuestGroupData.QuestList[0]
				: DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		}
	}
	public DRData.DRDataRoute UseWaveRouteData {
		get { 
			return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null
				? QuestData.RouteList[0]
				: DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route;
		}
	}
	
	public DRData.DRDataWave NowWaveData { 
		// Returns null before the first wave, while NowTournament is -1.
		get { return (NowTournament >= 0) ? UseWaveRouteData.WaveList[NowTournament] : null; }
	}
	public DRData.DRDataWave PreviousWaveData { 
		get {
			// Both bounds are checked; during wave 0, i is -1 and null is returned.
			int i = NowTournament - 1;
			return ( (i >= 0) && (i < UseWaveRouteData.WaveList.Count) ) ? UseWaveRouteData.WaveList[i] : null;
		}
	}

	public DRConstant.PhaseType NowPhase {
		get { return NowPhaseType; } 
		protected set { NowPhaseType = value; }
	}

	public bool IsLoadedSound {
		get {
			// Every read that finds the sound loaded adds 10 to loading progress, matching one of
			// the sound weights in AddLoadCount.
			bool result = SysGame.Sound.IsLoadedSound(_soundLoadLabel);
			if (result && this.BattleLoadingCtrl != null) { 
				this.BattleLoadingCtrl.AddLoadedSound(10);
			}
			return result;
		}
	}

	private void Awake() {
		// Cameras start disabled in Awake, before OnStartScene runs.
		this.CameraOff ();
	}

	private void OnStartScene () {
		// Inst is set first so that code below which goes through the static Inst sees this
		// instance.
		Inst = this;
		DRBattleUtility.Inst.InitializeCommonUIBattleSetting();

		var loadingObj = DRUtility.Instantiate(RefLoadingUIPf
				, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform) ;
		BattleLoadingCtrl = loadingObj.GetComponent<DRBattleLoadIconCtrl>();
		// AddLoadCount returns early without the loading controller, so it must run after that
		// controller is fetched.
		AddLoadCount();

		for (int i = 0; i < DRTime.GroupCount; i++) {
			DRTime.SetTimeScale((DRTime.Group)i, 1.0f);
		}
		
		CtrlsObj = transform.parent.gameObject;

		// Starting at -1 makes the first StartInitialWavePhase increment land on wave 0.
		NowTournament = -1;
		DRConstant.UnitChangeTimeFreeze = true;

		DRShieldSkillManager.Inst.AllReset();
		
		// The active event is chosen by server time, not local time.
		NowQuestEventData = QuestGroupData.GetActiveEvent(DRServerTime.Time);

		DRBattleUtility.Inst.SpecialClearConditionManager.SetSpecialClearCondition();

		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

		StartQuestStartDemoPhase();

		// Cleared before LoadSound stores the new label, which IsLoadedSound polls.
		_soundLoadLabel = string.Empty;
		LoadSound();
		SysGame.Sound.StartBattle();
	}
	
	private void OnEnable () {
		Inst = this;
	}

	private void OnFinishScene () {
		NowPhaseType = DRConstant.PhaseType.Nothing;
		PrePhaseType = DRConstant.PhaseType.Nothing;
		
		// NowPhaseCtrl is cleared here, so the SetDisableCtrl call below returns at once.
		NowPhaseCtrl.enabled = false;
		NowPhaseCtrl = null;
		NowPhaseLoopCount = -1;
		NowTournament = -1;
		
		this.CameraOff ();
		this.SetDisableCtrl ();
		RefBgMove.enabled = false;

		DRBattleUtility.Inst.FinalizeCommonUIBattleSetting();
		SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy", SysSound.FadeTimeType.Middle);
		
		SysGame.Sound.EndBattle();
	}

	#region MainCtrlAPI
	public void StartQuestStartDemoPhase () {
		SetEnableCtrl (DRConstant.PhaseType.QuestStartDemo);
		// The coroutine waits for initialization, but CreateWave runs right away in the same
		// frame.
		StartCoroutine(InitializeSettingWait());

		DREnemyManager.Inst.CreateWave();
	}

	public void StartBattleStartPhase () {
		SetEnableCtrl (DRConstant.PhaseType.Start);
	}
	public void StartInitialWavePhase () {
		// Resume data restores the wave and loop count once. The flag is then cleared so that
		// later waves increment normally.
		if (DRBattleResumeManager.IsResumeNowTournament)
		{
			NowTournament = DRBattleResumeManager.WaveData.NowTournament;
			NowPhaseLoopCount = DRBattleResumeManager.WaveData.NowLoopCount;
			DRBattleResumeManager.IsResumeNowTournament = false;
		}
		else
		{
			NowTournament++;
			NowPhaseLoopCount = -1;
		}
		SetEnableCtrl (DRConstant.PhaseType.InitialWave);

		SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy", SysSound.FadeTimeType.Middle);
	}

	public void StartStandbyPhase (bool reset = false) {
		if (reset) {
			// Reset sets -1 so that the increment below gives 0.
			NowPhaseLoopCount = -1;
		}
		NowPhaseLoopCount++;
		SetEnableCtrl (DRConstant.PhaseType.Standby);
	}
	
	public void StartWaitPhase () {
		if (DRTutorialUtility.IsEndAllTutorial()) {
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
		}
		SetEnableCtrl (DRConstant.PhaseType.Wait);
	}

	public void StartFeverModePhase(bool ContinueAttack) {
		// The as-cast requires the fever-mode phase control to be a DRFeverModePhaseCtrl.
		DRFeverModePhaseCtrl FeverModeCtrl = SetEnableCtrl(DRConstant.PhaseType.FeverMode) as DRFeverModePhaseCtrl;
		FeverModeCtrl.ContinueAttack = ContinueAttack;
	}

	public void StartIntervalPhase () {
		SetEnableCtrl (DRConstant.PhaseType.Interval);
	}

	public void StartDeadlinePhase()
	{
		SetEnableCtrl (DRConstant.PhaseType.Deadline);
	}

	public void StartNextWavePhase () {
		// NowTournament still points at the wave just cleared, so its experience is credited
		// before the next-wave phase.
		DRPlayerManager.Inst.RefPlayerExp += Inst.NowWaveData.Experience;

		DRBGCtrl.Inst.ResetDeadline();
		SetEnableCtrl (DRConstant.PhaseType.NextWave);
	}

    public void StartContinuePhase()
    {
        SetEnableCtrl(DRConstant.PhaseType.Continue);
    }

	public void StartTutorialContinuePhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.TutorialContinue);
	}
	
	public void StartResultPhase () {
		SetEnableCtrl (DRConstant.PhaseType.Result);
	}

	public void OnReachedDeadline()
	{
		StartDeadlinePhase();
	}

	public void OnFinishBattlePhase () {
	}
	#endregion

	public void StartSkillSelect (DRPlayerCtrl playerCtrl) {
		// True only when the Active phase is already running and the same player is chosen again.
		// It is computed before SetEnableCtrl changes NowPhase.
		bool isResetActive = (NowPhase == DRConstant.PhaseType.Active) && (playerCtrl == DRPlayerManager.Inst.ActivePlayerCtrl);
		
		if (NowPhase != DRConstant.PhaseType.Active) {
			SetEnableCtrl (DRConstant.PhaseType.Active);
		}

		DRActivePhaseCtrl activeCtrl = NowPhaseCtrl as DRActivePhaseCtrl;
		activeCtrl.TransitionToPlayerSkill(playerCtrl, isResetActive, null);
	}

	public void StartBattleItemSelect(DRBattleItemCtrl battleItemCtrl)
	{
		var isResetActive = false;

		if (NowPhase != DRConstant.PhaseType.Active)
		{
			SetEnableCtrl(DRConstant.PhaseType.Active);
		}
	
		// Battle items always go through the first player control.
		var playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[0];

		var activeCtrl = NowPhaseCtrl as DRActivePhaseCtrl;
		activeCtrl.TransitionToPlayerSkill(playerCtrl, isResetActive, battleItemCtrl);
	}

	public void OnPlayerSkillMenuOpened() {
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
	}

	public void OnPlayerSkillMenuCancelClosed() {
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}

	public void OnPlayerSkillMenuSelectClosed() {
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}

	public void StartPlayerAttack () {
		// When Active is already running, SetEnableCtrl returns the current control without
		// re-enabling it.
		var activeCtrl = SetEnableCtrl (DRConstant.PhaseType.Active) as DRActivePhaseCtrl;
		activeCtrl.StartPlayerAttack();
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}

	public void AddLoadedValue(float val) {
		if (BattleLoadingCtrl == null) { return; }
		BattleLoadingCtrl.AddLoadedValue(val);
	}

	protected DRPhaseCtrlBase SetEnableCtrl (DRConstant.PhaseType phaseCtrlType) {
		// A request for the running phase leaves enabled untouched, so the control's OnDisable and
		// OnEnable do not fire.
		if (phaseCtrlType == NowPhase) {
			return NowPhaseCtrl;
		}

		SetDisableCtrl ();
		
		DRPhaseCtrlBase newCtrl = null;
		// A type with no case, such as Nothing, leaves newCtrl null.
		switch (phaseCtrlType) {
		case DRConstant.PhaseType.QuestStartDemo: {
			newCtrl = QuestStartDemoPhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Start: {
			newCtrl = BattleStartPhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.InitialWave: {
			newCtrl = InitialWavePhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Standby: {
			newCtrl = StandbyPhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Wait: {
			newCtrl = WaitPhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Active: {
			newCtrl = ActivePhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.FeverMode: {
			newCtrl = FeverModePhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Interval: {
			newCtrl = IntervalPhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Deadline:{ 
			newCtrl = DeadlinePhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.NextWave: {
			newCtrl = NextWavePhaseCtrl;
			break;
		}
        case DRConstant.PhaseType.Continue:
        {
            newCtrl = ContinuePhaseCtrl;
            break;
        }
		case DRConstant.PhaseType.TutorialContinue:{
			newCtrl = TutorialContinuePhaseCtrl;
			break;
		}
		case DRConstant.PhaseType.Result: {
			newCtrl = ResultPhaseCtrl;
			break;
		}
		}

		// With no new control, the previous one stays disabled, NowPhase stays Nothing and null is
		// returned.
		if (newCtrl != null) {
			NowPhase = phaseCtrlType;
			NowPhaseCtrl = newCtrl;
			NowPhaseCtrl.enabled = true;
		}
		return newCtrl;
	}
	protected void SetDisableCtrl () {
		if (NowPhaseCtrl == null) {
			return;
		}
		
		// NowPhase is cleared before the switch, so any later request counts as a change.
		NowPhase = DRConstant.PhaseType.Nothing;
		
		NowPhaseCtrl.enabled = false;
		NowPhaseCtrl = null;
	}

    protected IEnumerator InitializeSettingWait()
    {
        // Yielding 0 waits one frame between checks.
        while (!DRBattleUtility.Inst.IsEndAllInitializeSetting) {
  		    yield return 0;
    	}
        
        DRUtility.UnloadUnusedAssets();

		bool isResume = false;
		if (DRBattleResumeManager.IsResume)
		{
			// NowTournament is set for now so that NowWaveData reads the resumed wave. It is reset
			// to -1 below, so StartInitialWavePhase decides the real value.
			NowTournament = DRBattleResumeManager.WaveData.NowTournament;
			DRPlayerManager.Inst.BattleResume();
			DREnemyManager.Inst.BattleResume();
			DRBattleItemManager.Inst.BattleResume();

			// The resumed wave's BGM is played unless the resume is at wave start or the wave is a
			// Legion wave; otherwise the first wave's BGM plays.
			if (DRBattleResumeManager.BattleResumeType != DRConstant.BattleResumeType.WaveStart &&
				NowWaveData.Type != EWaveType.Legion) 
			{
				SysGame.Sound.PlayBGM(this.UseWaveRouteData.WaveList[NowTournament].BGMID);
				isResume = true;
			}
			
			NowTournament = -1;
		}
		if (!isResume)
		{
           SysGame.Sound.PlayBGM(this.UseWaveRouteData.WaveList[0].BGMID);
		}
        SysGame.Sound.PlaySE("SE_Btl_UI_Start_Quest", null);
        
        // The loading UI is removed once initialization has finished.
        if (BattleLoadingCtrl != null)
        {
            GameObject.Destroy(BattleLoadingCtrl.gameObject);
            BattleLoadingCtrl = null;
        }
    }
    
    private void CameraOff () {
		var battleUtility = DRBattleUtility.Inst;
		battleUtility.Ref2DDefaultCamera.enabled = false;
		battleUtility.Ref2DMiddleCamera.enabled = false;
		
		battleUtility.Ref3DDefaultCamera.enabled = false;
		battleUtility.Ref3DMiddleCamera.enabled = false;
		battleUtility.Ref3DForegroundCamera.enabled = false;
		battleUtility.Ref3DBackgroundCamera.enabled = false;
		
		// Only the 2D foreground camera stays on, clearing to black while the other cameras are
		// off.
		battleUtility.Ref2DForegroundCamera.clearFlags = CameraClearFlags.Skybox;
		battleUtility.Ref2DForegroundCamera.backgroundColor = Color.black;
	}

	private void AddLoadCount()
	{
		if (this.BattleLoadingCtrl == null) { return; }

		var enemyNum = 0;
		for (int i = 0; i < this.UseWaveRouteData.WaveList.Count; i++) {
			// Counts filled enemy slots across all waves. For two waves with 3 and 4 filled slots,
			// enemyNum is 7 and the total below is 7 + 6 + 10 + 10 + 10 = 43.
			for (int j = 0; j < this.UseWaveRouteData.WaveList[i].Formation.EnemyPositionBattleInfoArray.Length; j++) {
				if (UseWaveRouteData.WaveList[i].Formation.EnemyPositionBattleInfoArray[j] != null) { enemyNum++; }
			}
		}

		var playerBookNum = 6;
		var scoreNum = 10;
		var sound1 = 10;
		var sound2 = 10;

		var loadNum = enemyNum + playerBookNum + sound2 + sound1 + scoreNum;
		this.BattleLoadingCtrl.AddLoadMaxValue(loadNum);
	}

	private string _soundLoadLabel = string.Empty;
	private void LoadSound() {
		List<int> bgms = new List<int>();
		// Only the BGM of the first Boss or Elite wave is preloaded, because of the break.
		for (int i = 0; i < UseWaveRouteData.WaveList.Count; i++) {
			if (UseWaveRouteData.WaveList[i].Type == EWaveType.Boss ||
			    UseWaveRouteData.WaveList[i].Type == EWaveType.Elite) {
				bgms.Add(UseWaveRouteData.WaveList[i].BGMID);
				break;
			}
		}

		List<int> renditionIds = new List<int>();
		List<int> appearanceRenditions = new List<int>();
		for (int i = 0; i < UseWaveRouteData.WaveList.Count; i++) {
			// Legion waves add no start or appearance renditions.
			if (UseWaveRouteData.WaveList[i].Type != EWaveType.Legion) {
				renditionIds.Add(UseWaveRouteData.WaveList[i].StartRenditionID);
				appearanceRenditions.Add(UseWaveRouteData.WaveList[i].AppearanceRendition);
			}
		}

		List<int> summonIds = new List<int>();
		List<DRDataPlayerUnitInstance> units = new List<DRDataPlayerUnitInstance>();
		var unitManager = DRDataManager.Instance.UnitManager;
		foreach (var u in unitManager.PlayerMainParty.PlayerUnitList) {
			units.Add(u);
		}
		// The selected helper unit's skills and voices are loaded along with the main party's.
		if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null) {
			units.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);
		}
		foreach (var unit in units) {
			if (unit.ActiveSkill == null) {
				continue;
			}

			if (unit.ActiveSkill.Type == EPlayerSkillType.Damage) {
				var damage = unit.ActiveSkill.Action as DRDataActiveSkillActionPlayerDamage;
				// The as-cast assumes that Damage-type skills carry a
				// DRDataActiveSkillActionPlayerDamage action; SummonID is read through Value.
				if (damage.IsSummon) {
					summonIds.Add(damage.SummonID.Value);
				}
			}
		}
		foreach (var item in DRDataManager.Instance.BattleItemManager.CurrentFormationItems) {
			// Empty formation item slots are skipped.
			if (item == null) continue;
			if (item.Item.Skill.Type == EPlayerSkillType.Damage) {
				var damage = item.Item.Skill.Action as DRDataActiveSkillActionPlayerDamage;
				if (damage.IsSummon) {
					summonIds.Add(damage.SummonID.Value);
				}
			}
		}

		List<int> playerSuperSkillVoiceIds = new List<int>();
		List<int> playerSkillVoiceIds = new List<int>();
		List<int> playerMoveWaveIds = new List<int>();
		foreach (var unit in units) {
			var superSkillVoice = unit.PlayerUnitBase.GetVoiceList(EVoiceType.SkillCutin);
			for (int i = 0; i < superSkillVoice.Count; i++) {
				playerSuperSkillVoiceIds.Add(superSkillVoice[i].VoiceID);
			}
			var superSuperSkillVoice = unit.PlayerUnitBase.GetVoiceList(EVoiceType.SuperSkillCutin);
			for (int i = 0; i < superSuperSkillVoice.Count; i++) {
				playerSuperSkillVoiceIds.Add(superSuperSkillVoice[i].VoiceID);
			}
			var skillVoice = unit.PlayerUnitBase.GetVoiceList(EVoiceType.SkillAttack);
			for (int i = 0; i < skillVoice.Count; i++) {
				playerSkillVoiceIds.Add(skillVoice[i].VoiceID);
			}
			var moveVoice = unit.PlayerUnitBase.GetVoiceList(EVoiceType.MoveWave);
			for (int i = 0; i < moveVoice.Count; i++) {
				playerMoveWaveIds.Add(moveVoice[i].VoiceID);
			}
		}

		// Empty lists are passed as null, and -1 means no Boss or Elite BGM. The returned label is
		// what IsLoadedSound checks.
		_soundLoadLabel = SysGame.Sound.LoadQuestSound(this.UseWaveRouteData.WaveList[0].BGMID,
			bgms.Count == 0 ? -1 : bgms[0], renditionIds.Count == 0 ? null : renditionIds.ToArray(), 
			appearanceRenditions.Count == 0 ? null : appearanceRenditions.ToArray(),
			summonIds.Count == 0 ? null : summonIds.ToArray(),
			playerSuperSkillVoiceIds.Count == 0 ? null : playerSuperSkillVoiceIds.ToArray(),
			playerSkillVoiceIds.Count == 0 ? null : playerSkillVoiceIds.ToArray(),
			playerMoveWaveIds.Count == 0 ? null : playerMoveWaveIds.ToArray());
	}
}
