/*
 * Builds a top-level recording whose first item is a group, prints the analyzer's suggestions and
 * how many clicks in that group the machine-speed command would change, then executes that command
 * and undoes it, printing the group's children after each step.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using ReplayPath.Editing;
using ReplayPath.Models.Actions;

// A small recording: a group of two moves and a Snap click, a Recorded click, a 3000 ms wait.
var group = new GroupAction
{
    Children =
    {
        new MouseMoveAction { Points = { new Point(0, 0), new Point(40, 20) } },
        new MouseMoveAction { Points = { new Point(40, 20), new Point(80, 40) } },
        new MouseClickAction { MovementMode = MouseMovementMode.Snap }
    }
};
var recording = new ObservableCollection<AutomationAction>
{
    group,
    new MouseClickAction { MovementMode = MouseMovementMode.Recorded },
    new DelayAction { DurationMs = 3000 }
};

Console.WriteLine("Suggestions:");
foreach (var suggestion in RecordingOptimizationAnalyzer.Analyze(recording))
{
    Console.WriteLine($"  {suggestion.Kind}: {suggestion.Description} (bit-exact safe: {suggestion.IsBitExactSafe})");
}

Console.WriteLine($"Eligible clicks in the group: {ApplyMachineSpeedUiOptimizationCommand.CountEligibleClicks(recording, group.Id)}");

void PrintGroup(string title)
{
    Console.WriteLine(title);
    // Reads recording[0] rather than the group variable because, as the tests show, Execute swaps
    // in an edited copy and leaves the original group unchanged, so the variable would still list
    // the Snap click.
    foreach (var child in ((GroupAction)recording[0]).Children)
    {
        Console.WriteLine(child is MouseClickAction click ? $"  MouseClickAction ({click.MovementMode})" : $"  {child.GetType().Name}");
    }
}

var command = new ApplyMachineSpeedUiOptimizationCommand(group.Id);
command.Execute(recording);
PrintGroup("Group after Optimize Machine Speed:");
command.Undo(recording);
PrintGroup("Group after Undo:");
