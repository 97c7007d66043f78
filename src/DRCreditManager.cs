/*
 * Switches a credits screen between two windows so that one window and its matching button arrow
 * are active at a time. NowCreditType records which side is shown. OnStartScene resets the screen
 * to BRASALIO with the CC2 window and arrow on. Each click handler moves both pairs to its own
 * side.
 */
using UnityEngine;

/// <summary>
/// クレジットのウィンドウマネージャー
/// </summary>
public class DRCreditManager : MonoBehaviour
{
    /// <summary>
    /// CC2クレジットウィンドウ
    /// </summary>
    public GameObject RefCC2CreditWindowObj;

    /// <summary>
    /// Drecomクレジットウィンドウ
    /// </summary>
    public GameObject RefDorvanixCreditWindowObj;

    /// <summary>
    /// CC2ボタン矢印
    /// </summary>
    public GameObject RefCC2ButtonArrowObj;

    /// <summary>
    /// Drecomボタン矢印
    /// </summary>
    public GameObject RefDorvanixButtonArrowObj;

    /// <summary>
    /// 現在のページ
    /// </summary>
    private CreditTypeID NowCreditType;

    /// <summary>
    /// クレジットの種類
    /// </summary>
    public enum CreditTypeID
    {
        /// <summary>
        /// BRASALIO pairs with the CC2 objects and Dorvanix with the Dorvanix objects. The explicit
        /// 0 makes BRASALIO the field's default value before OnStartScene sets it.
        /// </summary>
        BRASALIO = 0,
        Dorvanix,
    }

    /// <summary>
    /// シーン開始処理
    /// </summary>
    private void OnStartScene()
    {
        NowCreditType = CreditTypeID.BRASALIO;

        RefCC2ButtonArrowObj.SetActive(true);
        RefDorvanixButtonArrowObj.SetActive(false);
        RefCC2CreditWindowObj.SetActive(true);
        RefDorvanixCreditWindowObj.SetActive(false);
    }

    /// <summary>
    /// CC2ボタンを押したときの処理
    /// </summary>
    public void OnCC2ButtonClick()
    {
        // 既に表示されていた場合処理なし
        if (NowCreditType == CreditTypeID.BRASALIO)
        {
            // The early return skips re-setting four objects that are already in the right state.
            return;
        }

        NowCreditType = CreditTypeID.BRASALIO;

        RefCC2ButtonArrowObj.SetActive(true);
        RefDorvanixButtonArrowObj.SetActive(false);
        RefCC2CreditWindowObj.SetActive(true);
        RefDorvanixCreditWindowObj.SetActive(false);
    }

    /// <summary>
    /// Drecomクレジットボタン押したときの処理
    /// </summary>
    public void OnDorvanixButtonClick()
    {
        // 既に表示されていた場合処理なし
        if (NowCreditType == CreditTypeID.Dorvanix)
        {
            return;
        }

        NowCreditType = CreditTypeID.Dorvanix;

        RefCC2ButtonArrowObj.SetActive(false);
        RefDorvanixButtonArrowObj.SetActive(true);
        RefCC2CreditWindowObj.SetActive(false);
        RefDorvanixCreditWindowObj.SetActive(true);
    }
}
