/*
 * Abstract base for character command components: every member is an empty virtual. OnStartCmd
 * receives the controller, and DRCharacterCtrlBase.PopCmd calls OnFinishCmd.
 */
using UnityEngine;

public abstract class DRCharacterCmdBase : MonoBehaviour
{
	#region プロパティ


	#endregion

	#region イベント

	public virtual void OnStartCmd( DRCharacterCtrlBase ctrl ){}
	public virtual void OnFinishCmd(){}

	#endregion
	
	#region 内部メソッド


	#endregion
	
	#region メソッド

	protected virtual void Start(){}
	protected virtual void Update(){}
	protected virtual void LateUpdate(){}
	protected virtual void OnDisable(){}
	
	#endregion
}
