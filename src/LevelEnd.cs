using UnityEngine;

/// <summary>
/// The level's exit door. The finish is ExitAndLoadNext's trigger on the same object: while the
/// door is locked that collider is kept off, and the Key opens it with Unlock.
/// </summary>
public class LevelEnd : MonoBehaviour
{
    [SerializeField]
    private bool _locked;

    private bool _lockedAtStart;
    private Collider2D _collider;

    void Awake()
    {
        _lockedAtStart = _locked;
        _collider = GetComponent<Collider2D>();
        SetLocked(_locked);
    }

    public void Unlock()
    {
        SetLocked(false);
    }

    /// <summary>
    /// Back to how the level started: a door that started locked is locked again.
    /// </summary>
    public void Reset()
    {
        SetLocked(_lockedAtStart);
    }

    private void SetLocked(bool locked)
    {
        _locked = locked;
        if (_collider)
        {
            _collider.enabled = !locked;
        }
    }
}
