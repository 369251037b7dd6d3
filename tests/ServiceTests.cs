/*
 * Drives the ad SDK manager and the audio manager through the test host and engine, and checks
 * what they print to the console and how their objects behave. The SDK test starts the host and
 * captures console output from startup. It then captures a burst of ad, toast, close and key
 * requests, loads a scene, checks that the manager survives as one instance, and requests quit.
 * The audio test builds cues under an inactive object, activates it, and steps engine frames to
 * check one-shot playback, duplicate blocking, music cross-fades, pausing and fading stops.
 */
using PowerTools;
using UnityEngine;
using Xunit;

public class ServiceTests : World
{
    [Fact]
    public void SdkManagerSetsUpPerChannelRequestsAdsAndSurvivesLoads()
    {
        // Output swaps Console.Out for a StringWriter only while the lambda runs, so this log
        // holds just what startup printed in the waited tenth of a second.
        string log = Output(() =>
        {
            Host.Start();
            Do("wait 0.1");
        });
        Assert.Contains("UInitMultipleNativeInterstitialAd", log);
        Assert.Contains("OPPO_REWARD_AD_ID", log);
        // The instance is kept so that it can be compared with what GetInstance returns after the
        // scene load below.
        SDKManager sdk = SDKManager.GetInstance();

        log = Output(() =>
        {
            // Several ad kinds and arguments are requested inside one capture, so a single log can
            // be checked for the banner show and close, the native and second interstitials, the
            // reward and a failure report.
            sdk.AdShowRequest_Unity(1, 0);
            sdk.AdShowRequest_Unity(2, 0);
            sdk.AdShowRequest_Unity(3, 3);
            sdk.AdShowRequest_Unity(4, 1);
            sdk.AdShowRequest_Unity(5, 5);
            sdk.ShowToast("hello");
            sdk.onAdClose("x");
            Do("key Escape");
        });
        Assert.Contains("UShowBanner()", log);
        Assert.Contains("UCloseBanner()", log);
        Assert.Contains("UShowMultipleNativeInterstitialAd(2)", log);
        Assert.Contains("UShowInterstitialAd2(1)", log);
        Assert.Contains("UShowReward(5)", log);
        Assert.Contains("onAdFailed", log);
        Assert.Contains("Toast: hello", log);
        Assert.Contains("onAdClose", log);
        Assert.Contains("OPPO\n", log);

        // Single fails on zero or on duplicate managers after the load, and Equal checks that the
        // survivor is the original instance.
        Do("tap Start", "wait 1");
        Assert.Single(Object.FindObjectsOfType<SDKManager>());
        Assert.Equal(sdk, SDKManager.GetInstance());
        sdk.Quit_Unity();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void VivoChannelSetsUpItsAdsAndShowsTheBanner()
    {
        // Make adds the component to an inactive object, so channel can be set before activation
        // wakes the manager.
        GameObject go = Make("Ads", typeof(SDKManager));
        go.GetComponent<SDKManager>().channel = "VIVO";
        go.SetActive(true);
        Assert.Equal("SDKManager", go.name);
        // Two seconds of host time are captured so that setup calls made after activation, such as
        // showing the banner, reach the log.
        string log = Output(() => Host.Wait(2f));
        Assert.Contains("UInitReward", log);
        Assert.Contains("VIVO_INTERSTITIAL_AD_ID_2", log);
        Assert.Contains("UInitBanner", log);
        Assert.Contains("UShowBanner()", log);
    }

    /// <summary>
    /// Builds a two-clip cue whose clips have 100 samples per second, so length 1 gives 100
    /// samples; the volume and pitch ranges let the test check that random picks stay inside them.
    /// </summary>
    static AudioCue Cue(string name, float length, Transform parent)
    {
        AudioCue cue = Make(name, typeof(AudioCue)).GetComponent<AudioCue>();
        cue.transform.SetParent(parent);
        cue.m_clips = new[] { AudioClip.Create(name + "A", (int)(length * 100), 1, 100, false), AudioClip.Create(name + "B", (int)(length * 100), 1, 100, false) };
        cue.m_volume = new MinMaxRange(0.2f, 0.4f);
        cue.m_pitch = new MinMaxRange(1.5f, 2f);
        return cue;
    }

    [Fact]
    public void AudioManagerPlaysCuesMusicFadesAndPauses()
    {
        GameObject go = Make("Audio", typeof(AudioManager));
        go.SetActive(true);
        AudioManager audio = AudioManager.Get;
        AudioCue shot = Cue("Shot", 1f, go.transform);
        shot.m_blockDuplicateDuration = 0.5f;
        Transform emitter = new GameObject("Emitter").transform;
        emitter.position = new Vector3(3f, 4f, 0f);

        AudioSource source = audio.Play(shot, emitter);
        Assert.Contains(source.clip, shot.m_clips);
        Assert.InRange(source.volume, 0.2f, 0.4f);
        Assert.InRange(source.pitch, 1.5f, 2f);
        Assert.Equal(emitter.position, source.transform.position);
        Assert.Equal(go.transform, source.transform.parent);
        // The immediate replay falls inside the half-second block and returns null, and a null cue
        // also returns null.
        Assert.Null(audio.Play(shot));
        Assert.Null(audio.Play((AudioCue)null));
        // After 0.6 s the block has lapsed, so playing by name succeeds; a pitch of at least 1.5
        // cuts the one-second clip to at most about 0.67 s, so by 0.7 s the first source is gone.
        Engine.Frame(0.6f);
        Assert.NotNull(SystemAudio.Play("Shot"));
        Engine.Frame(0.1f);
        Assert.False(source);

        AudioCue music = Cue("Music", 10f, go.transform);
        audio.PlayMusic(music, 1f);
        AudioSource first = go.transform.Find("MusicSource").GetComponent<AudioSource>();
        Assert.True(first.loop);
        // Time scale is zeroed while the fade still advances; halfway through a one-second fade
        // toward a volume of 0.2 to 0.4, the volume sits near 0.1 to 0.2.
        Time.timeScale = 0f;
        Engine.Frame(0.5f);
        Assert.InRange(first.volume, 0.05f, 0.25f);
        // Starting other music fades the first source out, and it has been destroyed 1.2 s later.
        audio.PlayMusic(Cue("Other", 10f, go.transform), 1f);
        Engine.Frame(1.1f);
        Engine.Frame(0.1f);
        Assert.False(first);
        AudioSource other = go.transform.Find("OtherSource").GetComponent<AudioSource>();
        audio.Pause(other);
        Engine.Frame(0.5f);
        Assert.True(other);
        float time = other.time;
        audio.Resume(other);
        Engine.Frame(0.1f);
        Assert.True(other.time > time);
        audio.StopMusic();
        Assert.False(other.isPlaying);

        // A 0.5 s fading stop is still playing at 0.3 s and has stopped by 0.6 s, and a null
        // source is ignored.
        AudioSource fading = SystemAudio.Play(music);
        audio.Stop(fading, 0.5f);
        audio.Stop(null);
        Engine.Frame(0.3f);
        Assert.True(fading.isPlaying);
        Engine.Frame(0.3f);
        Assert.False(fading.isPlaying);
        // Stopping through ref sets the caller's variable to null.
        SystemAudio.Stop(ref source, 0f);
        Assert.Null(source);
        Assert.True(SystemAudio.GetValid());
        music.Play();
        Assert.True(go.transform.Find("MusicSource").GetComponent<AudioSource>().isPlaying);
    }
}
