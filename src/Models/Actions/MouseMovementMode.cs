namespace ReplayPath.Models.Actions;

/// <summary>
/// How the cursor gets to a click's position.
/// </summary>
public enum MouseMovementMode
{
    /// <summary>Replays the recorded path.</summary>
    Recorded,
    Snap,
    Instant
}
