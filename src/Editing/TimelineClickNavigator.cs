namespace ReplayPath.Editing;

using ReplayPath.Models.Actions;

/// <summary>
/// Small, testable navigation over a flattened list of click actions, intended for a
/// VLC-style timeline where the user steps from one click action to the next or previous.
/// </summary>
public static class TimelineClickNavigator
{
    /// <summary>True for actions that move the cursor and click, the only real timeline targets.</summary>
    public static bool IsClickAction(AutomationAction action) =>
        action is MouseClickAction or ClickSequenceAction;

    /// <summary>All click-action IDs, in recording order, flattening groups.</summary>
    public static IReadOnlyList<Guid> FlattenClickActionIds(IReadOnlyList<AutomationAction> actions)
    {
        // A null list throws here, before any counting or lookup happens.
        ArgumentNullException.ThrowIfNull(actions);
        var ids = new List<Guid>();
        foreach (AutomationAction action in actions)
        {
            if (IsClickAction(action))
            {
                ids.Add(action.Id);
            }

            // Descends into groups at any depth: a group's clicks come where the group stands,
            // which keeps recording order.
            if (action is GroupAction group)
            {
                ids.AddRange(FlattenClickActionIds(group.Children));
            }
        }

        return ids;
    }

    /// <summary>
    /// Returns the click action immediately after/before <paramref name="currentId"/>
    /// (forward = later in the timeline), or <c>null</c> if there is none. When
    /// <paramref name="currentId"/> is <c>null</c> (nothing current), this returns the
    /// first/last click respectively, so keyboard navigation can start from scratch.
    /// </summary>
    public static Guid? FindAdjacentClick(IReadOnlyList<AutomationAction> actions, Guid? currentId, bool forward)
    {
        IReadOnlyList<Guid> ids = FlattenClickActionIds(actions);
        if (ids.Count == 0)
        {
            return null;
        }

        // An ID that is not in the list is handled the same as having no current click.
        int index = -1;
        if (currentId is { } current)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                if (ids[i] == current)
                {
                    index = i;
                    break;
                }
            }
        }

        if (index < 0)
        {
            // With no current position, forward starts at the first click and backward starts at
            // the last.
            return forward ? ids[0] : ids[^1];
        }

        int target = forward ? index + 1 : index - 1;
        // Stepping past either end returns null instead of wrapping around.
        return target >= 0 && target < ids.Count ? ids[target] : null;
    }
}
