using ReplayPath.Models;

namespace ReplayPath.Playback;

/// <summary>
/// Decides, for a given <see cref="StartPositionReference"/>, whether the start-position overlay
/// is shown and whether automatic alignment runs.
/// </summary>
public static class StartPositionPlaybackGate
{
    /// <summary>
    /// Show the overlay only when alignment is configured Manual and a captured image exists.
    /// A null reference, or Off mode, never shows it.
    /// </summary>
    public static bool ShouldShowOverlay(StartPositionReference? startPosition)
    {
        // Enabled is not consulted here; only Mode and HasImage decide. Manual without a captured
        // image shows nothing.
        return startPosition is not null
            && startPosition.Mode == StartAlignmentMode.Manual
            && startPosition.HasImage;
    }

    /// <summary>
    /// Whether playback should run automatic alignment. Only Automatic mode enables this.
    /// </summary>
    public static bool ShouldRunAutomaticAlignment(StartPositionReference? startPosition)
    {
        // Unlike the overlay check, this does not require HasImage, so Automatic mode runs
        // alignment even before any capture.
        return startPosition is not null && startPosition.Mode == StartAlignmentMode.Automatic;
    }
}
