/*
 * Holds progress bar and label references for loading; it has no behaviour.
 */
using UnityEngine;

public class LoadingProgessUI : MonoBehaviour
{
    public UIProgressBar ProgressBar;
    public UILabel CurrentProgressLabel;
    public UILabel FileCountLabel;

    void OnEnable()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
