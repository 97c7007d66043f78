/*
 * Each frame turns this object so its forward axis opposes the forward of the object found by
 * lookObjectName, sharing that object's up axis.
 */
using UnityEngine;


public class AutoBillboard : MonoBehaviour
{
    public string lookObjectName = string.Empty;

    private Transform lookObject;

    void Start()
    {
        lookObject = GameObject.Find(lookObjectName).transform;
    }

    void Update()
    {
        if (lookObject == null) return;

        transform.LookAt(transform.position + (lookObject.transform.rotation * Vector3.back), lookObject.transform.rotation * Vector3.up);
    }
}
