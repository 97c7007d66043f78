/*
 * Each frame turns this object to match RefCamera's forward direction; nothing happens while
 * RefCamera is null.
 */
using UnityEngine;

public class DRBillboard : MonoBehaviour
{
    public Camera RefCamera;

    protected void Update()
    {
        if (RefCamera == null) return;

        Vector3 revDir = RefCamera.transform.TransformDirection(-Vector3.forward);
        this.transform.rotation = Quaternion.LookRotation(-revDir);
    }
}
