/*
 * Caches this object's transform and resets its local scale to one on Awake.
 */
using UnityEngine;

public class DRTransformAttachment : MonoBehaviour
{
    public Transform AttachTrans;

    public Transform MyTrans;

    void Awake()
    {
        //myTransを取得
        this.MyTrans = this.gameObject.transform;
        //スケールを親に合わせる。回転とポジションは維持
        this.MyTrans.localScale = Vector3.one;
    }

	void LateUpdate()
	{
		if( this.AttachTrans == null ) {
			return;
		}
	}
}
