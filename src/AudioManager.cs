using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays AudioCues on sources of its own, one music source with fades, and removes finished sources.
/// Cues played by name are the manager's children.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private class Fade
    {
        public AudioSource m_source;
        public float m_from;
        public float m_to;
        public float m_duration;
        public float m_time;
        public bool m_stopAtEnd;
    }

    private AudioSource m_musicSource;
    private List<AudioSource> m_sources = new List<AudioSource>();
    private List<AudioSource> m_paused = new List<AudioSource>();
    private List<Fade> m_fades = new List<Fade>();
    private Dictionary<AudioCue, float> m_lastPlayed = new Dictionary<AudioCue, float>();

    private void Awake()
    {
        SetSingleton();
    }

    /// <summary>
    /// Returns null for a null cue, or for a cue played again within its m_blockDuplicateDuration.
    /// </summary>
    public AudioSource Play(AudioCue cue, Transform emitter = null)
    {
        if (cue == null)
        {
            return null;
        }

        float lastPlayed;
        if (m_lastPlayed.TryGetValue(cue, out lastPlayed) && Time.unscaledTime - lastPlayed < cue.m_blockDuplicateDuration)
        {
            return null;
        }
        m_lastPlayed[cue] = Time.unscaledTime;

        AudioSource source = new GameObject(cue.name + "Source", typeof(AudioSource)).GetComponent<AudioSource>();
        source.transform.SetParent(transform, false);
        if (emitter)
        {
            source.transform.position = emitter.position;
        }
        source.clip = Util.GetRandomArrayValue(cue.m_clips);
        source.volume = cue.m_volume.GetRandomFloat();
        source.pitch = cue.m_pitch.GetRandomFloat();
        source.loop = cue.m_loop;
        source.priority = cue.m_priority;
        source.Play();
        m_sources.Add(source);
        return source;
    }

    public AudioSource Play(string cueName)
    {
        Transform cue = transform.Find(cueName);
        if (cue == null)
        {
            Debug.LogWarning("AudioManager - No cue named " + cueName);
            return null;
        }
        return Play(cue.GetComponent<AudioCue>());
    }

    public void PlayMusic(AudioCue cue, float fadeTime = 1f)
    {
        StopMusic(fadeTime);
        m_musicSource = Play(cue);
        if (m_musicSource)
        {
            m_musicSource.loop = true;
            StartFade(m_musicSource, 0f, m_musicSource.volume, fadeTime, false);
        }
    }

    public void StopMusic()
    {
        StopMusic(0f);
    }

    private void StopMusic(float fadeTime)
    {
        Stop(m_musicSource, fadeTime);
        m_musicSource = null;
    }

    public void Stop(AudioSource source, float fadeTime = 0f)
    {
        if (source == null)
        {
            return;
        }
        m_paused.Remove(source);
        StartFade(source, source.volume, 0f, fadeTime, true);
    }

    public void Pause(AudioSource source)
    {
        source.Pause();
        m_paused.Add(source);
    }

    public void Resume(AudioSource source)
    {
        m_paused.Remove(source);
        source.UnPause();
    }

    private void StartFade(AudioSource source, float from, float to, float duration, bool stopAtEnd)
    {
        m_fades.RemoveAll(x => x.m_source == source);
        if (duration <= 0f)
        {
            source.volume = to;
            if (stopAtEnd)
            {
                source.Stop();
            }
            return;
        }
        source.volume = from;
        m_fades.Add(new Fade { m_source = source, m_from = from, m_to = to, m_duration = duration, m_stopAtEnd = stopAtEnd });
    }

    private void Update()
    {
        // Fades run on unscaled time, so they finish while the game is paused.
        foreach (Fade fade in m_fades.ToArray())
        {
            fade.m_time += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(fade.m_time / fade.m_duration);
            if (fade.m_source)
            {
                fade.m_source.volume = Mathf.Lerp(fade.m_from, fade.m_to, t);
                if (t >= 1f && fade.m_stopAtEnd)
                {
                    fade.m_source.Stop();
                }
            }
            if (t >= 1f)
            {
                m_fades.Remove(fade);
            }
        }

        foreach (AudioSource source in m_sources.ToArray())
        {
            if (!source || (!source.isPlaying && !m_paused.Contains(source)))
            {
                m_sources.Remove(source);
                if (source)
                {
                    Destroy(source.gameObject);
                }
            }
        }
    }
}
