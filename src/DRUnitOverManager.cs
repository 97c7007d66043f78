/*
 * Spawns the unit-over popup in the current scene: OnStartScene waits 0.5 seconds and
 * ReCreatePopUp does not wait. The coroutine caches party data first, then instantiates the prefab
 * under this object, places it uncentered at (0, 5), passes its settings and this manager to the
 * popup's DRPopUpUnitOverManager, and registers it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

// 所持数オーバーポースシーン遷移マネージャー
public class DRUnitOverManager : MonoBehaviour
{
	public GameObject UnitOverPopUpObj;

    private void OnStartScene()
    {
        StartCoroutine(WaitPopUpCreate(0.5f));
    }

    public void ReCreatePopUp()
    {
        StartCoroutine(WaitPopUpCreate(0f));
    }
    
    IEnumerator WaitPopUpCreate( float waitTime )
    {
        DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();

        yield return new WaitForSeconds( waitTime );
        
        GameObject PopUpObj = DRUtility.Instantiate( UnitOverPopUpObj, gameObject.transform );
        DRPopUpOriginalBox.Settings UnitOverPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        UnitOverPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
        UnitOverPopupSettings.CenterPanel = false;
        UnitOverPopupSettings.Location = new Vector2( 0.0f, 5.0f );

        DRPopUpUnitOverManager Manager = PopUpObj.GetComponent<DRPopUpUnitOverManager>();
        Manager.Settings = UnitOverPopupSettings;
        Manager.UnitOverManager = this;

        DRPopUpUtility.Add( UnitOverPopupSettings );
    }
}
