/*
 * Offsets the object's local position along the public m_direction by m_amount times the curve,
 * sampled at elapsed time divided by m_duration.
 */
using UnityEngine;

public class TranslationAnimator : MonoBehaviour
{
    #region Fields
    [Header("Timing")]
    [SerializeField] private AnimationCurve m_curve;
    private float m_time = 0f;

    [Header("Translation")]
    public Vector3 m_direction = Vector3.up;
    [SerializeField] private float m_amount = 1f;

    [SerializeField] private float m_duration = 1f;
    #endregion

    void Update()
    {
        m_time += Time.deltaTime;
        
        // m_time is never reset, so k keeps growing past 1 after m_duration seconds.
        float k = m_time / m_duration;
        float animationValue = m_amount * m_curve.Evaluate(k);
        transform.localPosition = m_direction * animationValue;
    }
}
