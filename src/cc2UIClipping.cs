/*
 * Lets code read a clip region's size, center, extents, min and max through one ClippingBounds
 * that a subclass builds, and forwards Center writes to the subclass's SetCenter.
 */
using UnityEngine;

/// <summary>
/// Base component for anything that will clip a UI hierarchy.
/// </summary>
public abstract class cc2UIClipping : MonoBehaviour
{
    #region Public methods

    public Vector3 Size
    {
        get { return ClippingBounds.size; }
    }

    public Vector3 Center
    {
        get { return ClippingBounds.center; }
        set { SetCenter(value); }
    }

    public Vector3 Extents
    {
        get { return ClippingBounds.extents; }
    }

    public Vector3 Min
    {
        get { return ClippingBounds.min; }
    }

    public Vector3 Max
    {
        get { return ClippingBounds.max; }
    }

    #endregion

    #region Interfaces

    /// <summary>
    /// Each property calls this getter afresh instead of keeping its result.
    /// </summary>
    public abstract Bounds ClippingBounds { get; }
    protected abstract void SetCenter(Vector3 center);

    #endregion
}
