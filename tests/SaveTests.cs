/*
 * Round-trips component values through SaveManager and the data.sav file under the persistent data
 * path, checks how SaveData.LoadFile reports missing, broken, current, older and newer files, and
 * compares SaveVersion values. Progress has a private Sync method that the test never calls
 * itself; its values still survive Save and Load, keyed with the Saveable prefix "player.".
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : World
{
    class Progress : MonoBehaviour
    {
        public int m_level;
        public Gender m_gender;
        public string[] m_names = new string[0];
        public List<float> m_times = new List<float>();

        void Sync(string prefix, SaveData data)
        {
            // 1 is the value used when nothing is saved, as the Load after DeleteSave shows.
            data.Sync(prefix + "level", ref m_level, 1);
            data.Sync(prefix + "gender", ref m_gender);
            data.SyncArray(prefix + "names", ref m_names);
            data.SyncList(prefix + "times", ref m_times);
        }
    }

    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "data.sav"); } }

    [Fact]
    public void SaveLoadAndDeleteGoThroughSaveables()
    {
        Make("SaveManager", typeof(SaveManager)).SetActive(true);
        GameObject player = Make("Player", typeof(Saveable), typeof(Progress));
        player.GetComponent<Saveable>().Set("m_prefix", "player.");
        player.SetActive(true);
        Progress progress = player.GetComponent<Progress>();
        progress.m_level = 4;
        progress.m_gender = Gender.FEMALE;
        progress.m_names = new[] { "a", "b" };
        progress.m_times = new List<float> { 1.5f, 2.5f, 3.5f };

        // Load replaces the values changed after Save with the saved ones, including the array and
        // list lengths.
        SaveManager.Get.Save();
        progress.m_level = 9;
        progress.m_gender = Gender.MALE;
        progress.m_names = new[] { "x", "y", "z" };
        progress.m_times = new List<float> { 9f };
        SaveManager.Get.Load();

        Assert.Equal(4, progress.m_level);
        Assert.Equal(Gender.FEMALE, progress.m_gender);
        Assert.Equal(new[] { "a", "b" }, progress.m_names);
        Assert.Equal(new List<float> { 1.5f, 2.5f, 3.5f }, progress.m_times);

        // DeleteSave removes the file. A later Load resets the level to its default of 1 and
        // empties the list.
        SaveManager.Get.DeleteSave();
        Assert.False(File.Exists(SavePath));
        SaveManager.Get.Load();
        Assert.Equal(1, progress.m_level);
        Assert.Empty(progress.m_times);
    }

    [Fact]
    public void LoadFileReportsNewBrokenAndVersionedSaves()
    {
        File.Delete(SavePath);
        // A missing file gives New; a plain text file gives Error.
        Assert.Equal(SaveData.LoadResult.New, new SaveData(SaveData.SyncDirection.Load).LoadFile(SavePath));

        File.WriteAllText(SavePath, "not a save");
        Assert.Equal(SaveData.LoadResult.Error, new SaveData(SaveData.SyncDirection.Load).LoadFile(SavePath));

        // A file written by the current code loads with IsUpdate false. A hand-written version 0.0
        // gives true, and 2.0 gives false.
        SaveData old = new SaveData(SaveData.SyncDirection.Save);
        old.SaveFile(SavePath);
        SaveData same = new SaveData(SaveData.SyncDirection.Load);
        Assert.Equal(SaveData.LoadResult.Success, same.LoadFile(SavePath));
        Assert.False(same.IsUpdate());

        WriteVersion(0);
        Assert.True(Load(SavePath).IsUpdate());
        WriteVersion(2);
        SaveData newer = new SaveData(SaveData.SyncDirection.Load);
        Assert.Equal(SaveData.LoadResult.Success, newer.LoadFile(SavePath));
        Assert.False(newer.IsUpdate());
    }

    static void WriteVersion(int major)
    {
        using (FileStream file = File.Create(SavePath))
        {
            // The file holds only the two version keys, in a Hashtable serialized with
            // BinaryFormatter, and LoadFile still accepts it.
            new BinaryFormatter().Serialize(file, new Hashtable { { "version.major", major }, { "version.minor", 0 } });
        }
    }

    static SaveData Load(string path)
    {
        SaveData data = new SaveData(SaveData.SyncDirection.Load);
        data.LoadFile(path);
        return data;
    }

    [Fact]
    public void VersionsCompareByMajorThenMinor()
    {
        // CompareOther describes the other version relative to this one: a higher minor gives
        // Greater. Major is compared first, so 1.9 is Less than 2.0. ToString gives "major.minor".
        SaveVersion v10 = new SaveVersion();
        Assert.Equal(SaveVersion.CompareResult.Same, v10.CompareOther(new SaveVersion()));
        Assert.Equal(SaveVersion.CompareResult.Greater, v10.CompareOther(new SaveVersion { m_minor = 1 }));
        Assert.Equal(SaveVersion.CompareResult.Less, new SaveVersion { m_major = 2 }.CompareOther(new SaveVersion { m_major = 1, m_minor = 9 }));
        Assert.Equal("2.3", new SaveVersion { m_major = 2, m_minor = 3 }.ToString());
    }
}
