/*
 * Slides a list row to the left by an amount that grows with the row's distance from the current
 * scroll position. InitializeIndex stores the row's y divided by the manager's ListHeight as a
 * fractional index. CalcSlidePosX compares that index with the panel's clip offset in the same
 * units and maps the distance through a logarithm, capped at -150. CalcSlidePos applies that x
 * unless the row is at or past x = -800, then pins the panel's x again.
 */
using UnityEngine;

/// <summary>
/// 個別でOutどうかするときに使うスクリプト
/// </summary>
public class DRQuestDataSpecialMover : MonoBehaviour
{
    /// <summary>
    /// Row position in ListHeight units, which can be fractional, not an integer list index.
    /// </summary>
    private float Index;
    public DRQuestDataWindowBase RefQuestDataWindow;

    private Transform CacheTransform;
    private bool IsEnableCalcPos = true;

    /// <summary>
    /// 基底クラスへの参照取得、もしくは、どの箇所に存在するのか。
    /// </summary>
    public void InitializeIndex()
    {
        if (CacheTransform == null)
        {
            CacheTransform = transform;
        }

        IsEnableCalcPos = true;
        // With y 255 and ListHeight 122 the index is about 2.09; until InitializeIndex runs, Index
        // stays 0.
        Index = CacheTransform.localPosition.y / RefQuestDataWindow.RefListManager.ListHeight;
    }

    /// <summary>
    /// Returns early only when automatic calculation is off and the component is enabled; otherwise
    /// it moves the row whenever the manager reference is set.
    /// </summary>
    public void PositionUpdate()
    {
        // OFFか、Componentが置き去りになっている時は計算しない。
        if (!IsEnableCalcPos && enabled)
        {
            // アクティブしている時はイベント以外で処理を入れないようにする。
            return;
        }
        if (RefQuestDataWindow.RefListManager)
        {
            // 位置を計算して、移動させる。
            CalcSlidePos();
        }
    }

    /// <summary>
    /// 特殊計算を動作させるかどうかを設定する。
    /// </summary>
    public void SetAutoCalcPos(bool Enable)
    {
        IsEnableCalcPos = Enable;
    }

    /// <summary>
    /// スクロール処理により、オブジェクト移動
    /// </summary>
    public void CalcSlidePos()
    {
        if (CacheTransform == null)
        {
            CacheTransform = transform;
        }

        // 移動領域に達していたら処理を抜ける
        if (CacheTransform.localPosition.x <= -800)
        {
            // Rows at or left of -800, where the list spawns them and moves them out, are left
            // untouched.
            return;
        }

        CacheTransform.localPosition = new Vector3(CalcSlidePosX(), CacheTransform.localPosition.y, CacheTransform.localPosition.z);
        // Pins the panel's x to ListStartXPos again after the row moves.
        RefQuestDataWindow.RefListManager.UpdateListPosition();
    }

    /// <summary>
    /// Example with ListHeight 122, clip offset 0 and index 2: distance 2, CalcPos -244, TransCalc
    /// 5,368,000 and ln about 15.50, so x = -244 × 2 × 0.011 × 15.50 ≈ -83. Index 3 gives about
    /// -128, and index 4 would give about -174, which is clamped to -150.
    /// </summary>
    public float CalcSlidePosX()
    {
        // クエストデータのインデックスを座標化
        //投射点 - 視線
        float RowDistance = (Index - RefQuestDataWindow.RefListManager.RefQuestPanel.clipOffset.y / RefQuestDataWindow.RefListManager.ListHeight);
        // 負数の場合補正
        RowDistance = RowDistance < 0 ? -RowDistance : RowDistance;
        // 現在の座標を算出
        float CalcPos = -RowDistance * RefQuestDataWindow.RefListManager.ListHeight;
        //5パターンのリストに対応する状態で、リストの位置を相対座標として、2倍して正弦にあてはめている。
        //前回のCalcPosとの整合性保つために５走査の係数を考えて、正弦の入り口の値を補正する。
        //これにより、座標系がかかるようになる。
        float TransCalc = CalcPos * (22000.0f);

        // 負数の場合補正
        TransCalc = TransCalc < 0 ? -TransCalc : TransCalc;
        // A row exactly at the scroll position stays at x = 0; returning here also keeps Log from
        // receiving 0, which would give negative infinity.
        if (TransCalc == 0)
            return 0f;

        //計算した x に次の式を使用して座標系を求めるのに必要なデータを取得する
        //y=0.011ln(x)
        //受け取った座標に対して、対数関数で取得して、位置を算出する。
        float MoveSlidePos = CalcPos * 2 * (0.011f * Mathf.Log(TransCalc));

        // バネみたいに挙動をおかしくしたいときはここをいじるとまた使えると思うんで消さないでください
        //八ネにしたくないなら出力を-150fにしといてください
        if (MoveSlidePos < -150)
            MoveSlidePos = -150;
        return MoveSlidePos;
    }
}
