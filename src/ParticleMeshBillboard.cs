/*
 * Keeps a particle object facing back toward a camera. AwakeEffect inserts a new parent at the
 * object's position under its old parent. Each update rotates that parent so its forward opposes
 * the camera's forward, sharing the camera's up. The camera is looked up by name or, with ByTag,
 * by CameraName used as a tag, and then cached.
 */
using UnityEngine;

public class ParticleMeshBillboard : A_ParticleMeshEffect
{
    public enum ReferenceCameraType
    {
        ByName, ByTag,
    }

    public ReferenceCameraType referenceCameraType;
    public string CameraName = "PlayerCamera";


    private Camera billboardCamera;
    private GameObject billboardObject;

    protected override void AwakeEffect()
    {
        billboardObject = new GameObject();
        billboardObject.name = gameObject.name + "_billboard";
        billboardObject.transform.position = transform.position;
        billboardObject.transform.parent = transform.parent;

        transform.parent = billboardObject.transform;
    }
    protected override void UpdateEffect()
    {
        // Without a camera the whole game object is destroyed. Since Awake runs one update, the
        // camera must already exist at that point.
        if (!FindCamera())
        {
            Destroy(gameObject);
            return;
        }
        
        billboardObject.transform.LookAt(billboardObject.transform.position + (billboardCamera.transform.rotation * Vector3.back), billboardCamera.transform.rotation * Vector3.up);
    }


    private bool FindCamera()
    {
        if (billboardCamera != null)
        {
            return true;
        }

        if (referenceCameraType == ReferenceCameraType.ByTag)
        {
            GameObject cameraObject = GameObject.FindWithTag(CameraName);
            billboardCamera = cameraObject != null ? cameraObject.camera : null;
        }
        else
        {
            GameObject cameraObject = GameObject.Find(CameraName);
            billboardCamera = cameraObject != null ? cameraObject.camera : null;
        }
        
        if (billboardCamera == null)
        {
            return false;
        }

        return true;
    }
}
