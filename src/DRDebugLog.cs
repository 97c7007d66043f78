using UnityEngine;
using UI = UnityEngine.UI;

#pragma warning disable 168, 219 

/// <summary>
/// Empty component; attaching it has no effect.
/// </summary>
public class DRDebugLog : MonoBehaviour
{
}
