/*
 * Adds particle-driven sounds to BaseAudioPlayer. One clip plays on each particle collision
 * reported to this object. A repeating clip plays while the attached ParticleSystem is alive, at
 * most once every Interval seconds.
 */
using UnityEngine;

public class ParticleAudioPlayer : BaseAudioPlayer
{
    [SerializeField]
    AudioClip KeepPlayClip;

    [SerializeField]
    float Interval;

    float nextPlayTime = 0.0f;

    [SerializeField]
    AudioClip CollisionClip;

    ParticleSystem _cachedParticle;
    private ParticleSystem CachedParticle
    {
        get
        {
            if (!_cachedParticle)
                _cachedParticle = GetComponent<ParticleSystem>();
            return _cachedParticle;
        }
    }

    void OnParticleCollision(GameObject other)
    {
        if (CollisionClip)
        {
            AudioController.PlaySE2D(CollisionClip, transform.position);
        }
    }

    void Update()
    {
        // play keeping sound
        if (KeepPlayClip != null && Time.time > nextPlayTime && CachedParticle != null && CachedParticle.IsAlive())
        {
            AudioController.PlaySE2D(KeepPlayClip, transform.position);
            // The next play is scheduled from the current time, so with Interval 2 the clip sounds
            // at most every 2 seconds while particles live.
            nextPlayTime = Time.time + Interval;
        }
    }

    private void OnValidate()
    {
        if(KeepPlayClip != null)
        {
            // In the editor the interval is raised to at least the clip length, so repeats do not
            // overlap. A 3 second clip turns an Interval of 1 into 3.
            Interval = Mathf.Max(Interval, KeepPlayClip.length);
        }
    }
    
}
