using UnityEngine;
using System;
using DRData;

/// <summary>
/// ガチャ通信基礎クラス
/// </summary>
public abstract class DRGachaCommunicationBase {
		
	/// <summary>
	/// Chosen by each subclass and used to open the matching network controller.
	/// </summary>
	protected DRConstant.ECommunicationType communicationType;
		
	/// <summary>
	/// 通信成功時に呼ばれる
	/// </summary>
	private Action successFunc;
		
	public DRGachaCommunicationBase(DRConstant.ECommunicationType communicationType) {
		this.communicationType = communicationType;
	}

	/// <summary>
	/// 通信準備
	/// </summary>
	/// <param name="successFunc">通信成功時の挙動.</param>
	public void StartCommunication(Action successFunc) {
		// The callback must be stored before the subclass starts the request, because the success
		// path invokes it.
		this.successFunc = successFunc;
		StartCommunication();
	}
		
	/// <summary>
	/// 実際の呼ぶメソッド
	/// </summary>
	protected abstract void StartCommunication();
		
	/// <summary>
	/// 成功時は呼んでください
	/// </summary>
	protected void SuccessCommunication() {
		// This throws if StartCommunication(Action) was never called or was given null.
		successFunc();
	}
}
