/*
 * Once a second, checks the child ParticleSystems found at Start and destroys the object when none
 * is playing or paused.
 */
using UnityEngine;

/// <summary>
/// パーティクルが全てなくなったら破棄するのに使用するコンポーネント.
/// </summary>
public class DRParticleAutoDestructComp : MonoBehaviour
{
	public ParticleSystem[] Particles { get; protected set; }

	private void Start()
	{
		Particles = gameObject.GetComponentsInChildren<ParticleSystem>();

		InvokeRepeating("CheckParticlePlayEnd", 0.0f, 1.0f);
	}

	private void CheckParticlePlayEnd()
	{
		if (Particles == null) return;

		// With no particle systems, canDestruct stays false, so the object is never destroyed.
		bool canDestruct = false;
		for (int n = 0; n < Particles.Length; n++)
		{
			if (Particles[n].isPlaying || Particles[n].isPaused)
			{
				canDestruct = false;
				break;
			}

			canDestruct = true;
		}

		if (canDestruct)
		{
			Destroy(gameObject);
		}
	}
}
