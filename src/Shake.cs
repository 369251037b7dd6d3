/*
 * Jitters a target's local position for a set time. Play records the resting position and the
 * strength. Each Update offsets the target by a shrinking intensity with a random sign per axis,
 * and restores the resting position when time runs out.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
    [SerializeField]
    Transform m_target = null;

    Vector3 m_originalPosition;
    Vector3 m_intensity;
    float m_duration;

    [SerializeField]
    float m_falloff = 5.0f;

    public void Play(Vector3 intensity, float duration)
    {
        m_originalPosition = m_target.localPosition;
        m_intensity = intensity;
        m_duration = duration;
    }

    private void Update()
    {
        if(m_duration > 0.0f)
        {
            m_duration -= Time.deltaTime;
            // With a falloff of 5 and a 0.02 s frame, the intensity keeps 90% of its value each
            // frame.
            m_intensity = Vector3.Lerp(m_intensity, Vector3.zero, m_falloff * Time.deltaTime);

            float xMult = Util.CoinFlip() ? -1 : 1;
            float yMult = Util.CoinFlip() ? -1 : 1;
            float zMult = Util.CoinFlip() ? -1 : 1;
            m_target.localPosition = m_originalPosition + new Vector3(xMult * m_intensity.x, yMult * m_intensity.y, zMult * m_intensity.z);

            if (m_duration <= 0.0f)
            {
                m_target.localPosition = m_originalPosition;
            }
        }
    }
}
