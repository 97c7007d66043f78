/*
 * Switches a referenced button between enabled and disabled, swapping its sprite name and label
 * colour to match; Reset leaves it disabled.
 */
using UnityEngine;

/// <summary>
/// 指定ボタンを無効化させるスクリプト
/// </summary>
public class DRButtonLabelDisable : MonoBehaviour
{
	public UIButton RefButton;
	public UISprite RefButtonSprite;
	public UILabel RefDisableLabel;
	
	public string EnableButtonSpriteName;	// 有効時ボタン
	public string DisableButtonSpriteName;	// 無効化時ボタン
	
	public virtual void OnStartScene()
	{
		
	}
	
	public virtual void Reset()
	{
		ButtonEnable(false);
	}
	
	public void ButtonEnable(bool enable)
	{
		RefButton.isEnabled = enable;
		
		// ボタンの有効無効に応じて、見た目を変えます
		if(RefButton.isEnabled)
		{
			RefButtonSprite.spriteName = EnableButtonSpriteName;
			// The enabled label uses the button's hover colour rather than its normal colour.
			RefDisableLabel.color = RefButton.hover;
			
		}else
		{
			RefButtonSprite.spriteName = DisableButtonSpriteName;
			RefDisableLabel.color = RefButton.disabledColor;
		}
	}
}
