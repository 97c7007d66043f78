/*
 * Opens the friend request limit popup half a second after the scene starts, using a coroutine so
 * the delay does not block. The popup is parented under this object and offset to (0, 5) rather
 * than centered. Its settings are then registered with the popup utility.
 */
using System.Collections;
using UnityEngine;

public class DRFriendRequestLimitManager : MonoBehaviour
{
  public GameObject FriendRequestLimitPopUpObj;

  void OnStartScene()
  {
    StartCoroutine(WaitPopUpCreate());
  }

  IEnumerator WaitPopUpCreate()
  {
    yield return new WaitForSeconds(0.5f);
    GameObject PopUpObj =
      DRUtility.Instantiate(FriendRequestLimitPopUpObj, this.gameObject.transform);
    DRPopUpOriginalBox.Settings FriendRequestLimitPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
    FriendRequestLimitPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
    FriendRequestLimitPopupSettings.CenterPanel = false;
    FriendRequestLimitPopupSettings.Location = new Vector2(0, 5);
    PopUpObj.GetComponent<DRPopUpFriendRequestLimitManager>().Settings = FriendRequestLimitPopupSettings;
    DRPopUpUtility.Add(FriendRequestLimitPopupSettings);
  }
}
