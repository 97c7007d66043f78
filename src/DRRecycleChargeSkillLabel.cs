/*
 * Pooled tween object whose child label shows a number: Play writes the value, restores the
 * label's color from construction time, then replays the tweens.
 */
using UnityEngine;

public class DRRecycleChargeSkillLabel : DRRecycleTweenObject
{
	public DRRecycleChargeSkillLabel(GameObject obj, bool isActive)
		: base (obj, true)
	{
		// ラベル
		Label = Obj.transform.GetComponentInChildren<UILabel>();
		DefaultColor = Label.color;
		// The base constructor was given true and so activated the object; this puts it back to
		// the requested state.
		if (Obj.activeSelf != isActive)
		{	// アクティブの状態が違ったら戻す
			Obj.SetActive(isActive);
		}
	}

	public UILabel Label { get; private set; }

	private Color DefaultColor = Color.white;

	public void Play(int value, bool forward = true)
	{
		Label.text = value.ToString();
		Label.color = DefaultColor;

		base.Play(forward);
	}

	public override void Destroy()
	{
		Label = null;
		base.Destroy();
	}
}
