using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Inserts an optimized copy directly after the last of its source actions, leaving the originals untouched.
/// Undo removes only that copy.
/// </summary>
public sealed class CreateOptimizedAutomationCopyCommand : ITimelineCommand
{
    /// <summary>
    /// Only the last id is used, as the insert anchor, and it is looked up only among top-level
    /// actions.
    /// </summary>
    private readonly List<Guid> _sourceActionIdsInOrder;
    private readonly GroupAction _copy;

    public CreateOptimizedAutomationCopyCommand(IReadOnlyList<Guid> sourceActionIdsInOrder, GroupAction copy)
    {
        // The list must be non-empty because Execute reads the last element.
        if (sourceActionIdsInOrder is null || sourceActionIdsInOrder.Count == 0)
        {
            throw new ArgumentException("At least one source action is required.", nameof(sourceActionIdsInOrder));
        }

        _sourceActionIdsInOrder = sourceActionIdsInOrder.ToList();
        // The copy instance is kept, so Undo removes exactly this object and redo inserts the same
        // one again.
        _copy = copy ?? throw new ArgumentNullException(nameof(copy));
    }

    public GroupAction Copy => _copy;

    public void Execute(ObservableCollection<AutomationAction> actions)
    {
        // Look up the source by id rather than by a stored index, so anything inserted or
        // reordered ahead of it since the selection was taken doesn't shift the insert point.
        var lastSourceId = _sourceActionIdsInOrder[^1];
        var lastSourceIndex = -1;
        for (var i = 0; i < actions.Count; i++)
        {
            if (actions[i].Id == lastSourceId)
            {
                lastSourceIndex = i;
                break;
            }
        }

        if (lastSourceIndex < 0)
        {
            throw new InvalidOperationException(
                "The action(s) this optimized copy was created from could no longer be found — try reselecting and creating the copy again.");
        }

        // Inserted right after the last source, so it comes after the originals in order.
        actions.Insert(lastSourceIndex + 1, _copy);
    }

    public void Undo(ObservableCollection<AutomationAction> actions)
    {
        // The copy is found by reference, so an equal-looking action elsewhere is never removed.
        var index = actions.IndexOf(_copy);
        if (index >= 0)
        {
            actions.RemoveAt(index);
        }
    }
}
