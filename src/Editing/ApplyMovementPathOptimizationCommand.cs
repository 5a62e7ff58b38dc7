using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Movement Path Optimization: replaces every recorded
/// <see cref="MouseMoveAction"/> in a group's subtree with its pruned version
/// (<see cref="MovementPathOptimizer.RemoveRedundantPoints"/>) whenever that actually drops at
/// least one point, and leaves any move with nothing to prune (fewer than 3 points, or no
/// point removed) untouched — so rerunning this on an already-optimized group is naturally a
/// no-op. Walks the subtree the same way
/// <see cref="ApplyMachineSpeedUiOptimizationCommand"/> does (nested groups included), and
/// owns Execute/Undo identically to it via the shared <see cref="ActionTreeLocator"/>.
/// </summary>
public sealed class ApplyMovementPathOptimizationCommand : ITimelineCommand
{
    /// <summary>
    /// The id is resolved again on every Execute, so edits made since construction do not misplace
    /// the target.
    /// </summary>
    private readonly Guid _groupId;
    private AutomationAction? _originalTopLevel;
    private AutomationAction? _replacementTopLevel;

    public ApplyMovementPathOptimizationCommand(Guid groupId)
    {
        _groupId = groupId;
    }

    /// <summary>Total points the given group's subtree would drop (recursive, any depth) — for the editor's confirmation prompt/count, without running the whole transform.</summary>
    public static int CountRemovablePoints(IReadOnlyList<AutomationAction> actions, Guid groupId)
    {
        // A missing or non-group target yields 0 rather than an exception.
        var located = ActionTreeLocator.TryLocatePath(actions, groupId, out var container, out var index, out _);
        if (!located || container[index] is not GroupAction group)
            return 0;
        return CountRemovablePointsDeep(group.Children);
    }

    private static int CountRemovablePointsDeep(IEnumerable<AutomationAction> children)
    {
        var count = 0;
        foreach (var action in children)
        {
            // Moves with fewer than 3 points are skipped, since there is nothing between the
            // endpoints to drop.
            if (action is MouseMoveAction move && move.Points.Count >= 3)
            {
                // Points are copied with ToList, so counting never changes the move. Example: 10
                // points pruned to 4 counts as 6.
                count += move.Points.Count - MovementPathOptimizer.RemoveRedundantPoints(move.Points.ToList()).Count;
            }
            else if (action is GroupAction nestedGroup)
            {
                count += CountRemovablePointsDeep(nestedGroup.Children);
            }
        }
        return count;
    }

    public void Execute(ObservableCollection<AutomationAction> actions)
    {
        if (!ActionTreeLocator.TryLocatePath(actions, _groupId, out var container, out var index, out var parentsChain)
            || container[index] is not GroupAction group)
        {
            throw new InvalidOperationException("The group to optimize could no longer be found — try reselecting it.");
        }

        // Because moves that prune nothing are skipped, changed stays false on an
        // already-optimized group and Execute returns without recording undo state.
        var newChildren = TransformChildren(group.Children, out var changed);
        if (!changed)
        {
            return;
        }

        var sanitized = (GroupAction)AutomationActionCloner.Clone(group);
        sanitized.Children.Clear();
        foreach (var child in newChildren)
        {
            sanitized.Children.Add(child);
        }

        (_originalTopLevel, _replacementTopLevel) = ActionTreeLocator.ReplaceAtPath(actions, index, group, sanitized, parentsChain);
    }

    private static List<AutomationAction> TransformChildren(IList<AutomationAction> children, out bool changed)
    {
        var working = new List<AutomationAction>(children);
        changed = false;

        for (var i = 0; i < working.Count; i++)
        {
            if (working[i] is GroupAction nestedGroup)
            {
                var newNestedChildren = TransformChildren(nestedGroup.Children, out var nestedChanged);
                if (nestedChanged)
                {
                    var sanitizedNested = (GroupAction)AutomationActionCloner.Clone(nestedGroup);
                    sanitizedNested.Children.Clear();
                    foreach (var child in newNestedChildren)
                    {
                        sanitizedNested.Children.Add(child);
                    }

                    working[i] = sanitizedNested;
                    changed = true;
                }

                continue;
            }

            // Only direct MouseMoveActions are pruned; click actions are left alone by this
            // command.
            if (working[i] is not MouseMoveAction move || move.Points.Count < 3)
            {
                continue;
            }

            var pruned = MovementPathOptimizer.RemoveRedundantPoints(move.Points.ToList());
            // An equal count is treated as unchanged, so no clone is made and identity is kept.
            if (pruned.Count == move.Points.Count)
            {
                continue;
            }

            // The move is cloned before its points are replaced, so the original instance stays
            // whole for undo.
            var optimizedMove = (MouseMoveAction)AutomationActionCloner.Clone(move);
            optimizedMove.Points.Clear();
            foreach (var point in pruned)
            {
                optimizedMove.Points.Add(point);
            }

            working[i] = optimizedMove;
            changed = true;
        }

        return working;
    }

    public void Undo(ObservableCollection<AutomationAction> actions)
    {
        if (_originalTopLevel is null || _replacementTopLevel is null)
        {
            return;
        }

        // If the replacement is no longer at the top level, undo does nothing.
        var currentIndex = actions.IndexOf(_replacementTopLevel);
        if (currentIndex >= 0)
        {
            actions[currentIndex] = _originalTopLevel;
        }
    }
}
