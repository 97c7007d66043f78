/*
 * Base for components holding one serialized target that subclasses update when data arrives.
 */
using UnityEngine;

/// <summary>
/// DRObserverクラスと同期する為のコンポーネントの基底クラス
/// </summary>
public abstract class DRObserverSyncComponentBase<T> : MonoBehaviour where T : Object
{
  [SerializeField] protected T refContent;
}
