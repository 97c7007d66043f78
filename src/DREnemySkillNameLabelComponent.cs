using UnityEngine;

/// <summary>
/// Skill name label over an enemy, with a second line for a counter (react) skill and a break
/// look when the skill is broken. Pauses its tweens when Time.deltaTime is zero and destroys itself
/// once its alpha tween has run.
/// </summary>
public class DREnemySkillNameLabelComponent : MonoBehaviour
{
	//スキル名の文字
	public UILabel RefSkillNameLabel = null;

	//カウンタースキル名の文字
	public UILabel RefCounterNameLabel = null;

	//スキルブレーク時に表示するオブジェクト
	public GameObject RefBreakObj = null;

	private float _tweenTime;
	private UITweener[] _tweens;
	private TweenAlphaCC2 _tweenAlpha;

	void Start()
	{
		_tweens = GetComponentsInChildren<UITweener>();
		_tweenAlpha = GetComponent<TweenAlphaCC2>();
		_tweenTime = (_tweenAlpha != null) ? _tweenAlpha.delay + _tweenAlpha.duration : 0.0f;
	}

	void Update()
	{
		if (_tweenAlpha == null)	return;

		float deltaTime = Time.deltaTime;
		//ゲームがポーズされている時は何もしない
		foreach (UITweener tween in _tweens)
		{
			tween.enabled = (deltaTime != 0.0f);
		}
		if (deltaTime == 0.0f)	return;

		_tweenTime -= deltaTime;
		if (_tweenTime < 0)
		{
			DREnemySkillNameLabelManager.Inst.RemoveLabel(gameObject);
			GameObject.Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		DREnemySkillNameLabelManager.Inst.RemoveLabel(gameObject);
	}

	/// <summary>
	/// カウンタースキルなら2行目を出す
	/// </summary>
	public void SettingCounter(bool isCounter)
	{
		if (RefCounterNameLabel != null) {
			NGUITools.SetActive(RefCounterNameLabel.gameObject, isCounter);
		}
	}

	/// <summary>
	/// スキルブレーク表示
	/// </summary>
	public void SettingBreak()
	{
		if (RefBreakObj != null) {
			NGUITools.SetActive(RefBreakObj, true);
		}
	}
}
