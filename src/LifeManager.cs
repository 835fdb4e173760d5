using System;
using UnityEngine;

/// <summary>
/// Lives kept in DataManager: one is lost on each death, replay or quit of a level (none with the
/// full game), a rewarded ad gives one, and below the starting 10 they come back one at a time,
/// every _lifeInterval seconds counted from DataManager.LastLifeAddedTime, also while the game is
/// closed. Each change is saved.
/// </summary>
public class LifeManager : MonoBehaviour
{
    const int MaxLives = 10;

    static LifeManager instance;
    public static LifeManager Instance { get { return instance; } }

    [SerializeField]
    float _lifeInterval = 600f;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (DataManager.LivesCount >= MaxLives)
            return;

        // Wall-clock time, so lives also come back while the game is not running.
        double elapsed = (DateTime.UtcNow - DataManager.LastLifeAddedTime).TotalSeconds;
        if (elapsed < _lifeInterval)
            return;

        int earned = (int)(elapsed / _lifeInterval);
        if (DataManager.LivesCount + earned >= MaxLives)
        {
            DataManager.LivesCount = MaxLives;
            DataManager.LastLifeAddedTime = DateTime.UtcNow;
        }
        else
        {
            DataManager.LivesCount += earned;
            // Keeps the part of the interval already waited for the next life.
            DataManager.LastLifeAddedTime = DataManager.LastLifeAddedTime.AddSeconds(earned * (double)_lifeInterval);
        }
        DataManager.SaveLevelData();
    }

    public void LostLife()
    {
        if (GameManager.Instance.fullGame || DataManager.LivesCount <= 0)
            return;

        // With full lives no life was waiting to come back, so the wait starts now.
        if (DataManager.LivesCount >= MaxLives)
        {
            DataManager.LastLifeAddedTime = DateTime.UtcNow;
        }
        DataManager.LivesCount--;
        DataManager.SaveLevelData();
    }

    public void AddLife()
    {
        DataManager.LivesCount++;
        DataManager.SaveLevelData();
    }
}
