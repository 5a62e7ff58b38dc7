namespace ReplayPath.Models.Actions;

/// <summary>
/// A run of clicks played as one timeline step.
/// </summary>
public sealed class ClickSequenceAction : AutomationAction
{
}
