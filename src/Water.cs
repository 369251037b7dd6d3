using UnityEngine;

using PowerTools;

public class Water : MonoBehaviour
{
    public SpriteAnim m_spriteAnim;                         //Current sprite animation

    public AnimationClip m_waveAnimation;                     //Wave animation

    public MinMaxRange m_initialDelay = new MinMaxRange(3.0f, 5.0f);                     //After being placed how long should we wait before initially playing the wave
    public MinMaxRange m_playDelay = new MinMaxRange(3.0f, 5.0f);                       //After starting the wave anim how long before we play the wave animation again

    private float m_playTimer = 0.0f;                       //Current play timer

    //------------------
    //Unity Funcs
    //------------------

    void Awake()
    {
        // Each tile draws its own first delay, so tiles placed together don't wave in step.
        m_playTimer = m_initialDelay.GetRandomFloat();
    }

    void Update()
    {
        m_playTimer -= Time.deltaTime;
        // Time below zero is dropped rather than carried into the next delay.
        if (m_playTimer < 0.0f)
        {            
            m_spriteAnim.Play(m_waveAnimation, 1f);
            m_playTimer = m_playDelay.GetRandomFloat();
        }
    }
}
