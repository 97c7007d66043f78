/*
 * Shows a signed damage or recovery number as a row of digit sprites, one DamageLabel per digit.
 * SetDamage splits the value into digits and lays them out. The Play coroutine then reveals the
 * digits, waits for their position and scale tweens to finish, and fades them with the alpha
 * tween. A new value that arrives while a number is still shown is added to it when both have the
 * same sign, and DamageNum holds the running total.
 */
using System;
using System.Collections;
using UnityEngine;

public class DRPlayerDamageLabel : MonoBehaviour
{
	[Serializable]
	public class DamageLabel
	{
		public UISprite RefSpriteObj;

		public TweenPosition RefTweenPosition;

		public TweenScale RefTweenScale;

		public TweenAlpha RefTweenAlpha;

		public bool IsEnd
		{
			get
			{
				// Alpha is not checked, so a label counts as finished before its fade.
				return !RefTweenPosition.enabled && !RefTweenScale.enabled;
			}
		}

		public void SetText(int digit, bool isDamage)
		{
			RefSpriteObj.spriteName = "Battle_WaveNum" + digit.ToString();
			RefSpriteObj.color = ((!isDamage) ? DRConstant.RecoverColor : DRConstant.DamageColor);
		}

		public void Play()
		{
			SetActive(true);
		}

		public void End()
		{
			RefTweenAlpha.enabled = true;
			RefTweenAlpha.ResetToBeginning();
			RefTweenAlpha.Play(true);
		}

		public void Off()
		{
			SetActive(false);
		}

		public void SetPosition(float posx)
		{
			Vector3 sp = RefSpriteObj.transform.localPosition;
			sp.x = posx;
			RefSpriteObj.transform.localPosition = sp;
			// Setting both ends of the position tween keeps the digit at this x while the tween
			// animates.
			RefTweenPosition.from.x = posx;
			RefTweenPosition.to.x = posx;
		}

		private void SetActive(bool isActive)
		{
			NGUITools.SetActive(RefSpriteObj.gameObject, isActive);
			if (isActive)
			{
				RefTweenPosition.ResetToBeginning();
				RefTweenScale.ResetToBeginning();
				RefTweenAlpha.ResetToBeginning();
				RefTweenPosition.enabled = true;
				RefTweenScale.enabled = true;
				// The alpha tween stays off until End starts the fade.
				RefTweenAlpha.enabled = false;
				RefTweenPosition.Play(true);
				RefTweenScale.Play(true);
			}
		}
	}

	[SerializeField]
	private DamageLabel[] RefDamageLabel;

	private bool IsActive;

	private bool IsDamage;

	private int DamageNum;

	[SerializeField]
	private float RefSlideValue = 60f;

	private void Start()
	{
		Reset();
	}

	private void OnFinishScene()
	{
		StopAllCoroutines();
		Reset();
	}

	public void SetDamage(int damage)
	{
		if (IsActive)
		{
			StopCoroutine("Play");
			// Same-sign values add up, damage after damage or recovery after recovery; otherwise
			// the new value replaces the shown one.
			if (IsDamage)
			{
				if (damage > 0)
				{
					damage += DamageNum;
				}
			}
			else if (damage <= 0)
			{
				damage += DamageNum;
			}
		}
		if (damage > DRConstant.MaxPlayerDamageValue)
		{
			damage = DRConstant.MaxPlayerDamageValue;
		}
		else if (damage < -DRConstant.MaxPlayerDamageValue)
		{
			damage = -DRConstant.MaxPlayerDamageValue;
		}
		DamageNum = damage;
		Reset();
		// Zero counts as recovery, so it is drawn in the recovery color.
		IsDamage = damage > 0;
		if (!IsDamage)
		{
			damage = -damage;
		}
		// Digits are stored least significant first: 345 gives numBuff {5, 4, 3}.
		int digit = damage.ToString().Length;
		int[] numBuff = new int[digit];
		numBuff[0] = damage % 10;
		int remaining = damage;
		for (int k = 1; k < digit; k++)
		{
			remaining /= 10;
			numBuff[k] = remaining % 10;
		}
		// With three digits and a slide of 60, center is 60, so the digits sit at x 60, 0 and -60
		// and the ones digit ends up rightmost.
		float center = (float)(digit - 1) * (RefSlideValue * 0.5f);
		for (int i = 0; i < digit; i++)
		{
			RefDamageLabel[i].SetText(numBuff[i], IsDamage);
			RefDamageLabel[i].SetPosition(center - (float)i * RefSlideValue);
		}
		IsActive = true;
		StartCoroutine("Play", digit);
	}

	public void SetDamageNumZero()
	{
		DamageNum = 0;
	}

	private void Reset()
	{
		for (int i = 0; i < RefDamageLabel.Length; i++)
		{
			RefDamageLabel[i].Off();
		}
	}

	private IEnumerator Play(int place)
	{
		int remainingDigits = place;
		// Starting at 1 lets the check pass on successive frames, so the first digits appear one
		// per frame, from the highest index down to index 0.
		float waitTime = 1f;
		while (true)
		{
			waitTime += Time.deltaTime;
			if (waitTime >= 0.1f)
			{
				RefDamageLabel[remainingDigits - 1].Play();
				waitTime -= 0.1f;
				remainingDigits--;
				if (remainingDigits <= 0)
				{
					break;
				}
			}
			yield return 0;
		}
		while (true)
		{
			bool isEnd = true;
			for (int i = 0; i < place; i++)
			{
				if (!RefDamageLabel[i].IsEnd)
				{
					isEnd = false;
					break;
				}
			}
			if (isEnd)
			{
				break;
			}
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);
		if (IsActive)
		{
			for (int i = 0; i < place; i++)
			{
				RefDamageLabel[i].End();
			}
			// The fade wait uses label 0's alpha duration for every digit, then hides all labels.
			float time = RefDamageLabel[0].RefTweenAlpha.duration;
			while (true)
			{
				if (!IsActive)
				{
					break;
				}
				time -= Time.deltaTime;
				if (time <= 0f)
				{
					Reset();
					break;
				}
				yield return 0;
			}
		}
		IsActive = false;
	}
}
