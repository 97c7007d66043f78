/*
 * Initialize takes the owning DRPlayerCtrl and has an empty body.
 */
using UnityEngine;

public class DRPlayerShadow : MonoBehaviour 
{


    /// <summary>
    /// 影の設定
    /// </summary>
    public void Initialize(DRPlayerCtrl ownerCtrl)
    {
    }
}
