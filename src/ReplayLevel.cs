/*
 * Reloads the currently loaded scene, by build index, when onClick is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Obsolete("Use InGameMenu instead", true)]

public class ReplayLevel : MonoBehaviour
{
    public void onClick()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
