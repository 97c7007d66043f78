/*
 * Base for components that rewrite a particle system's mesh. Awake copies the mesh and then calls
 * the subclass hooks AwakeEffect and UpdateEffect once. LateUpdate repeats UpdateEffect while the
 * system plays. Once the system stops, it disables itself until a subclass sets
 * isMeshEffectEnabled again.
 */
using UnityEngine;

public class A_ParticleMeshEffect : MonoBehaviour
{
    protected ParticleSystemRenderer currentParticleRenderer;
    protected Mesh currentParticleMesh;
    protected bool isMeshEffectEnabled;

    void Awake()
    {
        init();
        AwakeEffect();
        UpdateEffect();
    }
    void LateUpdate()
    {
        if (!isMeshEffectEnabled)
        {
            return;
        }

        if (particleSystem.isPlaying)
        {
            UpdateEffect();
        }
        else
        {
            isMeshEffectEnabled = false;
        }        
    }

    protected virtual void AwakeEffect()
    {
    }
    protected virtual void UpdateEffect()
    {
    }

    private void init()
    {
        currentParticleRenderer = this.renderer as ParticleSystemRenderer;
        if (currentParticleRenderer == null)
        {
            Destroy(this);
        }

        // The original mesh is kept for reading and the renderer draws a copy, so each frame is
        // rebuilt from unmodified vertices.
        currentParticleMesh = currentParticleRenderer.mesh;
        currentParticleRenderer.mesh = Instantiate(currentParticleRenderer.mesh) as Mesh;
        if (currentParticleRenderer.mesh == null)
        {
            Destroy(this);
        } 

        isMeshEffectEnabled = true;
    }

	protected Vector3 ConvertVector4ToVector3(Vector4 vec)
    {
        return new Vector3(vec.x, vec.y, vec.z);
    }
    protected Vector4 ConvertVector3ToVector4(Vector3 vec)
    {
        // A w of 1 lets a matrix's translation column apply.
        return new Vector4(vec.x, vec.y, vec.z, 1);
    }
}
