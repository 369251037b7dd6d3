// Stand-in for PowerTools' SystemAudio (written from its callers, not PowerTools' code): plays and
// stops sounds through the game's AudioManager.
using UnityEngine;

namespace PowerTools
{
    public static class SystemAudio
    {
        public static AudioSource Play(AudioCue cue)
        {
            return GetValid() ? Singleton<AudioManager>.Get.Play(cue) : null;
        }

        public static AudioSource Play(string cueName)
        {
            return GetValid() ? Singleton<AudioManager>.Get.Play(cueName) : null;
        }

        public static void Stop(ref AudioSource source, float fadeTime)
        {
            if (GetValid())
            {
                Singleton<AudioManager>.Get.Stop(source, fadeTime);
            }
            source = null;
        }

        public static bool GetValid()
        {
            return Singleton<AudioManager>.HasInstance();
        }
    }
}
