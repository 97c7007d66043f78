/*
 * On scene start, sets the bound scroll bar's value to 0, returning the scroll to its start.
 */
using UnityEngine;

/// <summary>
/// スクロールの位置を0にするためのコンポーネント
/// </summary>
public class DRScrollResetController : MonoBehaviour {

    public UIScrollBar RefScrollBar;
    private Transform ScrollListTransform;

    private void OnStartScene()
    {
        RefScrollBar.value = 0f;
    }
}
