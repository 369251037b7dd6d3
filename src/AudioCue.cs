/*
 * Holds the clip, volume, pitch and priority settings for a sound and hands itself to the
 * AudioManager singleton, with an optional emitter transform.
 */
using UnityEngine;

public class AudioCue : MonoBehaviour
{
    #region Fields
    public AudioClip[] m_clips;
    public bool m_loop = false;
    public MinMaxRange m_volume = new MinMaxRange(1f, 1f);
    public MinMaxRange m_pitch = new MinMaxRange(1f, 1f);
    public int m_priority = 128;
    public float m_blockDuplicateDuration = -1f;
    #endregion

    public void Play()
    {
        // Passes a null emitter; the manager decides what that means.
        Singleton<AudioManager>.Get.Play(this, null);
    }

    public void Play(Transform emitter)
    {
        Singleton<AudioManager>.Get.Play(this, emitter);
    }
}
