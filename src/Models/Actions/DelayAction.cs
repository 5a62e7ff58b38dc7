namespace ReplayPath.Models.Actions;

/// <summary>
/// Waits for <see cref="AutomationAction.DurationMs"/>.
/// </summary>
public sealed class DelayAction : AutomationAction
{
}
