using System;

/// <summary>
/// Saved progress of one level: unlocked, finished, and which of its three objectives were met.
/// </summary>
[Serializable]
public class LevelSaveData
{
    public bool isUnlocked;
    public bool isCompleted;
    public bool[] isObjectiveDone;

    public LevelSaveData(bool unlocked)
    {
        isUnlocked = unlocked;
        isObjectiveDone = new bool[3];
    }
}
