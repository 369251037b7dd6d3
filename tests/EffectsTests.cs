/*
 * Builds small objects by hand and advances the engine clock to check the curve animators, shake,
 * water, sprite sorting, one-shot effects and the FPS counter. Each object is switched on with
 * SetActive only after its fields are set through Set or direct assignment, so its start-up code
 * sees the final values.
 */
using System.Threading;
using PowerTools;
using UnityEngine;
using Xunit;

public class EffectsTests : World
{
    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    [Fact]
    public void AnimatorsMoveTurnAndScaleAlongTheirCurves()
    {
        GameObject moving = Make("Moving", typeof(TranslationAnimator));
        // A linear curve with amount 2: after 0.5 s the object is at y 1, and once the curve ends
        // it stays at y 2.
        moving.GetComponent<TranslationAnimator>().Set("m_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("m_amount", 2f);
        GameObject fading = Make("Fading", typeof(AlphaAnimator));
        // After 0.5 s on a linear curve, this object sits at z 0.5 along its forward direction.
        fading.GetComponent<AlphaAnimator>().Set("m_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("m_direction", Vector3.forward);
        GameObject turning = Make("Turning", typeof(RotationAnimator));
        turning.GetComponent<RotationAnimator>().m_axis = Vector3.forward;
        // Turning at 90 degrees per second about z, the x axis points to (0.7071, 0.7071, 0) after
        // 0.5 s; == is used because Unity's Vector3 equality allows a small tolerance.
        turning.GetComponent<RotationAnimator>().m_speed = 90f;
        GameObject growing = Make("Growing", typeof(ScaleAnimator));
        // With a 0.25 s delay, at 0.5 s the linear curve is a quarter through, so the scale is 1 +
        // 2 × 0.25 = 1.5; after 2 s more it is 3.
        growing.GetComponent<ScaleAnimator>().Set("m_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("m_autoPlay", true)
            .Set("m_delay", 0.25f).Set("m_scaleStart", Vector3.one).Set("m_scaleEnd", new Vector3(3f, 3f, 3f));
        GameObject still = Make("Still", typeof(ScaleAnimator));
        still.GetComponent<ScaleAnimator>().Set("m_scaleStart", new Vector3(2f, 2f, 2f));
        foreach (GameObject go in new[] { moving, fading, turning, growing, still })
        {
            go.SetActive(true);
        }
        // Without autoplay the ScaleAnimator stays disabled and only applies its start scale of 2.
        Assert.False(still.GetComponent<ScaleAnimator>().enabled);
        Assert.Equal(new Vector3(2f, 2f, 2f), still.transform.localScale);

        Engine.Frame(0.25f);
        Engine.Frame(0.25f);
        Assert.Equal(new Vector3(0f, 1f, 0f), moving.transform.localPosition);
        Assert.Equal(new Vector3(0f, 0f, 0.5f), fading.transform.localPosition);
        Assert.True(turning.transform.rotation * new Vector3(1f, 0f, 0f) == new Vector3(0.7071f, 0.7071f, 0f));
        Assert.True(growing.transform.localScale == new Vector3(1.5f, 1.5f, 1.5f));
        Engine.Frame(2f);
        Assert.Equal(new Vector3(0f, 2f, 0f), moving.transform.localPosition);
        Assert.True(growing.transform.localScale == new Vector3(3f, 3f, 3f));

        // Stop(true) keeps the rotator from turning further and puts the scaler back to its start
        // scale of 1.
        turning.GetComponent<RotationAnimator>().Stop(true);
        Engine.Frame(1f);
        Assert.True(turning.transform.rotation * Vector3.up == Vector3.up);
        growing.GetComponent<ScaleAnimator>().Stop(true);
        Assert.Equal(Vector3.one, growing.transform.localScale);
    }

    [Fact]
    public void ShakeWaterSortAndEffectsRunOnTheirOwn()
    {
        GameObject shaken = new GameObject("Shaken", typeof(Shake));
        shaken.transform.localPosition = new Vector3(5f, 0f, 0f);
        // A shake of (1, 1, 1) over 0.5 s offsets x and y by 0.5 each after 0.1 s, then returns
        // exactly to (5, 0, 0).
        shaken.GetComponent<Shake>().Set("m_target", shaken.transform).Play(Vector3.one, 0.5f);
        Engine.Frame(0.1f);
        Assert.Equal(0.5f, Mathf.Abs(shaken.transform.localPosition.x - 5f), 3);
        Assert.Equal(0.5f, Mathf.Abs(shaken.transform.localPosition.y), 3);
        Engine.Frame(0.5f);
        Assert.Equal(new Vector3(5f, 0f, 0f), shaken.transform.localPosition);

        GameObject water = Make("Water", typeof(SpriteAnim), typeof(Water));
        AnimationClip wave = Assets.Clip("wave", 1f);
        water.GetComponent<Water>().m_spriteAnim = water.GetComponent<SpriteAnim>();
        water.GetComponent<Water>().m_waveAnimation = wave;
        water.SetActive(true);
        // The wave clip is not playing at 2.9 s but starts by 5.1 s after activation.
        Host.Wait(2.9f);
        Assert.False(water.GetComponent<SpriteAnim>().IsPlaying(wave));
        WaitFor(() => water.GetComponent<SpriteAnim>().IsPlaying(wave), 2.2f);

        GameObject sorted = new GameObject("Sorted", typeof(SpriteRenderer), typeof(SpriteSort));
        // At y -17.5 the SpriteSort gives sorting order 18.
        sorted.transform.position = new Vector3(0f, -17.5f, 0f);
        Engine.Frame(0.1f);
        Assert.Equal(18, sorted.GetComponent<SpriteRenderer>().sortingOrder);

        GameObject audio = Make("Audio", typeof(AudioManager));
        audio.SetActive(true);
        GameObject effect = Make("Boom", typeof(SpriteAnim), typeof(AudioCue), typeof(Effect));
        effect.GetComponent<SpriteAnim>().Set("m_defaultAnim", Assets.Clip("boom", 0.5f));
        // The AudioManager has a BoomSource child as soon as the effect is activated.
        effect.GetComponent<AudioCue>().m_clips = new[] { AudioClip.Create("boom", 100, 1, 100, false) };
        effect.SetActive(true);
        Assert.NotNull(audio.transform.Find("BoomSource"));
        Host.Wait(0.4f);
        // Unity's bool conversion of an Object shows that the effect exists at 0.4 s and is
        // destroyed by 0.6 s, after its 0.5 s clip.
        Assert.True(effect);
        Host.Wait(0.2f);
        Assert.False(effect);
    }

    [Fact]
    public void FpsCounterCountsFramesPerWindow()
    {
        // 60 updates about 10 ms apart suggest close to 100 frames per second; the range from 20
        // to 110 leaves room for sleep overshoot.
        FPSCounter counter = new FPSCounter();
        for (int i = 0; i < 60; i++)
        {
            counter.Update();
            Thread.Sleep(10);
        }
        Assert.InRange(counter.m_fps, 20f, 110f);
    }
}
