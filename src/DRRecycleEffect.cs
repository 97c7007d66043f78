/*
 * Wraps a pooled particle effect and keeps it reusable. The constructor caches the effect's
 * particle systems, mesh and texture animations and each system's start size, attaches a
 * DREffectPlayEndCheck bound to this wrapper, then deactivates the object. Callers place it with
 * Setup, which also assigns a time group, may change color, size or layer, and then call Play.
 * Despawn stops and clears the particles, restores their sizes, resets the mesh animations, runs
 * the one-shot callback and parks the object inactive under the recycle manager. Destroy drops
 * every reference and destroys the object.
 */
using UnityEngine;

public class DRRecycleEffect
{
	public DRRecycleEffect(GameObject eff)
	{
		// Activated before the component searches below, which by default skip inactive objects.
		if (!eff.activeSelf)
		{
			eff.SetActive(true);
		}

		Effect = eff;
		MyTransform = eff.transform;

		ParticleSystems = eff.GetComponentsInChildren<ParticleSystem>();
		ParticleMeshAnimations = eff.GetComponentsInChildren<ParticleMeshAnimation>();
		TextureOffsetAnimations = eff.GetComponentsInChildren<TextureOffsetAnimation>();

		if (ParticleSystems != null)
		{
			// These recorded sizes are the base that SetParticleStartSize scales and that Despawn
			// restores.
			DefaultParticleSize = new float[ParticleSystems.Length];
			for (int i = 0; i < ParticleSystems.Length; i++)
			{
				DefaultParticleSize[i] = ParticleSystems[i].startSize;
			}
		}

		// Initial local position, which Setup later replaces with a world position.
		MyTransform.localPosition = new Vector3(0f, 100f, 0f);

		// The check component gets this wrapper; Play enables and starts it, and Despawn disables
		// it.
		EffectPlayCheck = Effect.AddComponent<DREffectPlayEndCheck>();
		EffectPlayCheck.Setup(this);

		Effect.SetActive(false);
	}

	public GameObject Effect { get; private set; }
	public Transform MyTransform { get; private set; }
	public ParticleSystem[] ParticleSystems { get; private set; }
	public ParticleMeshAnimation[] ParticleMeshAnimations { get; private set; }
	public TextureOffsetAnimation[] TextureOffsetAnimations { get; private set; }

	private float[] DefaultParticleSize;

	private DREffectPlayEndCheck EffectPlayCheck;

	/// <summary>
	/// The callback is assigned per play; Despawn invokes it once and then clears it, so it must be
	/// set again before each play.
	/// </summary>
	public delegate void OnDespawnedDelegateFunc();

	// 再生が終わったら呼ばれるデリゲート
	public OnDespawnedDelegateFunc OnDespawnedDelegate { get; set; }

	// 色付け
	public Color EffectColor
	{
		// Write-only; it sets the start color on every particle system, which affects particles
		// emitted after the change.
		set
		{
			if (ParticleSystems == null)
			{
				return;
			}
			for (int i = 0; i < ParticleSystems.Length; i++)
			{
				ParticleSystems[i].startColor = value;
			}
		}
	}

	private DRTime.Group? TimeGroupValue;
	/// <summary>
	/// A null group follows the global Time.timeScale; otherwise DRTime supplies the group's scale.
	/// Particle playbackSpeed takes a snapshot of that scale at assignment, while the mesh and
	/// texture animations receive the group itself.
	/// </summary>
	public DRTime.Group? TimeGroup
	{
		get
		{
			return TimeGroupValue;
		}
		set
		{
			if (ParticleSystems != null)
			{
				float setTimeScale = value == null ? Time.timeScale : DRTime.GetTimeScale(value.Value);
				for (int i = 0; i < ParticleSystems.Length; i++)
				{
					ParticleSystems[i].playbackSpeed = setTimeScale;	// タイムスケールが変わった時にパーティクルのエミエッタレートが変わらない対策です
				}
			}
			if (ParticleMeshAnimations != null)
			{
				for (int i = 0; i < ParticleMeshAnimations.Length; i++)
				{
					ParticleMeshAnimations[i].TimeGroup = value;
				}
			}
			if (TextureOffsetAnimations != null)
			{
				for (int i = 0; i < TextureOffsetAnimations.Length; i++)
				{
					TextureOffsetAnimations[i].TimeGroup = value;
				}
			}

			TimeGroupValue = value;
		}
	}

