/*
 * Singleton that saves and loads registered Saveables through one file under
 * Application.persistentDataPath. Save and Load each build a SaveData in the matching direction
 * and invoke a Sync(prefix, data) method on all MonoBehaviours of each Saveable's object, so
 * components mirror their state in both passes; Load reads the file before broadcasting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using MessengerExtensions;

public class SaveManager : Singleton<SaveManager>
{
    [SerializeField]
    private string m_filename = "data.sav";
    private List<Saveable> m_saveables = new List<Saveable>();

    public void AddSaveable(Saveable saveable)
    {
        m_saveables.Add(saveable);
    }

    public void RemoveSaveable(Saveable saveable)
    {
        m_saveables.Remove(saveable);
    }

    public void Save()
    {
        string filePath = GetFilePath();
        Debug.Log("Saving: " + filePath);

        SaveData data = new SaveData(SaveData.SyncDirection.Save);

        foreach (Saveable saveable in m_saveables)
        {
            saveable.BroadcastToAll("Sync", saveable.GetPrefix(), data);
        }

        data.SaveFile(filePath);
    }

    public void Load()
    {
        string filePath = GetFilePath();
        Debug.Log("Loading: " + filePath);

        SaveData data = new SaveData(SaveData.SyncDirection.Load);
        // The LoadResult is not checked, so after New or Error the Sync calls still run and keys
        // missing from the table fall back to their defaults.
        data.LoadFile(filePath);

        foreach (Saveable saveable in m_saveables)
        {
            saveable.BroadcastToAll("Sync", saveable.GetPrefix(), data);
        }
    }

    public void DeleteSave()
    {
        string filePath = GetFilePath();
        File.Delete(filePath);
        Debug.Log("Deleting: " + filePath);
    }

    private void Awake()
    {
        SetSingleton();
    }

    private string GetFilePath()
    {
        string persistantDataPath = Application.persistentDataPath;
        return persistantDataPath + Path.DirectorySeparatorChar + m_filename;
    }
}
