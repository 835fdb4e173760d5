/*
 * At start, fills each chapter list with every level's saved data, looked up by chapter and level
 * index from LevelManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelection : MonoBehaviour
{
    [SerializeField] private List<ChapterList> chapters;

    public void Start()
    {
        for (int i=0; i<chapters.Count; i++)
        {
            for (int j = 0; j < chapters[i].length; j++)
            {
                Debug.Log ("j: "+j +" and i: "+ i);
                chapters[i].SetLevelData(j, LevelManager.Instance.GetLevelData(i, j));
            }
        }
    }
}
