/*
 * Serializable group of four UIPanels. Each Show method calls Show on one panel and Hide on the
 * other three, so after any call only the chosen panel has been shown.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuView
{
    public UIPanel settings;
    public UIPanel credits;
    public UIPanel levelSelection;
    public UIPanel start;

    public void ShowSettings()
    {
        settings.Show();
        credits.Hide();
        levelSelection.Hide();
        start.Hide();
    }
    public void ShowCredits()
    {
        settings.Hide();
        credits.Show();
        levelSelection.Hide();
        start.Hide();
    }
    public void ShowLevelSelection()
    {
        settings.Hide();
        credits.Hide();
        levelSelection.Show();
        start.Hide();
    }
    public void ShowStart()
    {
        settings.Hide();
        credits.Hide();
        levelSelection.Hide();
        start.Show();
    }
}
