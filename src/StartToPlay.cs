/*
 * Holds a level in a waiting state until PlayCharacterAndCloud is called. Awake finds the
 * Player-tagged object, sets up its particles and deactivates its deeper child transforms. The
 * play call turns these back on with the player's controllers, animator, level animation and
 * camera controller, then hides this object and resumes the game. Start makes the main camera
 * listen through FMOD instead of Unity's AudioListener. Levels 1 to 5 of chapter 1 also report a
 * tutorial funnel step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartToPlay : MonoBehaviour
{
    public Animator LevelAnimation = null;
    public CameraController CameraController = null;
    private PlayerMovementController_01 player_01 = null;
    private CharacterController2D_01 CharacterController2D_01 = null;
    private Transform[] childGameObjects;
    [SerializeField] private GameObject _tutorialWrapperAtStart;
    public void Awake()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<PlayerVFX>().SetParticles();
        // turn the players children off until the level starts
        player_01 = player.GetComponent<PlayerMovementController_01>();
        this.CharacterController2D_01 = player.GetComponent<CharacterController2D_01>();
        childGameObjects = player_01.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren returns the player's own transform first, so starting at 2
        // leaves the root and the first transform after it active.
        for (int i = 2; i < childGameObjects.Length; i++)
        {
            childGameObjects[i].gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        // Runs only when no StudioListener exists yet: the AudioListener is disabled and a
        // StudioListener is added, so the camera never carries both active.
        if (Camera.main.GetComponent<FMODUnity.StudioListener>() == null)
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
            Camera.main.gameObject.AddComponent<FMODUnity.StudioListener>();

        }
    }

    public void PlayCharacterAndCloud()
    {
        Camera.main.GetComponent<CameraController>().CameraFollowParametrChange();
        // enable the games scripts on the player
        if (player_01)
        {
            // In the scene named Phase2_Level_1 the input components are left as they are; every
            // other scene enables them here.
            if (SceneManager.GetActiveScene().name != "Phase2_Level_1")
            {
                player_01.GetComponent<InputManager>().enabled = true;
                player_01.GetComponent<InputHandler>().enabled = true;
            }
            this.CharacterController2D_01.enabled = true;
            player_01.enabled = true;
            player_01.GetComponentInChildren<Animator>().enabled = true;

            // Uses the same start index as Awake, so the transforms switched off there are
            // switched back on.
            for (int i = 2; i < childGameObjects.Length; i++)
            {
                childGameObjects[i].gameObject.SetActive(true);
            }

            this.CharacterController2D_01.JustTapToStart = true;
        }

        if (LevelAnimation)
        {
            LevelAnimation.enabled = true;
        }
        if (_tutorialWrapperAtStart)
        {
            _tutorialWrapperAtStart.SetActive(false);
        }
        CameraController.enabled = true;
        // Deactivating this object does not stop the method; the resume and analytics calls below
        // still run.
        gameObject.SetActive(false);
        GameManager.Instance.ResumeGame();

        // Only levels 1 to 5 of chapter 1 report a funnel step, one name per level; any other
        // level reports nothing.
        if (LevelManager.Instance.CurrentLevelIndex == 1 && LevelManager.Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step05");
        }
        else
        if (LevelManager.Instance.CurrentLevelIndex == 2 && LevelManager.Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step11");
        }
        else
        if (LevelManager.Instance.CurrentLevelIndex == 3 && LevelManager.Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step15");
        }
        else
        if (LevelManager.Instance.CurrentLevelIndex == 4 && LevelManager.Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step19");
        }
        else
        if (LevelManager.Instance.CurrentLevelIndex == 5 && LevelManager.Instance.currentChapter == 1)
        {
            AnalyticsManager.Instance.TutorialFunelSteps("step24");

        }
    }
}
