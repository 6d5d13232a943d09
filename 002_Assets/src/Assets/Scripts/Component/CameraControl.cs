/*
 * Keeps the camera at Target's x plus an offset while holding its own y and z, so it follows the
 * target horizontally only. Each frame, Update runs one of three modes: a short shake started by
 * Shake, an eased change of the y offset started by SetCameraOffsetY, or plain following. Shake
 * takes priority and pauses any running transition until it ends.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public const float OFFSET_X = 0;
    public const float OFFSET_Y = -0.73f;

    public Transform Target;
    private float offset_x = 0;
    private float offset_y = OFFSET_Y;
    private float offset_z = -10;

    private Vector3 setPosition = Vector3.zero;
    private Vector3 shakeRange = new Vector3(0.2f, 0.2f, 1);
    private float shakingDuration = 0.1f;
    private float shakingTimer = 0;
    private float shakeSpeed = 50f;
    private bool m_isShakeMode = false;

    private float transitionOffsetY = 0;
    private bool m_isTransitionMode = false;

    private void Start()
    {

    }

    private void Update()
    {
        if (Target == null)
            return;

        if (m_isShakeMode == true)
        {
            Vector3 newPosition = setPosition;

            Vector2 shakePosition = SmoothRandom.GetVector2(shakeSpeed);
            Vector3 currentShakePosition = Vector3.Scale(shakePosition, shakeRange);

            newPosition.x = Target.position.x + offset_x + currentShakePosition.x;
            newPosition.y = offset_y + currentShakePosition.y;
            newPosition.z = offset_z;
            transform.position = newPosition;
            // Flipping the x range every frame makes successive shake offsets swing to alternate
            // sides.
            shakeRange = new Vector3(shakeRange.x * -1, shakeRange.y);

            shakingTimer += Time.deltaTime;
            if (shakingTimer > shakingDuration)
            {
                m_isShakeMode = false;
                shakingTimer = 0;
            }
        }
        else if (m_isTransitionMode == true)
        {
            // Each frame closes 20% of the remaining gap. Going from -0.73 to 0 gives -0.584, then
            // about -0.467, and after 20 frames the gap drops below 0.01, where the mode ends
            // without snapping exactly onto the target value.
            offset_y = 0.8f * offset_y + 0.2f * transitionOffsetY;

            if (Mathf.Abs((transitionOffsetY - offset_y)) < 0.01f)
            {
                m_isTransitionMode = false;
            }

            transform.position = new Vector3(Target.position.x + offset_x, offset_y, offset_z);
        }
        else
        {
            transform.position = new Vector3(Target.position.x + offset_x, offset_y, offset_z);

        }
    }

    public void Shake()
    {
        m_isShakeMode = true;
    }

    public void SetCameraOffsetY(float offsetY)
    {
        transitionOffsetY = offsetY;
        m_isTransitionMode = true;
    }
}
