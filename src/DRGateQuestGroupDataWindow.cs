/*
 * Gate-quest version of the quest group window. When the group has a special web view URL, it
 * shows a detail button that opens that URL. It checks availability against server time on a timer
 * and disables the buttons and grays the area icon once the group is no longer available. Polling
 * starts in SetQuestGroupData and is cancelled on disable or scene finish.
 */
using System;
using UnityEngine;
using DRData;

public class DRGateQuestGroupDataWindow : DRQuestGroupDataWindow
{

	/// <summary>
	/// クエストグループ情報詳細内容ボタンを押した時の処理
	/// サーバからのアボートによる通信回数を少なくするため、ウィンドウを開いた時点のデータを使用する
	/// </summary>
	public void OnDetaildButtonPressed()
	{
		DRWebViewSceneController.OpenWebViewScene( this.QuestGroupData.SpecialWebViewURL, Localization.Get("Event_Information"), true );
	}

	protected override void OnDisable()
	{
		// Clears IsInitialized and cancels the repeating check, so a hidden window stops polling
		// its availability.
		base.OnFinishScene();
		this.IsInitialized = false;
		if( this.IsInvoking("CheckTimeConditionData") ) this.CancelInvoke("CheckTimeConditionData");
	}

	protected override void OnFinishScene()
	{
		base.OnFinishScene();
		this.IsInitialized = false;
		if( this.IsInvoking("CheckTimeConditionData") ) this.CancelInvoke("CheckTimeConditionData");
	}

	public override void SetQuestGroupData( DRData.DRDataQuestGroup inQuestGroupData )
	{
		base.SetQuestGroupData( inQuestGroupData );

		this.RefSpecialEventDetailButtonObj.SetActive( !string.IsNullOrEmpty( this.QuestGroupData.SpecialWebViewURL ) );
		// When the event detail button is visible, the hints button moves to x −30; otherwise it
		// sits at x −115.
		if( this.RefHintsAndTipsButtonObj.activeSelf )
			this.RefHintsAndTipsButtonObj.transform.localPosition = this.RefSpecialEventDetailButtonObj.activeSelf ? new Vector3( -30.0f, 37.0f, 0.0f ) : new Vector3( -115.0f, 37.0f, 0.0f ) ;

		this.IsInitialized = true;
		// Runs one check at once, then repeats it after 1.5 s and every 3 s after that. The
		// IsInvoking guard stops a second call to SetQuestGroupData from stacking another timer.
		this.CheckTimeConditionData();
		if( !this.IsInvoking("CheckTimeConditionData") )
			this.InvokeRepeating("CheckTimeConditionData", 1.5f, 3.0f );
	}

	private void CheckTimeConditionData()
	{
		// Guards against a check that is still queued after teardown, or that runs before any data
		// was set.
		if(!this.IsInitialized) return;
		if(this.QuestGroupData == null) return;

		bool isAvailable = this.QuestGroupData.IsAvailable( DRServerTime.Time );
		// The time label is overwritten only once the group expires. While the group is available,
		// the label is left as the base class set it.
		if(!isAvailable) this.RefLimitTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
		this.RefQuestUIButton.isEnabled = isAvailable;
		this.RefDetailUIButton.isEnabled = isAvailable;
		this.RefAreaIconSprite.color = isAvailable ? new Color( 1.0f, 1.0f, 1.0f ) : new Color( 0.5f, 0.5f, 0.5f );
		this.RefAreaIconTexture.color = isAvailable ? new Color( 1.0f, 1.0f, 1.0f ) : new Color( 0.5f, 0.5f, 0.5f );
	}
	//* serialize

	public GameObject	RefSpecialEventDetailButtonObj;
	public UIButton		RefQuestUIButton;
	public UIButton		RefDetailUIButton;

	private System.Nullable<System.DateTime>	LimitDateTime;		// エリアに設定されている期限
	private bool								IsInitialized = false;
}
