namespace ReplayPath.Playback;

/// <summary>
/// Rejects a capture region whose width or height is not positive.
/// </summary>
public static class CaptureRegionValidator
{
    /// <summary>
    /// Zero counts as invalid as well as negative, so a collapsed or minimized region of 0×0 is
    /// rejected.
    /// </summary>
    public static bool IsValid(int width, int height) => width > 0 && height > 0;
}
