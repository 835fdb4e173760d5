using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Counts, for the level being played, what the objectives measure: collectibles taken and moves
/// made. Listens to each level's collectibles and to the player's InputManager.moveMade.
/// </summary>
public class ObjectiveTracker : MonoBehaviour
{
    static ObjectiveTracker instance;
    public static ObjectiveTracker Instance { get { return instance; } }

    public int collectiblesCollected { get; private set; }
    public int collectiblesCount { get { return _collectibles.Length; } }

    /// <summary>
    /// Seconds from the level's start (InputManager.startTime) until now; read at the finish,
    /// when the game is paused, it is the level's time.
    /// </summary>
    public float levelTime { get { return _inputManager ? Time.time - _inputManager.startTime : 0f; } }

    Collectible[] _collectibles = new Collectible[0];
    InputManager _inputManager;
    bool _listeningToMoves;
    readonly Dictionary<InputManager.MoveType, int> _moves = new Dictionary<InputManager.MoveType, int>();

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
        ListenToMoves();
    }

    /// <summary>
    /// Called by LevelManager once a scene is loaded: starts listening to its collectibles and
    /// player.
    /// </summary>
    public void OnLevelLoaded()
    {
        _collectibles = FindObjectsOfType<Collectible>();
        foreach (Collectible collectible in _collectibles)
        {
            collectible.onCollected.AddListener(OnCollected);
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        _inputManager = player ? player.GetComponent<InputManager>() : null;
        _listeningToMoves = false;
        ListenToMoves();
    }

    /// <summary>
    /// Called by LevelManager each time the level (re)starts: counts go back to zero and every
    /// collectible comes back.
    /// </summary>
    public void OnLevelStarted()
    {
        collectiblesCollected = 0;
        _moves.Clear();

        foreach (Collectible collectible in _collectibles)
        {
            collectible.Reset();
        }
    }

    public void OnCharacterMove(InputManager.MoveType move)
    {
        int count;
        _moves.TryGetValue(move, out count);
        _moves[move] = count + 1;
    }

    /// <summary>
    /// Moves made since the level started; None counts every move.
    /// </summary>
    public int GetMoveCount(InputManager.MoveType move)
    {
        if (move == InputManager.MoveType.None)
        {
            return _moves.Values.Sum();
        }
        int count;
        _moves.TryGetValue(move, out count);
        return count;
    }

    void OnCollected()
    {
        collectiblesCollected++;
    }

    // InputManager creates moveMade in its Start, after the level is loaded, so the listener is
    // added as soon as the event exists, and only once per level.
    void ListenToMoves()
    {
        if (!_listeningToMoves && _inputManager && _inputManager.moveMade != null)
        {
            _inputManager.moveMade.AddListener(OnCharacterMove);
            _listeningToMoves = true;
        }
    }
}
