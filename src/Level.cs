using System;

/// <summary>
/// One level of a chapter: the scene to load and its three objectives.
/// </summary>
[Serializable]
public class Level
{
    public string sceneName;
    public Objective[] objectives;
}
