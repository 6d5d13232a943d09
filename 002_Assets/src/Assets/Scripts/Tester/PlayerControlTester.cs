/*
 * Test harness for PlayerControl: it starts the player running, maps a left click to Jump(true)
 * and holding the right button to Slide, and uses Inspector toggles to start or stop running and
 * to grant a speed boost.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerControl))]
public class PlayerControlTester : MonoBehaviour
{
    [SerializeField]
    private bool Run;
    [SerializeField]
    private bool Sprint;

    private PlayerControl _cached;

    /// <summary>
    /// Lazy lookup, so OnValidate, which can run before Start, still finds the component.
    /// </summary>
    private PlayerControl cached
    {
        get
        {
            if (!_cached)
            {
                _cached = GetComponent<PlayerControl>();
            }
            return _cached;
        }
    }

    void Start()
    {
        cached.StartRunning();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            cached.Jump(true);
        }

        // Slide gets the button state every frame, so releasing the button passes false.
        cached.Slide(Input.GetMouseButton(1));
    }

    void OnValidate()
    {
        if (Run)
        {
            cached.StartRunning();
        }
        else
        {
            cached.StopRunning();
        }

        if (Sprint)
        {
            cached.GetSpeedBoostItem();
        }
    }
}
