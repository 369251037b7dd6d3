/*
 * Scales m_target from m_scaleStart toward m_scaleEnd along a curve after an optional delay.
 * OnEnable falls back to the object's own transform and either starts the animation or snaps to
 * the start scale and disables itself.
 */
using UnityEngine;

public class ScaleAnimator : MonoBehaviour
{
    #region Fields
    [Header("Scale")]
    [SerializeField] private Transform m_target;

    [Header("Timing")]
    [SerializeField] private bool m_autoPlay;
    [SerializeField] private AnimationCurve m_curve;
    [SerializeField] private float m_delay;
    private float m_time = 0f;

    [SerializeField] private Vector3 m_scaleStart = Vector3.one;
    [SerializeField] private Vector3 m_scaleEnd = Vector3.one;

    [SerializeField] private float m_duration = 1f;
    #endregion

    public void Play(Vector3 scaleStart, Vector3 scaleEnd, float duration, float delay = 0f)
    {
        m_scaleStart = scaleStart;
        m_scaleEnd = scaleEnd;
        m_duration = duration;
        m_delay = delay;

        Play();
    }

    public void Play()
    {
        enabled = true;

        m_time = 0f;
        m_target.localScale = m_scaleStart;
    }

    public void Stop(bool reset)
    {
        enabled = false;
        if (reset)
        {
            float k = m_curve.Evaluate(0f);
            m_target.localScale = Vector3.Lerp(m_scaleStart, m_scaleEnd, k);
        }
    }

    void OnEnable()
    {
        if (m_target == null)
        {
            m_target = transform;
        }

        if (m_autoPlay)
        {
            Play();
        }
        else
        {
            m_target.localScale = m_scaleStart;
            enabled = false;
        }
    }

    void Update()
    {
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            if (m_delay < 0f)
            {
                // Time left over past the delay carries into the animation: a 0.1-second delay and
                // a 0.15-second frame leave m_time at 0.05.
                m_time += Mathf.Abs(m_delay);
            }
        }
        else
        {
            m_time += Time.deltaTime;
            
            // A zero duration jumps straight to the curve's value at 1.
            float k = m_duration > 0f ? m_time / m_duration : 1f;
            float animationWeight = m_curve.Evaluate(k);
            // Unclamped, so curve values outside 0 to 1 overshoot or undershoot the end scales.
            m_target.localScale = Vector3.LerpUnclamped(m_scaleStart, m_scaleEnd, animationWeight);
        }
    }
}
