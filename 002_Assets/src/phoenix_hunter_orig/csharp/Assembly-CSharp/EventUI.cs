using UnityEngine;

/// <summary>
/// Only holds a texture set in the Inspector. It has no behaviour of its own.
/// </summary>
public class EventUI : MonoBehaviour
{
    [SerializeField]
    private UITexture mainTexture;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
