namespace ReplayPath.Models;

/// <summary>
/// A captured home-position reference.
/// </summary>
public sealed class HomePositionReference
{
    /// <summary>
    /// Only a presence flag and timestamp are kept here; the image itself is not part of this type.
    /// </summary>
    public bool HasImage { get; set; }

    public DateTimeOffset? CapturedUtc { get; set; }
}
