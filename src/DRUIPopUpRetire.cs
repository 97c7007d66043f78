/*
 * Retire popup: Yes reports DoRetire, while No and the Android back button reopen the continue
 * popup. While its settings are built, it writes the player's experience and money into the child
 * labels Label4Exp and Label5Gold, then shows one soul sprite per unit the player has.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRUIPopUpRetire : DRUIPopUpContinueBase
{
	public List<UISprite> UnitSoulSpriteList = new List<UISprite>();

	private void Awake()
	{
		//!< OKボタンを押したらリトライ
		StateYes = DRUIContinuePopUpManager.EState.DoRetire;

		//!< キャンセルを押したら
		StateNo = DRUIContinuePopUpManager.EState.PpContinue;
	}

	private void Update()
	{
		// Androidの戻るボタンで閉じる
		if (IsPushingAndroidBackButton())
		{
			OnClickButtonNo();
		}
	}

	protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj)
	{
		Transform[] childTransformList = popUpObj.GetComponentsInChildren<Transform>();

		// 子要素のTransformリスト
		foreach ( Transform childTransform in childTransformList )
		{
			// プレイヤー経験値
			if ( childTransform.name == "Label4Exp" )
			{
				UILabel label = childTransform.GetComponent<UILabel>();
				label.text = DRPlayerManager.Inst.RefPlayerExp.ToString();
			}

			// 獲得ゴールド
			if ( childTransform.name == "Label5Gold" )
			{
				UILabel label = childTransform.GetComponent<UILabel>();
				label.text = DRPlayerManager.Inst.RefMoney.ToString();
			}
		}

		// Every sprite is hidden first, then the first N are shown for N units; with 3 units,
		// sprites 0 to 2 show and the rest stay hidden.
		for ( Int32 i = 0; i < UnitSoulSpriteList.Count; i++ )
		{
			UnitSoulSpriteList[i].gameObject.SetActive(false);
		}
		
		for ( Int32 i = 0; i < DRPlayerManager.Inst.GetUnitDataList.Count; i++ )
		{
			UnitSoulSpriteList[i].gameObject.SetActive(true);
		}
		

		var originalPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		originalPopupSettings.CenterPanel = false;
		originalPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
		originalPopupSettings.Location = new Vector2(0, -50);

		return originalPopupSettings;
	}
}
