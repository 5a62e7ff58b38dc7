namespace ReplayPath.Editing;

/// <summary>
/// The kinds of speed-up that <see cref="RecordingOptimizationAnalyzer"/> reports.
/// </summary>
public enum OptimizationSuggestionKind
{
    MakeMovementInstant,
    TrimRedundantPathSamples,
    RemoveZeroMovement,
    ContinueWhenVisualStateAppears
}

/// <summary>
/// One reported speed-up: how many actions it applies to and whether it keeps the playback
/// bit-exact or needs human judgment.
/// </summary>
public sealed record OptimizationSuggestion(OptimizationSuggestionKind Kind, int Count, string Description, bool IsBitExactSafe);
