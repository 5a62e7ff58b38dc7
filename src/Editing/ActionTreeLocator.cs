using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Finds an action by id anywhere in the recording's tree (depth-first, groups at any depth) and
/// swaps an edited copy of it in without changing the original tree, so Undo can put it back.
/// </summary>
public static class ActionTreeLocator
{
    /// <summary>The list holding the action, its index there and its immediate parent group (null at the top level).</summary>
    public static bool TryLocate(IReadOnlyList<AutomationAction> actions, Guid id, out IReadOnlyList<AutomationAction> container, out int index, out GroupAction? parentGroup)
    {
        var located = TryLocatePath(actions, id, out container, out index, out var parentsChain);
        parentGroup = parentsChain.Count > 0 ? parentsChain[^1] : null;
        return located;
    }

    public static (IReadOnlyList<AutomationAction> container, int index, GroupAction? parentGroup) LocateOrThrow(IReadOnlyList<AutomationAction> actions, Guid id)
    {
        if (!TryLocate(actions, id, out var container, out var index, out var parentGroup))
        {
            throw new InvalidOperationException("The action could no longer be found — try reselecting it.");
        }

        return (container, index, parentGroup);
    }

    /// <summary>
    /// As <see cref="TryLocate"/>, with the ancestor groups from the top-level one down to the
    /// immediate parent (empty at the top level).
    /// </summary>
    public static bool TryLocatePath(IReadOnlyList<AutomationAction> actions, Guid id, out IReadOnlyList<AutomationAction> container, out int index, out List<GroupAction> parentsChain)
    {
        parentsChain = new List<GroupAction>();
        return Search(actions, id, parentsChain, out container, out index);
    }

    private static bool Search(IReadOnlyList<AutomationAction> actions, Guid id, List<GroupAction> parentsChain, out IReadOnlyList<AutomationAction> container, out int index)
    {
        for (var i = 0; i < actions.Count; i++)
        {
            if (actions[i].Id == id)
            {
                container = actions;
                index = i;
                return true;
            }

            if (actions[i] is GroupAction group)
            {
                parentsChain.Add(group);
                if (Search(group.Children, id, parentsChain, out container, out index))
                {
                    return true;
                }

                parentsChain.RemoveAt(parentsChain.Count - 1);
            }
        }

        container = actions;
        index = -1;
        return false;
    }

    /// <summary>
    /// Puts <paramref name="replacement"/> where <paramref name="original"/> stands. Nested, each
    /// ancestor is cloned from the innermost outwards with the new child in place, and only the
    /// top-level ancestor is swapped in <paramref name="actions"/>. Returns the old and the new
    /// top-level item; the originals are never changed.
    /// </summary>
    public static (AutomationAction originalTopLevel, AutomationAction replacementTopLevel) ReplaceAtPath(ObservableCollection<AutomationAction> actions, int index, AutomationAction original, AutomationAction replacement, IReadOnlyList<GroupAction> parentsChain)
    {
        for (var level = parentsChain.Count - 1; level >= 0; level--)
        {
            var parent = parentsChain[level];
            var parentCopy = (GroupAction)AutomationActionCloner.Clone(parent);
            parentCopy.Children[index] = replacement;
            original = parent;
            replacement = parentCopy;
            index = level == 0 ? actions.IndexOf(parent) : parentsChain[level - 1].Children.IndexOf(parent);
        }

        actions[index] = replacement;
        return (original, replacement);
    }
}
