/*
 * Like the single-target base, but holds a serialized list of targets that subclasses pick by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DRObserverクラスと同期する為のコンポーネントの基底クラス
/// </summary>
public abstract class DRObserverSyncComponentListBase<T> : MonoBehaviour where T : Object
{
  [SerializeField] protected List<T> refContents;
}
