/**
 * UIの移動などを行うクラスです。
 */
using UnityEngine;

/// <summary>
/// Base for drop icons that fly to the unit drop target. Init sets the start, target and step size;
/// Update waits out WaitTime, then calls MoveAction each frame until the icon is within Accele of
/// the target, and then calls OnFinish once.
/// </summary>
public abstract class DRUIDropItemCtrl : MonoBehaviour
{
    // エフェクト再生座標<アイテムカウンター座標とは異なる>
    public Transform RefEffectPosition;

    protected GameObject Owner;
    /// <summary>
    /// The target is in the same local space as the icon: the drop target's local position plus its
    /// parent's local position.
    /// </summary>
    protected Vector3 GetUnitTarget2DPos;
    protected float Accele = 1f;

    protected float WaitTime;
    protected bool IsEnd = false;
    protected Animation[] AnimArray;

    // Debug
    public static bool IsForcedDropUnit;
    public static bool IsForcedDropEquipItem;
    public static bool IsForcedDropDopedUnit;

    public static int DebugDropUnitIconRarity = -1;

    protected virtual void Awake()
    {

    }

    protected virtual void Update()
    {
        if (IsEnd == true)
        {
            return;
        }

        // The finish check runs before the move, so the Update after the step that brings the icon
        // within Accele calls OnFinish(null); IsEnd then blocks any further calls.
        if (Vector3.Distance(GetUnitTarget2DPos, gameObject.transform.localPosition) <= Accele)
        {
            OnFinish(null);
            IsEnd = true;
            return;
        }

        // The scaled step is DRTime's Other-group scale times Time.fixedDeltaTime times
        // Time.timeScale. At zero or below, waiting and moving stop and UpdateAnimSpd freezes the
        // animations.
        float deltaTime = DRTime.GetTimeScale(DRTime.Group.Other) * Time.fixedDeltaTime * Time.timeScale;
        if (deltaTime > 0)
        {
            if (WaitTime > 0)
            {
                WaitTime -= deltaTime;
                WaitAction();
            }
            else
            {
                MoveAction();
            }
        }
        UpdateAnimSpd(deltaTime);
    }

    protected virtual void OnFinish(UITweener t)
    {

    }

    public void Init(GameObject owner, Vector3 startPos)
    {
        IsEnd = false;
        // Every drop waits 0.5 s of scaled time before it starts moving.
        WaitTime = 0.5f;

        Owner = owner;
        gameObject.transform.localPosition = startPos;

        AnimArray = gameObject.GetComponentsInChildren<Animation>();

        Transform unitDropTargetObj = DRBattleUtility.Inst.RefUnitDropTargetObj.transform;
        GetUnitTarget2DPos = unitDropTargetObj.localPosition + unitDropTargetObj.parent.transform.localPosition;

        // The step is a fixed fraction of the starting distance (distance / 11): 220 units gives
        // an Accele of 20, so after 10 moves 20 units remain and the next Update finishes. A start
        // at the target gives an Accele of 0, which finishes at once.
        Accele = (GetUnitTarget2DPos - gameObject.transform.localPosition).magnitude / 22f * 2f;
    }

    protected void UpdateAnimSpd(float deltaTime)
    {
        if (AnimArray == null)
        {
            return;
        }

        foreach (Animation anim in AnimArray)
        {
            if (anim == null || anim.clip == null)
            {
                continue;
            }

            string animName = anim.clip.name;
            if (anim[animName] != null)
            {
                // The speed is only ever 1 or 0, so scaled time pauses a clip but never slows it.
                anim[animName].speed = (deltaTime > 0 ? 1f : 0f);
            }
        }
    }

    protected abstract void WaitAction();
    protected abstract void MoveAction();
}
