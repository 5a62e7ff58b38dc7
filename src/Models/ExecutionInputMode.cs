namespace ReplayPath.Models;

/// <summary>
/// How input reaches the Target Application during capture, test and playback.
/// </summary>
public enum ExecutionInputMode
{
    /// <summary>Real mouse and keyboard input to the target.</summary>
    Foreground,
    /// <summary>Input sent to the target's window without taking over the mouse.</summary>
    Background
}

/// <summary>
/// Short readable labels for <see cref="ExecutionInputMode"/>.
/// </summary>
public static class ExecutionInputModeDisplay
{
    public static string Describe(ExecutionInputMode mode) => mode switch
    {
        ExecutionInputMode.Foreground => "Foreground (real mouse and keyboard)",
        ExecutionInputMode.Background => "Background (sent to the window, mouse stays free)",
        _ => mode.ToString()
    };
}
