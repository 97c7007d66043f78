/*
 * Slides a screen's UI items in and out with their TweenPosition components, staggering their
 * start times. Inspector items in MoveUIDataList are copied into AdditionalMoveUIDataList, the
 * working list for full moves. List pages add items at runtime through AddMoveUI, which go into
 * both that list and TempMoveUIDataList so they can also be moved alone. Normal pages slide in on
 * OnStartScene; list pages call InitializeMoveUI, add items, then StartMoveUI. FinishScene slides
 * everything out, and each item's end message increments MoveFinishedUICount, which DRFadeManager
 * compares with GetMoveUIListNum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DRUIMoveSceneStart : MonoBehaviour
{
	
    /// <summary>
    /// 動かすUIのデータ.
    /// </summary>
    [Serializable]
    public class MoveUIData
    {
        public GameObject MoveUIObj; // 動かしたいUIを指定しておく. 事前にTweenPositionをつけておく.
        /// <summary>
        /// When IgnoreDelay is set, the fixed IgnoreDelayTime replaces the running stagger delay,
        /// and the item does not push later items back.
        /// </summary>
        public bool IgnoreDelay; // ディレイを無視する.
        public float IgnoreDelayTime = 0.1f; // ディレイを無視する.
        public Vector3 FromPos = Vector3.zero;
        public Vector3 ToPos = Vector3.zero;
        public GameObject SlideInEventReceiver; // スライド開始後に送信するオブジェクト.
        public string SlideInCallWhenFinished = string.Empty; // スライド開始後に送信するメッセージ.
        /// <summary>
        /// Used only as the sort key in SortingAdditionalUIDataHeight, where it is truncated to an
        /// int.
        /// </summary>
        public float Height = 0.0f; // 高さ.
    }

    /// <summary>
    /// Reset to 0 before outward moves and incremented once per item that finishes; during a full
    /// slide-out, skipped items are counted immediately.
    /// </summary>
    public int MoveFinishedUICount { get; protected set; }

    /// <summary>
    /// 動かしたいUIの配列.
    /// </summary>
    public List<MoveUIData> MoveUIDataList = new List<MoveUIData>();

    /// <summary>
    /// List pages skip the slide-in in OnStartScene and move only through InitializeMoveUI and
    /// StartMoveUI; the temporary-item methods act only on list pages.
    /// </summary>
    public bool IsListPage = false; //リストページ用フラグ

    /// <summary>
    /// When true, OnStartScene itself runs InitializeMoveUI and StartMoveUI, which act only on list
    /// pages.
    /// </summary>
    [SerializeField]
    private bool autoStartSceneInitialize = false;

    #region リストページ用Property

    /// <summary>
    /// スタート時のディレイ秒数.
    /// </summary>
    public float StartDelay
    {
        get { return StartDelayData; }
    }

    /// <summary>
    /// 一つUIが動く毎に加算されるディレイ秒数.
    /// </summary>
    public float IntervalDelay
    {
        get { return IntervalDelayData; }
    }

    /// <summary>
    /// UIの移動時間.
    /// </summary>
    public float Duration
    {
        get { return DurationData; }
    }


    #endregion

    /// <summary>
    /// Stagger timing in seconds: the first item is delayed 0.015, each later staggered item adds
    /// 0.01, and each tween lasts 0.1.
    /// </summary>
    private float StartDelayData = 0.015f;
    private float IntervalDelayData = 0.01f;
    private float DurationData = 0.1f;
    /// <summary>
    /// Added to every slide-in delay and never to slide-outs.
    /// </summary>
    private readonly float DefaultDelay = 0.3f;

    /// <summary>
    /// スタート時のディレイタイム.
    /// </summary>
    private float NowDelay;

    /// <summary>
    /// Working list of inspector items followed by runtime additions; its count is the target for
    /// MoveFinishedUICount.
    /// </summary>
    private List<MoveUIData> AdditionalMoveUIDataList = new List<MoveUIData>();
    /// <summary>
    /// Runtime-added items only, moved separately by the temporary move methods.
    /// </summary>
    private List<MoveUIData> TempMoveUIDataList = new List<MoveUIData>();

    /// <summary>
    /// Puts every inspector item at its FromPos whenever the component is enabled, so the slide-in
    /// starts from there; runtime items are not reset.
    /// </summary>
    private void OnEnable()
    {
        MoveFinishedUICount = 0;

        for (int i = 0; i < MoveUIDataList.Count; i++)
        {
            MoveUIDataList[i].MoveUIObj.transform.localPosition = MoveUIDataList[i].FromPos;
        }
    }

    /// <summary>
    /// 画面表示が始まっていないとStartのUIを先に表示して誤爆することあり
    /// </summary>
    public void OnStartScene()
    {
        // AutoStartMove runs before the IsListPage return, so an auto-start list page initialises
        // and slides in here.
        AutoStartMove();
        if (IsListPage)
        {
            return;
        }
        MoveFinishedUICount = 0;
        // Rebuilding from the inspector list drops runtime additions from earlier passes.
        AdditionalMoveUIDataList.Clear();
        AdditionalMoveUIDataList.AddRange(MoveUIDataList);
        BeginMoveUI();
    }

    //リストページ用初期化.
    public void InitializeMoveUI()
    {
        if (!IsListPage)
        {
            return;
        }
        MoveFinishedUICount = 0;
        AdditionalMoveUIDataList.Clear();
        AdditionalMoveUIDataList.AddRange(MoveUIDataList);
        // Forgets earlier runtime items; AddMoveUI calls made after this feed both lists.
        TempMoveUIDataList.Clear();
    }

    //リストページ用実行コール
    public void StartMoveUI()
    {
        if (!IsListPage)
        {
            return;
        }
        BeginMoveUI();
    }

    /// <summary>
    /// シーンから外に移動する処理
    /// </summary>
    public void ReverseMoveUI(GameObject receiverObject, string callWhenFinished)
    {
        // Slides every working-list item out with no delays, sending the given message from each
        // item's tween.
        NowDelay = StartDelay;
        MoveFinishedUICount = 0;
        MovingUIDataList(false, true, receiverObject, callWhenFinished);
    }

    //UIを追加する
    public void AddMoveUI(GameObject uiObject, bool ignore, Vector3 fromPos, Vector3 toPos, float height = 0.0f)
    {
        AddMoveUI(uiObject, ignore, fromPos, toPos, null, string.Empty, height);
    }

    //UIを追加する
    public void AddMoveUI(GameObject uiObject, bool ignore, Vector3 fromPos, Vector3 toPos, GameObject eventReceiver, string callWhenFinished, float height)
    {
        var newData = new MoveUIData();
        newData.MoveUIObj = uiObject;
        newData.IgnoreDelay = ignore;
        newData.FromPos = fromPos;
        newData.ToPos = toPos;
        newData.SlideInEventReceiver = eventReceiver;
        newData.SlideInCallWhenFinished = callWhenFinished;
        newData.Height = height;
        // Adding to both lists lets the item join full moves and temporary moves.
        AdditionalMoveUIDataList.Add(newData);
        TempMoveUIDataList.Add(newData);
    }

    //特定のオブジェクトを動作リストに含むか(含まない場合MoveFinishedUICountは基準値から変更されない)
    public bool IsAddedUI(GameObject uiObject)
    {
        bool result = false;
        // A null entry counts as a match, so any object is reported as added once the temporary
        // list holds a null.
        for (int i = 0; i < TempMoveUIDataList.Count; i++)
        {
            if (TempMoveUIDataList[i] == null || uiObject == TempMoveUIDataList[i].MoveUIObj)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    //リストから指定オブジェクトをリストから外す
    public void RemoveTempMoveUI(GameObject uiObject)
    {
        // Removes the item from the temporary list only; the working list keeps it until it is
        // rebuilt, for example by SortingAdditionalUIDataHeight.
        TempMoveUIDataList.RemoveAll(data => data != null && data.MoveUIObj == uiObject);
    }

    //現在のファイナライズ対象のデータの数
    public int GetMoveUIListNum()
    {
        // Counts every working-list entry, including ones a slide-out will skip, because those are
        // counted as finished at once.
        return AdditionalMoveUIDataList.Count;
    }

    //一時移動UIの移動開始.
    public void StartTempMoveUIDataMove(string callWhenFinished = "")
    {
        if (!IsListPage)
        {
            return;
        }
        // Temporary items slide in with staggered delays, and only the last one sends the message.
        NowDelay = StartDelay;
        MovingAdditionalMoveUIDataList(true, false, gameObject, callWhenFinished);
    }
    //一時移動UIの移動開始.
    public void StartTempMoveUIDataMove(GameObject receiveObject, string callWhenFinished = "")
    {
        if (!IsListPage)
        {
            return;
        }
        NowDelay = StartDelay;
        MovingAdditionalMoveUIDataList(true, false, receiveObject, callWhenFinished);
    }

    //一時移動UIの移動終了.
    public void EndTempMoveUIDataMove(GameObject receiveObject, string callWhenFinished = "")
    {
        if (!IsListPage)
        {
            return;
        }
        NowDelay = StartDelay;
        // All delays are 0 on this slide-out, and only the final tween sends a message.
        MoveFinishedUICount = 0;
        MovingAdditionalMoveUIDataList(false, true, receiveObject, callWhenFinished);
    }

    //一時移動を利用する時、まだ移動UIのデータリストに高さを持っていないObjectの位置情報を更新する
    //※一時移動二使用し、TempMoveUIDataListの要素を中間削除するときに注意
    /// <param name="targetObj">位置更新をしたいUIオブジェクト</param>
    public void RefreshAdditionalUIDataPosition(GameObject targetObj)
    {
        // Find matches on MoveUIObj, so only the first temporary entry for that object is updated.
        var tempUIData = TempMoveUIDataList.Find(x => x.MoveUIObj == targetObj);

        if (tempUIData == null)
        {
            ///NGUIによるtransformのキャッシュがあるため、localPositionで呼び出す
            ///別ページへスライドしたオブジェクトのtransformへアクセス出来ないため、タイミングを見て呼び出す
            return;
        }

        // Only y is taken from the object's current local position; the x and z of both endpoints
        // are kept.
        tempUIData.FromPos = new Vector3(tempUIData.FromPos.x, tempUIData.MoveUIObj.transform.localPosition.y, tempUIData.FromPos.z);
        tempUIData.ToPos = new Vector3(tempUIData.ToPos.x, tempUIData.MoveUIObj.transform.localPosition.y, tempUIData.ToPos.z);
    }

    /// <summary>
    /// 追加UIデータを高さ順(foreachで後に登録される物から描画/Heightが大きい順にリスト内で前に入れる為、逆順になる)に
    /// リアルタイムでソートする
    /// </summary>
    public void SortingAdditionalUIDataHeight()
    {
        TempMoveUIDataList.Sort(delegate(MoveUIData dataA, MoveUIData dataB)
        {
            // Sorts descending by Height truncated to int: 2.7 and 2.2 both become 2 and compare
            // equal, while 3 sorts before 1. List.Sort is not stable, so equal items may change
            // order.
            return (int)dataB.Height - (int)dataA.Height;
        });

        // Rebuilds the working list as the inspector items followed by the sorted runtime items.
        AdditionalMoveUIDataList.Clear();
        AdditionalMoveUIDataList.AddRange(MoveUIDataList);
        AdditionalMoveUIDataList.AddRange(TempMoveUIDataList);
    }

    public void FinishScene()
    {
        // Each tween sends CountUpFinishedMoveUI to this object when it ends, which is what
        // DRFadeManager's slide fade waits for.
        EndMoveUI("CountUpFinishedMoveUI");
    }

    //TweenPositionの追加
    private void BeginMoveUI()
    {
        NowDelay = StartDelay;

        MovingUIDataList(true, false);
    }

    private void EndMoveUI(string callWhenFinished = "")
    {
        NowDelay = StartDelay;
        MoveFinishedUICount = 0;

        MovingUIDataList(false, true, callWhenFinished);
    }

    //移動リストのオブジェクトを動かす
    private void MovingUIDataList(bool isStart, bool ignoreAllDelay = false, string callWhenFinished = "")
    {
        MovingUIDataList(isStart, ignoreAllDelay, gameObject, callWhenFinished);
    }

    private void MovingUIDataList(bool isStart, bool ignoreAllDelay, GameObject receiverObject, string callWhenFinished)
    {
        TweenPosition tween;

        for (int i = 0; i < AdditionalMoveUIDataList.Count; ++i)
        {
            // On slide-outs, missing, inactive or tween-less items are counted as finished at
            // once, so the count can still reach GetMoveUIListNum.
            if (AdditionalMoveUIDataList[i].MoveUIObj == null)
            {
                if (!isStart)
                {
                    CountUpFinishedMoveUI();
                }
                continue;
            }
            if (!AdditionalMoveUIDataList[i].MoveUIObj.activeSelf)
            {
                if (!isStart)
                {
                    CountUpFinishedMoveUI();
                }
                continue;
            }
            tween = AdditionalMoveUIDataList[i].MoveUIObj.GetComponent<TweenPosition>();
            if (tween == null)
            {
                if (!isStart)
                {
                    CountUpFinishedMoveUI();
                }
                continue;
            }

            // Example slide-in: with NowDelay starting at 0.015, three normal items get delays
            // 0.315, 0.325 and 0.335, while an IgnoreDelay item gets 0.3 + 0.1 = 0.4. With
            // ignoreAllDelay, every slide-in waits 0.3 and every slide-out waits 0.
            if (ignoreAllDelay)
            {
                tween.delay = isStart ? DefaultDelay : 0.0f;
            }
            else
            {
                if (AdditionalMoveUIDataList[i].IgnoreDelay)
                {
                    tween.delay = isStart ? DefaultDelay + AdditionalMoveUIDataList[i].IgnoreDelayTime : AdditionalMoveUIDataList[i].IgnoreDelayTime;
                }
                else
                {
                    tween.delay = isStart ? DefaultDelay + NowDelay : NowDelay;
                }
            }
            tween.duration = Duration;
            // A slide-in runs FromPos to ToPos and uses each item's own receiver and message; a
            // slide-out runs back and sends the shared message from each item.
            if (isStart)
            {
                tween.from = AdditionalMoveUIDataList[i].FromPos;
                tween.to = AdditionalMoveUIDataList[i].ToPos;
                tween.eventReceiver = AdditionalMoveUIDataList[i].SlideInEventReceiver;
                tween.callWhenFinished = AdditionalMoveUIDataList[i].SlideInCallWhenFinished;
            }
            else
            {
                tween.from = AdditionalMoveUIDataList[i].ToPos;
                tween.to = AdditionalMoveUIDataList[i].FromPos;
                tween.eventReceiver = receiverObject;
                tween.callWhenFinished = callWhenFinished;
            }

            // Enabling, then resetting, restarts the tween from its new from value.
            tween.enabled = true;
            tween.ResetToBeginning();
            tween.Play(true);
            // Only items that follow the stagger push later items back.
            if (!AdditionalMoveUIDataList[i].IgnoreDelay)
            {
                NowDelay += IntervalDelay;
            }
        }
    }

    private void CountUpFinishedMoveUI()
    {
        MoveFinishedUICount++;
    }

    private void MovingAdditionalMoveUIDataList(bool isStart, bool ignoreAllDelay, GameObject receiverObject, string callWhenFinished = "")
    {
        TweenPosition tween;

        for (int i = 0; i < TempMoveUIDataList.Count; i++)
        {

            tween = TempMoveUIDataList[i].MoveUIObj.GetComponent<TweenPosition>();

            if (ignoreAllDelay)
            {
                tween.delay = isStart ? DefaultDelay : 0.0f;
            }
            else
            {
                if (TempMoveUIDataList[i].IgnoreDelay)
                {
                    tween.delay = isStart ? DefaultDelay + TempMoveUIDataList[i].IgnoreDelayTime : TempMoveUIDataList[i].IgnoreDelayTime;
                }
                else
                {
                    tween.delay = isStart ? DefaultDelay + NowDelay : NowDelay;
                }
            }
            tween.duration = Duration;
            // NowDelay advances after this item's delay is set, giving the same stagger as the
            // full move.
            if (!TempMoveUIDataList[i].IgnoreDelay)
            {
                NowDelay += IntervalDelay;
            }

            if (isStart)
            {
                tween.from = TempMoveUIDataList[i].FromPos;
                tween.to = TempMoveUIDataList[i].ToPos;
            }
            else
            {
                tween.from = TempMoveUIDataList[i].ToPos;
                tween.to = TempMoveUIDataList[i].FromPos;
            }

            // Only the last temporary item sends the finish message; earlier ones are cleared so
            // that settings from an earlier pass cannot fire.
            if (i >= TempMoveUIDataList.Count - 1)
            {
                tween.eventReceiver = receiverObject;
                tween.callWhenFinished = callWhenFinished;
            }
            else
            {
                tween.eventReceiver = null;
                tween.callWhenFinished = string.Empty;
            }

            tween.enabled = true;
            tween.ResetToBeginning();
            tween.Play(true);
        }
    }

    private void AutoStartMove()
    {
        // Does nothing unless the inspector flag is set.
        if (!autoStartSceneInitialize)
        {
            return;
        }

        InitializeMoveUI();
        StartMoveUI();
    }
}
