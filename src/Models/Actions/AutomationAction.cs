namespace ReplayPath.Models.Actions;

/// <summary>
/// One step of a recording on the timeline.
/// </summary>
public abstract class AutomationAction
{
    /// <summary>Identifies the action across edits; a clone keeps it.</summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    /// <summary>How long the action takes, in milliseconds; null means no fixed duration.</summary>
    public double? DurationMs { get; set; }
}
