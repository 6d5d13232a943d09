/*
 * Plays one effect at this object's position on enable and another on disable, through the static
 * AudioController calls. With StopWhenDisable, the enable clip goes through the stoppable path,
 * and the returned source ID is kept so that OnDisable can stop that exact playback.
 */
using UnityEngine;

public class BaseAudioPlayer : MonoBehaviour
{
    [SerializeField]
    protected bool StopWhenDisable = false;

    [SerializeField]
    protected AudioClip onEnable;

    /// <summary>
    /// Null when no controller existed at enable time, and then OnDisable skips the stop.
    /// </summary>
    protected int? onEnableAudioSourceInstance;

    [SerializeField]
    protected AudioClip onDisable;

    protected virtual void OnEnable()
    {
        if (onEnable != null)
        {
            if(StopWhenDisable)
                onEnableAudioSourceInstance = AudioController.PlaySE2D_Stopable(onEnable, transform.position);
            else
                AudioController.PlaySE2D(onEnable, transform.position);
        }
    }

    protected virtual void OnDisable()
    {
        if (onDisable != null)
        {
            AudioController.PlaySE2D(onDisable, transform.position);
        }

        if(StopWhenDisable && onEnableAudioSourceInstance != null)
        {
            AudioController.StopSE2D(onEnableAudioSourceInstance.Value, onEnable);
        }
    }
}
