/*
 * Keeps one GameSave in a static field and persists it with BinaryFormatter to .gigantic files
 * under Application.persistentDataPath. LoadLevelData must run before any property setter, because
 * the setters write through saveData without a null check. The getters fall back to defaults: 10
 * lives, firstTime true, and the current UTC time. A separate file stores a hash derived from the
 * device identifier, which ValidatePurchase recomputes and compares.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class DataManager {
    private const string LevelDataName = "savedata";

    static GameSave saveData;
    public static List<LevelSaveData> levels { get { return saveData == null ? null : saveData.levels; } set { saveData.levels = value; } }
    public static bool muted { get { return saveData == null ? false : saveData.muted; } set { saveData.muted = value; } }

    public static bool firstTime { get { return saveData == null ? true : saveData.firstTime; } set { saveData.firstTime = value; } }
    public static int LivesCount { get { return saveData == null ? 10 : saveData.LivesCount; } set { saveData.LivesCount = value; } }
    public static DateTime LastLifeAddedTime { get { return saveData == null ? DateTime.UtcNow : saveData.LastLifeAddedTime; } set { saveData.LastLifeAddedTime = value; } }

    public static void LoadLevelData() {
        // LoadData returns null for a missing file and an Exception object when deserializing
        // fails. The as cast turns both of these, and any content that is not a GameSave, into
        // null, so a fresh GameSave takes their place.
        saveData = LoadData(LevelDataName) as GameSave;
        if (saveData == null) {
            saveData = new GameSave();
        }
    }

    public static void SaveLevelData() {
        SaveData(LevelDataName, saveData);
    }

    static object LoadData(string name) {
        object obj = null;
        if (File.Exists(Application.persistentDataPath
                        + "/" + name + ".gigantic")) {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath
                         + "/" + name + ".gigantic", FileMode.Open);
            try {

                obj = bf.Deserialize(file);
            } catch (Exception e) {
                file.Close();
                // The exception is returned as the result instead of being thrown, so callers tell
                // it apart only by the type of the returned object.
                return e;
            }

            file.Close();
        }
        return obj;
    }

    static void SaveData(string name, object serializableObject) {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any existing file with the same name.
        FileStream file = File.Create(Application.persistentDataPath
                         + "/" + name + ".gigantic");
        bf.Serialize(file, serializableObject);
        file.Close();
    }

    public static bool ValidatePurchase() {
        string hahaThisGameIsMine = "Selredex is " + SystemInfo.deviceUniqueIdentifier + "super cool";
        var data = LoadData("doNotRemove") as string;
        // Returns true only when the stored file holds a string equal to the hash of this device's
        // string. A missing file gives null, so the result is false.
        if (CalculateHash(hahaThisGameIsMine) == data)
            return true;
        else
            return false;
    }

    public static void SavePurchase() {
        string hahaThisGameIsMine = "Selredex is " + SystemInfo.deviceUniqueIdentifier + "super cool";
        string hash = CalculateHash(hahaThisGameIsMine);
        SaveData("doNotRemove", hash);
    }

    static string CalculateHash(string read) {
        // Adds each UTF-16 code unit and then multiplies. The ulong arithmetic wraps on overflow
        // outside a checked context, and the result is returned as decimal digits.
        var hash = (ulong)3074457345618258791;
        for (int i = 0; i < read.Length; i++) {
            hash += read[i];
            hash *= (ulong)3074457345618258799;
        }
        return hash.ToString();
    }
}