	// 座標のみ
	public void Setup(DRTime.Group? timeGroup, Transform parent, Vector3 pos)
	{
		// The time group is applied first; the position is then set in world space after
		// reparenting, so the parent's transform does not offset it.
		TimeGroup = timeGroup;

		MyTransform.parent = parent;
		MyTransform.position = pos;
	}

	// 座標と向き
	public void Setup(DRTime.Group? timeGroup, Transform parent, Vector3 pos, Quaternion rotation)
	{
		TimeGroup = timeGroup;

		MyTransform.parent = parent;
		MyTransform.position = pos;
		MyTransform.rotation = rotation;
	}

	// パーティクルの初期の大きさを変更する
	public void SetParticleStartSize(float rate)
	{
		// The rate multiplies the recorded default, so calls do not compound: with a default of 1,
		// rate 2 followed by rate 0.5 gives 0.5, not 1.
		for (int i = 0; i < ParticleSystems.Length; i++)
		{
			ParticleSystems[i].startSize = DefaultParticleSize[i] * rate;
		}
	}

	// レイヤーを設定する
	public void SetLayer(int layer)
	{
		// Only the particle systems' own objects get the new layer; other objects in the hierarchy
		// keep theirs.
		for (int i = 0; i < ParticleSystems.Length; i++)
		{
			ParticleSystems[i].gameObject.layer = layer;
		}
	}

	// 再生
	public void Play(bool isIgnoreTimeScale = false)
	{
		// Each system is rewound to time 0 and played together with its child systems.
		Effect.SetActive(true);

		for (int i = 0; i < ParticleSystems.Length; i++)
		{
			ParticleSystems[i].time = 0.0f;
			ParticleSystems[i].Play(true);
		}

		// The end check is re-enabled and started, and isIgnoreTimeScale is passed on to it.
		EffectPlayCheck.enabled = true;
		EffectPlayCheck.Play(isIgnoreTimeScale);

		// The flag marks the effect as played and not yet despawned; Despawn acts only while it is
		// set, so repeated calls do nothing.
		IsDespawn = true;
	}

	private bool IsDespawn;

	public void Despawn()
	{
		// すでに消えた後だったらなにもしない
		if (!IsDespawn)
		{
			return;
		}
		if (Effect == null)
		{
			return;
		}
		
		IsDespawn = false;

		for (int i = 0; i < ParticleSystems.Length; i++)
		{
			// Clear removes live particles, Stop halts emission, and the start size then drops any
			// scaling from SetParticleStartSize.
			ParticleSystems[i].Clear(true);
			ParticleSystems[i].Stop(true);
			ParticleSystems[i].startSize = DefaultParticleSize[i];
		}

		if (ParticleMeshAnimations != null)
		{
			for (int i = 0; i < ParticleMeshAnimations.Length; i++)
			{
				ParticleMeshAnimations[i].ResetAnimation();
			}
		}

		// The callback runs after the particles are reset but before reparenting and deactivation,
		// and it is cleared so it fires once per play.
		if (OnDespawnedDelegate != null)
		{
			OnDespawnedDelegate();
			OnDespawnedDelegate = null;
		}

		// The effect returns under the recycle manager with identity rotation, ready for the next
		// Setup.
		MyTransform.parent = DRObjectRecycleManager.Inst.transform;
		MyTransform.rotation = Quaternion.identity;

		EffectPlayCheck.enabled = false;
		Effect.SetActive(false);
	}

	public void Destroy()
	{
		// Once this runs the wrapper cannot be reused; a later Despawn returns early because
		// Effect is null.
		if (ParticleSystems != null)
		{
			for (int i = 0; i < ParticleSystems.Length; i++)
			{
				ParticleSystems[i] = null;
			}
			ParticleSystems = null;
		}
		if (ParticleMeshAnimations != null)
		{
			for (int i = 0; i < ParticleMeshAnimations.Length; i++)
			{
				ParticleMeshAnimations[i] = null;
			}
			ParticleMeshAnimations = null;
		}
		if (TextureOffsetAnimations != null)
		{
			for (int i = 0; i < TextureOffsetAnimations.Length; i++)
			{
				TextureOffsetAnimations[i] = null;
			}
			TextureOffsetAnimations = null;
		}
		MyTransform = null;
		GameObject.Destroy(Effect);
		Effect = null;
	}
}
