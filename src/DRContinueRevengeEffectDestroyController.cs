/*
 * When OnFinishScene is received, destroys the descendant GameObjects that GetComponentsInChildren
 * returns (active ones only, by default) and keeps this object itself.
 */
using UnityEngine;

public class DRContinueRevengeEffectDestroyController : MonoBehaviour
{
    void OnFinishScene()
    {
        Transform[] array = gameObject.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < array.Length; ++i)
        {
            // GetComponentsInChildren includes this object's own Transform, so it is skipped here.
            if (gameObject == array[i].gameObject)
            {
                continue;
            }

            GameObject.Destroy(array[i].gameObject);
        }
    }
}
