/*
 * Runs the gacha draw demo. On scene start it removes leftover animation components from the 3D
 * camera, records the result count and hands the cameras and demo roots to
 * DRGachaGetDemoUIUtility. It then spawns a route creator under the 3D root. For rare gacha types
 * it shows a charge button that becomes usable only after its fade-in calls back
 * ActiveEnergyChargeButton; a press starts the charge and the matching release starts the drop
 * demo. A coroutine polls the route creator until every demo ends, waits one second, then picks
 * the next scene. A skip jumps there at once unless a rare charge demo is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//==================================================================================================
// ガシャデモUIマネージャー.
//==================================================================================================
public class DRGachaGetDemoUIManager : MonoBehaviour
{
    public GameObject Ref2DDefaultObj; // [2D]通常のガシャデモのルート.

    public GameObject Ref2DMiddleObj; // [2D]最近追加したガシャデモのルート.

    public GameObject Ref3DDefaultObj; // [3D]通常のガシャデモのルート.

    public GameObject Ref2DDefaultCameraObj; // [2D]通常デモのカメラ.

    public GameObject Ref3DDefaultCameraObj; // [3D]通常デモのカメラ.

    /// <summary>
    /// Instantiated in OnStartScene under Ref3DDefaultObj's transform, not under this object.
    /// </summary>
    public GameObject GachaDirectionRouteObj; // ガシャ演出ルート作成クラスが入ったゲームオブジェ. ※作成したルートはこのゲームオブジェの子供にする.

    public GameObject RefRareGachaChargeButtonObj; // チャージボタンのゲームオブジェ.

    public TweenAlpha RefRareGachaChargeButtonTweenAlpha; // チャージボタンのメッセージ.

    /// <summary>
    /// The instance created in OnStartScene; OnFinishScene destroys it.
    /// </summary>
    GameObject PlayDemoObj; // ルート作成クラスのゲームオブジェ.

    /// <summary>
    /// Taken from PlayDemoObj. Skip, press, release and the wait coroutine all call into it, so
    /// each relies on OnStartScene having run first.
    /// </summary>
    DRGachaDemoRouteCreator DemoRouteCreator; // ガシャ演出ルート作成クラス.

    /// <summary>
    /// Set true only by ActiveEnergyChargeButton and reset to false in OnStartScene.
    /// </summary>
    bool IsActiveEnergyChargeButton; // チャージボタンを有効化するフラグ.

    /// <summary>
    /// True between an accepted press and its release. It stops a release that had no accepted
    /// press from starting the drop demo.
    /// </summary>
    bool IsPressEnergyChargeButton; // チャージボタンを押したかフラグ.

    /// <summary>
    /// シーンが切り替わる時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public float WaitNextSceneChangeTime = 1.5f;

    //===========================================================================================================
    //===========================================================================================================
    private void OnStartScene()
    {
        // 一旦アニメーションを解除.
        if (Ref3DDefaultCameraObj.GetComponent<Animation>() != null)
        {
            // Animation and DRCameraAnimCtrl left on the shared 3D camera are destroyed, so the
            // demo starts from a camera without them.
            Destroy(Ref3DDefaultCameraObj.GetComponent<Animation>());
        }
        if (Ref3DDefaultCameraObj.GetComponent< DRCameraAnimCtrl>() != null)
        {
            Destroy(Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>());
        }

        // ガシャ演出ソール.
        if (DRTemporaryGameData.GachaResultData.IsUnitGacha)
        {
            // ChangeNextScene later reads the count stored here. Units and equipment are counted
            // from separate lists, chosen by IsUnitGacha.
            DRGachaGetDemoUIUtility.GachaResultCount = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count;
        }
        else
        {
            DRGachaGetDemoUIUtility.GachaResultCount = DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count;
        }

        // ユーティリティにカメラをセット.
        DRGachaGetDemoUIUtility.SetDemo2DCamera(Ref2DDefaultCameraObj);
        DRGachaGetDemoUIUtility.SetDemo3DCamera(Ref3DDefaultCameraObj);

        // ユーティリティにデモで使うゲームオブジェクトをセット.
        DRGachaGetDemoUIUtility.SetDemo2DDefault(Ref2DDefaultObj);
        DRGachaGetDemoUIUtility.SetDemo2DMiddle(Ref2DMiddleObj);
        DRGachaGetDemoUIUtility.SetDemo3DDefault(Ref3DDefaultObj);

        // カメラの位置を調整
        Ref3DDefaultCameraObj.transform.localPosition = Vector3.zero;
        // Position, rotation and a 60 degree field of view are reset every time the scene starts.
        Ref3DDefaultCameraObj.transform.localEulerAngles = Vector3.zero;
        Ref3DDefaultCameraObj.camera.fieldOfView = 60f;

        // フラグの初期化.
        IsActiveEnergyChargeButton = false;
        IsPressEnergyChargeButton = false;

        // ガシャ演出ルート作成クラスを作成.
        PlayDemoObj = DRUtility.Instantiate(GachaDirectionRouteObj, Ref3DDefaultObj.transform);
        // The route creator drives the demo. Its IsAllEndDemo result ends the wait loop in
        // WaitSceneChange.
        DemoRouteCreator = PlayDemoObj.GetComponent<DRGachaDemoRouteCreator>();

        // 選択されたガチャの種類でUI生成.
        if (DRTemporaryGameData.GachaResultData.SelectGachaType == DRConstant.SelectGachaTypeID.RareGacha
            || DRTemporaryGameData.GachaResultData.SelectGachaType == DRConstant.SelectGachaTypeID.RareContinuationGacha)
        {
            // メッセージの表示.
            RefRareGachaChargeButtonObj.SetActive(true);
            // Only rare and rare continuation gacha get the charge button and the rare
            // initialization.
            DemoRouteCreator.RareGachaInitialize();
            // The tween fades the button message in and names ActiveEnergyChargeButton on this
            // object as its callback; presses are ignored until that method runs.
            DRCommonUIUtility.PlayTweenAlpha(RefRareGachaChargeButtonTweenAlpha, 0.8f, 0f, 1f, this.gameObject, "ActiveEnergyChargeButton");
        }
        else
        {
            // Other gacha types hide the button, and the active flag stays false, so press and
            // release both return early.
            RefRareGachaChargeButtonObj.SetActive(false);
        }

        // デモが終了したかをチェックする.
        StartCoroutine(WaitSceneChange());
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnFinishScene()
    {
        // デモルートの削除.
        if (PlayDemoObj != null)
        {
            // The null check covers a finish with no route object created.
            Destroy(PlayDemoObj);
        }

        // カメラに残ったコンポーネントを削除.
        DRCameraAnimCtrl cameraAnimCtrl = Ref3DDefaultCameraObj.GetComponent<DRCameraAnimCtrl>();
        // Camera animation components are removed again at finish, as at start.
        Animation animation = Ref3DDefaultCameraObj.GetComponent<Animation>();

        if (cameraAnimCtrl != null)
        {
            Destroy(cameraAnimCtrl);
        }
        if (animation != null)
        {
            Destroy(animation);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    public void OnSceneSkip()
    {
        // スキルが可能かをチェックする
        if (DemoRouteCreator.IsNowRareGachaChargeDemo())
        {
            // Skipping is refused while the rare charge demo runs, so the press and release
            // sequence has to finish first.
            return;
        }

        // ガシャのSEをストップ.
        SysGame.Sound.StopSE("SE_Cmn_Gacha00", SysSound.FadeTimeType.Short);
        // Both gacha sound effects fade out with the short fade before the scene changes.
        SysGame.Sound.StopSE("SE_Cmn_Gacha01", SysSound.FadeTimeType.Short);

        ChangeNextScene();
    }

    //===========================================================================================================
    //===========================================================================================================
    public void OnRareGachaEnergyChargeButtonPress()
    {
        // Presses before the fade-in callback has set the flag are ignored.
        if (this.IsActiveEnergyChargeButton == false)
        {
            return;
        }

        // Recorded so the release handler knows this press was accepted.
        IsPressEnergyChargeButton = true;

        // ボタンを一旦消す.
        DRCommonUIUtility.PlayTweenAlpha(RefRareGachaChargeButtonTweenAlpha, 0f, 1f, 0f, this.gameObject, string.Empty);

        // ガシャチャージをする.
        DemoRouteCreator.OnStartEnergyCharge();
    }

    //===========================================================================================================
    //===========================================================================================================
    public void OnRareGachaEnergyChargeButtonRelease()
    {
        // A release without an accepted press does nothing. Clearing the flag below also blocks a
        // second release.
        if (this.IsPressEnergyChargeButton == false)
        {
            return;
        }

        // フラグを無効化する
        IsPressEnergyChargeButton = false;

        // チャージボタンを削除.
        RefRareGachaChargeButtonObj.SetActive(false);

        // ガシャ排出演出を開始.
        DemoRouteCreator.OnStartRareGachaDropDemo();
    }

    //===========================================================================================================
    //===========================================================================================================
    private IEnumerator WaitSceneChange()
    {
        // デモが終了するまで待つ
        while (DemoRouteCreator.IsAllEndDemo() == false)
        {
            // yield return 0 resumes on the next frame, so IsAllEndDemo is polled once per frame.
            yield return 0;
        }

		// After every demo ends, a fixed one-second pause comes before the scene change.
		yield return new WaitForSeconds(1f);
        this.ChangeNextScene();
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ChangeNextScene()
    {
        // 入手アイテム確認のシーンに遷移する.
        if (DRGachaGetDemoUIUtility.GachaResultCount <= 1)
        {
            // With at most one result, a unit goes straight to the item acquisition scene for
            // GachaResultUnitList[0]; for example, a count of 1 takes this path. Counts of 2 or
            // more go to ContinuityGachaResultScene.
            if (DRTemporaryGameData.GachaResultData.IsUnitGacha)
            {
                // 入手アイテム確認のシーンに遷移する.
                DRItemAcquisitionSceneUtility.Change(DRTemporaryGameData.GachaResultData.GachaResultUnitList[0].PlayerUnitBase, ItemAcquisitionSceneChangeSceneFromUnit, DRFadeManager.FadeType.WhiteFadeLong);
            }
            else
            {
                // 演出結果が一つで結果シーンを経由したかフらグがfalseの場合は入手アイテム確認のシーンに遷移する.
                if (DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count <= 1)
                {
                    // 入手アイテム確認のシーンに遷移する.
                    DRItemAcquisitionSceneUtility.Change(DRTemporaryGameData.GachaResultData.Equipment.MasterEquipMent, ItemAcquisitionSceneChangeSceneFromEquipment, DRFadeManager.FadeType.WhiteFadeLong);
                }
                else
                {
                    // リザルトシーンに遷移する.
                    DRSceneTransCtrl.Inst.PushScene("ContinuityGachaResultScene", DRFadeManager.FadeType.WhiteFadeLong, true, false);
                }
            }
        }
        else
        {
            // リザルトシーンに遷移する.
            DRSceneTransCtrl.Inst.PushScene("ContinuityGachaResultScene", DRFadeManager.FadeType.WhiteFadeLong, true, false);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ItemAcquisitionSceneChangeSceneFromUnit()
    {
        // IDをセット.
        long playerUnitBaseID = DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData.PlayerUnitBase.ID;

        // ユニットIDを持っていないリストに含まれてるIDかチェック.
        bool isNewUnit = DRTemporaryGameData.GachaResultData.ContainsNotHaveUnitIdList(playerUnitBaseID);

        // Runs as the callback after the acquisition scene. A unit whose ID is in the not-owned
        // list is removed from that list, then shown in detail with GachaTopScene as the return
        // scene.
        if (isNewUnit)
        {
            // IDを削除.
            DRTemporaryGameData.GachaResultData.RemoveNotHaveUnitIdList(playerUnitBaseID);

            // 取得したユニットの詳細に遷移.
            DRCommonUIUtility.ChangeUnitDetailScene("GachaTopScene", DRTemporaryGameData.GachaResultData.GachaGetDetailUnitData);
        }
        else
        {
            // 手持ちユニットだった場合は処理を行わない.
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"))
            {
                // A true result from the unit check ends the method here; the equipment check runs
                // only when it returns false.
                return;
            }

            // 手持ちユニットだった場合は処理を行わない.
            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
            {
                // Only when both checks return false is GachaTopScene pushed, with a dark fade.
                return;
            }

            // 手持ちユニット上限チェックをしていたシーン.
            DRSceneTransCtrl.Inst.PushScene("GachaTopScene", DRFadeManager.FadeType.DarkFade, true, false);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ItemAcquisitionSceneChangeSceneFromEquipment()
    {
        // 新規装備の場合は装備の詳細に遷移する.
        bool isNewEquipment = DRTemporaryGameData.GachaResultData.IsNewEquipment;

        // Follows the same flow as the unit callback, but whether the item is new comes from the
        // IsNewEquipment flag, and the detail scene shows the equipment.
        if (isNewEquipment)
        {
            // 取得した装備の詳細に遷移.
            DRCommonUIUtility.ChangeEquipmentDetailScene("GachaTopScene", DRTemporaryGameData.GachaResultData.Equipment);
        }
        else
        {
            // 手持ちユニットだった場合は処理を行わない.
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"))
            {
                // A true result here ends the method before the equipment check.
                return;
            }

            // 手持ちユニットだった場合は処理を行わない.
            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
            {
                // Only when both checks return false does the method go on to push GachaTopScene.
                return;
            }

            // 手持ちユニット上限チェックをしていたシーン.
            DRSceneTransCtrl.Inst.PushScene("GachaTopScene", DRFadeManager.FadeType.DarkFade, true, false);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ActiveEnergyChargeButton()
    {
        // This is the callback named in OnStartScene's tween call, and the only place that opens
        // the press handler's gate.
        this.IsActiveEnergyChargeButton = true;
    }
}
