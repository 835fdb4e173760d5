using UnityEngine;

/// <summary>
/// The trail renderers on the player and its children, hidden and cleared while the player is
/// carried back to the start.
/// </summary>
public class PlayerTrail : MonoBehaviour
{
    private TrailRenderer[] _trails;

    void Awake()
    {
        // Inactive children too: StartToPlay hides the player's children until the level starts.
        _trails = GetComponentsInChildren<TrailRenderer>(true);
    }

    public void Clear()
    {
        foreach (TrailRenderer trail in _trails)
        {
            trail.Clear();
        }
    }

    public void Show()
    {
        foreach (TrailRenderer trail in _trails)
        {
            trail.enabled = true;
        }
    }

    public void Hide()
    {
        foreach (TrailRenderer trail in _trails)
        {
            trail.enabled = false;
        }
    }
}
