using System;
using UnityEngine;

public static class AnimatorExtensions
{
    /// <summary>
    /// Adds an event at the end of the animator's clip of that name, once: the clip is shared, so a
    /// later call with the same event leaves it as it is.
    /// </summary>
    public static void AddEventToAnimClipEnd(this Animator animator, string clipName, string functionName, string stringParameter)
    {
        AnimationClip clip = Array.Find(animator.runtimeAnimatorController.animationClips, x => x.name == clipName);
        if (clip == null)
        {
            Debug.LogWarning("AddEventToAnimClipEnd - No clip named " + clipName);
            return;
        }

        if (Array.Exists(clip.events, x => x.functionName == functionName && x.stringParameter == stringParameter && x.time == clip.length))
        {
            return;
        }

        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = clip.length;
        animationEvent.functionName = functionName;
        animationEvent.stringParameter = stringParameter;
        clip.AddEvent(animationEvent);
    }
}
