/*
 * Shows or hides a player's attack and skill buttons through the Enabled property, using the
 * player controller that Start takes from RefPlayerObj. The skill button's action is read from the
 * controller once per scene, on the first enable after OnFinishScene clears the flag.
 */
using DRData;
using UnityEngine;

public class DRPlayerActionSelect : MonoBehaviour
{
	public GameObject RefPlayerObj;

	public GameObject RefButtonAttack;

	public DRUIPlayerSkillButton RefButtonSkill;

	private bool _enabled;

	private DRPlayerCtrl _playerCtrl;

	private bool _initialized;

	public bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			_enabled = value;
			if (_enabled)
			{
				if (!_initialized)
				{
					RefButtonSkill.ActiveSkillAction = ((_playerCtrl.SkillData == null) ? null : (_playerCtrl.SkillData.Action as DRDataActiveSkillActionPlayer));
					_initialized = true;
				}
				// Attack shows only while the active-time recovery state is Stop; the skill button
				// also needs CanUseSkill.
				bool isActiveTimer = _playerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop;
				bool activeSkillButton = isActiveTimer && _playerCtrl.CanUseSkill();
				RefButtonAttack.SetActive(isActiveTimer);
				RefButtonSkill.gameObject.SetActive(activeSkillButton);
				RefButtonSkill.StartScale();
			}
			else
			{
				RefButtonAttack.SetActive(false);
				RefButtonSkill.gameObject.SetActive(false);
			}
		}
	}

	private void Start()
	{
		_playerCtrl = RefPlayerObj.GetComponent<DRPlayerCtrl>();
		Enabled = false;
	}

	private void Update()
	{
		if (DRPhaseManager.Inst == null)
		{
			return;
		}
	}

	private void OnFinishScene()
	{
		_initialized = false;
	}
}
