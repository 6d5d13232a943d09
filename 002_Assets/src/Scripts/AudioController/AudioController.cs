/*
 * Keeps one live audio component that plays background music on its own AudioSource and sound
 * effects on a child source. Static wrappers forward to that component and do nothing when none
 * exists. Awake claims the static slot, builds the child source, copies the static volumes in and
 * squares the 2D range, and OnDestroy clears the slot. Effects are skipped when they are beyond
 * the range in the X/Y plane from the main camera's listener, and a clip name may fire at most
 * OneFrameLimit one-shots per frame, a tally that LateUpdate clears. Switching music pushes the
 * displaced clip onto a stack, and stopping the current clip resumes the most recent stack entry
 * whose clip is still alive.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour
{
    // because cause "==null" issue, so don't typo
    // must check if(Instance != null) instead
    private static AudioController Instance;

    // cache the reference of the listener
    private AudioListener _listener;

    // cache the reference of the bgm audio source
    private AudioSource _bgmSource;

    // SEsource
    private AudioSource SESource;

    /// <summary>
    /// Distance limit in world units for positioned effects, where infinity disables the check.
    /// Awake squares it only once, so changes made after Awake move the gizmo circle but do not
    /// reach the squared copy used for culling.
    /// </summary>
    [HideInInspector]
    public float SoundRange_2DSound = float.PositiveInfinity;
    
    // cached the SoundRange_2DSound's Sqr value to get better performance
    private float SoundRangeSqr_2DSound = float.PositiveInfinity;

    /// <summary>
    /// Index table shared by the int overloads, which only act when HelpTools.ArrayBoundCheck
    /// accepts the index.
    /// </summary>
    public AudioClip[] clips = new AudioClip[0];

    /// <summary>
    /// Maximum one-shots of the same clip name per frame through Instance_PlaySE2D. With 2, a third
    /// request for the same name in one frame is dropped.
    /// </summary>
    public int OneFrameLimit = 2;

    /// <summary>
    /// Per-frame count of one-shot plays keyed by clip name, so distinct clips that share a name
    /// also share the budget. It is emptied in LateUpdate.
    /// </summary>
    private Dictionary<string, int> playedClip = new Dictionary<string, int>();
    
    // a stack that store BGMs, can be use to restore from a bgm that player were
    // playing before
    private List<AudioClipInfo> BGMStack = new List<AudioClipInfo>();

    /// <summary>
    /// Kept static so a volume set before any controller exists is kept and applied in Awake.
    /// </summary>
    private static float _bgmVolume = 0.5f;

    public static float BGMVolume
    {
        get { return _bgmVolume; }
        set
        {
            _bgmVolume = value;
            if (Instance != null)
                Instance.BGMSource.volume = _bgmVolume;
        }
    }

    /// <summary>
    /// Extra AudioSources for stoppable effects. Each is reused once it is idle and none is
    /// removed, so the list grows to the peak number of stoppable effects playing at once.
    /// </summary>
    private List<AudioSource> StopableSESourceList = new List<AudioSource>();


    private static float _seVolume = 0.5f;

    public static float SEVolume
    {
        get { return _seVolume; }
        set
        {
            _seVolume = value;

            if (Instance != null)
            {
                Instance.SESource.volume = _seVolume;

                // Stoppable sources are separate components, so each one needs the new volume as
                // well.
                foreach (AudioSource src in Instance.StopableSESourceList)
                    src.volume = _seVolume;
            }
            
            // NGuitool.PlayButtonClicked will play sound from a temporary AudioSource
            // so we also need to set the volume in NGUITools
            NGUITools.soundVolume = _seVolume;
        }
    }

    // when BGMSource was first called, the variable will become
    // the AudioSource go gameObject attached to
    private AudioSource BGMSource
    {
        get
        {
            if (_bgmSource == null)
                _bgmSource = GetComponent<AudioSource>();
            return _bgmSource;
        }
    }

    private void Awake()
    {
        // A second controller removes only this component, not its GameObject, and skips all
        // setup, so it never creates a child source.
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;

        // create a SE audio source
        GameObject go = new GameObject("SESource");
        // Effects get their own child source so that one-shots and their volume stay apart from
        // the music source on this object.
        SESource = go.AddComponent<AudioSource>();
        SESource.volume = SEVolume;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;

        // Applies any BGMVolume set before this instance existed.
        BGMSource.volume = BGMVolume;

        // Infinity is left as it is. A finite range is squared once so each call compares squared
        // lengths without a square root. Example: range 10 gives 100, and a sound at offset (6,9)
        // from the listener gives 36+81=117 > 100, so it is skipped.
        if (!float.IsPositiveInfinity(SoundRange_2DSound))
        {
            SoundRangeSqr_2DSound = SoundRange_2DSound * SoundRange_2DSound;
        }
    }

    private void Update()
    {
		
    }

    private void LateUpdate()
    {
        // Resets the per-clip tally once per frame, after the Update pass.
        playedClip.Clear();
    }

    private void OnDestroy()
    {
        // Clears the slot only if this is the live instance, so a duplicate destroyed in Awake
        // does not empty it.
        if (Instance == this)
            Instance = null;
    }


    /// <summary>
    /// Plays a one-shot on the shared effect source. A null clip does nothing.
    /// </summary>
    public void Instance_PlaySE2D(AudioClip ac, Vector3? position = null)
    {
        if (ac != null)
        {
            if(position != null)
            {
                // The listener is looked up on Camera.main once and then cached. If that camera
                // has no AudioListener, the distance check is skipped and the sound plays.
                if(_listener == null)
                    _listener = Camera.main.GetComponent<AudioListener>();

                if (_listener)
                {
                    // Both points are cast to Vector2, which drops Z, so depth never counts toward
                    // the distance.
                    if(((Vector2)_listener.transform.position - (Vector2)position.Value).sqrMagnitude > SoundRangeSqr_2DSound)
                    {
                        return;
                    }
                }
            }

            // With OneFrameLimit 2, the same name in one frame gives counts 1, 2, then 3. The
            // count of 3 is not stored and not played, so the stored count stays 2, and every
            // later call that frame also reaches 3 and is dropped.
            int playTime = 0;
            if (playedClip.TryGetValue(ac.name, out playTime))
            {
                ++playTime;

                if (playTime <= OneFrameLimit)
                    playedClip[ac.name] = playTime;
            }
            else
            {
                playTime = 1;
                playedClip.Add(ac.name, playTime);
            }

            if (playTime <= OneFrameLimit)
            {
                // PlayOneShot layers sounds on the single source, so these sounds cannot be
                // stopped one at a time.
                SESource.PlayOneShot(ac);
            }
        }
    }

    public void Instance_PlaySE2D(int index, Vector3? position = null)
    {
        if (HelpTools.ArrayBoundCheck(clips, index))
        {
            Instance_PlaySE2D(clips[index], position);
        }
    }

    /// <summary>
    /// Has no per-frame limit. Returns 0 when the sound is culled by range; otherwise it returns
    /// the instance ID of the source playing the clip, which Instance_StopSE2D needs.
    /// </summary>
    public int Instance_PlaySE2D_Stopable(AudioClip ac, Vector3? position = null)
    {
        if(position != null)
        {
            if(_listener == null)
                _listener = Camera.main.GetComponent<AudioListener>();

            if (_listener)
            {
                if(((Vector2)_listener.transform.position - (Vector2)position.Value).sqrMagnitude > SoundRangeSqr_2DSound)
                {
                    return 0;
                }
            }
        }

        // search for new source to play
        AudioSource Source = StopableSESourceList.Find(asrc => !asrc.isPlaying);

        // if didn't find a new source, add new source
        if (Source == null)
        {
            // New sources are added to the SESource child object, beside the one-shot source, and
            // start at the current SEVolume.
            Source = SESource.gameObject.AddComponent<AudioSource>();
            Source.volume = SEVolume;
            StopableSESourceList.Add(Source);
        }
        
        Source.clip = ac;
        Source.Play();

        // The ID stays the same when the source is reused, which is why the stop call also matches
        // on the clip.
        return Source.GetInstanceID();
    }

    public void Instance_StopSE2D(int audioSourceInstance, AudioClip ac)
    {
        // Both the source ID and the clip must match. If the source has since been reused for
        // another clip, nothing is stopped.
        AudioSource source = StopableSESourceList.Find(asrc => asrc.GetInstanceID() == audioSourceInstance && asrc.clip == ac);
        if (source != null)
        {
            source.Stop();
            // Clearing the clip keeps a later stop call with the same ID and clip from matching
            // this source again.
            source.clip = null;
        }
    }

    public void Instance_PlayBGM()
    {
        BGMSource.Play();
    }

    public void Instance_PlayBGM(int index)
    {
        Instance_PlayBGM(index, false);
    }

    public void Instance_PlayBGM(int index, bool isLoop)
    {
        if (HelpTools.ArrayBoundCheck(clips, index))
        {
            Instance_PlayBGM(clips[index], isLoop);
        }
    }

    public void Instance_PlayBGM(AudioClip ac)
    {
        Instance_PlayBGM(ac, true);
    }

    public void Instance_PlayBGM(AudioClip ac, bool isLoop)
    {
        BGMSource.loop = isLoop;
        // When the same clip is already assigned, only the loop flag changes and playback is not
        // restarted, even if it is paused or stopped.
        if (BGMSource.clip != ac)
        {
            // store the current clip so it can be restored later
            if (BGMSource.clip != null)
            {
                // The pushed entry keeps a weak reference, the name and the playback time, so a
                // later resume can continue from where the music left off.
                AudioClipInfo i = new AudioClipInfo();
                i.clip = new WeakReference(BGMSource.clip);
                i.clipName = BGMSource.clip.name;
                i.lastTime = BGMSource.time;
                // Equality is by clip name, so Remove drops an older entry with that name before
                // Add puts it on top, and the stack holds each name at most once.
                BGMStack.Remove(i);
                BGMStack.Add(i);
            }

            BGMSource.clip = ac;
            // A newly assigned clip always starts from the beginning.
            BGMSource.time = 0.0f;
            BGMSource.Play();
        }
    }

    public void Instance_StopBGM(AudioClip ac, bool ReplayLast)
    {
        // Acts only when ac is the clip currently assigned; otherwise the stack is untouched.
        if (BGMSource.clip == ac)
        {
            { // stop it
                BGMSource.clip = null;
                BGMSource.Stop();
            }

            // Pops entries until it finds one whose clip is still alive and discards dead entries
            // on the way. Example: for stack [A, B] with B's clip gone, it pops B, then pops and
            // resumes A.
            while (BGMStack.Count > 0)
            {
                AudioClipInfo i = BGMStack[BGMStack.Count - 1];
                BGMStack.RemoveAt(BGMStack.Count - 1);

                if (i.clip.IsAlive)
                {
                    BGMSource.clip = i.clip.Target as AudioClip;
                    // ReplayLast restarts the resumed clip from 0; otherwise playback continues at
                    // the saved time.
                    if (ReplayLast)
                        BGMSource.time = 0.0f;
                    else
                        BGMSource.time = i.lastTime;
                    BGMSource.Play();
                    break;
                }
            }
        }
    }

    public void Instance_StopBGM(int index, bool ReplayLast)
    {
        if (HelpTools.ArrayBoundCheck(clips, index))
        {
            Instance_StopBGM(clips[index], ReplayLast);
        }
    }

    public void Instance_PauseBGM()
    {
        BGMSource.Pause();
    }

    public static void PauseBGM()
    {
        if (Instance != null)
            Instance.Instance_PauseBGM();
    }

    public static void PlayBGM()
    {
        if (Instance != null)
            Instance.Instance_PlayBGM();
    }

    public static void PlayBGM(AudioClip ac, bool loop)
    {
        if (Instance != null)
            Instance.Instance_PlayBGM(ac, loop);
    }

    public static void PlayBGM(AudioClip ac)
    {
        if (Instance != null)
            Instance.Instance_PlayBGM(ac);
    }

    public static void PlayBGM(int index, bool loop)
    {
        if (Instance != null)
            Instance.Instance_PlayBGM(index, loop);
    }

    public static void PlayBGM(int index)
    {
        if (Instance != null)
            Instance.Instance_PlayBGM(index);
    }

    public static void PlaySE2D(int index, Vector3? position = null)
    {
        if (Instance != null)
            Instance.Instance_PlaySE2D(index, position);
    }

    public static void PlaySE2D(AudioClip ac, Vector3? position = null)
    {
        if (Instance != null)
            Instance.Instance_PlaySE2D(ac, position);
    }

    /// <summary>
    /// Returns null when no controller exists, which differs from the 0 returned when the sound is
    /// culled by range.
    /// </summary>
    public static int? PlaySE2D_Stopable(AudioClip ac, Vector3? position = null)
    {
        if (Instance != null)
            return Instance.Instance_PlaySE2D_Stopable(ac, position);

        return null;
    }

    public static void StopSE2D(int audioSourceInstance, AudioClip ac)
    {
        if (Instance != null)
            Instance.Instance_StopSE2D(audioSourceInstance, ac);
    }

    public static void StopBGM(int index, bool ReplayLast)
    {
        if (Instance != null)
            Instance.Instance_StopBGM(index, ReplayLast);
    }
    public static void StopBGM(AudioClip ac)
    {
        // Defaults to resuming the previous music at its saved time.
        StopBGM(ac, false);
    }
    public static void StopBGM(AudioClip ac, bool ReplayLast)
    {
        if (Instance != null)
            Instance.Instance_StopBGM(ac, ReplayLast);
    }

    /// <summary>
    /// Editor gizmo that draws the cull range as a circle around the listener. It is skipped while
    /// the range is infinite.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (!float.IsPositiveInfinity(SoundRange_2DSound))
        {
            if(_listener == null)
            {
                _listener = Camera.main.GetComponent<AudioListener>();
            }
            if (_listener)
            {
                Gizmos.DrawWireSphere((Vector2)_listener.transform.position, SoundRange_2DSound);
            }
        }
    }
    /// <summary>
    /// Stack entry for a displaced music clip. The clip is held only through a WeakReference, so
    /// the entry itself does not keep the clip object referenced.
    /// </summary>
    private class AudioClipInfo
    {
        public string clipName;
        public WeakReference clip;
        public float lastTime;
        /// <summary>
        /// Equality uses only clipName, so entries for two clips with the same name compare equal,
        /// and GetHashCode agrees with that.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is AudioClipInfo)
            {
                AudioClipInfo other = obj as AudioClipInfo;
                return this.clipName == other.clipName;
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return clipName.GetHashCode();
        }

    }
}
