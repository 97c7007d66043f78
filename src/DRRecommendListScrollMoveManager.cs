/*
 * Slides a UI object between two positions depending on which recommend slot is centred. Every
 * frame it compares UICenterOnChild's centred object with the one seen on the last frame. On a
 * change it tweens toward ToPos after StartDelayTime when the watched unit object is centred, and
 * otherwise tweens back toward FromPos almost at once after EndDelayTime. Scene start and the
 * scroll finish callback instead snap the object to FromPos with a tween whose start and end are
 * equal.
 */
using UnityEngine;

public class DRRecommendListScrollMoveManager : MonoBehaviour
{
    /// <summary>
    /// リコメンドドラッグスクロール.
    /// </summary>
    /// Public Value****************************************************************************************
    public UICenterOnChild RefUICenterOfChil;

    /// <summary>
    /// リコメンドオブジェクト.
    /// </summary>
    /// Public Value****************************************************************************************
    public GameObject RefReccomendUnitObj;

    /// <summary>
    /// スクロール移動用オブジェクト情報.
    /// </summary>
    /// Public Value****************************************************************************************
    public MoveUIData RefScrollMoveObj;

    /// <summary>
    /// スクロールオブジェクトを最初に移動させるまでの時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public float StartDelayTime = 0.6f;

    /// <summary>
    /// スクロールオブジェクトを最初の位置に戻すまでの待ち時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public float EndDelayTime = 0.6f;

    /// <summary>
    /// スクロールオブジェクトを移動させるまでの時間.
    /// </summary>
    /// Public Value****************************************************************************************
    public float StartDuration = 0.4f;

    /// <summary>
    /// 前のフレームのリコメンド情報.
    /// </summary>
    /// Private member Value*********************************************************************************
    GameObject oldSelectObj;

    //===========================================================================================================
    //===========================================================================================================
    //===========================================================================================================
    //===========================================================================================================
    [System.Serializable]
    public class MoveUIData
    {
        /// <summary>
        /// 移動するオブジェクト.
        /// </summary>
        /// Public Value****************************************************************************************
        public GameObject MoveUIObj;

        /// <summary>
        /// 最初の位置.
        /// </summary>
        /// Public Value*****************************************************************************
        public Vector3 FromPos = Vector3.zero;

        /// <summary>
        /// 移動先.
        /// </summary>
        /// Public Value****************************************************************************************
        public Vector3 ToPos = Vector3.zero;
    }

    //===========================================================================================================
    //===========================================================================================================
    private void Start()
    {
    }

    //===========================================================================================================
    //===========================================================================================================
    private void Update()
    {
        // Runs every frame, but does work only on frames where the centred object changed.
        RefreshScrollMoveObj();
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnEnable()
    {
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnDisable()
    {
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnStartScene()
    {
        // スクロールオブジェクトを最初の状態に戻す.
        oldSelectObj = null;

        // スクロールオブジェクトを最初の位置に移動.
        FirstPosScrollMoveObj();
    }

    //===========================================================================================================
    /// <summary>
    /// リコメンドドラッグスクロール後のコールバック.
    /// </summary>
    //===========================================================================================================
    public void OnRecommendScrollMoveFinish()
    {
        // 今のリコメンドがユーザーの物じゃなかったら、リコメンドスクロールを最初の状態に戻す
        GameObject nowSelectObj = RefUICenterOfChil.centeredObject;
        // Resets only when another slot ended up centred. When the watched unit is centred, the
        // slide set by RefreshScrollMoveObj is left alone.
        if (nowSelectObj != RefReccomendUnitObj)
        {
            // スクロールオブジェクトを最初の位置に移動
            TweenPosition tweenPosition = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();
            tweenPosition.from = RefScrollMoveObj.FromPos;
            // Start and end are both FromPos, so the tween just holds the object at its start
            // position.
            tweenPosition.to = RefScrollMoveObj.FromPos;
            // A delay of 0 makes the snap immediate and overrides any delay left by
            // RefreshScrollMoveObj.
            tweenPosition.delay = 0;

            tweenPosition.enabled = true;
            // Resetting before Play restarts the tween from its beginning, even if it was
            // mid-move.
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);
        }
    }

    //===========================================================================================================
    /// <summary>
    /// スクロールオブジェクトを最初の位置に移動
    /// </summary>
    //===========================================================================================================
    protected void FirstPosScrollMoveObj()
    {
        // スクロールオブジェクトを最初の位置に移動
        TweenPosition tweenPosition = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();
        // The same snap as the scroll finish callback, but the delay left from the last use stays
        // in effect.
        tweenPosition.from = RefScrollMoveObj.FromPos;
        tweenPosition.to = RefScrollMoveObj.FromPos;

        tweenPosition.enabled = true;
        tweenPosition.ResetToBeginning();
        tweenPosition.Play(true);
    }

    //===========================================================================================================
    /// <summary>
    /// スクロールオブジェクトを自分のリコメンドか他の人のリコメンドが見ているのかで切り替える
    /// </summary>
    //===========================================================================================================
    protected void RefreshScrollMoveObj()
    {
        // Compared by reference with last frame's centred object. Because oldSelectObj starts as
        // null, the first frame after OnStartScene acts whenever anything is centred.
        GameObject nowSelectObj = RefUICenterOfChil.centeredObject;
        
        // 前のフレームのリコメンドと違っていたら変更をする.
        if( nowSelectObj != oldSelectObj )
        {
            TweenPosition tweenPosition = RefScrollMoveObj.MoveUIObj.GetComponent<TweenPosition>();

            // Centring the watched unit slides the object from FromPos to ToPos; with the defaults
            // this starts after 0.6 seconds and takes 0.4 seconds.
            if ( RefReccomendUnitObj == nowSelectObj )
            {
                tweenPosition.from = RefScrollMoveObj.FromPos;
                tweenPosition.to = RefScrollMoveObj.ToPos;
                tweenPosition.delay = this.StartDelayTime;
                tweenPosition.duration = StartDuration;
            }
            else
            {
                // Any other slot slides the object back from ToPos to FromPos.
                tweenPosition.from = RefScrollMoveObj.ToPos;
                tweenPosition.to = RefScrollMoveObj.FromPos;
                tweenPosition.delay = this.EndDelayTime;

                // 移動用のOBJは自動移動してほしくないので、完了時間は0にする.
                tweenPosition.duration = 0.01f;
            }

            // enabled is set before the reset and play, so the tween runs even if the component
            // had been switched off.
            tweenPosition.enabled = true;
            tweenPosition.ResetToBeginning();
            tweenPosition.Play(true);
        }

        // Stored every frame, changed or not, so the next frame compares against this one.
        oldSelectObj = nowSelectObj;
    }
}
