/*
 * Relays an animation event name upward as a message, tolerating missing receivers.
 */
using UnityEngine;

public class AnimationEventBroadcaster : MonoBehaviour
{
    public void Broadcast(string eventName)
    {
        gameObject.SendMessageUpwards(eventName, SendMessageOptions.DontRequireReceiver);
    }
}
