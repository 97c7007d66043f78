/*
 * Destroys its GameObject on the first frame the current phase is no longer Active.
 */
using UnityEngine;

// アクティブフェーズ終了時に、自身を破棄する。
public class DRActivePhaseEffectAutoDestroy : MonoBehaviour
{
    void Update()
    {
        if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)
        {
            DestroyObject();
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
