namespace ReplayPath.Playback;

/// <summary>
/// Why a start-alignment capture could not produce an image (see <see cref="StartAlignmentCaptureFailureFormatter"/>).
/// </summary>
public enum StartAlignmentCaptureFailureReason
{
    /// <summary>No Target Application has been configured yet.</summary>
    NoTargetConfigured,
    /// <summary>The configured Target Application could not be found or activated.</summary>
    TargetNotFound,
    /// <summary>Capture reported the target's region isn't currently capturable (e.g. minimized).</summary>
    RegionNotAvailable,
    /// <summary>Anything else went wrong while trying to capture.</summary>
    CaptureFailed
}

/// <summary>
/// Turns a <see cref="StartAlignmentCaptureFailureReason"/> into the short inline message
/// shown by the Start Alignment tool.
/// </summary>
public static class StartAlignmentCaptureFailureFormatter
{
    /// <summary>
    /// Builds the inline message for a failed capture. A null, empty or whitespace-only display
    /// name falls back to a generic label rather than showing empty quotes.
    /// </summary>
    public static string Format(StartAlignmentCaptureFailureReason reason, string targetDisplayName)
    {
        var targetLabel = string.IsNullOrWhiteSpace(targetDisplayName)
            ? "The target application"
            : "'" + targetDisplayName + "'";
        // NoTargetConfigured ignores the label because there is nothing to name yet; CaptureFailed
        // and any unlisted value fall through to the generic message.
        return reason switch
        {
            StartAlignmentCaptureFailureReason.NoTargetConfigured
                => "Choose a Target Application first (the Target Application tool in the left navigation), then try again.",
            StartAlignmentCaptureFailureReason.TargetNotFound
                => targetLabel + " could not be found or activated. Make sure it is running and visible, then try again.",
            StartAlignmentCaptureFailureReason.RegionNotAvailable
                => targetLabel + " could not be captured right now. Make sure it isn't minimized, then try again.",
            _ => "ReplayPath couldn't capture the target application. Make sure the application is open and visible, then try again."
        };
    }
}
