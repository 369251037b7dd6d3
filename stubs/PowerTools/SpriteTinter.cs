// Stand-in for PowerTools' SpriteTinter (written from its callers, not PowerTools' code): flashes its
// SpriteRenderer between a colour and its own.
using UnityEngine;

namespace PowerTools
{
    public class SpriteTinter : MonoBehaviour
    {
        public class FlashTintData
        {
            public Color m_colour;
            public float m_duration;
            public float m_rate;
        }

        SpriteRenderer m_renderer;
        Color m_ownColour;
        FlashTintData m_flash;
        float m_time;

        public void StartFlash(FlashTintData flash)
        {
            m_renderer = GetComponent<SpriteRenderer>();
            if (m_flash == null)
            {
                m_ownColour = m_renderer.color;
            }
            m_flash = flash;
            m_time = 0f;
            m_renderer.color = flash.m_colour;
        }

        void Update()
        {
            if (m_flash == null)
            {
                return;
            }
            m_time += Time.deltaTime;
            if (m_time >= m_flash.m_duration)
            {
                m_renderer.color = m_ownColour;
                m_flash = null;
            }
            else
            {
                bool flashOn = Mathf.FloorToInt(m_time / m_flash.m_rate) % 2 == 0;
                m_renderer.color = flashOn ? m_flash.m_colour : m_ownColour;
            }
        }
    }
}
