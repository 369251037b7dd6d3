/*
 * Registers its object with SaveManager on Awake and unregisters on destroy; its prefix is passed
 * to each Sync call.
 */
using System;
using MessengerExtensions;
using UnityEngine;
[Serializable]
public class Saveable : MonoBehaviour
{
    [SerializeField]
    private string m_prefix = string.Empty;

    public string GetPrefix()
    {
        return m_prefix;
    }

    private void Awake()
    {
        Singleton<SaveManager>.Get.AddSaveable(this);
    }

    private void OnDestroy()
    {
        Singleton<SaveManager>.Get.RemoveSaveable(this);
    }
}
