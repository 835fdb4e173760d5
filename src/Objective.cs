using UnityEngine;

/// <summary>
/// One goal of a level, scored by LevelManager when the level is finished from what
/// ObjectiveTracker counted during the run. kind picks the measure.
/// </summary>
public class Objective : ScriptableObject
{
    public enum Kind
    {
        // Every collectible of the level taken.
        Collectibles,
        // The exit reached within limit seconds of the level's start.
        Time,
        // At most limit moves made, of moveType or of any type when moveType is None.
        Moves
    }

    public string description;
    public string shortDescription;
    public string GaDescription;
    public Sprite icon;

    public Kind kind;
    public float limit;
    public InputManager.MoveType moveType;

    /// <summary>
    /// Whether the objective was met in the level just finished; result gets the figure shown
    /// beside it, e.g. "3/5" collectibles, "12.4/20s" or "4/6" moves.
    /// </summary>
    public bool IsCompleted(ref string result)
    {
        ObjectiveTracker tracker = ObjectiveTracker.Instance;

        switch (kind)
        {
            case Kind.Collectibles:
                result = tracker.collectiblesCollected + "/" + tracker.collectiblesCount;
                return tracker.collectiblesCollected >= tracker.collectiblesCount;

            case Kind.Time:
                float time = tracker.levelTime;
                result = time.ToString("0.0") + "/" + limit.ToString("0.#") + "s";
                return time <= limit;

            default:
                int moves = tracker.GetMoveCount(moveType);
                result = moves + "/" + limit.ToString("0");
                return moves <= limit;
        }
    }
}
