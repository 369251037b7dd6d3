/*
 * Estimates frames per second from wall-clock time between Update calls and refreshes m_fps about
 * every half second.
 */
using UnityEngine;

public class FPSCounter : Object
{
	float m_updateRate = 0.5f;

	public float m_fps;
	int m_frameCount;
	float m_dt;
	System.DateTime m_lastFrame;

	public void Update()
	{
		m_frameCount++;
		System.DateTime utcNow = System.DateTime.UtcNow;
		System.TimeSpan timeSpan = utcNow.Subtract(m_lastFrame);
		m_lastFrame = utcNow;
		float dt = (float)timeSpan.TotalMilliseconds / 1000.0f;

		m_dt += dt;

		if (m_dt > m_updateRate)
        {
			// For example, 30 frames counted in the window gives 60.
			m_fps = m_frameCount / m_updateRate;
			m_frameCount = 0;
			m_dt = m_dt % m_updateRate;
        }


	}
}
