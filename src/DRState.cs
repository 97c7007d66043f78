using UnityEngine;

/// <summary>
/// ステートマシンのステートクラス
/// </summary>
public class DRState<T>
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name='id'>
	/// State ID.
	/// </param>
	/// <param name='name'>
	/// State name.
	/// </param>
	public DRState(int id, string name)
	{
		// The ID is read back through ID; nothing here checks that it is unique.
		this.id = id;
		this.name = name;
	}
	
	/// <summary>
	/// ステートに入ったとき呼ばれる。
	/// </summary>
	/// <param name='owner'>
	/// Owner.
	/// </param>
	public virtual void Enter(T owner){}
	/// <summary>
	/// ステート中は毎フレーム呼ばれる。
	/// </summary>
	/// <param name='owner'>
	/// Owner.
	/// </param>
	public virtual void Update(T owner){}
	/// <summary>
	/// ステートから抜けるとき呼ばれる。
	/// </summary>
	/// <param name='owner'>
	/// Owner.
	/// </param>
	public virtual void Exit(T owner){}
	/// <summary>
	/// ステートの名前を返す。
	/// </summary>
	/// <value>
	/// The name.
	/// </value>
	public string Name {
		get { return this.name; }
	}
	/// <summary>
	/// ステート固有のIDを返す。
	/// </summary>
	/// <value>
	/// The ID.
	/// </value>
	public int ID {
		get { return this.id; }
	}
	
	private int id;
	private string name;
}
