/*
 * Drives the icon shown over an enemy. The Setup methods choose the main sprite name and make the
 * object visible, the Play methods run one of four named animations, and SetLayer moves the icon
 * between two panels. StartTimeDeceleration stores a slow-down factor and a countdown, and Update
 * runs the countdown down using the enemy-unit time group. Callers read the factor through
 * GetTimerDeceleration while IsActiveTimerSlowDownMode is true. The sub sprite's fill amount
 * serves as the remaining-time gauge.
 */
using UnityEngine;

/// <summary>
/// The skill icon over an enemy: which skill (or fever, escape, co-op) it is about to use, a gauge
/// for the time left, the end and cancel animations, and the slow-down of that time by an
/// ultimate skill.
/// </summary>
public class DREnemySkillIconAnim : MonoBehaviour
{
	[SerializeField] private UISprite RefMainSprite = null;
	[SerializeField] private UISprite RefSubSprite = null;
	[SerializeField] private Animation RefAnimation = null;
	[SerializeField] private UIPanel RefPanel = null;

	[SerializeField] private string FeverSpriteName = "icon_skill_fever";
	[SerializeField] private string EscapeSpriteName = "icon_skill_escape";
	[SerializeField] private string CoopSpriteName = "icon_skill_coop";
	[SerializeField] private string SkillSpriteNameFormat = "icon_skill_{0:D2}";
	[SerializeField] private string CoopParentSuffix = "_coop";

	[SerializeField] private string EndAnimName = "SkillIconEnd";
	[SerializeField] private string EndAnimCancelName = "SkillIconCancel";
	[SerializeField] private string DeadCancelAnimName = "SkillIconDeadCancel";
	[SerializeField] private string CoopCancelAnimName = "SkillIconCoopCancel";

	private float TimerDeceleration = 1.0f;
	private float TimerDecelerationCounter = 0.0f;

	void Update()
	{
		// Once the counter is zero or below, nothing more is subtracted, and the slow-down stays
		// off until StartTimeDeceleration sets a new positive counter.
		if (TimerDecelerationCounter <= 0.0f)	return;
		// Uses the enemy-unit group's delta time instead of Time.deltaTime, so the countdown
		// follows that group's time scale.
		TimerDecelerationCounter -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
	}

	public void SetupSkill(DRData.EEnemySkillType type, bool isCoopParent)
	{
		// Example: with the default format, a type whose value is 3 gives "icon_skill_03", because
		// D2 pads the number to at least two digits.
		string name = string.Format(SkillSpriteNameFormat, (int)type);
		// A co-op parent gets the suffix appended, so with the defaults the same type becomes
		// "icon_skill_03_coop".
		SetSprite(isCoopParent ? name + CoopParentSuffix : name);
	}

	public void SetupFever()
	{
		SetSprite(FeverSpriteName);
	}

	public void SetupHelperEscape()
	{
		SetSprite(EscapeSpriteName);
	}

	public void SetupCoopMember()
	{
		SetSprite(CoopSpriteName);
		// A co-op member's icon starts with an empty gauge.
		SetSubSpriteFillAmount(0.0f);
	}

	public void SetSubSpriteFillAmount(float amount)
	{
		if (RefSubSprite != null) {
			// Out-of-range values are clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
			RefSubSprite.fillAmount = Mathf.Clamp01(amount);
		}
	}

	/// <summary>
	/// 使用終了（isCancel: スキルブレークで取り消された）
	/// </summary>
	public void PlayEndAnim(bool isCancel)
	{
		PlayAnim(isCancel ? EndAnimCancelName : EndAnimName);
	}

	public void PlayDeadCancelAnim()
	{
		PlayAnim(DeadCancelAnimName);
	}

	public void PlayCoopCancelAnim()
	{
		PlayAnim(CoopCancelAnimName);
	}

	/// <summary>
	/// 必殺技でスキル時間の減りを遅くする
	/// </summary>
	public void StartTimeDeceleration(float deceleration, float counter)
	{
		// The factor is kept after the counter runs out; only IsActiveTimerSlowDownMode says
		// whether it still applies.
		TimerDeceleration = deceleration;
		TimerDecelerationCounter = counter;
	}

	public bool IsActiveTimerSlowDownMode()
	{
		return TimerDecelerationCounter > 0.0f;
	}

	public float GetTimerDeceleration()
	{
		return TimerDeceleration;
	}

	/// <summary>
	/// スキル演出中に、アイコンを演出の前（inPanel）か後ろ（outPanel）のパネルへ移す
	/// </summary>
	public void SetLayer(Transform parent, UIPanel outPanel, UIPanel inPanel)
	{
		// The inner panel is chosen only when a parent is given and this icon lies under it;
		// IsChildOf is also true when the icon is the parent itself.
		UIPanel panel = (parent != null && transform.IsChildOf(parent)) ? inPanel : outPanel;
		// Returns early when there is no target panel or the icon is already on it, so layers are
		// not rewritten on every call.
		if (panel == null || panel == RefPanel)	return;
		RefPanel = panel;
		gameObject.layer = panel.gameObject.layer;
		// Only direct children get the new layer; deeper descendants keep theirs.
		foreach (Transform child in transform) {
			child.gameObject.layer = panel.gameObject.layer;
		}
	}

	private void SetSprite(string spriteName)
	{
		// Each Setup shows the object first, because PlayAnim hides it when there is no Animation.
		NGUITools.SetActive(gameObject, true);
		if (RefMainSprite != null) {
			RefMainSprite.spriteName = spriteName;
		}
	}

	private void PlayAnim(string animName)
	{
		if (RefAnimation != null) {
			RefAnimation.Play(animName);
		}
		else {
			// With no Animation component, an end or cancel simply hides the icon at once.
			NGUITools.SetActive(gameObject, false);
		}
	}
}
