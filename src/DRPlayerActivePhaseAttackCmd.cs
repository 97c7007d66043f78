/*
 * Runs the player unit during the active attack phase. OnStartCmd creates one shot or option
 * controller for each gun entry. Update then advances the ignore-shot timer, the forward walk, the
 * stun timer and every controller, and LateUpdate applies horizontal movement and refreshes the
 * active slider. Gesture handlers are attached in OnEnable and removed in OnDisable; they hide or
 * show the command buttons and, on the non-ImprovePlayerMoveSameFinger path, write moveMode and
 * destinationX for MoveAttack to read. OnDisable also disables and clears both controller lists,
 * so the next OnStartCmd starts from empty lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerActivePhaseAttackCmd : DRPlayerCmdBase {
	private enum MoveMode {
		None,
		Touch,
		Drag
	}

    private const float swipeRecognitionHalfAngleRange = 40.0f;
    private const float swipeRecognitionSpeed = 800.0f;

	/// <summary>
	/// True between OnEnable and OnDisable. OnEnbaleUserInput and OnDisableUserInput read it to
	/// choose between attaching and detaching the gesture handlers.
	/// </summary>
	private bool IsEnable;
	/// <summary>
	/// OnDragging sets this to Drag on the non-ImprovePlayerMoveSameFinger path, and OnDraggingEnd
	/// sets it back to None. TouchOrMouseUp shows the buttons only while it is None.
	/// </summary>
	private MoveMode moveMode = MoveMode.None;
	private bool isStunned;
	private bool isFlashing;
    /// <summary>
    /// Holds player-unit delta time summed by FlashingPlayer. The visibility toggles and this
    /// resets once the sum passes 0.05. OnEnable starts it at 0.
    /// </summary>
    private float flashIntervalTime = 0.05f;
	/// <summary>
	/// Target local x written by OnDragging. MoveAttack applies it in LateUpdate, clamped to -5..5.
	/// </summary>
	private float destinationX;
	private float speedModified;
	private bool isUserPressingCommandButton;

	public Animation PlayerAnim { get; protected set; }

	public bool CanUseShot { get; set; }

	public bool IsStunned {
		get {
			return isStunned;
		}
		// Setting the property to true clears the lock-laser objects of every DRLockLaserCtrl in
		// ShotCtrlList. OnEnable writes the field directly, so that clearing does not run there.
		set {
			isStunned = value;
			if (isStunned)
			{
				foreach (var shotCtrl in ShotCtrlList)
				{
					var lockLaserCtrl = shotCtrl as DRLockLaserCtrl;
					if (lockLaserCtrl != null) lockLaserCtrl.ClearLockLaserObjects();
				}
			}
		}
	}

	/// <summary>
	/// Filled by OnStartCmd and StartComboShot. UpdateShotCtrl prunes null entries, and OnDisable
	/// clears the list.
	/// </summary>
	private List<DRShotCtrl> _shotCtrlList = new List<DRShotCtrl>();
	public List<DRShotCtrl> ShotCtrlList {
		get { return _shotCtrlList; }
	}

	private List<DRShotOptionCtrl> _shotOptionCtrlList = new List<DRShotOptionCtrl>();
	public List<DRShotOptionCtrl> ShotOptionCtrlList {
		get { return _shotOptionCtrlList; }
	}

	private DRUIBattleUnitCommandCtrl battleCommandUI;
	private DRUIActiveSliderCtrl activeSlider;

	/// <summary>
	/// Every handler attached here has a matching removal in OnDisable. Movement, stun and flash
	/// state restart from zero on each enable.
	/// </summary>
	void OnEnable()
	{
		IsEnable = true;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
		Gesture.onTouchDownE += OnTouchDown;
        Gesture.onMouse1DownE += OnMouse1Down;
		Gesture.onTouchUpE += OnTouchUp;
        Gesture.onMouse1UpE += OnMouse1Up;

		DRActivePhaseCtrl activePhaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		if (activePhaseCtrl != null) activePhaseCtrl.ShowFade(false);

		moveMode = MoveMode.None;
		isStunned = false;
		isFlashing = false;
		flashIntervalTime = 0f;
	}

    /// <summary>
    /// Each controller gets OnDisable before its list is cleared, so it can release its own state.
    /// The active time is then reset and both shot-time gauges are hidden.
    /// </summary>
    protected override void OnDisable()
    {
		IsEnable = false;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
		Gesture.onTouchDownE -= OnTouchDown;
        Gesture.onMouse1DownE -= OnMouse1Down;
		Gesture.onTouchUpE -= OnTouchUp;
        Gesture.onMouse1UpE -= OnMouse1Up;

		PlayerCtrl.IsCollision = false;
        moveMode = MoveMode.None;
        
        foreach (var shot in ShotCtrlList)
        {
            if (shot != null) shot.OnDisable();
        }
        ShotCtrlList.Clear();
        
        foreach (var option in ShotOptionCtrlList)
        {
            if (option != null) option.OnDisable();
        }
        ShotOptionCtrlList.Clear();

        PlayerCtrl.ResetActiveTimeFromChangeShot();

		DRPlayerManager.Inst.RefShotTimeGaugeType1.gameObject.SetActive(false);
		DRPlayerManager.Inst.RefShotTimeGaugeType2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Right mouse button presses take the same path as touch presses.
    /// </summary>
    private void OnMouse1Down(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }
        TouchOrMouseDown(pos);
    }

	private void OnTouchDown(Vector2 pos)
	{
        if (DRTime.Paused) {
            return;
        }
        TouchOrMouseDown(pos);
	}

    /// <summary>
    /// battleCommandUI is fetched here as well, because a press can arrive before Start has cached
    /// it.
    /// </summary>
    private void TouchOrMouseDown(Vector2 pos) 
    {
        if (DRTime.Paused) {
            return;
        }
        if (!battleCommandUI)
        {
            var playerManager = DRPlayerManager.Inst;
            battleCommandUI = playerManager.RefCommandButtonCtrl;
        }
        //オプション弾発射中は操作を続けられるように、オプション弾発射ボタン、交換ボタンが押されたときを除き、コマンドボタンを消す
        if (DRConstant.ImprovePlayerMoveSameFinger)
        {
            // Converts the press into the 2D UI camera's viewport space, so it can be compared
            // with the rects built by BoxColliderToViewportRect. The buttons are hidden unless the
            // press lands on the skill or change button.
            Vector2 pos2D = DRPhaseManager.Inst.Ref2DCommonUICamera.ScreenToViewportPoint(pos);
            Rect optionButtonRect = BoxColliderToViewportRect(battleCommandUI.ColliderSkill,battleCommandUI.transform.localPosition);
            Rect changeButtonRect = BoxColliderToViewportRect(battleCommandUI.ColliderChange,battleCommandUI.transform.localPosition);
            
            if (optionButtonRect.Contains(pos2D) == false && changeButtonRect.Contains(pos2D)==false)
            {
                DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
            }
        }
    }

    private void OnMouse1Up(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }
        TouchOrMouseUp(pos);
    }

	private void OnTouchUp(Vector2 pos)
	{
        if (DRTime.Paused) {
            return;
        }
        TouchOrMouseUp(pos);
	}

    /// <summary>
    /// When moveMode is not None, a drag is in progress and OnDraggingEnd shows the buttons
    /// instead.
    /// </summary>
    private void TouchOrMouseUp(Vector2 pos) 
    {
        if (DRTime.Paused) {
            return;
        }
        isUserPressingCommandButton = false;
        if (moveMode==MoveMode.None)
        {
            DRPlayerManager.Inst.ShowUnitCommandButtons(true);
        }
    }

	/// <summary>
	/// Both branches hide the command buttons, but only the non-ImprovePlayerMoveSameFinger branch
	/// computes a movement target.
	/// </summary>
	private void OnDragging(DragInfo di)
	{
        if (DRTime.Paused) {
            return;
        }
        if (isUserPressingCommandButton) {
            return;
        }
        if (DRConstant.ImprovePlayerMoveSameFinger)
        {
            DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
        }
        else
        {
            DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
            
            // The drag delta moves the player relative to its own position; the player does not
            // jump to the finger. For example, with the player at local x 1.0, pos maps to 2.0 and
            // pos+delta maps to 2.5, so dx is 0.5 and destinationX becomes 1.5.
            destinationX = InputToLocalX(di.pos.x);
            moveMode = MoveMode.Drag;
            float nowX = InputToLocalX(di.pos.x + di.delta.x);
            float dx = nowX - destinationX;
            destinationX = PlayerTrans.localPosition.x + dx;
        }
	}

    private void OnDraggingEnd(Vector2 pos)
	{
        if (DRTime.Paused) {
            return;
        }
		// Ending the drag stops legacy movement in MoveAttack and shows the buttons again.
		moveMode = MoveMode.None;
		DRPlayerManager.Inst.ShowUnitCommandButtons(true, true);
	}

	public override void OnStartCmd (DRCharacterCtrlBase ctrl)
	{
		// The base call sets PlayerCtrl and PlayerTrans. Start and every step below depend on
		// them.
		base.OnStartCmd (ctrl);

		Start();

		PlayerCtrl.IsCollision = true;

		if (PlayerAnim == null)
		{
			PlayerAnim = PlayerCtrl.RefPlayerObj.GetComponentInChildren< Animation >();
		}

		// After a shot change the replacement gun list is used. Otherwise the equipped list is
		// used, and the utmost skill is initialised only in that case.
		List<DRData.DRDataGun> gunList = null;
		if (PlayerCtrl.IsShotChange) {
			gunList = PlayerCtrl.ChangeGunDataList;
		}
		else {
			gunList = PlayerCtrl.UnitData.GunSetWithEquipmentData.GunList;
			var utmostSkillData = PlayerCtrl.UnitData.PlayerUnitBase.UtmostSkill;
			if (utmostSkillData != null) {
				DRUtmostSkillManager.Inst.InitializeActiveUtmostSkill(utmostSkillData, PlayerCtrl);
			}
		}

		bool haveControllableFieldShot = false;
		List<DRData.DRDataGun> reflectionHomingLaserGunDataList = null;
		DRShotFieldCtrl controllableFieldShotCtrl = null;
		int shotIdx = 0;
		// shotIdx counts only the controllers that are created. ReflectionHomingLaser entries get
		// no controller and no index; their gun data is collected for the controllable field
		// instead. For example, guns [Normal, ReflectionHomingLaser, Option] give Normal index 0
		// and Option index 1.
		foreach (DRData.DRDataGun gun in gunList)
		{
			DRShotCtrl newShotCtrl = null;
			DRShotOptionCtrl newOptionCtrl = null;
			
			switch (gun.Shot.Type)
			{
			case DRData.EShotType.Option:		newOptionCtrl = new DRShotOptionCtrl();		break;                       
			case DRData.EShotType.LockLaser:	newShotCtrl = new DRLockLaserCtrl();		break;
			case DRData.EShotType.BulletTime:	newShotCtrl = new DRBulletTimeCtrl();		break;
			case DRData.EShotType.Field:		newShotCtrl = new DRShotFieldCtrl();		break;
			case DRData.EShotType.ControllableField:		haveControllableFieldShot = true; controllableFieldShotCtrl = new DRShotFieldCtrl();	newShotCtrl = controllableFieldShotCtrl;	break;
			case DRData.EShotType.ReflectionHomingLaser:
				if (reflectionHomingLaserGunDataList == null) reflectionHomingLaserGunDataList = new List<DRData.DRDataGun>();
				reflectionHomingLaserGunDataList.Add (gun);
				break;
            default: 
                newShotCtrl = new DRShotCtrl();	break;
			}

			if (newOptionCtrl != null)
			{
				newOptionCtrl.SetLaserShotDirection(shotIdx);
				newOptionCtrl.InitializeController(PlayerCtrl, gun);
                newOptionCtrl.IsNormalShotCtrl = !PlayerCtrl.IsShotChange;
				ShotOptionCtrlList.Add(newOptionCtrl);
				    
				++shotIdx;
			}
			else if (newShotCtrl != null)
			{
				newShotCtrl.SetLaserShotDirection(shotIdx);
				newShotCtrl.InitializeController(PlayerCtrl, gun);
                newShotCtrl.IsNormalShotCtrl = !PlayerCtrl.IsShotChange;
				ShotCtrlList.Add(newShotCtrl);
				
				++shotIdx;
			}
		}

		// The flag is set in a second pass because a ControllableField entry may come after other
		// guns in the list.
		foreach (var shotCtrl in ShotCtrlList)
		{
			shotCtrl.HaveControlbleFieldShotCtrl = haveControllableFieldShot;
		}


		// When there are several ControllableField guns, the last one created receives the list.
		// The list stays null if no ReflectionHomingLaser gun exists.
		if (controllableFieldShotCtrl != null) {
			controllableFieldShotCtrl.ReflectHomingLaserGunDataList = reflectionHomingLaserGunDataList;
		}

		// Runs only after ShotCtrlList is complete, so the earliest-firing controller can be
		// chosen from every gun.
		SetEnableFirstShotAction();

		IsStunned = false;
		PlayerCtrl.StunDuration = 0.0f;

		SetupIgnoreShot();
	}

	public override void OnFinishCmd ()
	{
		base.OnFinishCmd ();
		DRUtmostSkillManager.Inst.FinishUtmostSkill();
	}

	/// <summary>
	/// The skill button gets the active player's skill action cast to
	/// DRDataActiveSkillActionPlayer. It gets null when there is no skill data or the cast fails.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();

		var playerManager = DRPlayerManager.Inst;
		battleCommandUI = playerManager.RefCommandButtonCtrl;
		battleCommandUI.RefButtonSkill.ActiveSkillAction = playerManager.ActivePlayerCtrl.SkillData == null ? null : playerManager.ActivePlayerCtrl.SkillData.Action as DRData.DRDataActiveSkillActionPlayer;

		activeSlider = playerManager.RefActiveSliderCtrl;
	}

    /// <summary>
    /// Sums the collider's center minus half its size, the collider's local position and the parent
    /// position. The x result is shifted by 320 and divided by 640, and the y result by 480 and
    /// 960. For example, a 100×100 collider centred at zero with zero positions gives x =
    /// (−50+320)/640 ≈ 0.42 and a width of 100/640 ≈ 0.156.
    /// </summary>
    protected Rect BoxColliderToViewportRect(BoxCollider2D collider, Vector3 parentPosition)
    {
        Transform colliderTransform = collider.transform;
        return new Rect(
            (collider.center.x - collider.size.x / 2 + colliderTransform.localPosition.x + parentPosition.x + 320) / 640,
            (collider.center.y - collider.size.y / 2 + colliderTransform.localPosition.y + parentPosition.y + 480) / 960,
            collider.size.x / 640,
            collider.size.y / 960
        );
    }

    protected override void Update()
    {
        base.Update();
        
        // Set here and cleared in LateUpdate after UpdateSlider, so the slider is updated once per
        // frame from this class.
        DRPlayerManager.Inst.RefActiveSliderCtrl.ManualUpdateSlider = true;

        var deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

        if (PlayerCtrl.IgnoreShotActive)
        {
            PlayerCtrl.IgnoreShotElapsedTime += deltaTime;
            if (PlayerCtrl.IgnoreShotElapsedTime >= DRConstant.IgnoreShotDuration)
            {
                PlayerCtrl.IgnoreShotActive = false;
            }
        }

		// MoveForward runs even when shots are disabled, so the forward walk still finishes.
		MoveForward();

		// While shots are disabled, the stun timer and all controllers are frozen, and any
		// foretaste effects are removed.
		if (CanUseShot == false)
		{
			DespawnForetasteShotEffect();
			return;
		}

		UpdateStunned(deltaTime);

		UpdateShotCtrl();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

		// Runs after every controller's Update in this frame, so horizontal movement is applied
		// last.
		MoveAttack(DRTime.deltaTime[(int)DRTime.Group.PlayerUnit]);

        activeSlider.UpdateSlider();
        activeSlider.ManualUpdateSlider = false;
    }

	/// <summary>
	/// アタックフェイズで攻撃可能にするか否か
	/// </summary>
	public void OnFinishedAttackByAttackPhase()
	{
		CanUseShot = false;
	}

	/// <summary>
	/// C# events keep duplicate handlers. Calling this while the handlers are already attached
	/// makes each handler run once more per event.
	/// </summary>
	public void OnEnbaleUserInput()
	{
		if (IsEnable)
		{
			Gesture.onDraggingE += OnDragging;
			Gesture.onDraggingEndE += OnDraggingEnd;
			Gesture.onTouchDownE += OnTouchDown;
            Gesture.onMouse1DownE += OnMouse1Down;
			Gesture.onTouchUpE += OnTouchUp;
            Gesture.onMouse1UpE += OnMouse1Up;
		}
		else
		{
			Gesture.onDraggingE -= OnDragging;
			Gesture.onDraggingEndE -= OnDraggingEnd;
			Gesture.onTouchDownE -= OnTouchDown;
            Gesture.onMouse1DownE -= OnMouse1Down;
			Gesture.onTouchUpE -= OnTouchUp;
            Gesture.onMouse1UpE -= OnMouse1Up;
		}
	}
	/// <summary>
	/// Mirrors OnEnbaleUserInput: while enabled it detaches the handlers, otherwise it attaches
	/// them.
	/// </summary>
	public void OnDisableUserInput()
	{
		if (IsEnable)
		{
			Gesture.onDraggingE -= OnDragging;
			Gesture.onDraggingEndE -= OnDraggingEnd;
			Gesture.onTouchDownE -= OnTouchDown;
            Gesture.onMouse1DownE -= OnMouse1Down;
			Gesture.onTouchUpE -= OnTouchUp;
            Gesture.onMouse1UpE -= OnMouse1Up;
		}
		else
		{
			Gesture.onDraggingE += OnDragging;
			Gesture.onDraggingEndE += OnDraggingEnd;
			Gesture.onTouchDownE += OnTouchDown;
            Gesture.onMouse1DownE += OnMouse1Down;
			Gesture.onTouchUpE += OnTouchUp;
            Gesture.onMouse1UpE += OnMouse1Up;
		}
	}

	/// <summary>
	/// Passed to each DRComboShotCtrl as its finish callback, so the controller drops out of
	/// UpdateShotCtrl.
	/// </summary>
	public void OnFinishedComboShot(DRComboShotCtrl shotCtrl)
	{
		ShotCtrlList.Remove(shotCtrl);
	}

    /// <summary>
    /// Nothing happens if the converted id has no shot, or if that shot is not a DRDataShotCombo.
    /// Otherwise UpdateShotCtrl drives the new controller until it reports finished.
    /// </summary>
    public void StartComboShot(DRData.EComboShotType comboType)
    {
		DRData.DRDataWeaponManager weaponManager = DRData.DRDataManager.Instance.WeaponManager;
		DRData.DRDataShotCombo comboData = weaponManager.GetShot(DRUtility.Data.ConvertComboShotID(comboType)) as DRData.DRDataShotCombo;
		if (comboData != null)
		{
			DRComboShotCtrl newComboCtrl = new DRComboShotCtrl();
			newComboCtrl.InitializeController(PlayerCtrl, comboData, OnFinishedComboShot);
			ShotCtrlList.Add(newComboCtrl);
		}
    }

	public bool CheckShotCtrlContein(DRShotCtrl shotCtrl)
	{
		return ShotCtrlList.Contains(shotCtrl);
	}

	/// <summary>
	/// Starts the ignore-shot window. Update adds player-unit delta time until IgnoreShotDuration
	/// is reached and then ends the window.
	/// </summary>
	protected void SetupIgnoreShot()
	{
		PlayerCtrl.IgnoreShotElapsedTime = 0.0f;
		PlayerCtrl.IgnoreShotActive = true;
	}

	/// <summary>
	/// Keeps the player's screen y and depth, replaces only the screen x, and converts back to
	/// world space. The transform is moved there briefly to read the matching local x, and its
	/// local position is restored before returning.
	/// </summary>
	private float InputToLocalX(float inputX)
	{
		Vector3 screenPos = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
		screenPos.x = inputX;
		
		Vector3 wPos = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint(screenPos);
		
		Vector3 prevLPos = PlayerTrans.localPosition;
		PlayerTrans.position = wPos;
		Vector3 lPos = PlayerTrans.localPosition;
		PlayerTrans.localPosition = prevLPos;
		
		return lPos.x;
	}

	/// <summary>
	/// Runs every frame while stunned. It resets the shot state of every controller whose gun data
	/// and shot are present and whose type is not Field, ControllableField, Option or BulletTime.
	/// It then blinks the player; at 30 fps (delta ≈ 0.033) the sum passes 0.05 on the second
	/// frame, so alpha flips every two frames.
	/// </summary>
	private void FlashingPlayer()
	{
		for (int i = 0; i < ShotCtrlList.Count; ++i)
		{
            if (ShotCtrlList[i] == null || ShotCtrlList[i].GunData==null) 
            {
                continue;
            }
            
			if (ShotCtrlList[i].GunData != null)
			{
                if (ShotCtrlList[i].GunData.Shot == null)
                {
                    continue;
                }
                
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.Field)
                {
                    continue;
                }
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.ControllableField)
                {
                    continue;
                }
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.Option)
                {
                    continue;
                }
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.BulletTime)
                {
                    continue;
                }
			}
            
            ShotCtrlList[i].ResetShotState();
		}
		
		flashIntervalTime += DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
		if (flashIntervalTime <= 0.05f)
		{
			return;
		}
		flashIntervalTime = 0.0f;
		
		isFlashing = !isFlashing;
		float alpha = isFlashing ? 1.0f : 0.0f;
		PlayerCtrl.SetRenderVertexAlpha(alpha);
	}

    /// <summary>
    /// Movement is skipped while player-unit time is stopped, while the command-button flag is set,
    /// or while fever soul is playing.
    /// </summary>
    private void MoveAttack(float deltaTime)
	{
        if (DRTime.GetTimeScale(DRTime.Group.PlayerUnit) == 0.0f) {
            return;
        }

        if (isUserPressingCommandButton) {
            return;
        }

		if (DRPlayerManager.Inst.IsFeverSoulInPlay) {
			return ;
		}
		if (DRConstant.ImprovePlayerMoveSameFinger)
		{
			if (Input.GetMouseButton(0))
			{
				// mousePosition y is measured from the bottom of the screen, so only the lower 40%
				// moves the player. For example, with a screen height of 1000, y=300 gives 0.3 and
				// moves, while y=500 gives 0.5 and is ignored.
				if (Input.mousePosition.y/Screen.height<0.4f)
				{
					Vector3 prevPos = PlayerTrans.localPosition;
					float destinationX = InputToLocalX(Input.mousePosition.x);	// ターゲットのX座標
					// Limits the step so the player chases the pointer instead of snapping to it.
					// At a delta of 0.02 the step is at most 1.6 units, and the result is clamped
					// to -5..5.
					float maxMoveSpeed = 80.0f * deltaTime;						// 1フレームで移動可能な最大値 - あまり早いと体験が悪い
					float moveX = Mathf.Clamp(destinationX - prevPos.x, -maxMoveSpeed, maxMoveSpeed);
					prevPos.x = Mathf.Clamp(prevPos.x + moveX, -5.0f, 5.0f);
					PlayerTrans.localPosition = prevPos;
					
					if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.Walk)
					{
						PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
					}
				}
			}
		}
		else
		{
			// The legacy drag path sets x directly, with no per-frame speed limit.
			if (moveMode!=MoveMode.None)
			{
				if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.Walk)
				{
					PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
				}
				Vector3 prevPos = PlayerTrans.localPosition;
				prevPos.x = Mathf.Clamp(destinationX, -5.0f, 5.0f);
				PlayerTrans.localPosition = prevPos;
			}
		}
	}

	/// <summary>
	/// Steps z toward -7 by 0.6 per call, not scaled by delta time. For example, from z=-9 it goes
	/// -8.4, -7.8, -7.2, -7.0; the next call then sets IsArivedForwerdZPos.
	/// </summary>
	private void MoveForward()
	{
		if (-7.0f <= PlayerTrans.localPosition.z)
		{
			if (!PlayerCtrl.IsArivedForwerdZPos)
			{
				PlayerCtrl.IsArivedForwerdZPos = true;
			}
			return;
		}

		PlayerCtrl.IsArivedForwerdZPos = false;
		float nextZ = Mathf.MoveTowards(PlayerTrans.localPosition.z, -7.0f, 0.6f);
		PlayerTrans.localPosition = new Vector3(
			PlayerTrans.localPosition.x,
			PlayerTrans.localPosition.y,
			nextZ
		);
	}

    private void DespawnForetasteShotEffect()
    {
        for (int i = 0; i < ShotCtrlList.Count; ++i)
        {
            if (ShotCtrlList[i] != null)
            {
                ShotCtrlList[i].DespawnForetasteEffect();
            }
        }
        
        for (int i = 0; i < ShotOptionCtrlList.Count; ++i)
        {
            if (ShotOptionCtrlList[i] != null)
            {
                ShotOptionCtrlList[i].DespawnForetasteEffect();
            }
        }
    }

	/// <summary>
	/// StunDuration decreases every frame, even when the player is not stunned. When a stun
	/// expires, alpha is forced back to 1 because the blink may have left it at 0. The buttons
	/// return only if no input is in progress.
	/// </summary>
	private void UpdateStunned(float deltaTime)
	{
		PlayerCtrl.StunDuration -= deltaTime;
		if (IsStunned)
		{
			if (PlayerCtrl.StunDuration <= 0.0f)
			{
				PlayerCtrl.SetRenderVertexAlpha(1.0f);
				IsStunned = false;
				if (DRUtility.IsPlayerInputting() == false)
				{
					DRPlayerManager.Inst.ShowUnitCommandButtons(true);
				}
			}
			else
			{
				FlashingPlayer();
			}
		}
	}

    /// <summary>
    /// Index loops with RemoveAt followed by --i, so the element after a removed null entry is not
    /// skipped. Option controllers receive the current stun flag before their Update.
    /// </summary>
    private void UpdateShotCtrl() 
    {
        for (int i = 0; i < ShotCtrlList.Count; ++i)
        {
            if (ShotCtrlList[i] != null)
            {
				ShotCtrlList[i].Update();
			}
			else
			{
				ShotCtrlList.RemoveAt(i);
				--i;
			}
        }
        
        for (int i = 0; i < ShotOptionCtrlList.Count; ++i)
        {
            if (ShotOptionCtrlList[i] != null)
            {
                ShotOptionCtrlList[i].IsPlayerStunned = isStunned;
				ShotOptionCtrlList[i].Update();
			}
			else
			{
				ShotOptionCtrlList.RemoveAt(i);
				--i;
			}
        }
    }

    /// <summary>
    /// Picks the controller with the smallest FirstFireDelay+ChargeTime. Strict &lt; keeps the
    /// earlier index on ties, and an empty list returns -1. Every entry must have GunData. For
    /// example, totals [1.5, 0.5] give index 1.
    /// </summary>
    private int GetFirstFireShotIdx()
    {
        float firstFireTime = 99999.9f;
        int shotIdx = -1;

        for (int i = 0; i < ShotCtrlList.Count; i++ )
        {
            float delayNChargeTime = ShotCtrlList[i].GunData.FirstFireDelay + ShotCtrlList[i].GunData.ChargeTime;
            //最初に発射する
            if (delayNChargeTime < firstFireTime)
            {
                firstFireTime = delayNChargeTime;
                shotIdx = i;
            }
        }

		return shotIdx;
    }

    /// <summary>
    /// Only the earliest-firing controller gets IsEnbaleRapidShotAction.
    /// </summary>
    private void SetEnableFirstShotAction()
    {
		FirstShotIdx = GetFirstFireShotIdx();
        if (FirstShotIdx == -1)
        {
            return;
        }

        if (FirstShotIdx >= ShotCtrlList.Count)
        {
            return;
        }
        
        ShotCtrlList[FirstShotIdx].IsEnbaleRapidShotAction = true;
    }

    private int FirstShotIdx = -1;
}
