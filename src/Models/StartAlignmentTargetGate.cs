namespace ReplayPath.Models;

/// <summary>
/// The Start Alignment tool's capture/test actions require a configured Target Application.
/// </summary>
public static class StartAlignmentTargetGate
{
    /// <summary>Shown when no Target Application is configured.</summary>
    public const string NoTargetMessage = "A Target Application is required before Automatic Alignment can capture or test.";

    /// <summary>
    /// Presence is the only check made; whether the target is running is not examined here.
    /// </summary>
    public static bool CanCaptureOrTest(TargetApplicationDescriptor? targetApplication)
    {
        return targetApplication is not null;
    }

    /// <summary>
    /// Compact summary of which target and which interaction mode a capture/test will use.
    /// </summary>
    public static string DescribeTargetStatus(TargetApplicationDescriptor? targetApplication, ExecutionInputMode inputMode)
    {
        // The two lines are joined with a newline, so the display has to allow multi-line text.
        return targetApplication is null
            ? NoTargetMessage
            : $"Target Application: {targetApplication.DisplayName}\nInteraction Mode: {ExecutionInputModeDisplay.Describe(inputMode)}";
    }
}
