/*
 * Keeps a particle system at real-time speed whatever Time.timeScale is. A nonzero scale is
 * cancelled by setting playback speed to its inverse (0.25 gives 4). At zero, the system is
 * simulated by hand with the real time since the last frame. With ApplyChildObjects set, Awake
 * first adds this component to each descendant that has a particle system.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviour
{
    public bool ApplyChildObjects;

    private ParticleSystem myParticleSystem;
    private float LastTime;

    void Awake()
    {
        applyChildObjects();

        myParticleSystem = particleSystem;
        if (myParticleSystem == null)
        {
            Debug.LogError("Particle System Not Found! " + gameObject.name);
            enabled = false;
            return;
        }

        if (Time.timeScale != 0f)
        {
            myParticleSystem.playbackSpeed = 1 / Time.timeScale; 
        }
        else
        {
            LastTime = Time.realtimeSinceStartup;
        }
    }

    void Update()
    {
        if (Time.timeScale != 0f)
        {
            myParticleSystem.playbackSpeed = 1 / Time.timeScale;
            // Kept current so that a switch to zero simulates only the time since this frame.
            LastTime = Time.realtimeSinceStartup;
        }
        else
        {
            float dif = Time.realtimeSinceStartup - LastTime;

            myParticleSystem.Simulate(dif, true, false);

            LastTime = Time.realtimeSinceStartup;
        }
    }

    private void applyChildObjects()
    {
        if (!ApplyChildObjects)
        {
            return;
        }

        SysGameObject.AllTransformVisit(transform, delegate(Transform obj)
        {
            if (obj.particleSystem != null
                && transform != obj)
            {
                obj.gameObject.AddComponent<ParticleIgnoreTimeScale>();
            }
        });
    }
}
