/*
 * Leaves a cutscene for the level selection menu on the first mouse click or touch start. It also
 * stops the cutscene music if a manager is assigned.
 */
using UnityEngine;

public class CutsceneSkip : MonoBehaviour
{
    bool completed;
    public cutsceneMusicManger  CutsceneMusicManger;
    void Awake()
    {
        completed = false;
    }

    public void onCompleted()
    {
        // The flag makes later clicks, or several touches in one frame, load the menu only once.
        if (completed)
        {
            return;
        }

        completed = true;

        LevelManager.Instance.LoadLevelSelectionMenu();
        if (CutsceneMusicManger != null)
        {
            CutsceneMusicManger.StopCutsceneMusic();
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            onCompleted();
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
                onCompleted();
        }
    }
}
