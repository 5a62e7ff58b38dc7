using System.Collections.ObjectModel;

namespace ReplayPath.Models.Actions;

/// <summary>
/// A named block of actions, played in order; groups may hold other groups.
/// </summary>
public sealed class GroupAction : AutomationAction
{
    public ObservableCollection<AutomationAction> Children { get; init; } = new();
}
