/*
 * Pushes saved state into the level list items and moves the single pulse effect onto a level that
 * is unlocked but not completed, if its chapter passes the check below.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterList : MonoBehaviour
{
    [SerializeField] private List<LevelListItem> items;
    [SerializeField] private GameObject pulseEffect;
    public int length => items.Count;

    public void SetLevelData(int level, LevelSaveData data)
    { 
        items[level].UpdateState(data);
       
        if (data.isUnlocked && !data.isCompleted)
        {
            // Chapter index 1 always passes; for chapter index 3, GetChapterRequirement(1) must
            // not exceed objectivesDone.
            if (items[level].chapterIndex - 1 == 0 || LevelManager.Instance.GetChapterRequirement(items[level].chapterIndex - 2) <= LevelManager.Instance.objectivesDone)
            {
                pulseEffect.transform.SetParent(items[level].transform);
                pulseEffect.transform.localPosition = new Vector3(-3f, 2f, 0f);
            }
        }
    }
}
