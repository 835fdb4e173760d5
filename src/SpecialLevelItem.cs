/*
 * Loads the end sequence for its 1-based chapterIndex when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialLevelItem : MonoBehaviour
{
    public int chapterIndex;

    public void OnButtonPress()
    {
        LevelManager.Instance.LoadChapterEnd(chapterIndex - 1);
    }
}
