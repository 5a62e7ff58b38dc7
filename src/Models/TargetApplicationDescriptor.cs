namespace ReplayPath.Models;

/// <summary>
/// The configured Target Application that recordings are played against.
/// </summary>
public sealed class TargetApplicationDescriptor
{
    /// <summary>The name shown for the target.</summary>
    public string DisplayName { get; set; } = string.Empty;
}
