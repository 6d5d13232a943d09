/*
 * Starts a music clip when the object is enabled and, if StopOnDisable is set, stops it on
 * disable. The clip comes either from this component's clip field or from the controller's clips
 * array by ClipIndex.
 */
using UnityEngine;


public class BGMTrigger : MonoBehaviour
{
    public bool ClipFromComponent = false;
    public bool StopOnDisable = false;

    public int ClipIndex = 0;
    public AudioClip clip = null;

    public bool Loop = true;
    public bool ReplayLast = true;

    void OnEnable()
    {
        if(ClipFromComponent)
        {
            if (clip != null)
                AudioController.PlayBGM(clip);
        }
        else
            AudioController.PlayBGM(ClipIndex, Loop);
    }

    void OnDisable()
    {
        if (StopOnDisable)
        {
            if (ClipFromComponent)
            {
                if (clip != null)
                    AudioController.StopBGM(clip, ReplayLast);
            }
            else
                AudioController.StopBGM(ClipIndex, ReplayLast);
        }
    }
}
