using System.Collections.ObjectModel;
using ReplayPath.Models.Actions;

namespace ReplayPath.Editing;

/// <summary>
/// An undoable edit of the recording's timeline.
/// </summary>
public interface ITimelineCommand
{
    void Execute(ObservableCollection<AutomationAction> actions);

    void Undo(ObservableCollection<AutomationAction> actions);
}
