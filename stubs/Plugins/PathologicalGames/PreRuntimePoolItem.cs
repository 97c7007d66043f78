// Stand-in for the PathologicalGames PoolManager plug-in's PreRuntimePoolItem: marks an object placed in a pool before play.
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>Marks a GameObject as an item placed in a pool in the scene.</summary>
	public class PreRuntimePoolItem : MonoBehaviour
	{
	}
}
