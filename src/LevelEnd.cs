using UnityEngine;

/// <summary>
/// The level's exit door. The finish is ExitAndLoadNext's trigger on the same object: while the
/// door is locked that collider is kept off, and the Key opens it with Unlock.
/// </summary>
public class LevelEnd : MonoBehaviour
{
    [SerializeField]
    private bool _locked;

    private Collider2D _collider;

    void Awake()
    {
        _collider = GetComponent<Collider2D>();
        Reset();
    }

    public void Unlock()
    {
        _collider.enabled = true;
    }

    /// <summary>
    /// Back to how the level started: a door that started locked is locked again.
    /// </summary>
    public void Reset()
    {
        _collider.enabled = !_locked;
    }
}
