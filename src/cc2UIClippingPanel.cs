/*
 * Keeps a UIPanel's clip region fixed in place while the panel's transform moves, and reports that
 * region as Bounds. Initialize records, per axis, the distance between the panel's starting offset
 * and its clip region's offset; _AdjustClipping then sets the clip offset to the negated position
 * plus that distance. A coroutine that Unity starts through Start repeats this every frame,
 * OnEnable restarts it after a re-enable, and SetCenter moves the panel and applies it at once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (UIPanel))]
public class cc2UIClippingPanel : cc2UIClipping
{
    #region Private fields

    private bool IsInitialized;
    private bool isStarted;
    private UIPanel panel;
    private Transform panelTransform;
    private Bounds clippingBounds = new Bounds();
    private Vector2 clippingExtents;
    private Vector4 baseClipRegion;
    private Vector3 clippingBoundsCenter;
    private Vector3 clippingBoundsSize;

    #endregion

    #region Startup and update life-cycle methods

    private void Awake()
    {
        Initialize();
    }

    private void OnEnable()
    {
        // isStarted is false on the first enable, when Unity calls Start itself after OnEnable;
        // only later enables restart the loop here.
        if (isStarted)
        {
            StartCoroutine(Start());
        }

        if (IsInitialized)
        {
            return;
        }

        Initialize();
    }

    /// <summary>
    /// Resyncs the clip region with the panel position every frame. A coroutine stops when the
    /// object is deactivated, and OnEnable starts it again.
    /// </summary>
    private IEnumerator Start()
    {
        isStarted = true;
        while (true)
        {
            _AdjustClipping();

            yield return null;
        }
    }

    #endregion

    #region Public methods

    public override Bounds ClippingBounds
    {
        get
        {
            if (!IsInitialized)
            {
                Initialize();
            }

            clippingBoundsCenter.Set(panel.baseClipRegion.x, panel.baseClipRegion.y, 0f);

            // With soft clipping the softness is removed on both sides, so a 400-wide region with
            // softness 10 reports a width of 380.
            var width = panel.clipping == UIDrawCall.Clipping.SoftClip ? panel.baseClipRegion.z - panel.clipSoftness.x * 2f : panel.baseClipRegion.z;
            var height = panel.clipping == UIDrawCall.Clipping.SoftClip ? panel.baseClipRegion.w - panel.clipSoftness.y * 2f : panel.baseClipRegion.w;
            clippingBoundsSize.Set(width, height, 0f);

            // Bounds is a struct, so callers receive a copy and cannot change this field through
            // it.
            clippingBounds.center = clippingBoundsCenter;
            clippingBounds.size = clippingBoundsSize;
            return clippingBounds;
        }
    }

    protected override void SetCenter(Vector3 center)
    {
        if (!IsInitialized)
        {
            Initialize();
        }

        // The panel moves opposite to the requested center, and _AdjustClipping then shifts the
        // clip region the other way by the same amount, so the window stays put while the content
        // moves.
        panelTransform.localPosition = -center;

        _AdjustClipping();
    }

    #endregion

    #region Private methods

    private void _AdjustClipping()
    {
        var position = panelTransform.localPosition;
        baseClipRegion.x = -(position.x + clippingExtents.x);
        baseClipRegion.y = -(position.y + clippingExtents.y);

        panel.baseClipRegion = baseClipRegion;
    }

    #endregion

    #region Private methods

    private void Initialize()
    {
        IsInitialized = true;
        panel = GetComponent<UIPanel>();
        panelTransform = panel.transform;
        baseClipRegion = panel.baseClipRegion;

        var positionX = panelTransform.localPosition.x;
        positionX = positionX < 0 ? -positionX : positionX;
        var positionY = panelTransform.localPosition.y;
        positionY = positionY < 0 ? -positionY : positionY;
        var extentsX = baseClipRegion.x;
        extentsX = extentsX < 0 ? -extentsX : extentsX;
        var extentsY = baseClipRegion.y;
        extentsY = extentsY < 0 ? -extentsY : extentsY;

        // Example: a panel local y of -50 and a clip offset y of 30 give |50 - 30| = 20, and
        // _AdjustClipping later computes -(-50 + 20) = 30, the starting offset.
        var extentX = positionX - extentsX;
        extentX = extentX < 0 ? -extentX : extentX;
        var extentY = positionY - extentsY;
        extentY = extentY < 0 ? -extentY : extentY;
        clippingExtents = new Vector2(extentX, extentY);
    }

    #endregion
}
