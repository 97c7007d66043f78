/*
 * Shows a combo count of up to three digits as digit sprites, plus a label holding the next
 * multiple of 20 above the count, capped at 100. SetComboCounter stores the count and works out
 * its digit count. It then places and names the digit sprites and moves the slash and the label to
 * sit after the last digit. The count must be stored first because the sprite name choice reads
 * it.
 */
using UnityEngine;

public class DRComboCounter : MonoBehaviour {

	public Transform[] CountTrans;
	public UISprite[] CountSprites;
	public Transform SlashTrans;
	public Transform DemonTrans;
	public UILabel DemonLabel;

	private const float DENOM_PLACEY = -10f;
	private const float SLASH_OFFSET_X = -20f;
	/// <summary>
	/// Indexed [digit position, digit count - 1], with position 0 as the ones digit; for a
	/// two-digit count the ones digit goes to x = 15 and the tens digit to x = -15.
	/// </summary>
	private readonly float[,] NUMER_PLACEX = new float[,]{
		{0,		15f,	30f},	// 1位
		{0,		-15f,	0},		// 2位
		{0,		0,		-30f}	// 3位
	};
	private readonly float[] DENOM_PLACEX = new float[]{
		45f,	// 1位
		57f,	// 2位
		72f		// 3位
	};

	int _nowDisplayCounter;

	/// <summary>
	/// セットされているコンボ数を表示させる
	/// </summary>
	/// <param name="setCounter">Set counter.</param>
	public void SetComboCounter(int setCounter){

		_nowDisplayCounter = setCounter;
		// 去る数の桁数を調べる
		int place = 0;
		// Example: 125 / 100 = 1 gives three digits, 25 gives two, and 0 to 9 give one.
		if(0 < _nowDisplayCounter / 100){
			place = 3;
		}else if(0 < _nowDisplayCounter / 10){
			place = 2;
		}else{
			place = 1;
		}

		// 去る数の配置
		CalcNumerCounter(setCounter, place);

		// 分母の配置
		CalcDemonCounter(setCounter, place);
	}

	#region private function
	private void CalcNumerCounter(int setCounter, int place){

		// 指定された桁だけ表示
		for(int index = 0; index < place; ++index)
		{
			CountTrans[index].gameObject.SetActive(true);
			CountSprites[index].enabled = true;
			CountTrans[index].localPosition = 
				new Vector3(
				NUMER_PLACEX[index, place - 1],
				CountTrans[index].localPosition.y,
				CountTrans[index].localPosition.z
				);
			int stackNumber;
			if(0 < index)
			{
				// For 125 at index 2: 125 % 1000 = 125, then / 100 = 1; at index 1: 125 % 100 =
				// 25, then / 10 = 2.
				stackNumber = setCounter % (int)Mathf.Pow(10, index + 1);
				stackNumber /= (int)Mathf.Pow(10, index);
			}
			else
			{
				stackNumber = setCounter % 10;
			}
			CountSprites[index].spriteName = CheckSelectNumberPath(stackNumber);
		}

		// 指定されていない桁は非表示
		for(int index = place; index < 3; ++index)
		{
			CountTrans[index].gameObject.SetActive(false);
			CountSprites[index].enabled = false;
		}
	}

	private void CalcDemonCounter(int setCounter, int place){

		// Example: two digits put the label at 57 - 10 = 47 and the slash at 57 - 20 = 37.
		DemonTrans.localPosition = new Vector3(
			DENOM_PLACEX[place - 1] - 10f,
			DENOM_PLACEY,
			DemonTrans.localPosition.z
			);

		SlashTrans.localPosition = new Vector3(
			DENOM_PLACEX[place - 1] + SLASH_OFFSET_X,
			SlashTrans.localPosition.y,
			0f
			);


		// Example: 45 falls in the 40 to 59 band, so the label reads "60".
		if(80 <= setCounter){
			DemonLabel.text = "100";
		}else if(60 <= setCounter){
			DemonLabel.text = "80";
		}else if(40 <= setCounter){
			DemonLabel.text = "60";
		}else if(20 <= setCounter){
			DemonLabel.text = "40";
		}else{
			DemonLabel.text = "20";
		}
	}

	private string CheckSelectNumberPath(int count){
		
		string stack;
		stack = "Battle_PrinevoNum";
		// Tests the stored count, not the digit, so every digit of counts up to 10 uses the
		// _Simple set, while each digit of 11 and above uses the plain prefix.
		if(_nowDisplayCounter <= 10)
		{
			stack += "_Simple";
		}

		stack += count;

		return stack;
	}

	#endregion
}
