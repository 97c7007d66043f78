using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Name entry screen: fills in a suggested name, lets the player send it to the server, or goes
/// back to the title.
/// </summary>
public class DRTutorialUserNameRegist : MonoBehaviour
{
	public UIButton Button;
	public UILabel Label;
	public UIInput InputName;
	private bool IsBack;
	private bool IsTitleBack;

	void Start()
	{
		// Cleared on start so a new player is seen as not having finished the tutorial.
		GARVONO.JALMEVIODataObject.fullPrinevoIsTutorialEnd = false;
	}

	void OnStartScene()
	{
		// OnSettingRandomName runs before UserName is cleared, so a name kept from an earlier
		// visit is shown again before it is wiped.
		IsBack = false;
		IsTitleBack = false;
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
		
		// The register button is enabled only when the box is not empty.
		if(!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnabel(true);
		}
		else
		{
			ButtonEnabel(false);
		}
	}

	public void OnChangeInput()
	{
		if(!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnabel(true);
		}
		else
		{
			ButtonEnabel(false);
		}
	}
	
	public void OnPushButton()
	{
		string s = InputName.value;
		// The name is percent-escaped before sending, so spaces and non-ASCII text such as Thai
		// get through the request.
		s = System.Uri.EscapeDataString(s);
		DRPutUserNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUser) as DRPutUserNetworkCtrl;
		DRNetworkEventDefault Event = new DRNetworkEventDefault();
		Event.OnSuccess = OnSuccessCommunicate;
		Event.OnCloseFatalPopUp = OnCloseFatalPopUp;
		networkCtrl.Init(s, Event);
	}

	/// <summary>
	/// ユーザー名の登録成功後の処理
	/// </summary>
	public void OnSuccessCommunicate()
	{
		// The unescaped text is stored, because the next screen shows it to the player.
		DRTemporaryGameData.NewUserRegistData.UserName = InputName.value;
		DRTutorialUtility.NextTutorial();
		StartCoroutine(WaitTutorialEnd());
	}

	public void OnCloseFatalPopUp()
	{
		// After a fatal error the tutorial is turned off so nothing is left waiting on it.
		DRTutorialUtility.DisableTutorial();
	}

	//-----------------
	// 機能的な処理
	//-----------------
	//	ボタンを押すとランダムの名称を入力欄に指定した値を入力する（前のが引き継がれても対応可能に）	
	// 再入力の場合、前に入力した名称を引き継ぐ

	public void OnSettingRandomName()
	{

		List<string> ramdomNameList = new List<string>();
		// Thai players get Thai suggestions; any other language gets the English list.
		if (GARVONO.JALMEVIODataObject.CurrentLang == "th") {
			ramdomNameList.Add ("lnwzaa");
			ramdomNameList.Add ("กิมจู");
			ramdomNameList.Add ("ขนมปัง");
			ramdomNameList.Add ("ขุนศึก");
			ramdomNameList.Add ("ควินเซล");
			ramdomNameList.Add ("คิมฮี");
			ramdomNameList.Add ("เคียวโกะ");
			ramdomNameList.Add ("แคนดัล");
			ramdomNameList.Add ("โคลอี้");
			ramdomNameList.Add ("งี้ละกัน");
			ramdomNameList.Add ("จอร์ช");
			ramdomNameList.Add ("จ่าเฉย");
			ramdomNameList.Add ("จาร์วิส");
			ramdomNameList.Add ("จาเร็ต");
			ramdomNameList.Add ("จำเนียร");
			ramdomNameList.Add ("จินนี่");
			ramdomNameList.Add ("จินเบ");
			ramdomNameList.Add ("เจ๊จูว");
			ramdomNameList.Add ("เจสัน");
			ramdomNameList.Add ("ชาร์ลี");
			ramdomNameList.Add ("ชิงเอ๋อ");
			ramdomNameList.Add ("ชูใจ");
			ramdomNameList.Add ("ไชยา");
			ramdomNameList.Add ("ซาโตชิ");
			ramdomNameList.Add ("ซาบีน่า");
			ramdomNameList.Add ("โซโล");
			ramdomNameList.Add ("ไซลาส");
			ramdomNameList.Add ("ณดา");
			ramdomNameList.Add ("เดชสมิง");
			ramdomNameList.Add ("เดสตินี่");
			ramdomNameList.Add ("โดนัท");
			ramdomNameList.Add ("โดมินิค");
			ramdomNameList.Add ("ต้นข้าว");
			ramdomNameList.Add ("ตะขบ");
			ramdomNameList.Add ("แต้ม");
			ramdomNameList.Add ("ทาเคชิ");
			ramdomNameList.Add ("ทามะจัง");
			ramdomNameList.Add ("ทีเร็กซ์");
			ramdomNameList.Add ("โทนี่");
			ramdomNameList.Add ("ธีราทร");
			ramdomNameList.Add ("น้องนก");
			ramdomNameList.Add ("นาฮี");
			ramdomNameList.Add ("นิกกี้");
			ramdomNameList.Add ("บลาบลา");
			ramdomNameList.Add ("บากีล่า");
			ramdomNameList.Add ("เบลโล่");
			ramdomNameList.Add ("โบโซ่");
			ramdomNameList.Add ("ประนอม");
			ramdomNameList.Add ("ป๋อมแป๋ม");
			ramdomNameList.Add ("ปาหนัน");
			ramdomNameList.Add ("ปิงปิง");
			ramdomNameList.Add ("ปิเอโร่");
			ramdomNameList.Add ("ผักบุ้ง");
			ramdomNameList.Add ("ฝากร้าน");
			ramdomNameList.Add ("พ่อเหม");
			ramdomNameList.Add ("พี่เทพ");
			ramdomNameList.Add ("พี่บ่าว");
			ramdomNameList.Add ("เพ็คกี้");
			ramdomNameList.Add ("เพ็ญแข");
			ramdomNameList.Add ("ฟ้าจะบิน");
			ramdomNameList.Add ("ฟูจิ");
			ramdomNameList.Add ("มะขาม");
			ramdomNameList.Add ("มังกรฟ้า");
			ramdomNameList.Add ("มานะ");
			ramdomNameList.Add ("มานี");
			ramdomNameList.Add ("มาร์โก้");
			ramdomNameList.Add ("มารวย");
			ramdomNameList.Add ("มึนจังแก");
			ramdomNameList.Add ("เมสซี่");
			ramdomNameList.Add ("แมวอ้วน");
			ramdomNameList.Add ("แรมโบ้");
			ramdomNameList.Add ("ไรเดอร์");
			ramdomNameList.Add ("ลำเจียก");
			ramdomNameList.Add ("ล่ำซำ");
			ramdomNameList.Add ("ลำยอง");
			ramdomNameList.Add ("ลำไย");
			ramdomNameList.Add ("ลีด็อก");
			ramdomNameList.Add ("ลีโอ");
			ramdomNameList.Add ("วาเลค");
			ramdomNameList.Add ("วู้ดดี้");
			ramdomNameList.Add ("ศรีสมร");
			ramdomNameList.Add ("สตีฟ");
			ramdomNameList.Add ("สโนว์");
			ramdomNameList.Add ("สมศักดิ์");
			ramdomNameList.Add ("หงส์ดำ");
			ramdomNameList.Add ("หมึกดำ");
			ramdomNameList.Add ("หลินปิง");
			ramdomNameList.Add ("เหมยลี่");
			ramdomNameList.Add ("อดัม");
			ramdomNameList.Add ("อลัน");
			ramdomNameList.Add ("อลิซาเบธ");
			ramdomNameList.Add ("อลิส");
			ramdomNameList.Add ("อ้อยใจ");
			ramdomNameList.Add ("อาเบะ");
			ramdomNameList.Add ("อีธาน");
			ramdomNameList.Add ("อีริค");
			ramdomNameList.Add ("อี้หลุน");
			ramdomNameList.Add ("อุ๋งอุ๋ง");
			ramdomNameList.Add ("เอื้อย");
			ramdomNameList.Add ("เฮียตี๋");
			ramdomNameList.Add ("แฮร์รี่");

			
		}else{
			ramdomNameList.Add("Ada");
			ramdomNameList.Add("Aeolia");
			ramdomNameList.Add("Alba");
			ramdomNameList.Add("Aurium");
			ramdomNameList.Add("Bacon");
			ramdomNameList.Add("Badman");
			ramdomNameList.Add("Banana");
			ramdomNameList.Add("Barrone");
			ramdomNameList.Add("Bart");
			ramdomNameList.Add("Big-G");
			ramdomNameList.Add("Bonker");
			ramdomNameList.Add("Brian");
			ramdomNameList.Add("Brown");
			ramdomNameList.Add("Captain");
			ramdomNameList.Add("Cecilia");
			ramdomNameList.Add("Cheese");
			ramdomNameList.Add("Cladice");
			ramdomNameList.Add("Courage");
			ramdomNameList.Add("Cyborg");
			ramdomNameList.Add("Destiny");
			ramdomNameList.Add("Dmitri");
			ramdomNameList.Add("Edda");
			ramdomNameList.Add("Enigma");
			ramdomNameList.Add("Everdeen");
			ramdomNameList.Add("Foomin");
			ramdomNameList.Add("Garry");
			ramdomNameList.Add("Grey");
			ramdomNameList.Add("Grizzly");
			ramdomNameList.Add("Hamburg");
			ramdomNameList.Add("Harley");
			ramdomNameList.Add("Hermes");
			ramdomNameList.Add("Hiro");
			ramdomNameList.Add("Hydratis");
			ramdomNameList.Add("Ioria");
			ramdomNameList.Add("JaneDoe");
			ramdomNameList.Add("Jiggly");
			ramdomNameList.Add("Jim");
			ramdomNameList.Add("John");
			ramdomNameList.Add("Justin");
			ramdomNameList.Add("Kim");
			ramdomNameList.Add("Lee");
			ramdomNameList.Add("Leet");
			ramdomNameList.Add("Lenny");
			ramdomNameList.Add("Lilly");
			ramdomNameList.Add("Luminsky");
			ramdomNameList.Add("Machina");
			ramdomNameList.Add("EvraNex");
			ramdomNameList.Add("Manzo");
			ramdomNameList.Add("Mark-II");
			ramdomNameList.Add("Martha");
			ramdomNameList.Add("Mary");
			ramdomNameList.Add("Mia");
			ramdomNameList.Add("Natrium");
			ramdomNameList.Add("Nil");
			ramdomNameList.Add("NyanNyan");
			ramdomNameList.Add("OKguy");
			ramdomNameList.Add("Oryza");
			ramdomNameList.Add("Padma");
			ramdomNameList.Add("Pavlov");
			ramdomNameList.Add("Peter");
			ramdomNameList.Add("Pink");
			ramdomNameList.Add("PiriPiri");
			ramdomNameList.Add("Pizza");
			ramdomNameList.Add("Pogo");
			ramdomNameList.Add("Potato");
			ramdomNameList.Add("Radish");
			ramdomNameList.Add("Raptor");
			ramdomNameList.Add("Riddler");
			ramdomNameList.Add("Roller");
			ramdomNameList.Add("Rumba");
			ramdomNameList.Add("Sammy");
			ramdomNameList.Add("Sandwich");
			ramdomNameList.Add("Satoshi");
			ramdomNameList.Add("Screamer");
			ramdomNameList.Add("Simba");
			ramdomNameList.Add("Slender");
			ramdomNameList.Add("Sol");
			ramdomNameList.Add("Sorcel");
			ramdomNameList.Add("Stan");
			ramdomNameList.Add("Staph");
			ramdomNameList.Add("Stevie");
			ramdomNameList.Add("Sullivan");
			ramdomNameList.Add("T-Rex");
			ramdomNameList.Add("Timu");
			ramdomNameList.Add("Tomato");
			ramdomNameList.Add("Tsun");
			ramdomNameList.Add("Turismo");
			ramdomNameList.Add("Tyro");
			ramdomNameList.Add("Ulliman");
			ramdomNameList.Add("Vadis");
			ramdomNameList.Add("Veronica");
			ramdomNameList.Add("Vincent");
			ramdomNameList.Add("Vox");
			ramdomNameList.Add("Vulgaris");
			ramdomNameList.Add("Waifu");
			ramdomNameList.Add("Watson");
			ramdomNameList.Add("Yamcha");
			ramdomNameList.Add("Zax");
			ramdomNameList.Add("Zed");
			ramdomNameList.Add("Zhang");
			ramdomNameList.Add("Zoey");
		}
		

		// A name kept from earlier wins over a random one. Random.Range with int arguments leaves
		// out the maximum, so any index in the list can be picked.
		InputName.value
			= ( !string.IsNullOrEmpty(DRTemporaryGameData.NewUserRegistData.UserName) )
			? DRTemporaryGameData.NewUserRegistData.UserName
			: ramdomNameList[Random.Range(0,ramdomNameList.Count)];
		// A suggestion is never empty, so the button can be enabled straight away.
		ButtonEnabel(true);
	}
	
	public void OnBackButton()
	{
		PushBackButtonTitleBack();
	}
	
	private void ButtonEnabel(bool enable)
	{
		Button.isEnabled = enable;
		
		// The label colour follows the button state, using the hover colour when enabled and the
		// disabled colour otherwise.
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
		while(DRTutorialUtility.IsTutorialMode)
		{
			//消えるまで待機
			yield return 0;
		}
		// IsBack is set only by the title-back popup; in every other case the button's own scene
		// change is used.
		if(IsBack)
		{
			IsBack = false;
			DRCommonUIUtility.ChangeScene("BootTitleScene");
		}
		else
		{
			DRSceneChange SceneChanger = Button.gameObject.GetComponent<DRSceneChange>();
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
		
		DRCommonPopUpMessageBox.Settings TitleBackPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		
		//ボタンタイプ必須
		DRCommonPopUpFrameBase.OnClickDelegateType TitleBackButtonDelegate = delegate( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
		{
			switch( buttonType )
			{
			case DRCommonPopUpUIBase.EButtonType.Button1:
			{
				// Only records the choice; the scene change waits until the popup has fully
				// closed.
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
			// Acts only after a Yes, and resets the flag so a second close does nothing.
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
		// The Android back key counts as No.
		TitleBackPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		TitleBackPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		TitleBackPopUpSetting.OnClickDelegate = TitleBackButtonDelegate;
		TitleBackPopUpSetting.OnCloseDelegate = CloseTitleBackButtonDelegate;
		DRPopUpUtility.Add( TitleBackPopUpSetting );
	}
}
