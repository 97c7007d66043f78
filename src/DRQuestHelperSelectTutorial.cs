/*
 * Tutorial steps for the support user screen. They move the current conversation step's focus
 * button onto a helper row's unit icon, or press that helper's first unit select button.
 */
using UnityEngine;

public class DRQuestHelperSelectTutorial  : DRTutorialStarter
{
	public DRQuestHelperSelectListManager RefHelperListManager;

	public void EnterFocusHelper()
	{
		DRTutorialData data = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		if( data )
		{
			UIButtonMessage BtnMsg = data.ConversationDataList[0].FocusButtonObj.GetComponent<UIButtonMessage>();
			DRQuestHelperUserDataWindow helperWindow = BtnMsg.target.GetComponent<DRQuestHelperUserDataWindow>();

			// The helper window is the target of the UIButtonMessage on the first conversation
			// entry's focus button.
			helperWindow.OnFirstHelperUnitSelectButtonClick();
		}
	}

	public void SelectFirstHelper()
	{
		SelectHelper( 0 );
	}

	public void SelectHelper( int Index )
	{
		// Index must belong to a row that is currently shown, since GetHelperData returns null
		// otherwise.
		GameObject _HelperObj = RefHelperListManager.GetHelperData( Index );

		DRTutorialData data = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		if( data )
		{
			Vector3 pos = data.ConversationDataList[0].CalcCamera.WorldToScreenPoint( _HelperObj.transform.position );
			Vector3 kPos = DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint( pos );

			pos = DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint( kPos );

			// The focus moves to the row's unit icon, found by the fixed child path UnitData,
			// UnitData01, UnitIconData01 under the row's first child.
			data.ConversationDataList[0].FocusButtonObj =
				_HelperObj.transform.GetChild( 0 ).FindChild( "UnitData" ).FindChild( "UnitData01" ).FindChild( "UnitIconData01" ).gameObject;
		}
	}
}
