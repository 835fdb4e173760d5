/*
 * Keeps one FMOD event instance for background audio. Start begins the menu ambient, and each
 * ChangeMusic or MainStoryMusic call stops the running instance at once before creating and
 * starting a new one. The new one is chosen from GameManager's game state or LevelManager's
 * current chapter.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;
public class MusicManager : MonoBehaviour
{

    /// <summary>
    /// The only music instance this class plays; each swap stops it and then overwrites this
    /// reference.
    /// </summary>
    EventInstance musicaAmbienteEvent;
    ParameterInstance proximidadeEnemigoParameter;


    void Start()
    {
        // No earlier instance exists here, so nothing is stopped first.
        musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Ambient/MenuAmbient");
        musicaAmbienteEvent.start();
        
    }


    public void ChangeMusic() //Muda a musica quando passa de chapter
    {
        // LevelSelection, Cutscene and MainMenu all restart MenuAmbient from its beginning, even
        // when MenuAmbient is already the event playing.
        switch(GameManager.Instance.gameState)
        {
            case GameState.LevelSelection:
                musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Ambient/MenuAmbient");
                musicaAmbienteEvent.start();
                break;

            case GameState.Cutscene:
                musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Ambient/MenuAmbient");
                musicaAmbienteEvent.start();
                break;

            case GameState.MainMenu:
                musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Ambient/MenuAmbient");
                musicaAmbienteEvent.start();
                break;
            default:
                // Any other state picks music by chapter; chapter 1 uses event:/Music/Level, and a
                // chapter outside 1 to 4 leaves the current event playing untouched.
                if (LevelManager.Instance.currentChapter == 1)
                {
                    musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                    musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Music/Level");
                    musicaAmbienteEvent.start();
                }
                else if (LevelManager.Instance.currentChapter == 2)
                {
                    musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                    musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Music/MusicChapter02");
                    musicaAmbienteEvent.start();
                }
                else if (LevelManager.Instance.currentChapter == 3)
                {
                    musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                    musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Music/MusicChapter03");
                    musicaAmbienteEvent.start();
                }
                else if (LevelManager.Instance.currentChapter == 4)
                {
                    musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
                    musicaAmbienteEvent = RuntimeManager.CreateInstance("event:/Music/MusicChapter04");
                    musicaAmbienteEvent.start();
                }
                break;

        }
    }

    /// <summary>
    /// Stops the current event at once before replacing it, as ChangeMusic does.
    /// </summary>
    public void MainStoryMusic() //Muda a musica para a ambiente no começo da historia
    {
        musicaAmbienteEvent.stop(STOP_MODE.IMMEDIATE);
        // Switches to the story-begin ambient whatever the game state; a later ChangeMusic call
        // replaces it again.
        musicaAmbienteEvent = FMODUnity.RuntimeManager.CreateInstance("event:/Ambient/StoryBeginCin");
        musicaAmbienteEvent.start();
    }
}
