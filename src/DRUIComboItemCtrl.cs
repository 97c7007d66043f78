/*
 * Keeps a UI element over a 3D transform by projecting that transform through the battle 3D camera
 * every frame, and despawns the attached recycle effect when destroyed.
 */
using UnityEngine;

public class DRUIComboItemCtrl : MonoBehaviour
{
    private Transform AttachTrans;
    private DRRecycleEffect Effect;
    Transform MyTrans;

    public void AttachTransform(Transform AttachTrans)
    {
        this.AttachTrans = AttachTrans;
    }

    public void AttachEffect(DRRecycleEffect effect)
    {
        this.Effect = effect;
    }

    void Awake()
    {
        MyTrans = transform;
    }

    void Update()
    {
        // AttachTrans is read without a check, so AttachTransform must be called before the first
        // Update.
        MyTrans.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, AttachTrans.position);
    }

    void OnDestroy()
    {
        if (Effect == null)
        {
            return;
        }

        Effect.Despawn();
        Effect = null;
    }
}
