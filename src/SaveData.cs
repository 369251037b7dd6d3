/*
 * Holds a name-keyed Hashtable of game values and moves it between fields and a binary file. Sync
 * reads or writes a value depending on the current SyncDirection, so the same Sync calls serve
 * both saving and loading; arrays and lists are stored as a count key plus one key per element,
 * and enums by name. LoadFile deserializes the table, switches to Load and compares the stored
 * version with the current one; SaveFile writes the current version keys into the table and then
 * serializes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class SaveData
{
    public enum SyncDirection
    {
        None,
        Save,
        Load
    }

    public enum LoadResult
    {
        New,
        Success,
        Error
    }

    public enum SaveResult
    {
        Success,
        Error
    }

    private SyncDirection m_syncDirection;
    private Hashtable m_data = new Hashtable();
    private bool m_update;
    private SaveVersion m_version = new SaveVersion();
    private SaveVersion m_currentVersion = new SaveVersion();

    public SaveData(SyncDirection syncDirection)
    {
        m_syncDirection = syncDirection;
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    public void Sync<T>(string name, ref T value, T defaultVal = default(T))
    {
        // Enum values go to SyncEnum in either direction, so they are stored as their names rather
        // than as enum objects.
        if (value != null && value.GetType().IsEnum)
        {
            SyncEnum(name, ref value, defaultVal);
        }
        else if (m_syncDirection == SyncDirection.Load)
        {
            if (m_data.ContainsKey(name))
            {
                // The stored object is cast to T, so a key saved with a different type throws
                // InvalidCastException.
                value = (T)m_data[name];
            }
            else
            {
                value = defaultVal;
            }
        }
        else
        {
            m_data[name] = value;
        }
    }

    public void SyncArray<T>(string name, ref T[] array)
    {
        // In Save mode the current length is written; in Load mode numElems becomes the stored
        // count, or 0 when absent, and the array is resized to it before its elements are read.
        int numElems = array.Length;
        Sync(name + ".count", ref numElems, 0);
        Array.Resize(ref array, numElems);

        for (int i = 0; i < numElems; ++i)
        {
            T elem = array[i];
            Sync(name + ".elem." + i, ref elem);
            array[i] = elem;
        }
    }

    public void SyncList<T>(string name, ref List<T> list)
    {
        int numElems = list.Count;
        Sync(name + ".count", ref numElems, 0);
        list.Resize(numElems);

        for (int i = 0; i < numElems; ++i)
        {
            T elem = list[i];
            Sync(name + ".elem." + i, ref elem);
            list[i] = elem;
        }
    }

    public bool IsUpdate()
    {
        return m_update;
    }

    public LoadResult LoadFile(string path)
    {
        if (File.Exists(path))
        {
            //open file
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(path, FileMode.Open);

            try
            {
                //read data
                m_data = (bf.Deserialize(file) as Hashtable);
            }
            catch (SerializationException e)
            {
                Debug.LogError("Failed to deserialise save game: " + e.ToString());
                return LoadResult.Error;
            }
            finally
            {
                //close file
                file.Close();
            }
        }
        else
        {
            Debug.Log("No save file detected, starting new game");
            return LoadResult.New;
        }

        // Direction is forced to Load so the version keys below come from the file; missing keys
        // give version 0.0.
        m_syncDirection = SyncDirection.Load;
        Sync("version.major", ref m_version.m_major, 0);
        Sync("version.minor", ref m_version.m_minor, 0);

        // CompareOther reports Greater when the current version is newer than the file's: a file
        // at 0.9 against current 1.0 gives Greater and marks the save for update.
        SaveVersion.CompareResult result = m_version.CompareOther(m_currentVersion);
        if (result == SaveVersion.CompareResult.Greater)
        {
            Debug.Log("Updating save from " + m_version + " to " + m_currentVersion);
            m_update = true;
        }
        else if (result == SaveVersion.CompareResult.Less)
        {
            Debug.LogError("Downgrading save from " + m_version + " to " + m_currentVersion + ". Data loss imminent!");
        }

        return LoadResult.Success;
    }

    public SaveResult SaveFile(string path)
    {
        int majorVersion = SaveVersion.cMajorSaveVersion;
        int minorVersion = SaveVersion.cMinorSaveVersion;
        Sync("version.major", ref majorVersion, 0);
        Sync("version.minor", ref minorVersion, 0);

        //save all data
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(path);
        try
        {
            bf.Serialize(file, m_data);
        }
        finally
        {
            file.Close();
        }

        return SaveResult.Success;
    }

    public SyncDirection GetSyncDirection()
    {
        return m_syncDirection;
    }

    void SyncEnum<T>(string name, ref T value, T defaultVal)
    {
        // On save the name from ToString is stored; on load the stored name is parsed back, and a
        // name not defined in T makes Enum.Parse throw.
        string stringValue = value.ToString();
        Sync(name, ref stringValue, defaultVal.ToString());
        value = (T)System.Enum.Parse(typeof(T), stringValue);
    }
}
