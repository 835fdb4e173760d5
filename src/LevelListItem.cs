/*
 * Shows one level button's saved state, dimming it and turning on sparkles as needed. A press
 * starts that level, or opens the ad UI when no lives remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelListItem : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup = default;
    [SerializeField] private ParticleSystem sparkles = default;
    public int levelIndex;
    public int chapterIndex;
    [SerializeField] private GameObject[] objectiveIdentifier = new GameObject[3];

    public void UpdateState(LevelSaveData data)
    {
        canvasGroup.interactable = data.isUnlocked;
        // Locked levels are drawn at half alpha and cannot be clicked.
        canvasGroup.alpha = data.isUnlocked ? 1.0f : 0.5f;

        var module = sparkles.emission;
        module.enabled = true;
        for (int i = 0; i < 3; i++)
        {
            objectiveIdentifier[i].GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, data.isObjectiveDone[i] ? 1.0f : 100.0f / 255.0f);
            // Sparkles emit only when all three objectives are done; once one is false, emission
            // stays off for the rest of the loop.
            module.enabled = module.enabled && data.isObjectiveDone[i];
        }

    }

    public void OnButtonPress()
    {
        // chapterIndex and levelIndex are stored 1-based; LevelManager receives each minus one.
        if (DataManager.LivesCount > 0)
            LevelManager.Instance.LoadLevelFromChapter(chapterIndex - 1, levelIndex - 1);
        else
        {
            Debug.Log("show ad ui");
            Debug.Log("ReloadLevel ui");
            LevelManager.Instance._adUI.Show();
        }
    }
}
