using System;
using System.Collections.Generic;

/// <summary>
/// Everything DataManager writes to the save file. A new one holds what DataManager answers when
/// there is no save: no levels yet, not muted, first start, 10 lives, last life added now.
/// </summary>
[Serializable]
public class GameSave
{
    public List<LevelSaveData> levels;
    public bool muted = false;
    public bool firstTime = true;
    public int LivesCount = 10;
    public DateTime LastLifeAddedTime = DateTime.UtcNow;
}
