using UnityEngine;

public class BackTomainMenu : MonoBehaviour
{
    private bool _exitToMainMenu;
    /// <summary>
    /// Vertifies if the player has clicked on the back button
    /// </summary>
    private void Update()
    {
        // The flag makes Escape load the main menu only once per instance.
        if (Input.GetKeyDown(KeyCode.Escape) && !_exitToMainMenu)
        {
            _exitToMainMenu = true;
            BackButtonFunction();
        }
    }

    /// <summary>
    /// Calls the back to main menu function
    /// </summary>
    public void BackButtonFunction()
    {
        LevelManager.Instance.LoadMainMenu();
    }

}
