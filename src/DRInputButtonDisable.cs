/*
 * Enables the inherited button only while the bound input's label shows text, rechecking every
 * frame in Update. On scene start, the label is either cleared and the button turned off, or the
 * button follows whether the input's current value is non-empty.
 */
using UnityEngine;

/// <summary>
/// Input文字数によるボタンの非表示
/// </summary>
public class DRInputButtonDisable : DRButtonLabelDisable
{
	public UIInput RefInput;

	//初回でテキストがまっさらか、入力済みか
	public bool IsInitTextReset = true;

	public override void OnStartScene()
	{
		if (IsInitTextReset)
		{
			RefInput.label.text = string.Empty;
			ButtonEnable(false);
		}
		else
		{
			bool isButtonEnable = RefInput.value != string.Empty ? true : false;
			ButtonEnable(isButtonEnable);
		}
	}

	void Update()
	{
		// Tests the displayed label text, not the input value.
		if (RefInput.label.text != string.Empty)
		{
			ButtonEnable(true);
		}
		else
		{
			ButtonEnable(false);
		}
	}

    // 登録ボタン押下
    public void OnSubmit(string inputString)
    {
        return;
    }

    public override void Reset()
    {
        base.Reset();
        RefInput.value = string.Empty;
    }
}
