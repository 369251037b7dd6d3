/*
 * Spins the object about m_axis at m_speed degrees per second while the component is enabled,
 * either incrementally per frame or as an absolute angle from game time.
 */
using UnityEngine;

public class RotationAnimator : MonoBehaviour
{
    #region Fields
    public bool m_clockSynchronised = false;
    public Vector3 m_axis = Vector3.up;
    public float m_speed = 360f;
    #endregion

    public void Play()
    {
        enabled = true;
    }

    public void Stop(bool reset)
    {
        enabled = false;
        if (reset)
        {
            transform.localRotation = Quaternion.AngleAxis(0f, m_axis);
        }
    }

    void Update()
    {
        if (m_clockSynchronised)
        {
            // Setting the angle from Time.time keeps instances with the same speed in phase; at
            // 360 and 2.25 seconds the angle is 810 degrees, one quarter turn.
            transform.localRotation = Quaternion.AngleAxis(m_speed * Time.time, m_axis);
        }
        else
        {
            // The axis is treated in world space here, but as a local axis in the
            // clock-synchronised branch.
            transform.Rotate(m_axis, m_speed * Time.deltaTime, Space.World);
        }
    }
}
