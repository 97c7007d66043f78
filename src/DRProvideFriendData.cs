/*
 * Shows one assist user as a list cell by storing the user, starting an async load of the leader
 * unit's face into the icon, and setting the name label.
 */
using static DRConstant;
using DRData;
using UnityEngine;

public class DRProvideFriendData : MonoBehaviour
{
    public UITexture RefUnitIconTexture;
    public UILabel RefUserNameLabel;
    private DRAssistUser ProvideFriendData;

    public void SettingData(DRAssistUser provideFriend)
    {
        ProvideFriendData = provideFriend;
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, ProvideFriendData.Player.LeaderUnit, RefUnitIconTexture, null, false);
        RefUserNameLabel.text = ProvideFriendData.Player.Name;
    }
}
