/*
 * Base for timed decorations: each frame it runs FormerAction until TimeCounter reaches WaitTime,
 * then runs LatterAction on every frame after that.
 */
using UnityEngine;

public class DRDecorateSimpleUpdate : DRDecorateBase
{
    public float TimeCounter { get; set; }   // 経過してる時間

    [SerializeField]
    protected float WaitTime;       // 始める時間

    private void Update()
    {
        UpdateDecorate();
    }

    protected virtual void UpdateDecorate()
    {
        // 演出を始めるタイミングになればStart,違う場合はUpdate
        if (TimeCounter >= WaitTime)
        {
            LatterAction();
        }
        else
        {
            FormerAction();
        }

        // 経過時間のインクリメント.
        TimeCounter += Time.deltaTime;
   }

    // 開始前に行いたい時はOverride
    protected virtual void FormerAction()
    {
    }

    // 開始後に行いたい時はOverride
    protected virtual void LatterAction()
    {
    }

    public float GetWaitTime()
    {
        return WaitTime;
    }

}
