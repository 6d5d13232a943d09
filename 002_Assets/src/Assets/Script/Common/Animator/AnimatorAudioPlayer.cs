/*
 * Plays sound effects from an Animator, both for named animation events and for entering named
 * states. Start builds a map from lowercased tags to clips using the paired animTriggerTag and
 * clips arrays, and registers AnimStringTag with the AnimationEventReceiver. When stateNames is
 * non-empty, Start also hooks AnimatorStateChange to an AnimatorStateChangeObserver, adding one if
 * it is absent. OnDestroy undoes both registrations.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator), typeof(AnimationEventReceiver))]
public class AnimatorAudioPlayer : MonoBehaviour
{
    [SerializeField]
    public string[] animTriggerTag = new string[0];
    [SerializeField]
    public AudioClip[] clips = new AudioClip[0];
    [SerializeField]
    public string[] stateNames = new string[0];
    [SerializeField]
    public AudioClip[] stateClips = new AudioClip[0];

    /// <summary>
    /// Keys are lowercased tags, so lookups ignore case, and one tag can map to several clips.
    /// </summary>
    private Dictionary<string, List<AudioClip>> clipMap;
    private AnimatorStateChangeObserver observer;

    void Start()
    {
        IniDict();
        IniStateObserver();

        AnimationEventReceiver receiver = gameObject.GetComponentInChildren<AnimationEventReceiver>(true);
        receiver.RegisterEvent(AnimStringTag);
    }

    void OnDestroy()
    {
        AnimationEventReceiver receiver = gameObject.GetComponentInChildren<AnimationEventReceiver>(true);
        receiver.UnregisterEvent(AnimStringTag);
        if (observer)
        {
            observer.UnregisterStateChangeDelegate(AnimatorStateChange);
        }
    }

    void IniDict()
    {
        if(clipMap == null)
        {
            clipMap = new Dictionary<string, List<AudioClip>>();
        }
        clipMap.Clear();
        List<AudioClip> list;
        // Pairing stops at the shorter array. For example, tags {"Step","step","Jump"} with clips
        // {A,B} give "step" -> [A,B] and no entry for Jump.
        for (int i = 0; i < animTriggerTag.Length && i < clips.Length; i++)
        {
            if (!clipMap.TryGetValue(animTriggerTag[i].ToLower(), out list))
            {
                list = new List<AudioClip>();
                clipMap.Add(animTriggerTag[i].ToLower(), list);
            }
            list.Add(clips[i]);
        }
    }

    void IniStateObserver()
    {
        if (stateNames.Length > 0) {
            observer = GetComponent<AnimatorStateChangeObserver>();
            if (observer == null)
            {
                observer = gameObject.AddComponent<AnimatorStateChangeObserver>();
            }
            
            observer.RegisterStateChangeDelegate(AnimatorStateChange);
        }
    }


    void AnimStringTag(string tag)
    {
        List<AudioClip> list;
        // Lowercasing here matches the map keys, so "STEP" plays every clip listed under "step".
        if (clipMap.TryGetValue(tag.ToLower(), out list))
        {
            foreach (var a in list)
            {
                AudioController.PlaySE2D(a, transform.position);
            }
        }
    }


    void AnimatorStateChange(int layer, AnimatorStateInfo sInfo)
    {
        // Every index whose name matches plays its clip, so a repeated state name plays several
        // clips.
        for (int i = 0; i < stateNames.Length && i < stateClips.Length; i++)
        {
            if (sInfo.IsName(stateNames[i]))
            {
                AudioController.PlaySE2D(stateClips[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the map after Inspector edits during play mode, so tag changes take effect without
    /// restarting.
    /// </summary>
    void OnValidate()
    {
        if (Application.isPlaying)
        {
            IniDict();
        }
    }
}
