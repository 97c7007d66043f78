using UnityEngine;

/// <summary>
/// ステートマシンのベースクラス
/// </summary>
public class DRStateMachine<T>
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name='owner'>
	/// この状態遷移の持ち主。
	/// </param>
	public DRStateMachine(T owner)
	{
		this.owner = owner;
	}
	
	/// <summary>
	/// グローバルステート。変更が入ったらExit/Enterが規定通り呼ばれる。
	/// </summary>
	/// <value>
	/// The state global.
	/// </value>
	public DRState<T> StateGlobal {
		set {
			// The old state's Exit runs before the new one is stored and before its Enter.
			if( this.stateGlobal != null ) {
				this.stateGlobal.Exit(this.owner);
			}
			
			// Assigning the same state again still runs Exit then Enter; null just exits.
			this.stateGlobal = value;
			if( this.stateGlobal != null ) {
				this.stateGlobal.Enter(this.owner);
			}

			return;
		}
		get { return this.stateGlobal; }
	}
	
	/// <summary>
	/// 現在のステート。変更が入ったらExit/Enterが規定通り呼ばれる。
	/// </summary>
	/// <value>
	/// The state current.
	/// </value>
	public DRState<T> StateCurrent {
		set { this.ChangeState(value); }
		get { return this.stateCurrent; }
	}
	
	/// <summary>
	/// State is the global.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	
	public bool isGlobal(DRState<T> state) {
		// Reference comparison; two instances with equal IDs are different states.
		return (this.stateGlobal == state);
	}

	/// <summary>
	/// Is the current.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	public bool isCurrent(DRState<T> state) {
		return (this.stateCurrent == state);
	}

	/// <summary>
	/// 現在のステートを更新する。
	/// </summary>
	public virtual void Update()
	{
		if( this.stateGlobal != null )
		{
			this.stateGlobal.Update(this.owner);
		}
		if( this.stateCurrent != null )
		{
			this.stateCurrent.Update(this.owner);
		}
	}
	
	/// <summary>
	/// ステートを変更する。  Exit/Enterも自動で呼ばれる。
	/// </summary>
	/// <param name='newState'>
	/// New state.
	/// </param>
	public void ChangeState(DRState<T> newState)
	{
		// Like the global setter, re-setting the current state restarts it and null leaves no
		// state active.
		if( this.stateCurrent != null ) {
			this.stateCurrent.Exit(this.owner);
		}
		
		this.stateCurrent = newState;
		
		if( this.stateCurrent != null ) {
			this.stateCurrent.Enter( this.owner);
		}
	}
	
	// 各ステート
	protected DRState<T> stateGlobal;
	protected DRState<T> stateCurrent;
	// このステートマシンの持ち主
	protected T owner;
}
