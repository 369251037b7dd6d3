/*
 * Plays a one-shot effect: on Awake it sends its AudioCue to the AudioManager when one exists,
 * then destroys its own GameObject once its SpriteAnim stops playing.
 */
using PowerTools;
using UnityEngine;

public class Effect : MonoBehaviour
{
    private SpriteAnim m_spriteAnim;
    private AudioCue m_audioCue;

    private void Awake()
    {
        m_spriteAnim = GetComponent<SpriteAnim>();
        m_audioCue = GetComponent<AudioCue>();
        
        if(Singleton<AudioManager>.Instance) {
            Singleton<AudioManager>.Get.Play(m_audioCue);
        }
    }

    private void Update()
    {
        if (!m_spriteAnim.Playing)
        {
            Destroy(gameObject);
        }
    }
}
