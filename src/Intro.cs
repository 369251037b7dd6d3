/*
 * Plays the intro. Music and a narration cue start together, and an event added at the end of the
 * "Play" clip calls OnPlayFinished, which stops the narration and loads the Game scene. Holding
 * the left mouse button fast-forwards the animation fifteen times and pauses the narration.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
    [SerializeField]
    Animator m_animator;
    [SerializeField]
    AudioCue m_music;
    [SerializeField]
    AudioCue m_intro;

    AudioSource m_introSource;

    void Start()
    {
        AudioManager.Get.PlayMusic(m_music, 0.0f);
        m_introSource = AudioManager.Get.Play(m_intro);

        m_animator.AddEventToAnimClipEnd("Play", "OnPlayFinished", string.Empty);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (m_introSource)
            {
                AudioManager.Get.Pause(m_introSource);
            }
            m_animator.speed = 15.0f;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_introSource)
            {
                AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
                // On release the narration resumes at the matching point: normalizedTime 0.5 on a
                // 20 s clip seeks to 10 s. Past 95% it stays paused.
                if (state.normalizedTime <= 0.95f)
                {
                    AudioManager.Get.Resume(m_introSource);
                    m_introSource.time = state.normalizedTime * m_introSource.clip.length;
                }
            }
            m_animator.speed = 1.0f;
        }
    }

    public void OnPlayFinished()
    {
        AudioManager.Get.Stop(m_introSource, 0.0f);
        SceneManagerEx.Get.LoadScene("Game", SceneManagerEx.Transition.Skull);
    }
}
