using System;

/// <summary>
/// One chapter in LevelManager's list. starsRequired is the number of objectives that must be done
/// to open the chapter after this one.
/// </summary>
[Serializable]
public class Chapter
{
    public Level[] levels;
    public int starsRequired;

    public int length { get { return levels.Length; } }
}
