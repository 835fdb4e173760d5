/*
 * On start, stops the parent's cutscene music. A first-time player goes to chapter 0 level 0 and
 * the cleared flag is saved; anyone else goes to level selection.
 */
using UnityEngine;

public class MainMenuEnd : MonoBehaviour
{
    void Start()
    {
        GetComponentInParent<cutsceneMusicManger>().StopCutsceneMusic();
        if(DataManager.firstTime)
        {
            LevelManager.Instance.LoadLevelFromChapter(0, 0);
            DataManager.firstTime = false;
            DataManager.SaveLevelData();
        }
        else
        LevelManager.Instance.LoadLevelSelectionMenu();
    }
}
