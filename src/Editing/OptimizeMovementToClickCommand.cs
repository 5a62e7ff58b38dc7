using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Optimize Movement to Click: removes the block of consecutive
/// <see cref="MouseMoveAction"/>s directly preceding a Mouse Click action within its own
/// container. The click stays; a non-MouseMoveAction immediately preceding stops the block.
/// </summary>
public sealed class OptimizeMovementToClickCommand : ITimelineCommand
{
    private readonly Guid _clickActionId;
    /// <summary>
    /// Top-level removals are stored with their original indexes; nested removals are stored as a
    /// parent-group swap. Only one of the two is set per Execute.
    /// </summary>
    private List<(int Index, AutomationAction Action)>? _removedTopLevel;
    private GroupAction? _originalParentGroup;
    private GroupAction? _replacementParentGroup;

    public OptimizeMovementToClickCommand(Guid clickActionId)
    {
        _clickActionId = clickActionId;
    }

    /// <summary>How many leading MouseMoveActions a given click's own block would remove — for the editor's confirmation prompt/count, without running the whole transform.</summary>
    public static int CountRemovableSegments(IReadOnlyList<AutomationAction> actions, Guid clickActionId)
    {
        // Throws from FindRemovableIndexes if the id is found but is not a click, even though a
        // missing id returns 0.
        var located = ActionTreeLocator.TryLocate(actions, clickActionId, out _, out _, out _);
        return located ? FindRemovableIndexes(actions, clickActionId).removeIndexes.Count : 0;
    }

    private static (IReadOnlyList<AutomationAction> container, int clickIndex, GroupAction? parentGroup, List<int> removeIndexes) FindRemovableIndexes(IReadOnlyList<AutomationAction> actions, Guid clickActionId)
    {
        var (container, clickIndex, parentGroup) = ActionTreeLocator.LocateOrThrow(actions, clickActionId);
        if (container[clickIndex] is not MouseClickAction)
        {
            throw new InvalidOperationException("Only a Mouse Click action's own leading movement can be optimized.");
        }

        return (container, clickIndex, parentGroup, FindRemovableLeadingMoveIndexes(container, clickIndex));
    }

    /// <summary>
    /// Walks backwards from the click until it reaches a non-move, then reverses. Example: [Key,
    /// Move, Move, Click] gives [1, 2]. Index 0 or a non-move just before the click gives an empty
    /// list.
    /// </summary>
    public static List<int> FindRemovableLeadingMoveIndexes(IReadOnlyList<AutomationAction> container, int clickIndex)
    {
        var removable = new List<int>();
        for (var i = clickIndex - 1; i >= 0; i--)
        {
            if (container[i] is not MouseMoveAction)
            {
                break;
            }

            removable.Add(i);
        }

        removable.Reverse();
        return removable;
    }

    public void Execute(ObservableCollection<AutomationAction> actions)
    {
        var (_, _, parentGroup, removeIndexes) = FindRemovableIndexes(actions, _clickActionId);
        if (removeIndexes.Count == 0)
        {
            return;
        }

        if (parentGroup is null)
        {
            // Top-level: real collection indexes, removed in place with their originals
            // saved by index for restoration.
            var saved = new List<(int Index, AutomationAction Action)>();
            foreach (var idx in removeIndexes)
            {
                // The originals are saved before any removal, while the indexes still refer to
                // them.
                saved.Add((idx, actions[idx]));
            }

            // Removing from the highest index down keeps the lower indexes valid.
            for (var i = removeIndexes.Count - 1; i >= 0; i--)
            {
                actions.RemoveAt(removeIndexes[i]);
            }

            _removedTopLevel = saved;
            return;
        }

        // Nested: rebuild a clone of the parent group without the removed moves and replace
        // the group itself, so Undo can put the original group back.
        var removedIds = new HashSet<Guid>(removeIndexes.Select(i => parentGroup.Children[i].Id));
        var sanitizedParent = (GroupAction)AutomationActionCloner.Clone(parentGroup);
        for (var i = sanitizedParent.Children.Count - 1; i >= 0; i--)
        {
            if (removedIds.Contains(sanitizedParent.Children[i].Id))
            {
                sanitizedParent.Children.RemoveAt(i);
            }
        }

        // The parent group may itself be nested: its ancestors are cloned around the sanitized
        // copy and the top-level one is swapped, so Undo restores that top-level group.
        ActionTreeLocator.TryLocatePath(actions, parentGroup.Id, out _, out var parentIndex, out var parentsChain);
        var (originalTopLevel, replacementTopLevel) = ActionTreeLocator.ReplaceAtPath(actions, parentIndex, parentGroup, sanitizedParent, parentsChain);
        _originalParentGroup = (GroupAction)originalTopLevel;
        _replacementParentGroup = (GroupAction)replacementTopLevel;
    }

    public void Undo(ObservableCollection<AutomationAction> actions)
    {
        if (_removedTopLevel is not null)
        {
            // Re-insert in ascending index order so each re-insert restores its exact
            // original collection position.
            foreach (var (index, action) in _removedTopLevel)
            {
                // Math.Min guards against a collection that shrank since Execute, so Insert does
                // not throw out of range.
                var insertAt = Math.Min(index, actions.Count);
                actions.Insert(insertAt, action);
            }
            return;
        }

        if (_originalParentGroup is null || _replacementParentGroup is null)
        {
            return;
        }

        var parentIndex = actions.IndexOf(_replacementParentGroup);
        if (parentIndex >= 0)
        {
            actions[parentIndex] = _originalParentGroup;
        }
    }
}
