/// <summary>
/// Where the game is: menus, a level waiting for its start tap, playing, paused, or a cutscene.
/// </summary>
public enum GameState
{
    MainMenu,
    LevelSelection,
    Waiting,
    InGame,
    Paused,
    Cutscene,
    Credit
}
