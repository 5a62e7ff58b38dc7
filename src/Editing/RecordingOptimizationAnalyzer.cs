using System.Linq;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// Read-only analysis that finds concrete opportunities to make a recording run faster,
/// without ever changing its behavior. Every suggestion here is either bit-exact safe
/// (see <see cref="OptimizationSuggestion.IsBitExactSafe"/>) or explicitly marked as
/// requiring human judgment — the analyzer only reports.
/// </summary>
public static class RecordingOptimizationAnalyzer
{
    /// <summary>
    /// A fixed-duration wait at least this long is flagged as a possible "continue early"
    /// candidate. Deliberately conservative: flagging is free (reporting only), and it
    /// doesn't presume any particular choice of watch point or confidence threshold.
    /// </summary>
    public const double LongFixedWaitThresholdMs = 2000;

    /// <summary>
    /// Builds at most one suggestion per kind, in a fixed order, and only for kinds with a nonzero
    /// count. An empty list yields an empty result.
    /// </summary>
    public static IReadOnlyList<OptimizationSuggestion> Analyze(IReadOnlyList<AutomationAction> actions)
    {
        var suggestions = new List<OptimizationSuggestion>();

        // Counts clicks that replay a recorded path. Nested group children are counted too,
        // because the walk is recursive.
        int instant = CountDeep(actions, a => a is MouseClickAction click && click.MovementMode == MouseMovementMode.Recorded);
        if (instant > 0)
        {
            suggestions.Add(new OptimizationSuggestion(
                OptimizationSuggestionKind.MakeMovementInstant,
                instant,
                $"{instant} cursor path{(instant == 1 ? string.Empty : "s")} can be made instant",
                IsBitExactSafe: true));
        }

        // Paths with fewer than three points are skipped before the optimizer runs. A path
        // qualifies only if the optimizer returns fewer points than it was given.
        int trimmable = CountDeep(actions, a => a is MouseMoveAction move
            && move.Points.Count >= 3
            && MovementPathOptimizer.RemoveRedundantPoints(move.Points.ToList()).Count < move.Points.Count);
        if (trimmable > 0)
        {
            suggestions.Add(new OptimizationSuggestion(
                OptimizationSuggestionKind.TrimRedundantPathSamples,
                trimmable,
                $"{trimmable} movement path{(trimmable == 1 ? string.Empty : "s")} contain{(trimmable == 1 ? "s" : string.Empty)} redundant samples",
                IsBitExactSafe: true));
        }

        int zeroMove = CountDeep(actions, IsZeroMovement);
        if (zeroMove > 0)
        {
            suggestions.Add(new OptimizationSuggestion(
                OptimizationSuggestionKind.RemoveZeroMovement,
                zeroMove,
                $"{zeroMove} recorded movement{(zeroMove == 1 ? string.Empty : "s")} never actually move{(zeroMove == 1 ? "s" : string.Empty)} the cursor",
                IsBitExactSafe: true));
        }

        // The property pattern fails when DurationMs is null, so only waits with a known duration
        // of 2000 ms or more are counted.
        int longWait = CountDeep(actions, a => a is DelayAction && a.DurationMs is >= LongFixedWaitThresholdMs);
        if (longWait > 0)
        {
            suggestions.Add(new OptimizationSuggestion(
                OptimizationSuggestionKind.ContinueWhenVisualStateAppears,
                longWait,
                $"{longWait} wait{(longWait == 1 ? string.Empty : "s")} could potentially continue as soon as a visual state appears, instead of always waiting the full time",
                IsBitExactSafe: false));
        }

        return suggestions;
    }

    /// <summary>IDs of <see cref="MouseMoveAction"/>s that never move the cursor.</summary>
    public static IReadOnlyList<Guid> FindZeroMovementActionIds(IReadOnlyList<AutomationAction> actions)
    {
        var ids = new List<Guid>();
        CollectDeep(actions, a =>
        {
            if (IsZeroMovement(a))
            {
                ids.Add(a.Id);
            }
        });
        return ids;
    }

    /// <summary>
    /// An empty point list does not count as zero movement. A single point does, since every point
    /// equals the first.
    /// </summary>
    private static bool IsZeroMovement(AutomationAction action) =>
        action is MouseMoveAction move
        && move.Points is { Count: > 0 }
        && move.Points.All(p => p.X == move.Points[0].X && p.Y == move.Points[0].Y);

    private static int CountDeep(IReadOnlyList<AutomationAction> actions, Func<AutomationAction, bool> predicate)
    {
        int count = 0;
        CollectDeep(actions, a =>
        {
            if (predicate(a))
            {
                count++;
            }
        });
        return count;
    }

    /// <summary>
    /// Visits each parent before its children, in depth-first recording order, at any nesting
    /// depth.
    /// </summary>
    private static void CollectDeep(IReadOnlyList<AutomationAction> actions, Action<AutomationAction> visit)
    {
        foreach (AutomationAction action in actions)
        {
            visit(action);
            if (action is GroupAction group)
            {
                CollectDeep(group.Children, visit);
            }
        }
    }
}
