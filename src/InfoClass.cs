/*
 * Static fields that keep the last loaded level's name and a first-load flag for as long as the
 * application runs, across scene loads.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public static class InfoClass
{
    public static string lastLoadedLevel;

    public static bool itIsNotFirstLoad = false;
}
