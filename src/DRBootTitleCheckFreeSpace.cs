/*
 * On scene start, reads the free space on the phone and SD card in megabytes through the plugin,
 * and shows a one-button alert when either is below ATTENTION_FREESPACE.
 */
using UnityEngine;

/// <summary>
/// プラグインを利用して空き容量をチェックする
/// </summary>
public class DRBootTitleCheckFreeSpace : MonoBehaviour
{
    /// <summary>
    /// タイトルシーンが出したタイミングで空き容量チェックを行う
    /// </summary>
    public void OnStartScene()
    {
        bool IsNeedAttentionPopup = false;

        // プラグインを使って利用可能なメモリ容量を取得
        int pSDPhoneStatusSpace = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.PHONE_STATUS);
        int pSDCardStatusSpace  = cc2FreeSpacePlugin.GetMegaByte(cc2FreeSpacePlugin.ECHECKTYPE.SDCARD_STATUS);
        // A negative SD card value is ignored. For example, with a threshold of 100: phone 80
        // alerts; phone 300 with SD -1 does not; phone 300 with SD 50 alerts.
        IsNeedAttentionPopup =  (pSDPhoneStatusSpace < DRLoginConstant.Const.ATTENTION_FREESPACE || (0 <= pSDCardStatusSpace && pSDCardStatusSpace < DRLoginConstant.Const.ATTENTION_FREESPACE));

        // ポップアップを表示
        if (IsNeedAttentionPopup)
        {
            DRPopUpUtility.CreateAlertPopup(
                    string.Empty,
                    Localization.Get(DRLoginConstant.Const.LOCALIZE_ATTENTION_FREESPACE),
                    Localization.Get(DRLoginConstant.Const.LOCALIZE_BUTTON_CLOSE),
                    DRCommonPopUpFrameBase.EButtonStyle.Blue,
                    DRCommonPopUpUIBase.EPriorityLevel.Game,
                    null
                );
        }
    }
}
