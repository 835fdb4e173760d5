/*
 * Keeps the tagged Player hidden and inactive during a cutscene and hands control back afterwards.
 * Awake hides the player's descendants; Start puts an FMOD StudioListener on the main camera in
 * place of the Unity AudioListener when none is present, then calls PlayCharacterAndCloud, which
 * stops the cutscene animator and re-enables movement, input, animation, the hidden objects and
 * camera following.
 */
using UnityEngine;

public class CutsceneCamera : MonoBehaviour {

    public Animator LevelAnimation;
    public Animator CutsceneController;
    public CameraController CameraController;
    private PlayerMovementController_01 player_01;
    private CharacterController2D_01 CharacterController2D_01;
    Transform[] childGameObjects;

    [SerializeField] private GameObject _tutorialWrapperAtStart;

    public void Awake()
    {
        var player = GameObject.FindGameObjectWithTag("Player");

        player_01 = player.GetComponent<PlayerMovementController_01>();
        CharacterController2D_01 = player.GetComponent<CharacterController2D_01>();

        childGameObjects = player_01.GetComponentsInChildren<Transform>();
        //By Default  at start we Deactive the all Children Of the Player Item so they will be hide From the Camera
        for (int index = 2; index < childGameObjects.Length; index++)
        { 
            // GetComponentsInChildren returns the player's own Transform first, so starting at
            // index 2 keeps the root and the next Transform in the list active.
            childGameObjects[index].gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        if (Camera.main.GetComponent<FMODUnity.StudioListener>() == null)
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
            Camera.main.gameObject.AddComponent<FMODUnity.StudioListener>();
        }

        PlayCharacterAndCloud();
        // The game is resumed only after control has been handed back.
        GameManager.Instance.ResumeGame();
    }
    public void PlayCharacterAndCloud()
    {
        CutsceneController.enabled = false;
        Camera.main.GetComponent<CameraController>().CameraFollowParametrChange();
        if (player_01)
        {
            // In the scene named Phase2_Level_1 the input components are left in whatever state
            // they already have.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Phase2_Level_1")
            {
                player_01.GetComponent<InputManager>().enabled = true;
                player_01.GetComponent<InputHandler>().enabled = true;
            }

            CharacterController2D_01.enabled = true;
            player_01.enabled = true;
            player_01.GetComponentInChildren<Animator>().enabled = true;

            for (int index = 2; index < childGameObjects.Length; index++)
            {
                childGameObjects[index].gameObject.SetActive(true);
            }

        } 

        if (LevelAnimation) 
            LevelAnimation.enabled = true;      
        
        if (_tutorialWrapperAtStart) 
            _tutorialWrapperAtStart.SetActive(false);      
       
        CameraController.enabled = true;
    }

}
