using System.Drawing;

namespace ReplayPath.Models.Actions;

/// <summary>
/// A recorded cursor movement through screen points.
/// </summary>
public sealed class MouseMoveAction : AutomationAction
{
    public List<Point> Points { get; init; } = new();
}
