/*
 * Shows the results of a multi-draw gacha as a grid of icons that flip over one after another. It
 * uses either unit icons or equipment icons, depending on which result list in
 * DRTemporaryGameData.GachaResultData is non-empty, and units take precedence. OnStartScene
 * prepares the icon slots and starts a coroutine that, after a short pause, staggers each icon's
 * TweenRotation. Each frame, Update compares the shared FinishRotateUnitIconCount with the number
 * of slots actually shown. For units it then re-enables the back button and shared bottom buttons;
 * for equipment it opens the acquired-equipment list pop-up. StopUnitIconRotate and
 * FinishRotateUnitIconCount live in the shared GachaResultData, so the flip sequence can resume
 * where it stopped when this scene is re-entered.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;
using static DRConstant;


/// <summary>
/// 連続ガチャの結果発表シーン
///
/// 介在機能
/// ・報酬受け取りポップアップ対応
/// </summary>
public class DRContinuityGachaResultManager : MonoBehaviour
{
    /// <summary>
    /// アイコンの回転とかのための
    /// </summary>
    [Serializable]
    public class RotationUnitData
    {
        /// <summary>ユニットのアイコンデータ</summary>
        public DRFriendGachaResultUnitData UnitData;
        /// <summary>次のアイコンの回転までに加える待ち時間</summary>
        public float IgnoreDelay = 0.1f;
        /// <summary>回転時の時間</summary>
        public float Duration = 0.7f;
    }

    /// <summary>
    /// アイコンの回転とかのための
    /// </summary>
    [Serializable]
    public class RotationEquipmentData
    {
        /// <summary>装備のアイコンデータ</summary>
        public DRGachaResultEquipmentData EquipmentData;
        /// <summary>次のアイコンの回転までに加える待ち時間</summary>
        public float IgnoreDelay = 0.05f;
        /// <summary>回転時の時間</summary>
        public float Duration = 0.5f;
    }

    /// <summary>戻るボタン</summary>
    public GameObject RefBackButtonObj;
    /// <summary>遷移時のスライドフェード情報</summary>
    public DRUIMoveSceneStart SlideFadeUIData;
    /// <summary>残りポイント表示位置</summary>
    public Transform RefRemainingPointTransform;
    /// <summary>残りの集計回数挿入位置</summary>
    public Transform RefRemainingTurnCountLabelTransform;

    /// <summary>ユニットガチャ用アイコンの参照リスト</summary>
    public List<RotationUnitData> RefGetUnitObjList = new List<RotationUnitData>();
    /// <summary>装備ガチャ用アイコンの参照リスト</summary>
    public List<RotationEquipmentData> RefGetEquipmentObjList = new List<RotationEquipmentData>();

    /// <summary>獲得コレクション表示のオブジェクト</summary>
    public GameObject RefGetUnitListObj;
    /// <summary>獲得装備表示のオブジェクト</summary>
    public GameObject RefGetEquipmentListObj;
    /// <summary>獲得装備一覧のPopUpオブジェクト</summary>
    public GameObject RefGetEquipmentDataListPopUpObj;
    /// <summary>新規獲得ユニットのシーン遷移タイミング</summary>
    public float NewGetSceneChangeTiming = 0.5f;

    /// <summary>PopUpを生成したかどうか</summary>
    private bool IsCreatedGetEquipmentListPopUp = false;
    /// <summary>GetEquipmentListPopUp開いているかどうか</summary>
    private bool IsOpenGetEquipmentListPopUp = false;

    void Update()
    {
        // Units are checked before equipment, in the same order as in OnStartScene, so Update and
        // initialization pick the same icon set as long as the result lists do not change.
        if (DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count > 0)
        {
            UnitResultUpdate();
        }
        else if (DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count > 0)
        {
            EquipmentResultUpdate();
        }
    }

    /// <summary>
    /// シーン起動時の呼び出し関数
    /// </summary>
    private void OnStartScene()
    {
        if (DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count > 0)
        {
            // Only one icon group is visible at a time; the group for the other result kind is
            // deactivated.
            RefGetUnitListObj.SetActive(true);
            RefGetEquipmentListObj.SetActive(false);
            // Initialization runs before the coroutine starts because it activates the slots and
            // rewinds the tweens that WaitStartUnitRotate later schedules.
            UnitResultInitialize();
            StartCoroutine(WaitStartUnitRotate());
        }
        else if (DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count > 0)
        {
            RefGetUnitListObj.SetActive(false);
            RefGetEquipmentListObj.SetActive(true);
            EquipmentResultInitialize();
            StartCoroutine(WaitStartEquipmentRotate());
        }

        // Cleared on every scene start so the equipment list pop-up can be created again for this
        // visit; CreateGetEquipmentListPopUp returns early while the flag is set.
        IsCreatedGetEquipmentListPopUp = false;

        // The buttons stay off while icons flip. UnitResultUpdate turns them back on once all
        // shown units are done, and OnCloseGetEquipmentListPopUp does the same for the equipment
        // path.
        DRSharedUIUtility.SetSharedBottomButtonEnable(false);
        RefBackButtonObj.GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// シーンスワップ終わった時の処理
    /// </summary>
    private void OnFinishScene()
    {
        // When the next scene is ItemAcquisitionScene, the shared bottom buttons stay disabled;
        // any other destination re-enables them.
        if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName.Equals("ItemAcquisitionScene") == false)
        {
            DRSharedUIUtility.SetSharedBottomButtonEnable(true);
        }
    }

    public void FinishMoveInUnitData()
    {}

    /// <summary>
    /// 背面クリック時の処理
    /// ・全アイコンの回転が終わっていればガチャトップへ戻る
    /// </summary>
    public void OnBackgroundClick()
    {
        // Background clicks are ignored while the acquired-equipment pop-up is open; the close
        // callback clears this flag.
        if (IsOpenGetEquipmentListPopUp)
        {
            return;
        }

        // "Done" means the finished-rotation count has reached the number of icons actually
        // displayed, which is the smaller of the result count and the slot count. For example, 12
        // results with 10 slots need a count of 10. IsUnitGacha chooses the branch here, and both
        // branches read the same FinishRotateUnitIconCount counter.
        if ((DRTemporaryGameData.GachaResultData.IsUnitGacha && DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount >= Mathf.Min(DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count, RefGetUnitObjList.Count)) ||
            (!DRTemporaryGameData.GachaResultData.IsUnitGacha && DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount >= Mathf.Min(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count, RefGetEquipmentObjList.Count)))
        {
            // ユニット所持数超過チェック
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene")) { return ; }
            // 装備所持数超過チェック
            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck("GachaTopScene")) { return ; }

            // Reached only when neither over-capacity check returned true. In that case the slide
            // fade target is registered and GachaTopScene is pushed; otherwise the method returns
            // without pushing.
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
            DRSceneTransCtrl.Inst.PushScene("GachaTopScene", DRFadeManager.FadeType.SlideFade, true, false);
        }
    }

    /// <summary>
    /// 外部から装備ガチャ回転のストップのためにアクセスされる
    /// </summary>
    public void GachaEquipmentRotateStop()
    {
        // Walks every configured slot, not just the filled ones. Disabling a TweenRotation
        // component halts the flip at whatever angle it has reached.
        for (int Loop = 0; Loop < RefGetEquipmentObjList.Count; ++Loop)
        {
            // Icons already running their own scene change are skipped, so they are left
            // untouched.
            if (!RefGetEquipmentObjList[Loop].EquipmentData.getChangingScene())
            {
                TweenRotation Tween
                    = RefGetEquipmentObjList[Loop].EquipmentData.gameObject.GetComponent<TweenRotation>();

                if (Tween != null)
                {
                    Tween.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 外部からユニットガチャ回転のストップのためにアクセスされる
    /// </summary>
    public void GachaUnitRotateStop()
    {
        // Called by a unit icon right after it sets its own IsChangingScene, so that icon is
        // skipped and every other icon freezes mid-flip.
        for (int Loop = 0; Loop < RefGetUnitObjList.Count; ++Loop)
        {
            if (!RefGetUnitObjList[Loop].UnitData.getChangingScene())
            {
                TweenRotation Tween
                    = RefGetUnitObjList[Loop].UnitData.gameObject.GetComponent<TweenRotation>();

                if (Tween != null)
                {
                    Tween.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// ユニット結果の初期化
    /// </summary>
    private void UnitResultInitialize()
    {
        // On a fresh run every slot is hidden first, so slots beyond the result count stay hidden.
        // When a stopped sequence is being resumed, the slots keep their current state.
        if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            for (int Loop = 0; Loop < RefGetUnitObjList.Count; ++Loop)
            {
                RefGetUnitObjList[Loop].UnitData.IconTweenRotation.gameObject.SetActive(false);
            }
        }

        // On a fresh run each filled slot is set up from scratch. On a resume, only slots before
        // FinishRotateUnitIconCount are redrawn as already flipped; later ones are left for
        // WaitStartUnitRotate to replay.
        for (int Loop = 0; Loop < DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count; ++Loop)
        {
            if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
            {
                // Stops when results outnumber the configured slots, so the extra results get no
                // icon.
                if (Loop > RefGetUnitObjList.Count-1) 
                {
                    break;
                }

                RefGetUnitObjList[Loop].UnitData.IconTweenRotation.gameObject.SetActive(true);

                bool IsNewGetUnit = false;

                // A unit counts as new only if its ID is still in the not-owned list. Removing the
                // ID immediately means a second copy of the same unit in this draw is treated as
                // owned. For example, two pulls of the same ID give IsNewGetUnit true for the
                // first pull only.
                if (DRTemporaryGameData.GachaResultData.ContainsNotHaveUnitIdList(DRTemporaryGameData.GachaResultData.GachaResultUnitList[Loop].UnitBase.ID))
                {
                    IsNewGetUnit = true;
                    DRTemporaryGameData.GachaResultData.RemoveNotHaveUnitIdList(DRTemporaryGameData.GachaResultData.GachaResultUnitList[Loop].UnitBase.ID);
                }

                // 報酬画面から入る時用変数セット
                if (IsNewGetUnit)
                {
                    DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName = "ContinuityGachaResultScene";
                }

                // SetUpUnitData receives this manager so the icon can call GachaUnitRotateStop
                // when it leaves for the acquisition scene.
                RefGetUnitObjList[Loop].UnitData.SetUpUnitData(this, DRTemporaryGameData.GachaResultData.GachaResultUnitList[Loop], IsNewGetUnit);
                // Starts the icon showing its back at 179.9 degrees on Y, which is the same value
                // WaitStartUnitRotate uses as the tween's from angle.
                RefGetUnitObjList[Loop].UnitData.transform.eulerAngles = new Vector3(0f, 179.9f, 0f);
                RefGetUnitObjList[Loop].UnitData.IconTweenRotation.ResetToBeginning();
                // Passes the scene's tween-progress threshold to the icon, which uses it to decide
                // when to reveal its face and, for a new unit, when to change scene.
                RefGetUnitObjList[Loop].UnitData.SetNewGetSceneChangeTiming(NewGetSceneChangeTiming);
            }
            else if (Loop < DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount)
            {
                // Resume path for slots that had already flipped. Clearing the new flag stops the
                // icon from triggering the acquisition transition a second time, and
                // SetFinishRotate shows it face up.
                RefGetUnitObjList[Loop].UnitData.EnabeledNewGetIcon(false);
                RefGetUnitObjList[Loop].UnitData.SetFinishRotate(true);
            }
        }

        // 引いた数によってラベルの位置を変更する
        if(DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count <= 10)
        {
            // There are three layout tiers: up to 10 results, 11 to 15, and 16 or more. Each tier
            // moves both labels 110 units lower, with the turn-count label always 50 below the
            // points label. For example, 12 results place them at y −170 and −220.
            RefRemainingPointTransform.localPosition = new Vector3(0, -60, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -110, 0);
        }
        else if(DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count > 10 && DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count <= 15)
        {
            RefRemainingPointTransform.localPosition = new Vector3(0, -170, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -220, 0);
        }
        else
        {
            RefRemainingPointTransform.localPosition = new Vector3(0, -280, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -330, 0);
        }
    }

    /// <summary>
    /// 装備結果の初期化
    /// </summary>
    private void EquipmentResultInitialize()
    {
        // Mirrors UnitResultInitialize but for equipment slots. It uses the same
        // StopUnitIconRotate flag and FinishRotateUnitIconCount counter as the unit path.
        if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            for (int Loop = 0; Loop < RefGetEquipmentObjList.Count; ++Loop)
            {
                RefGetEquipmentObjList[Loop].EquipmentData.IconTweenRotation.gameObject.SetActive(false);
            }
        }

        for (int Loop = 0; Loop < DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count; ++Loop)
        {
            if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
            {
                // Results beyond the configured equipment slots get no icon.
                if (Loop > RefGetEquipmentObjList.Count-1) 
                {
                    break;
                }

                RefGetEquipmentObjList[Loop].EquipmentData.IconTweenRotation.gameObject.SetActive(true);

                bool IsNewGetEquipment = false;

                // Same first-copy rule as for units, keyed on the equipment ID, so a duplicate in
                // the same draw is not marked as new.
                if (DRTemporaryGameData.GachaResultData.ContainsNotHaveEquipmentIdList(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList[Loop].ID))
                {
                    IsNewGetEquipment = true;
                    DRTemporaryGameData.GachaResultData.RemoveNotHaveEquipmentIdList(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList[Loop].ID);
                }

                // 報酬画面から入る時用変数セット
                if (IsNewGetEquipment)
                {
                    DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName = "ContinuityGachaResultScene";
                }

                RefGetEquipmentObjList[Loop].EquipmentData.SetUpEquipmentData(this, DRTemporaryGameData.GachaResultData.GachaResultEquipmentList[Loop], IsNewGetEquipment);
                // Starts face down at the same angle that WaitStartEquipmentRotate later uses as
                // the tween's from value.
                RefGetEquipmentObjList[Loop].EquipmentData.transform.eulerAngles = new Vector3(0f, 179.9f, 0f);
                RefGetEquipmentObjList[Loop].EquipmentData.IconTweenRotation.ResetToBeginning();
                RefGetEquipmentObjList[Loop].EquipmentData.SetNewGetSceneChangeTiming(NewGetSceneChangeTiming);
            }
            else if (Loop < DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount)
            {
                // On a resume, equipment that had already flipped is shown face up with its new
                // marker cleared.
                RefGetEquipmentObjList[Loop].EquipmentData.EnabeledNewGetIcon(false);
                RefGetEquipmentObjList[Loop].EquipmentData.SetFinishRotate(true);
            }
        }

        // 引いた数によってラベルの位置を変更する
        if(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count <= 10)
        {
            // Same three tiers and positions as the unit layout, keyed on the equipment result
            // count.
            RefRemainingPointTransform.localPosition = new Vector3(0, -60, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -110, 0);
        }
        else if(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count > 10 && DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count <= 15)
        {
            RefRemainingPointTransform.localPosition = new Vector3(0, -170, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -220, 0);
        }
        else
        {
            RefRemainingPointTransform.localPosition = new Vector3(0, -280, 0);
            RefRemainingTurnCountLabelTransform.localPosition = new Vector3(0, -330, 0);
        }
    }

    /// <summary>
    /// ユニット結果でのアップデート
    /// 装備と分けることで余計な分岐をカットするために分ける
    /// </summary>
    private void UnitResultUpdate()
    {
        // 回転ストップ中は全て回転ストップ
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            // While the sequence is stopped, every unit slot's tween is disabled on each frame.
            // This includes slots not yet started, so nothing spins until WaitStartUnitRotate
            // reschedules them and clears the flag.
            for (int Loop = 0; Loop < RefGetUnitObjList.Count; ++Loop)
            {
                TweenRotation Tween = RefGetUnitObjList[Loop].UnitData.IconTweenRotation;
                Tween.enabled = false;
            }
        }

        // Runs on every frame once the count is reached, so the buttons are set to enabled again
        // and again after that point.
        if (DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount >= Mathf.Min(DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count, RefGetUnitObjList.Count))
        {
            DRSharedUIUtility.SetSharedBottomButtonEnable(true);
            RefBackButtonObj.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    /// <summary>
    /// 装備結果でのアップデート
    /// ユニットと分けることで余計な分岐をカットするために分ける
    /// </summary>
    private void EquipmentResultUpdate()
    {
        // 回転ストップ中は全て回転ストップ
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
        {
            for (int Loop = 0; Loop < RefGetEquipmentObjList.Count; ++Loop)
            {
                // The equipment path gets the tween with GetComponent on the icon object, not
                // through IconTweenRotation.
                TweenRotation Tween = RefGetEquipmentObjList[Loop].EquipmentData.gameObject.GetComponent<TweenRotation>();
                Tween.enabled = false;
            }
        }
        
        // This request is made on every frame once all shown equipment counts as finished; the
        // created flag in CreateGetEquipmentListPopUp allows only one pop-up per scene start.
        if (DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount >= Mathf.Min(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count, RefGetEquipmentObjList.Count))
        {
            // 装備一覧表示のポップアップ生成
            CreateGetEquipmentListPopUp();
        }
    }

    /// <summary>
    /// 一定時間待ってからユニットアイコンの回転を開始する
    /// </summary>
    private IEnumerator WaitStartUnitRotate()
    {
        // Fixed 0.9-second pause before the first icon starts, counted from when the coroutine
        // begins.
        yield return new WaitForSeconds(0.9f);

        // ユニット回転開始
        {
            // AddDelay builds up the start offset of each icon so they flip in sequence. With the
            // default Duration of 0.7 and IgnoreDelay of 0.1, icon 0 starts right away, icon 1
            // after 0.8 s and icon 2 after 1.6 s, all measured after the pause.
            float AddDelay = 0f;

            // This indexes RefGetUnitObjList by the result count with the same slot-count guard used
            // in initialisation.
            for (int Loop = 0; Loop < DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count; ++Loop)
            {
                if (Loop > RefGetUnitObjList.Count-1)
                {
                    break;
                }

                TweenRotation Tween = RefGetUnitObjList[Loop].UnitData.IconTweenRotation;

                if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
                {
                    Tween.delay = AddDelay;
                    Tween.duration = RefGetUnitObjList[Loop].Duration;
                    Tween.from = new Vector3(0f, 179.9f, 0f);
                    Tween.to = new Vector3(0f, 0f, 0f);
                    // Clearing the receiver and the finish callback means this tween sends no
                    // finish message.
                    Tween.eventReceiver = null;
                    Tween.callWhenFinished = string.Empty;
                    Tween.Play(true);
                    // Rewinding after Play(true) makes every icon start again from the face-down
                    // from angle, even if it was mid-flip.
                    Tween.ResetToBeginning();
                    AddDelay += Tween.duration;
                    AddDelay += RefGetUnitObjList[Loop].IgnoreDelay;
                }
                // 回転を止めていた場合は止めた分の次から再開する
                else if (Loop >= DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount)
                {
                    // Resume path: only slots from FinishRotateUnitIconCount onward replay, with
                    // delays counted from the first of them. For example, with a count of 3, slot
                    // 3 starts at once and slot 4 after 0.8 s. Here from and to are not reassigned
                    // and no rewind is done.
                    Tween.delay = AddDelay;
                    Tween.duration = RefGetUnitObjList[Loop].Duration;
                    Tween.Play(true);
                    AddDelay += Tween.duration;
                    AddDelay += RefGetUnitObjList[Loop].IgnoreDelay;
                }
                else
                {
                    // Slots that had finished before the stop keep their tween disabled so they
                    // stay face up.
                    Tween.enabled = false;
                }
            }
        }

        // Cleared only after every tween has been scheduled. Until then, UnitResultUpdate keeps
        // disabling the tweens of a resumed sequence.
        DRTemporaryGameData.GachaResultData.StopUnitIconRotate = false;
    }

    /// <summary>
    /// 一定時間待ってから装備アイコンの回転を開始する
    /// </summary>
    private IEnumerator WaitStartEquipmentRotate()
    {
        yield return new WaitForSeconds(0.9f);

        // 装備回転開始
        {
            // Same staggering as for units but with the equipment defaults: 0.5 s of rotation plus
            // a 0.05 s gap, so each icon starts 0.55 s after the previous one.
            float AddDelay = 0f;

            for (int Loop = 0; Loop < DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count; ++Loop)
            {
                if (Loop > RefGetEquipmentObjList.Count-1)
                {
                    break;
                }

                TweenRotation Tween = RefGetEquipmentObjList[Loop].EquipmentData.gameObject.GetComponent<TweenRotation>();

                if (!DRTemporaryGameData.GachaResultData.StopUnitIconRotate)
                {
                    Tween.delay = AddDelay;
                    Tween.duration = RefGetEquipmentObjList[Loop].Duration;
                    Tween.from = new Vector3(0f, 179.9f, 0f);
                    Tween.to = new Vector3(0f, 0f, 0f);
                    Tween.eventReceiver = null;
                    Tween.callWhenFinished = string.Empty;
                    Tween.Play(true);
                    Tween.ResetToBeginning();
                    AddDelay += Tween.duration;
                    AddDelay += RefGetEquipmentObjList[Loop].IgnoreDelay;
                }
                // 回転を止めていた場合は止めた分の次から再開する
                else if (Loop >= DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount)
                {
                    Tween.delay = AddDelay;
                    Tween.duration = RefGetEquipmentObjList[Loop].Duration;
                    Tween.Play(true);
                    AddDelay += Tween.duration;
                    AddDelay += RefGetEquipmentObjList[Loop].IgnoreDelay;
                }
                else
                {
                    Tween.enabled = false;
                }
            }
        }

        // Clears the shared stop flag, which the unit path also uses, once the equipment tweens
        // are scheduled.
        DRTemporaryGameData.GachaResultData.StopUnitIconRotate = false;
    }

    /// <summary>
    /// 獲得装備一覧のポップアップを生成
    /// </summary>
    private void CreateGetEquipmentListPopUp()
    {
        // すでに生成済みなら何もしない
        if (IsCreatedGetEquipmentListPopUp)
        {
            // Update calls this on every frame once all icons are done, so this early return
            // limits creation to once per scene start.
            return;
        }

        // 生成済みフラグをオン
        IsCreatedGetEquipmentListPopUp = true;
        // Popup開いているフラグをオン
        IsOpenGetEquipmentListPopUp = true;

        // プレハブをインスタンス
        var _PopUpObject = DRUtility.Instantiate(RefGetEquipmentDataListPopUpObj, gameObject.transform);

        // 表示部の設定
        var _PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        // The pop-up is instantiated under this manager's object, and its UIPanel is what the
        // pop-up settings control.
        _PopupSettings.Panel = _PopUpObject.GetComponent<UIPanel>();
        _PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        _PopupSettings.CenterPanel = false;
        _PopupSettings.Location = new Vector2(0f, 5f);
        // The close delegate is what clears IsOpenGetEquipmentListPopUp and restores the buttons.
        _PopupSettings.OnCloseDelegate = this.OnCloseGetEquipmentListPopUp;

        // 表示部に獲得装備リストを渡す
        var _GetEquipmentListPopUp = _PopUpObject.GetComponent<DRPopUpGetEquipmentList>();
        // Settings are assigned and the full equipment result list is passed in before the pop-up
        // is registered with DRPopUpUtility.
        _GetEquipmentListPopUp.Settings = _PopupSettings;
        _GetEquipmentListPopUp.Initialize(DRTemporaryGameData.GachaResultData.GachaResultEquipmentList);

        DRPopUpUtility.Add(_PopupSettings);
    }

    /// <summary>
    /// 獲得装備一覧のポップアップを閉じた時に呼ばれる関数
    /// </summary>
    private void OnCloseGetEquipmentListPopUp()
    {
        // Popup開いているフラグをオフ
        IsOpenGetEquipmentListPopUp = false;

        // On the equipment path, the back button collider disabled in OnStartScene is turned back
        // on here, after the list is dismissed, rather than in EquipmentResultUpdate.
        DRSharedUIUtility.SetSharedBottomButtonEnable(true);
        RefBackButtonObj.GetComponent<BoxCollider2D>().enabled = true;
    }
}
