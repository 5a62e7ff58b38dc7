/*
 * Tests the timeline editing commands, the click navigator, the analyzer and the path optimizer.
 * Most command tests run Execute and then Undo on one command instance, check the edited tree,
 * then check that Undo restores the very same original instances. The nested cases also check that
 * objects inside the original tree were never changed and that only copies were swapped in.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using ReplayPath.Editing;
using ReplayPath.Models.Actions;

namespace ReplayPath.Tests;

public class EditingTests
{
    /// <summary>
    /// Pairs the arguments into points in order, so Move(0, 0, 3, 3) is a two-point path; an odd
    /// count leaves a one-element last chunk and p[1] throws.
    /// </summary>
    private static MouseMoveAction Move(params int[] xy) =>
        new() { Points = xy.Chunk(2).Select(p => new Point(p[0], p[1])).ToList() };

    private static GroupAction Group(params AutomationAction[] children) => new() { Children = new(children) };

    private static MouseClickAction Click(MouseMovementMode mode = MouseMovementMode.Snap) => new() { MovementMode = mode };

    [Fact]
    public void OptimizeMovementToClick_TopLevel_RemovesMovesUpToTheDelay()
    {
        var delay = new DelayAction();
        var click = Click();
        // The removable run is the two moves between the delay and the click, so 2 is counted, and
        // the move before the delay survives Execute.
        var actions = new ObservableCollection<AutomationAction> { Move(0, 0), delay, Move(1, 1), Move(2, 2), click };
        var before = actions.ToList();
        Assert.Equal(2, OptimizeMovementToClickCommand.CountRemovableSegments(actions, click.Id));

        var command = new OptimizeMovementToClickCommand(click.Id);
        command.Execute(actions);
        Assert.Equal(new AutomationAction[] { before[0], delay, click }, actions);

        command.Undo(actions);
        Assert.Equal(before, actions);
    }

    [Fact]
    public void OptimizeMovementToClick_Nested_SwapsTopLevelGroupAndKeepsOriginals()
    {
        var click = Click();
        var inner = Group(new DelayAction(), Move(1, 1), Move(2, 2), click);
        var outer = Group(inner);
        var actions = new ObservableCollection<AutomationAction> { outer };
        // The same count of 2 is found inside the inner group, so the search reaches the click
        // through two levels of groups.
        Assert.Equal(2, OptimizeMovementToClickCommand.CountRemovableSegments(actions, click.Id));

        var command = new OptimizeMovementToClickCommand(click.Id);
        command.Execute(actions);
        // The top-level item must be a new group, while the original inner group below still has
        // all four children.
        var replacement = Assert.IsType<GroupAction>(actions.Single());
        Assert.NotSame(outer, replacement);
        var newInner = Assert.IsType<GroupAction>(replacement.Children.Single());
        Assert.Equal(new[] { inner.Children[0].Id, click.Id }, newInner.Children.Select(a => a.Id));
        Assert.Equal(4, inner.Children.Count);

        command.Undo(actions);
        Assert.Same(outer, actions.Single());
    }

    [Fact]
    public void MachineSpeed_MakesNestedSnapClickInstant_LeavesRecordedClick()
    {
        var snap = Click();
        var recorded = Click(MouseMovementMode.Recorded);
        var target = Group(Group(Move(0, 0), snap), Move(3, 3), recorded);
        var outer = Group(target);
        var actions = new ObservableCollection<AutomationAction> { outer };
        // Only the Snap click counts: it sits one group deeper than the target's own children, and
        // the Recorded click is left out.
        Assert.Equal(1, ApplyMachineSpeedUiOptimizationCommand.CountEligibleClicks(actions, target.Id));

        var command = new ApplyMachineSpeedUiOptimizationCommand(target.Id);
        command.Execute(actions);
        var newTarget = (GroupAction)((GroupAction)actions.Single()).Children.Single();
        var newInner = (GroupAction)newTarget.Children[0];
        Assert.Equal(MouseMovementMode.Instant, ((MouseClickAction)newInner.Children.Single()).MovementMode);
        Assert.Equal(3, newTarget.Children.Count);
        Assert.Equal(MouseMovementMode.Recorded, ((MouseClickAction)newTarget.Children[2]).MovementMode);
        // The original click object still reads Snap, so the change lives only in the swapped-in
        // copies.
        Assert.Equal(MouseMovementMode.Snap, snap.MovementMode);

        command.Undo(actions);
        Assert.Same(outer, actions.Single());
    }

    [Fact]
    public void Commands_MissingGroup_CountZeroAndExecuteThrows()
    {
        var actions = new ObservableCollection<AutomationAction> { Group(Click()) };
        // An id that matches nothing counts 0 instead of failing, while Execute with such an id
        // throws InvalidOperationException.
        Assert.Equal(0, ApplyMachineSpeedUiOptimizationCommand.CountEligibleClicks(actions, Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => new ApplyMachineSpeedUiOptimizationCommand(Guid.NewGuid()).Execute(actions));
    }

    [Fact]
    public void MovementPathOptimization_PrunesSubtree_ThenIsNoOp_AndUndoes()
    {
        var group = Group(Move(0, 0, 1, 1, 2, 2, 3, 3), Group(Move(0, 0, 5, 0, 10, 0)));
        var actions = new ObservableCollection<AutomationAction> { group };
        // 3 is the sum over the whole subtree: the diagonal path drops (1, 1) and (2, 2), and the
        // nested straight line drops (5, 0).
        Assert.Equal(3, ApplyMovementPathOptimizationCommand.CountRemovablePoints(actions, group.Id));

        var command = new ApplyMovementPathOptimizationCommand(group.Id);
        command.Execute(actions);
        var optimized = (GroupAction)actions.Single();
        Assert.Equal(new[] { new Point(0, 0), new Point(3, 3) }, ((MouseMoveAction)optimized.Children[0]).Points);
        Assert.Equal(new[] { new Point(0, 0), new Point(10, 0) }, ((MouseMoveAction)((GroupAction)optimized.Children[1]).Children[0]).Points);
        Assert.Equal(0, ApplyMovementPathOptimizationCommand.CountRemovablePoints(actions, group.Id));

        // A second Execute with nothing left to remove keeps the same top-level instance, and the
        // Undo below still restores the group from before the first Execute.
        command.Execute(actions);
        Assert.Same(optimized, actions.Single());

        command.Undo(actions);
        Assert.Same(group, actions.Single());
        Assert.Equal(4, ((MouseMoveAction)group.Children[0]).Points.Count);
    }

    [Fact]
    public void CreateOptimizedCopy_InsertsAfterLastSource_UndoRemovesOnlyIt()
    {
        var actions = new ObservableCollection<AutomationAction> { Click(), Click(), Click() };
        var before = actions.ToList();
        var copy = Group(Click(MouseMovementMode.Instant));

        // The copy lands right after the last source id, at index 2, ahead of the untouched third
        // click.
        var command = new CreateOptimizedAutomationCopyCommand(new[] { before[0].Id, before[1].Id }, copy);
        command.Execute(actions);
        Assert.Equal(new[] { before[0], before[1], copy, before[2] }, actions);

        command.Undo(actions);
        Assert.Equal(before, actions);
    }

    [Fact]
    public void ClickNavigator_StepsThroughClicksAndStopsAtEnds()
    {
        var first = Click();
        var sequence = new ClickSequenceAction();
        var deep = Click();
        var last = Click();
        var actions = new List<AutomationAction> { first, new DelayAction(), Group(Move(0, 0), sequence, Group(deep)), last };

        // Flattening follows timeline order through nested groups and counts a ClickSequenceAction
        // as a click; the delay and the move are skipped.
        Assert.Equal(new[] { first.Id, sequence.Id, deep.Id, last.Id }, TimelineClickNavigator.FlattenClickActionIds(actions));
        Assert.Equal(sequence.Id, TimelineClickNavigator.FindAdjacentClick(actions, first.Id, forward: true));
        Assert.Equal(deep.Id, TimelineClickNavigator.FindAdjacentClick(actions, last.Id, forward: false));
        // A null start id begins at the first click going forward or the last going backward;
        // stepping past either end gives null.
        Assert.Equal(first.Id, TimelineClickNavigator.FindAdjacentClick(actions, null, forward: true));
        Assert.Equal(last.Id, TimelineClickNavigator.FindAdjacentClick(actions, null, forward: false));
        Assert.Null(TimelineClickNavigator.FindAdjacentClick(actions, first.Id, forward: false));
        Assert.Null(TimelineClickNavigator.FindAdjacentClick(actions, last.Id, forward: true));
    }

    [Fact]
    public void Analyzer_ReportsEachKindOnce_ThroughNestedGroups()
    {
        var zero = Move(5, 5, 5, 5);
        var actions = new List<AutomationAction>
        {
            Click(MouseMovementMode.Recorded),
            Click(),
            new DelayAction { DurationMs = 1000 },
            Group(Move(0, 0, 1, 0, 2, 0), Group(zero, new DelayAction { DurationMs = 3000 }))
        };

        // Each kind is expected once, in the enum's declared order. The three-point line along y =
        // 0 gives the one trim and the two-point move that stays at (5, 5) the one zero movement.
        // ContinueWhenVisualStateAppears counts 1 of the two delays and is the only kind not
        // marked bit-exact safe.
        var suggestions = RecordingOptimizationAnalyzer.Analyze(actions);
        Assert.Equal(
            new[]
            {
                (OptimizationSuggestionKind.MakeMovementInstant, 1, true),
                (OptimizationSuggestionKind.TrimRedundantPathSamples, 1, true),
                (OptimizationSuggestionKind.RemoveZeroMovement, 1, true),
                (OptimizationSuggestionKind.ContinueWhenVisualStateAppears, 1, false)
            },
            suggestions.Select(s => (s.Kind, s.Count, s.IsBitExactSafe)));
        Assert.Equal(new[] { zero.Id }, RecordingOptimizationAnalyzer.FindZeroMovementActionIds(actions));
        // An empty recording yields no suggestions at all, rather than zero-count entries.
        Assert.Empty(RecordingOptimizationAnalyzer.Analyze(new List<AutomationAction>()));
    }

    [Fact]
    public void PathOptimizer_KeepsEndsBendsAndTurnBacks()
    {
        Point P(int x, int y) => new(x, y);
        // Traced: (2, 1) lies on (0, 0) to (4, 2) since 2·2 − 1·4 = 0, the first (4, 2) is that
        // segment's end, and the repeat lies on (0, 0) to (6, 3), so only the ends remain.
        var straight = new List<Point> { P(0, 0), P(2, 1), P(4, 2), P(4, 2), P(6, 3) };
        Assert.Equal(new[] { P(0, 0), P(6, 3) }, MovementPathOptimizer.RemoveRedundantPoints(straight));
        // The input still has all five points because the optimizer builds a new list.
        Assert.Equal(5, straight.Count);

        Assert.Equal(new[] { P(0, 0), P(5, 0), P(5, 5) }, MovementPathOptimizer.RemoveRedundantPoints(new List<Point> { P(0, 0), P(5, 0), P(5, 5) }));
        // (5, 0) is collinear with (0, 0) and (2, 0) but outside their x range, so the turn-back
        // point is kept.
        Assert.Equal(new[] { P(0, 0), P(5, 0), P(2, 0) }, MovementPathOptimizer.RemoveRedundantPoints(new List<Point> { P(0, 0), P(5, 0), P(2, 0) }));
        Assert.Equal(new[] { P(1, 1), P(1, 1) }, MovementPathOptimizer.RemoveRedundantPoints(new List<Point> { P(1, 1), P(1, 1) }));
    }
}
