/*
 * Forwards each menu button request to MainMenuView, which shows the chosen panel and hides the
 * others.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private MainMenuView _view;

    public void ShowLevels()
    {
        _view.ShowLevelSelection();
    }
    public void ShowCredits()
    {
        _view.ShowCredits();
    }
    public void ShowSettings()
    {
        _view.ShowSettings();
    }
    public void ShowStart()
    {
        _view.ShowStart();
    }
}
