/*
 * Changes one Animator parameter at random on a fixed interval: each Update past the scheduled
 * time draws a new bool, float or int value and writes it through the parameter's hash.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RandomAnimatorParameter : MonoBehaviour
{
    public ParameterType ParaType = ParameterType.Bool;
    public string ParaName = string.Empty;
    private int ParaHash;
    public float TimeInterval = 0.5f;
    public bool IgnoreTimeScale;
    private float nextChangeTime;
    [HideInInspector]
    public float paraMinValue;
    [HideInInspector]
    public float paraMaxValue = 1;
    [HideInInspector]
    public float boolRate = 0.5f;
    public enum ParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9,
    }

    /// <summary>
    /// realtimeSinceStartup ignores Time.timeScale, so the changes go on while the game is paused.
    /// </summary>
    private float currentTime { get { return IgnoreTimeScale ? Time.realtimeSinceStartup : Time.time; } }

    private Animator _cachAnimator;
    private Animator cachAnimator
    {
        get
        {
            if (!_cachAnimator)
            {
                _cachAnimator = GetComponent<Animator>();
            }
            return _cachAnimator;
        }
    }

    void Awake()
    {
        if (string.IsNullOrEmpty(ParaName))
        {
            Destroy(this);
        }
        ParaHash = Animator.StringToHash(ParaName);
    }

    void Start()
    {

    }

    void Update()
    {
        // With TimeInterval 0.5, a draw at 2.1 s schedules the next draw after 2.6 s.
        if (nextChangeTime < currentTime)
        {
            nextChangeTime = currentTime + TimeInterval;
            switch (ParaType)
            {
                case ParameterType.Bool:
                    // The value is true when the draw exceeds boolRate, so a boolRate of 0.8 gives
                    // true about 20% of the time.
                    cachAnimator.SetBool(ParaHash, UnityEngine.Random.Range(0f, 1f) > boolRate);
                    break;
                case ParameterType.Float:
                    cachAnimator.SetFloat(ParaHash, UnityEngine.Random.Range(paraMinValue, paraMaxValue));
                    break;
                case ParameterType.Int:
                    // The cast truncates, so a range of 0 to 3 yields 0, 1 or 2, and 3 only when
                    // the draw hits the maximum exactly.
                    cachAnimator.SetInteger(ParaHash, (int)UnityEngine.Random.Range(paraMinValue, paraMaxValue));
                    break;
            }
        }
    }
}
