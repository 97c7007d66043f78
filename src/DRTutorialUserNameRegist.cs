/*
 * Runs the user-name step. It prefills the name field with a previously stored name or a random
 * pick from a per-language list, and enables the register button only while the field is
 * non-empty. It sends the percent-encoded name to the server. On success the raw name is stored
 * for later screens, the tutorial is advanced, and once tutorial mode ends the scene changes
 * through the button's DRSceneChange. The back button asks for confirmation first. A yes sets
 * IsBack, so the same wait-then-change path leads to BootTitleScene instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DRTutorialUserNameRegist : MonoBehaviour
{
	public UIButton Button;
	public UILabel Label;
	public UIInput InputName;
	/// <summary>
	/// Set only by the confirmed title-back path. WaitTutorialEnd reads and clears it to choose the
	/// title scene over the normal next scene.
	/// </summary>
	private bool IsBack;
	/// <summary>
	/// Carries the yes or no choice from the popup's click callback to its close callback.
	/// </summary>
	private bool IsTitleBack;

	void Start()
	{
		GARVONO.JALMEVIODataObject.fullPrinevoIsTutorialEnd = false;
	}

	void OnStartScene()
	{
		// Both flags start false each time the scene starts, so a title-back choice from an
		// earlier visit does not carry over.
		IsBack = false;
		IsTitleBack = false;
		// Order matters here: the field is filled from the stored name first, and only then is the
		// store cleared. For example, a stored "Ada" appears in the field and the store becomes
		// empty until a later success writes it again.
		OnSettingRandomName();
		DRTemporaryGameData.NewUserRegistData.UserName = string.Empty;

	}

	//--------------------------------
	// 登録ボタンの制御、イベント処理
	//--------------------------------
	//	入力の値が空白か否かを取得して、登録ボタンのアクティブを切り替える
	//	※OnValChangeでは、inputが#の場合、valの値がinputが無いという値になるため、別にイベントを作成する


	public void OnSubmit()
	{
		
		// An empty or null input disables the button. Any text, even only spaces, enables it.
		if(!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnable(true);
		}
		else
		{
			ButtonEnable(false);
		}
	}

	public void OnChangeInput()
	{
		// Same rule as OnSubmit, applied on every change to the input.
		if(!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnable(true);
		}
		else
		{
			ButtonEnable(false);
		}
	}
	
	public void OnPushButton()
	{
		string userName = InputName.value;
		// Percent-encodes the name for transport, so "A B" becomes "A%20B". Only the encoded form
		// is sent.
		userName = System.Uri.EscapeDataString(userName);
		DRPutUserNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUser) as DRPutUserNetworkCtrl;
		DRNetworkEventDefault Event = new DRNetworkEventDefault();
		Event.OnSuccess = OnSuccessCommunicate;
		Event.OnCloseFatalPopUp = OnCloseFatalPopUp;
		networkCtrl.Init(userName, Event);
	}

	/// <summary>
	/// ユーザー名の登録成功後の処理
	/// </summary>
	public void OnSuccessCommunicate()
	{
		// Stores the unencoded field text. The registration popup later shows this value, and
		// OnSettingRandomName prefers it when this step runs again.
		DRTemporaryGameData.NewUserRegistData.UserName = InputName.value;
		DRTutorialUtility.NextTutorial();
		// The scene changes only once WaitTutorialEnd sees that tutorial mode is off.
		StartCoroutine(WaitTutorialEnd());
	}

	public void OnCloseFatalPopUp()
	{
		// Turning the tutorial off is the only reaction here. The name is not stored and no scene
		// change is started.
		DRTutorialUtility.DisableTutorial();
	}

	//-----------------
	// 機能的な処理
	//-----------------
	//	ボタンを押すとランダムの名称を入力欄に指定した値を入力する（前のが引き継がれても対応可能に）	
	// 再入力の場合、前に入力した名称を引き継ぐ

	public void OnSettingRandomName()
	{

		// The list is rebuilt on every call.
		List<string> randomNameList = new List<string>();
		// Any language other than "th" uses the second list.
		if (GARVONO.JALMEVIODataObject.CurrentLang == "th") {
			randomNameList.Add ("lnwzaa");
			randomNameList.Add ("กิมจู");
			randomNameList.Add ("ขนมปัง");
			randomNameList.Add ("ขุนศึก");
			randomNameList.Add ("ควินเซล");
			randomNameList.Add ("คิมฮี");
			randomNameList.Add ("เคียวโกะ");
			randomNameList.Add ("แคนดัล");
			randomNameList.Add ("โคลอี้");
			randomNameList.Add ("งี้ละกัน");
			randomNameList.Add ("จอร์ช");
			randomNameList.Add ("จ่าเฉย");
			randomNameList.Add ("จาร์วิส");
			randomNameList.Add ("จาเร็ต");
			randomNameList.Add ("จำเนียร");
			randomNameList.Add ("จินนี่");
			randomNameList.Add ("จินเบ");
			randomNameList.Add ("เจ๊จูว");
			randomNameList.Add ("เจสัน");
			randomNameList.Add ("ชาร์ลี");
			randomNameList.Add ("ชิงเอ๋อ");
			randomNameList.Add ("ชูใจ");
			randomNameList.Add ("ไชยา");
			randomNameList.Add ("ซาโตชิ");
			randomNameList.Add ("ซาบีน่า");
			randomNameList.Add ("โซโล");
			randomNameList.Add ("ไซลาส");
			randomNameList.Add ("ณดา");
			randomNameList.Add ("เดชสมิง");
			randomNameList.Add ("เดสตินี่");
			randomNameList.Add ("โดนัท");
			randomNameList.Add ("โดมินิค");
			randomNameList.Add ("ต้นข้าว");
			randomNameList.Add ("ตะขบ");
			randomNameList.Add ("แต้ม");
			randomNameList.Add ("ทาเคชิ");
			randomNameList.Add ("ทามะจัง");
			randomNameList.Add ("ทีเร็กซ์");
			randomNameList.Add ("โทนี่");
			randomNameList.Add ("ธีราทร");
			randomNameList.Add ("น้องนก");
			randomNameList.Add ("นาฮี");
			randomNameList.Add ("นิกกี้");
			randomNameList.Add ("บลาบลา");
			randomNameList.Add ("บากีล่า");
			randomNameList.Add ("เบลโล่");
			randomNameList.Add ("โบโซ่");
			randomNameList.Add ("ประนอม");
			randomNameList.Add ("ป๋อมแป๋ม");
			randomNameList.Add ("ปาหนัน");
			randomNameList.Add ("ปิงปิง");
			randomNameList.Add ("ปิเอโร่");
			randomNameList.Add ("ผักบุ้ง");
			randomNameList.Add ("ฝากร้าน");
			randomNameList.Add ("พ่อเหม");
			randomNameList.Add ("พี่เทพ");
			randomNameList.Add ("พี่บ่าว");
			randomNameList.Add ("เพ็คกี้");
			randomNameList.Add ("เพ็ญแข");
			randomNameList.Add ("ฟ้าจะบิน");
			randomNameList.Add ("ฟูจิ");
			randomNameList.Add ("มะขาม");
			randomNameList.Add ("มังกรฟ้า");
			randomNameList.Add ("มานะ");
			randomNameList.Add ("มานี");
			randomNameList.Add ("มาร์โก้");
			randomNameList.Add ("มารวย");
			randomNameList.Add ("มึนจังแก");
			randomNameList.Add ("เมสซี่");
			randomNameList.Add ("แมวอ้วน");
			randomNameList.Add ("แรมโบ้");
			randomNameList.Add ("ไรเดอร์");
			randomNameList.Add ("ลำเจียก");
			randomNameList.Add ("ล่ำซำ");
			randomNameList.Add ("ลำยอง");
			randomNameList.Add ("ลำไย");
			randomNameList.Add ("ลีด็อก");
			randomNameList.Add ("ลีโอ");
			randomNameList.Add ("วาเลค");
			randomNameList.Add ("วู้ดดี้");
			randomNameList.Add ("ศรีสมร");
			randomNameList.Add ("สตีฟ");
			randomNameList.Add ("สโนว์");
			randomNameList.Add ("สมศักดิ์");
			randomNameList.Add ("หงส์ดำ");
			randomNameList.Add ("หมึกดำ");
			randomNameList.Add ("หลินปิง");
			randomNameList.Add ("เหมยลี่");
			randomNameList.Add ("อดัม");
			randomNameList.Add ("อลัน");
			randomNameList.Add ("อลิซาเบธ");
			randomNameList.Add ("อลิส");
			randomNameList.Add ("อ้อยใจ");
			randomNameList.Add ("อาเบะ");
			randomNameList.Add ("อีธาน");
			randomNameList.Add ("อีริค");
			randomNameList.Add ("อี้หลุน");
			randomNameList.Add ("อุ๋งอุ๋ง");
			randomNameList.Add ("เอื้อย");
			randomNameList.Add ("เฮียตี๋");
			randomNameList.Add ("แฮร์รี่");

			
		}else{
			randomNameList.Add("Ada");
			randomNameList.Add("Aeolia");
			randomNameList.Add("Alba");
			randomNameList.Add("Aurium");
			randomNameList.Add("Bacon");
			randomNameList.Add("Badman");
			randomNameList.Add("Banana");
			randomNameList.Add("Barrone");
			randomNameList.Add("Bart");
			randomNameList.Add("Big-G");
			randomNameList.Add("Bonker");
			randomNameList.Add("Brian");
			randomNameList.Add("Brown");
			randomNameList.Add("Captain");
			randomNameList.Add("Cecilia");
			randomNameList.Add("Cheese");
			randomNameList.Add("Cladice");
			randomNameList.Add("Courage");
			randomNameList.Add("Cyborg");
			randomNameList.Add("Destiny");
			randomNameList.Add("Dmitri");
			randomNameList.Add("Edda");
			randomNameList.Add("Enigma");
			randomNameList.Add("Everdeen");
			randomNameList.Add("Foomin");
			randomNameList.Add("Garry");
			randomNameList.Add("Grey");
			randomNameList.Add("Grizzly");
			randomNameList.Add("Hamburg");
			randomNameList.Add("Harley");
			randomNameList.Add("Hermes");
			randomNameList.Add("Hiro");
			randomNameList.Add("Hydratis");
			randomNameList.Add("Ioria");
			randomNameList.Add("JaneDoe");
			randomNameList.Add("Jiggly");
			randomNameList.Add("Jim");
			randomNameList.Add("John");
			randomNameList.Add("Justin");
			randomNameList.Add("Kim");
			randomNameList.Add("Lee");
			randomNameList.Add("Leet");
			randomNameList.Add("Lenny");
			randomNameList.Add("Lilly");
			randomNameList.Add("Luminsky");
			randomNameList.Add("Machina");
			randomNameList.Add("EvraNex");
			randomNameList.Add("Manzo");
			randomNameList.Add("Mark-II");
			randomNameList.Add("Martha");
			randomNameList.Add("Mary");
			randomNameList.Add("Mia");
			randomNameList.Add("Natrium");
			randomNameList.Add("Nil");
			randomNameList.Add("NyanNyan");
			randomNameList.Add("OKguy");
			randomNameList.Add("Oryza");
			randomNameList.Add("Padma");
			randomNameList.Add("Pavlov");
			randomNameList.Add("Peter");
			randomNameList.Add("Pink");
			randomNameList.Add("PiriPiri");
			randomNameList.Add("Pizza");
			randomNameList.Add("Pogo");
			randomNameList.Add("Potato");
			randomNameList.Add("Radish");
			randomNameList.Add("Raptor");
			randomNameList.Add("Riddler");
			randomNameList.Add("Roller");
			randomNameList.Add("Rumba");
			randomNameList.Add("Sammy");
			randomNameList.Add("Sandwich");
			randomNameList.Add("Satoshi");
			randomNameList.Add("Screamer");
			randomNameList.Add("Simba");
			randomNameList.Add("Slender");
			randomNameList.Add("Sol");
			randomNameList.Add("Sorcel");
			randomNameList.Add("Stan");
			randomNameList.Add("Staph");
			randomNameList.Add("Stevie");
			randomNameList.Add("Sullivan");
			randomNameList.Add("T-Rex");
			randomNameList.Add("Timu");
			randomNameList.Add("Tomato");
			randomNameList.Add("Tsun");
			randomNameList.Add("Turismo");
			randomNameList.Add("Tyro");
			randomNameList.Add("Ulliman");
			randomNameList.Add("Vadis");
			randomNameList.Add("Veronica");
			randomNameList.Add("Vincent");
			randomNameList.Add("Vox");
			randomNameList.Add("Vulgaris");
			randomNameList.Add("Waifu");
			randomNameList.Add("Watson");
			randomNameList.Add("Yamcha");
			randomNameList.Add("Zax");
			randomNameList.Add("Zed");
			randomNameList.Add("Zhang");
			randomNameList.Add("Zoey");
		}
		

		// A stored non-empty name wins over a random pick. Random.Range with int bounds excludes
		// the upper bound, so the index runs from 0 to Count - 1.
		InputName.value
			= ( !string.IsNullOrEmpty(DRTemporaryGameData.NewUserRegistData.UserName) )
			? DRTemporaryGameData.NewUserRegistData.UserName
			: randomNameList[Random.Range(0,randomNameList.Count)];
		// Every prefilled value is non-empty, so the button is enabled right away.
		ButtonEnable(true);
	}
	
	public void OnBackButton()
	{
		PushBackButtonTitleBack();
	}
	
	private void ButtonEnable(bool enable)
	{
		Button.isEnabled = enable;
		
		// The label takes the button's hover color when enabled and its disabledColor otherwise,
		// so the text follows the button state.
		if(Button.isEnabled)
		{
			Label.color = Button.hover;
		}
		else
		{
			Label.color = Button.disabledColor;
		}
	}

	IEnumerator WaitTutorialEnd()
	{
		// Waits one frame at a time until tutorial mode ends.
		while(DRTutorialUtility.IsTutorialMode)
		{
			//消えるまで待機
			yield return 0;
		}
		if(IsBack)
		{
			// Cleared before leaving, so a later success takes the normal path.
			IsBack = false;
			// Goes to the title scene by name rather than through a DRSceneChange.
			DRCommonUIUtility.ChangeScene("BootTitleScene");
		}
		else
		{
			DRSceneChange SceneChanger = Button.gameObject.GetComponent<DRSceneChange>();
			// Without a DRSceneChange on the button, no scene change happens.
			if(SceneChanger)
			{
				SceneChanger.OnSceneChange();
			}
		}
	}

	/// <summary>
	/// タイトルに戻るかを確認するポップアップを表示する
	/// </summary>
	void PushBackButtonTitleBack ()
	{		
		
		// The click delegate only records the choice and closes the popup. The action itself runs
		// in the close delegate, after the popup is gone.
		DRCommonPopUpMessageBox.Settings TitleBackPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		
		//ボタンタイプ必須
		DRCommonPopUpFrameBase.OnClickDelegateType TitleBackButtonDelegate = delegate( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
		{
			// Button1 (yes) sets IsTitleBack and Button2 (no) clears it. Any other type leaves it
			// as it was, and the popup closes in every case.
			switch( buttonType )
			{
			case DRCommonPopUpUIBase.EButtonType.Button1:
			{
				IsTitleBack = true;
				break;
			}
			case DRCommonPopUpUIBase.EButtonType.Button2:
			{
				IsTitleBack = false;
				break;
			}				
			}
			
			DRPopUpUtility.Close( TitleBackPopUpSetting );
		};
		
		DRCommonPopUpUIBase.OnCloseDelegateType CloseTitleBackButtonDelegate = delegate()
		{
			// Only a confirmed yes continues. The flag is consumed, IsBack is set, and the
			// tutorial is advanced so that WaitTutorialEnd leads to the title scene.
			if(IsTitleBack)
			{
				IsTitleBack = false;
				IsBack = true;
				DRTutorialUtility.NextTutorial();
				StartCoroutine(WaitTutorialEnd());
			}
		};
		
		TitleBackPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		TitleBackPopUpSetting.Message = Localization.Get("Common_TitleBack");
		TitleBackPopUpSetting.Button1Text = Localization.Get("Common_Yes");
		TitleBackPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		TitleBackPopUpSetting.Button2Text = Localization.Get("Common_No");
		TitleBackPopUpSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The device back key counts as No, so it never leaves the scene.
		TitleBackPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		// This uses System priority, while the character screen's popup uses Game.
		TitleBackPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		TitleBackPopUpSetting.OnClickDelegate = TitleBackButtonDelegate;
		TitleBackPopUpSetting.OnCloseDelegate = CloseTitleBackButtonDelegate;
		DRPopUpUtility.Add( TitleBackPopUpSetting );
	}
}
