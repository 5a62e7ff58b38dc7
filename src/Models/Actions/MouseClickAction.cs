namespace ReplayPath.Models.Actions;

/// <summary>
/// Moves the cursor to a position and clicks.
/// </summary>
public sealed class MouseClickAction : AutomationAction
{
    public MouseMovementMode MovementMode { get; set; }
}
