/*
 * Keeps a shadow under a target bone on the ground plane. The shadow shrinks as the bone rises.
 */
using UnityEngine;

public class DRShadow : MonoBehaviour
{
	#region property
	
	public GameObject TargetBone;
	public float UnitSize { get; set; }
	public float DefaultPosY { get; private set; }
	public bool IsFalling { get; set; }
	
	#endregion
	
	private const string REPEAT_FUNCTION = "UpdateTransform";
	private const float MAX_HEIGHT = 20.0f;
	private const float SCALE_RATE = 0.05f;
	
	private Transform _transform;
	private Transform _targetBoneTransform;
	
	private Vector3 _unitSizeVec;
	
	/// <summary>
	/// TargetBone must be assigned before Start, because its transform is cached here.
	/// </summary>
	private void Start()
	{
		this._transform = this.gameObject.transform;
		this._targetBoneTransform = this.TargetBone.transform;
		
		this._unitSizeVec = new Vector3(this.UnitSize, this.UnitSize, this.UnitSize);
		
		this.DefaultPosY = this.transform.position.y;
	}
	
	private void LateUpdate()
	{
		if( this.TargetBone == null ) {
			return;
		}

		this.UpdatePosition();
		this.UpdateScale();
	}
	
	private void UpdatePosition()
	{
		// Sets world XZ from the bone, then zeroes local Y, so under a parent the shadow sits at
		// the parent's level.
		this._transform.position = new Vector3(this._targetBoneTransform.position.x, 0, this._targetBoneTransform.position.z);
		
		Vector3 tmpVec = this._transform.localPosition;
		tmpVec.y = 0f;
		this._transform.localPosition = tmpVec;
	}
	
	private void UpdateScale()
	{
		float heightRate = SCALE_RATE * (this.IsFalling ? this._targetBoneTransform.position.y : this._targetBoneTransform.localPosition.y);
		// Scale is UnitSize times (0.5 minus the rate capped at 0.5). Example: height 4 gives rate
		// 0.2, so the factor is 0.3. Heights of 10 or more give 0.
		this._transform.localScale = this._unitSizeVec * (0.5f - (0.5f < heightRate ? 0.5f : heightRate));
	}
	
	public void SetShadowPosition( Vector3 pos )
	{
		pos.y = this.DefaultPosY;
		this.transform.position = pos;
	}
	
}
