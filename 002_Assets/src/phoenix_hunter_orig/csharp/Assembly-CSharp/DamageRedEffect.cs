/*
 * Flashes the attached UITexture. TriggerEffect holds alpha at 100/255 for half a second, then
 * Update fades it linearly to zero at one unit per second, which takes about 0.39 seconds.
 */
using UnityEngine;

public class DamageRedEffect : MonoBehaviour
{
    private UITexture m_texture;

    private bool m_isTriggered;

    private float m_effectTimer;

    private float m_effectDuration = 0.5f;

    private float m_alpha;

    // Use this for initialization
    private void Start()
    {
        m_texture = GetComponent<UITexture>();
        m_texture.alpha = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_isTriggered)
        {
            m_alpha = 100.0f / 255.0f;
            SetAlpha(m_alpha);
            m_effectTimer += Time.deltaTime;
            // The timer resets only when the hold ends, so triggering again during a hold does not
            // extend it.
            if (m_effectTimer > m_effectDuration)
            {
                m_isTriggered = false;     
                m_effectTimer = 0;
            }
        }
        else
        {
            if (m_alpha > 0)
            {
                m_alpha -= Time.deltaTime;
                if (m_alpha<0)
                {
                    m_alpha = 0;
                }
                SetAlpha(m_alpha);
            }
        }
    }

    public void SetAlpha(float alpha)
    {
        if (m_texture == null)
        {
            return;
        }

        // Reactivates the object so that an inactive overlay still shows when alpha is set.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        m_texture.alpha = alpha;
    }

    public void TriggerEffect()
    {
        m_isTriggered = true;
    }
}
