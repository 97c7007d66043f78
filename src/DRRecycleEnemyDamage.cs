/*
 * Pooled damage number built on DRRecycleTweenObject. Play shows the absolute value, using the
 * default color for damage and DRConstant.RecoverColor for negative values, and sets the outline
 * color.
 */
using UnityEngine;

public class DRRecycleEnemyDamage : DRRecycleTweenObject
{
	public DRRecycleEnemyDamage(GameObject obj, bool isActive)
		: base (obj, true)
	{
		// ダメージ
		Label = Obj.transform.GetComponentInChildren<UILabel>();
		DefaultColor = Label.color;
		// The base constructor was given true and activated the object; this restores the
		// requested state.
		if (Obj.activeSelf != isActive)
		{	// アクティブの状態が違ったら戻す
			Obj.SetActive(isActive);
		}
	}

	public UILabel Label { get; private set; }

	private Color DefaultColor = Color.white;

	public void Play(int damage, Color outLineColor, bool forward = true)
	{
		// For example, -35 shows "35" in the recover color, while 35 shows "35" in the default
		// color.
		int value = damage>=0 ? damage : -damage;
		Label.text = value.ToString();
		Label.color = damage>=0 ? DefaultColor : DRConstant.RecoverColor;
		Label.effectColor = outLineColor;
	
		Play(forward);
	}

	public override void Destroy()
	{
		Label = null;
		base.Destroy();
	}
	
	public void SetLayer( Transform parent, UIPanel outPanel, UIPanel inPanel )
	{		
		DRBattleUtility.Inst.SetNGUIObjectLayer( Obj, parent, outPanel, inPanel );
	}
}
