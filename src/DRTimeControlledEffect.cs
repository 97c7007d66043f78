/*
 * Keeps the playback speed and pause state of the particle systems in its children in step with
 * TimeGroup's time scale. It acts only on frames where that scale changes.
 */
using UnityEngine;

public class DRTimeControlledEffect : MonoBehaviour
{
    private ParticleSystem[] _particleSystems;

    private float _lastTimeScale = 1.0f;

    // Timeスクリプトのどのグループの影響を受けるか.
    public DRTime.Group TimeGroup { get; set; }

    void Start()
    {
        _particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        float timeScale = DRTime.GetTimeScale(TimeGroup);

        // _lastTimeScale starts at 1, so a group already at 1 leaves the systems untouched. For
        // example, 1→0 pauses them and 0→0.5 resumes them at half speed.
        if (timeScale != _lastTimeScale)
        {
            _lastTimeScale = timeScale;

            bool pause = timeScale == 0.0f;

            foreach (var particleSystem in _particleSystems)
            {
                particleSystem.playbackSpeed = timeScale;

                if (pause != particleSystem.isPaused)
                {
                    if (pause)
                    {
                        particleSystem.Pause(true);
                    }
                    else
                    {
                        particleSystem.Play(true);
                    }
                }
            }
        }
    }
}
