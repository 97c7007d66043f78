using UnityEngine;

/// <summary>
/// 各監視クラスの基底クラス
/// </summary>
public abstract class DRObserverBase<T> : MonoBehaviour where T : class
{
  private T content;

  /// <summary>
  /// Dataに紐づいている各コンポーネントのメソッド名
  /// </summary>
  protected abstract string ModifiedMessageMethod { get; }

	/// <summary>
	/// 更新を監知して紐づけたコンポーネントに更新を通知する為のメソッド
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
  public T Content
  {
    set
    {
      this.content = value;
      // Every component on this object and its children with the method name receives the new
      // value; missing receivers are ignored.
      this.gameObject.BroadcastMessage(this.ModifiedMessageMethod, this.content, SendMessageOptions.DontRequireReceiver);
    }

    get {return this.content; }
  }
}
