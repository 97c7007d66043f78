using UnityEngine;

/// <summary>
/// 「MISSION START」と言う演出.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class DRDecorateDemoLabel : DRDecorateSimpleUpdate 
{
	private UILabel Label;		// アタッチされているUILabelのオブジェクト.
	private bool IsPlay;		// 再生状態のフラグ.
	
	private void Awake()
	{
		Label = GetComponent<UILabel>();
		Label.enabled = false;
		// The text is taken from the current wave when the object is created, and the label stays
		// hidden until the effect plays.
		Label.text = DRPhaseManager.Inst.NowWaveData.StartRenditionText;
	}
	
	/// <summary>
	/// Updates the decorate.
	/// エフェクトが再生された際の後半処理.
	/// </summary>
	protected override void LatterAction()
	{
		if(IsPlay)
		{
			// 再生が終わっていたら破棄する.
			if(!Label.enabled)
			{
				End();
			}
		}
		else
		{
			IsPlay = true;
			Label.enabled = true;
		}
	}
}
