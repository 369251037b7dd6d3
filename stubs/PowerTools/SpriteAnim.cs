// Stand-in for PowerTools' SpriteAnim (written from its callers, not PowerTools' code): plays an
// AnimationClip at a speed and sends the clip's events, as the crew's and cannon's sprite children
// need them to reach the scripts above them (Cannon.AnimFire, CrewMember.AnimSound).
using UnityEngine;

namespace PowerTools
{
    public class SpriteAnim : MonoBehaviour
    {
        [SerializeField] AnimationClip m_defaultAnim = null;

        AnimationClip m_clip;
        float m_time;
        float m_speed = 1f;

        public bool Playing { get; private set; }

        public void Play(AnimationClip clip, float speed = 1f)
        {
            m_clip = clip;
            m_speed = speed;
            m_time = 0f;
            Playing = clip != null;
        }

        public bool IsPlaying(AnimationClip clip)
        {
            return Playing && m_clip == clip;
        }

        void Start()
        {
            if (m_clip == null && m_defaultAnim != null)
            {
                Play(m_defaultAnim);
            }
        }

        void Update()
        {
            AnimationClip clip = m_clip;
            if (!Playing)
            {
                return;
            }
            m_time = clip.Advance(m_time, Time.deltaTime * m_speed, this, () => m_clip == clip && Playing && this, true);
            if (m_clip == clip && !clip.isLooping && m_time >= clip.length)
            {
                Playing = false;
            }
        }
    }
}
