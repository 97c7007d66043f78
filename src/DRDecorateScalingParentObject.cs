/*
 * Decoration step that adds a scale tween to the parent object once its wait time passes, and ends
 * when that tween has switched itself off.
 */
using UnityEngine;

public class DRDecorateScalingParentObject : DRDecorateSimpleUpdate
{
    public Vector3 FromScale = new Vector3(1.0f,1.0f,1.0f);
    public Vector3 ToScale = new Vector3(1.0f, 1.0f, 1.0f);
    public bool IsUseCurrentScale;
    public float Duration;
    TweenScale TweenTemp;
    bool IsPlay;

    private void _Init()
    {
        TweenTemp = transform.parent.gameObject.AddComponent<TweenScale>();
        if (IsUseCurrentScale == true)
        {
            // The parent's scale is read when the wait time elapses, not at Awake, so any scaling
            // applied before then becomes the starting point.
            TweenTemp.from = transform.parent.localScale;
        }
        else
        {

            TweenTemp.from = FromScale;
        }
        TweenTemp.to = ToScale;
        TweenTemp.duration = Duration;
        IsPlay = true;
    }

    protected override void LatterAction()
    {
        if (IsPlay == false)
        {
            _Init();
        }

        // A tween turns itself off when it finishes, which is the signal used here to remove it
        // and end the step.
        if (TweenTemp == null 
            || TweenTemp.enabled == false)
        {
            Destroy(TweenTemp);
            End();
        }
    }
}
