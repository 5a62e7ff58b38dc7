namespace ReplayPath.Models;

/// <summary>
/// The recording's configurable start-position reference.
/// </summary>
public sealed class StartPositionReference
{
    /// <summary>Whether start-position constraint is active.</summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Whether a usable reference image has been captured.
    /// </summary>
    public bool HasImage { get; set; }

    /// <summary>UTC timestamp of the last capture, for display only.</summary>
    public DateTimeOffset? CapturedUtc { get; set; }

    /// <summary>
    /// How this recording's alignment is configured — see <see cref="StartAlignmentMode"/>.
    /// </summary>
    public StartAlignmentMode Mode { get; set; }

    /// <summary>Automatic-mode-specific settings; null until first needed.</summary>
    public AutomaticAlignmentSettings? Automatic { get; set; }
}
