/*
 * Variant for several inputs. Scene start clears every label and disables the button, and each
 * frame the button is enabled only if no label is empty. Reset clears every input value after the
 * base reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 複数Input文字数によるボタンの非表示
/// </summary>
public class DRMultiInputButtonDisable : DRButtonLabelDisable
{
	public List<UIInput> RefInputList;

	public override void OnStartScene()
	{
		for (int i = 0; i < RefInputList.Count; i++)
			RefInputList [i].label.text = string.Empty;
		ButtonEnable(false);
	}

	void Update()
	{
		// With an empty list the flag stays true, so the button is enabled.
		bool isButtonEnable = true;
		for (int i = 0; i < RefInputList.Count; i++)
		{
			if (RefInputList[i].label.text == string.Empty)
				isButtonEnable = false;
		}
		ButtonEnable(isButtonEnable);
	}

    public override void Reset()
    {
        base.Reset();
        for (int i = 0; i < RefInputList.Count; i++)
            RefInputList[i].value = string.Empty;
    }
}
