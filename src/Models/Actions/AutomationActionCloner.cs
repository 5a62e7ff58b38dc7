using System.Collections.ObjectModel;

namespace ReplayPath.Models.Actions;

/// <summary>
/// Copies an action with the same type, Id and values. A group's children and a move's points are
/// copied too, so changing the copy never changes the original.
/// </summary>
public static class AutomationActionCloner
{
    public static AutomationAction Clone(AutomationAction action) => action switch
    {
        GroupAction group => new GroupAction
        {
            Id = group.Id,
            DurationMs = group.DurationMs,
            Children = new ObservableCollection<AutomationAction>(group.Children.Select(Clone))
        },
        MouseMoveAction move => new MouseMoveAction { Id = move.Id, DurationMs = move.DurationMs, Points = move.Points.ToList() },
        MouseClickAction click => new MouseClickAction { Id = click.Id, DurationMs = click.DurationMs, MovementMode = click.MovementMode },
        ClickSequenceAction sequence => new ClickSequenceAction { Id = sequence.Id, DurationMs = sequence.DurationMs },
        DelayAction delay => new DelayAction { Id = delay.Id, DurationMs = delay.DurationMs },
        _ => throw new NotSupportedException($"Cannot clone {action.GetType().Name}.")
    };
}
