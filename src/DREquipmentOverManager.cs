/*
 * Opens the equipment-over-limit popup on this scene. OnStartScene creates it after half a second,
 * and ReCreatePopUp creates it with the default zero wait. Each creation instantiates the prefab
 * under this object and fills default popup settings with an uncentered panel at location (0, 5).
 * It then hands those settings and a back-reference to the DRPopUpEquipmentOverManager on the new
 * object, and only after that adds the popup.
 */
using UnityEngine;
using System.Collections;
using DRData;
using GARVONO;

/// <summary>
/// 装備所持数の超過管理枠
/// </summary>
public class DREquipmentOverManager : MonoBehaviour
{
    //============================================================
    // インスペクタ 
    //============================================================

    /// <summary>
    /// ポップアップのインスタンス化
    /// </summary>
    public GameObject RefEquipmentOverPopUpObj;

    //============================================================
    // Unityメソッド
    //============================================================

    /// <summary>
    /// シーン表示ができたら
    /// </summary>
    private void OnStartScene()
    {
        StartCoroutine(WaitPopUpCreate(0.5f));
    }
    
    //============================================================
    // 公開メソッド
    //============================================================

    /// <summary>
    /// ポップアップの再生成
    /// </summary>
    public void ReCreatePopUp()
    {
        StartCoroutine(WaitPopUpCreate());
    }
    
    //============================================================
    // プライベートメソッド
    //============================================================

    /// <summary>
    /// ポップアップ生成待ち
    /// </summary>
    /// <param name='waitTime'>インスタンス化までの待ち時間</param>
    /// <returns>処理の中断データ</returns>
    private IEnumerator WaitPopUpCreate(float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);

        var PopUpObj = DRUtility.Instantiate(RefEquipmentOverPopUpObj, this.gameObject.transform);

        // ポップアップUIの共通データの設定
        var PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        PopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
        PopupSettings.CenterPanel = false;
        PopupSettings.Location = new Vector2(0.0f, 5.0f);     
        // ポップアップ固有の状態管理に初期化命令を発行
        var Manager = PopUpObj.GetComponent<DRPopUpEquipmentOverManager>();
        // Assigned before DRPopUpUtility.Add, because the popup manager closes itself through
        // these same Settings.
        Manager.Settings = PopupSettings;
        Manager.EquipmentOverManager = this;
        // ポップアップを開く
        DRPopUpUtility.Add(PopupSettings);
    }
}
