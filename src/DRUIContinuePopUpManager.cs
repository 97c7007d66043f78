/*
 * Drives a chain of continue, retire and go-to-shop popups. Start opens the continue popup. A
 * popup button reports a next state through OnClick, which stores it and plays the title tween
 * backward. When the popup closes, OnCloseDelegate destroys the title and opens the popup for that
 * state, while GoShop, DoRetire or any other state opens nothing and ends the chain. A title
 * object is created only for the continue and retire popups.
 */
using System;
using UnityEngine;

using static DRConstant;
using DRData;

public class DRUIContinuePopUpManager : MonoBehaviour
{
	public GameObject PopUpContinueObj;
	public GameObject PopUpRetireObj;
	public GameObject PopUpGoToShopObj;
	public GameObject TitleObj;
	
	public String PopUpContinueTitleTextKey;
	public String PopUpRetireTitleTextKey;

	public enum EState
	{
		None,
		PpContinue,
		PpRetire,
		PpShop,
		GoShop,
		DoRetire
	}

	private GameObject Title { get; set; }

	private EState NextState { get; set; }

	private void Start()
	{
		PopUpContinue();
	}

	private void OnDestroy()
	{
		DestroyTitle();
	}

	public void OnClick(EState next)
	{
		NextState = next;

		// タイトルを消す
		if (Title != null)
		{
			TweenPosition titleTween = Title.GetComponent<TweenPosition>();
			titleTween.Play(false);
		}
	}

	public void OnCloseDelegate()
	{
		DestroyTitle();

		switch ( NextState )
		{
			case EState.PpContinue:
				PopUpContinue();

				break;
			case EState.PpRetire:
				PopUpRetire();

				break;
			case EState.PpShop:
				PopUpGoToShop();

				break;
			case EState.GoShop:
				break;
			case EState.DoRetire:
				break;
		}
	}

	public void PopUpContinue()
	{
		SetTitle(PopUpContinueTitleTextKey);
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpContinueObj));
	}

	public void PopUpRetire()
	{
		SetTitle(PopUpRetireTitleTextKey);
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpRetireObj));
	}

	public void PopUpGoToShop()
	{
		DRPopUpUtility.Add(DRUIPopUpContinueBase.GetPopUpSettings(this, PopUpGoToShopObj));
	}

	private void SetTitle(String textKey)
	{
		// The title is placed under this object's parent; DestroyTitle removes it, including when
		// this object is destroyed.
		Title = DRUtility.Instantiate(TitleObj, transform.parent);

		UILabel label = Title.GetComponentInChildren<UILabel>();

		DRCommonUIUtility.LabelTextLocalize(label.gameObject, textKey);
	}

	private void DestroyTitle()
	{
		if (Title != null)
		{
			Destroy(Title);
			Title = null;
		}
	}
}
