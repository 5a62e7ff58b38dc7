using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Optimize Machine Speed: switches every <see cref="MouseMovementMode.Snap"/> click beneath a
/// group to <see cref="MouseMovementMode.Instant"/> and removes the mouse moves leading directly
/// into it. Walks the whole subtree, descending into nested groups so a click buried inside one
/// qualifies the same as a top-level one.
/// </summary>
public sealed class ApplyMachineSpeedUiOptimizationCommand : ITimelineCommand
{
    /// <summary>
    /// The group is identified by id rather than index, so it can still be found after unrelated
    /// edits.
    /// </summary>
    private readonly Guid _groupId;
    /// <summary>
    /// Only the top-level ancestor is swapped, so undo is a single replacement at the top level.
    /// Both fields stay null when Execute changes nothing.
    /// </summary>
    private AutomationAction? _originalTopLevel;
    private AutomationAction? _replacementTopLevel;

    public ApplyMachineSpeedUiOptimizationCommand(Guid groupId)
    {
        _groupId = groupId;
    }

    /// <summary>How many eligible clicks (recursive, any depth) the given group's subtree would optimize — for the editor's confirmation prompt/count, without running the whole transform.</summary>
    public static int CountEligibleClicks(IReadOnlyList<AutomationAction> actions, Guid groupId)
    {
        // A missing id or a non-group item gives 0 instead of throwing, so the prompt can call
        // this at any time.
        var located = ActionTreeLocator.TryLocatePath(actions, groupId, out var container, out var index, out _);
        if (!located || container[index] is not GroupAction group)
            return 0;
        return CountEligibleClicksDeep(group.Children);
    }

    private static int CountEligibleClicksDeep(IEnumerable<AutomationAction> children)
    {
        var count = 0;
        foreach (var action in children)
        {
            // Counts every Snap click, including ones that have no leading moves, matching what
            // TransformChildren converts.
            if (action is MouseClickAction click && click.MovementMode == MouseMovementMode.Snap)
            {
                count++;
            }
            else if (action is GroupAction nestedGroup)
            {
                count += CountEligibleClicksDeep(nestedGroup.Children);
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

        // The original subtree is never mutated; every changed level is cloned, so
        // _originalTopLevel stays intact for undo.
        var newChildren = TransformChildren(group.Children, out var changed);
        if (!changed)
        {
            // With nothing changed, the undo fields stay null and Undo does nothing.
            return;
        }

        // Clone is assumed to copy the children too; they are cleared and then replaced with the
        // transformed list.
        var sanitized = (GroupAction)AutomationActionCloner.Clone(group);
        sanitized.Children.Clear();
        foreach (var child in newChildren)
        {
            sanitized.Children.Add(child);
        }

        (_originalTopLevel, _replacementTopLevel) = ActionTreeLocator.ReplaceAtPath(actions, index, group, sanitized, parentsChain);
    }

    /// <summary>
    /// Rebuilds one container's children for this group's subtree, recursing into any nested
    /// group and flipping every eligible <see cref="MouseMovementMode.Snap"/> click it
    /// encounters after removing its leading moves. Changed actions are replaced by clones.
    /// </summary>
    private static List<AutomationAction> TransformChildren(IList<AutomationAction> children, out bool changed)
    {
        var working = new List<AutomationAction>(children);
        changed = false;

        for (var i = 0; i < working.Count; i++)
        {
            if (working[i] is GroupAction nestedGroup)
            {
                // Changed nested groups are cloned and unchanged ones stay the same instance, so
                // the shared tree keeps identity wherever nothing changed.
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

            // A Snap click is still flipped to Instant even when it has no moves before it.
            if (working[i] is not MouseClickAction click || click.MovementMode != MouseMovementMode.Snap)
            {
                continue;
            }

            // Only moves in the same container are removed; a group boundary or any other action
            // stops the run.
            var removeIndexes = OptimizeMovementToClickCommand.FindRemovableLeadingMoveIndexes(working, i);
            foreach (var idx in removeIndexes.OrderByDescending(x => x))
            {
                working.RemoveAt(idx);
            }

            // The removed moves all came before the click, so the click has moved left by their
            // count. Example: click at 5 with moves at 3 and 4 ends up at 3.
            i -= removeIndexes.Count;

            var optimizedClick = (MouseClickAction)AutomationActionCloner.Clone(click);
            optimizedClick.MovementMode = MouseMovementMode.Instant;
            working[i] = optimizedClick;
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

        // Undo only works while the replacement is still at the top level; if a later edit
        // replaced it, undo silently does nothing.
        var currentIndex = actions.IndexOf(_replacementTopLevel);
        if (currentIndex >= 0)
        {
            actions[currentIndex] = _originalTopLevel;
        }
    }
}
