namespace ReplayPath.Models;

/// <summary>
/// How a recording's start alignment is configured; a new <see cref="StartPositionReference"/> is Off.
/// </summary>
public enum StartAlignmentMode
{
    /// <summary>No start alignment.</summary>
    Off,
    /// <summary>The user lines the target up against the start-position overlay.</summary>
    Manual,
    /// <summary>Playback aligns the target automatically.</summary>
    Automatic
}
