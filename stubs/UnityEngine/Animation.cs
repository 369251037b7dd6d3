// Stand-in for Unity's animation and audio (not Unity's code): clips with events, an Animator that
// plays them and sends their events, and audio sources on a device that makes no sound.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> m_events = new List<AnimationEvent>();

        public float length;
        public bool isLooping;

        public AnimationEvent[] events { get { return m_events.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            m_events.Add(evt);
        }

        /// <summary>
        /// The stand-in's own, for Animator and SpriteAnim: moves a play position on by delta, sending
        /// the events passed to target; returns the new time.
        /// </summary>
        public float Advance(float time, float delta, Component target, Func<bool> stillPlaying, bool upwards)
        {
            float end = time + delta;
            if (!isLooping || length <= 0f)
            {
                end = Mathf.Min(end, length);
            }
            float from = time;
            while (stillPlaying())
            {
                float to = Mathf.Min(end, length);
                foreach (AnimationEvent evt in m_events.Where(e => e.time > from && e.time <= to).ToList())
                {
                    if (stillPlaying())
                    {
                        if (upwards)
                        {
                            target.SendMessageUpwards(evt.functionName, evt.stringParameter, SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            target.SendMessage(evt.functionName, evt.stringParameter, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                if (!isLooping || length <= 0f || end < length)
                {
                    break;
                }
                end -= length;
                from = -1e-6f;
            }
            return end;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] AnimationClip m_clip;
        [NonSerialized] float m_time;

        internal override void OnEngineEnable()
        {
            m_clip = runtimeAnimatorController?.animationClips.FirstOrDefault();
            m_time = 0f;
        }

        public void Play(string stateName)
        {
            m_clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            m_time = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // This stub ignores layerIndex and plays a single clip. Its play position wraps at the
            // clip's end, so normalizedTime stays below 1 for a looping clip. In Unity the whole
            // part counts the loops, giving 2.5 halfway through the third pass.
            return new AnimatorStateInfo { normalizedTime = m_clip != null && m_clip.length > 0f ? m_time / m_clip.length : 0f };
        }

        internal override void Tick()
        {
            AnimationClip clip = m_clip;
            if (clip != null)
            {
                float time = clip.Advance(m_time, Time.deltaTime * speed, this, () => m_clip == clip && this, false);
                if (m_clip == clip)
                {
                    m_time = clip.isLooping && clip.length > 0f ? time % clip.length : time;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // This stub ignores channels and stream and stores no samples, only the name and
            // length. For example, 44100 samples at 22050 Hz give 2 seconds. Unity's clip holds
            // sample data.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public int priority = 128;
        [NonSerialized] bool m_playing;
        [NonSerialized] bool m_paused;
        [NonSerialized] float m_time;

        public bool isPlaying { get { return m_playing; } }

        public float time
        {
            get { return m_time; }
            set { m_time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
        }

        public void Play()
        {
            m_time = 0f;
            m_paused = false;
            m_playing = clip != null;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
        }

        public void Pause()
        {
            m_paused = m_playing;
            m_playing = false;
        }

        public void UnPause()
        {
            m_playing = m_paused;
            m_paused = false;
        }

        internal override void Tick()
        {
            if (!m_playing)
            {
                return;
            }
            m_time += Time.unscaledDeltaTime * pitch;
            if (m_time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    m_time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected string m_className;

        public AndroidJavaObject(string className)
        {
            m_className = className;
        }

        /// <summary>
        /// The game's activity is not rebuilt: each call is logged, and every ad show answers as an ad
        /// network that can't be reached, with onAdFailed sent to the SDKManager object.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + m_className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is Array array ? "[" + string.Join(", ", array.Cast<object>()) + "]" : a)) + ")");
            if (methodName.StartsWith("UShow"))
            {
                GameObject.Find("SDKManager")?.SendMessage("onAdFailed", "no ad network", SendMessageOptions.DontRequireReceiver);
            }
            else if (methodName == "UQuitGame")
            {
                Application.Quit();
            }
            else if (methodName == "showToast")
            {
                Console.WriteLine("Toast: " + args[0]);
            }
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>
        /// Unity reads the named static Java field. This stub reads nothing and casts a new object
        /// named after the field to T, which throws InvalidCastException for any T that
        /// AndroidJavaObject can't be cast to.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(fieldName);
        }
    }
}
