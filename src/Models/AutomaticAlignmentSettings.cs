using System.Collections.Generic;

namespace ReplayPath.Models;

/// <summary>
/// A captured image paired with its expected placement within the frame.
/// </summary>
public sealed class AlignmentAnchorReference
{
    /// <summary>Whether a usable image has been captured.</summary>
    public bool HasImage { get; set; }

    /// <summary>UTC timestamp of the last capture.</summary>
    public DateTimeOffset? CapturedUtc { get; set; }

    /// <summary>Expected center, as a fraction of the frame's width/height (0–1).</summary>
    public double ExpectedCenterXFraction { get; set; } = 0.5;
    /// <summary>
    /// Both center fractions default to 0.5, the middle of the frame, so an uncaptured anchor is
    /// expected dead center.
    /// </summary>
    public double ExpectedCenterYFraction { get; set; } = 0.5;

    /// <summary>Expected width/height, as a fraction of the frame's width/height (0–1).</summary>
    public double ExpectedWidthFraction { get; set; }
    /// <summary>
    /// These size fractions default to 0, which means no expected size until a capture sets them.
    /// </summary>
    public double ExpectedHeightFraction { get; set; }
}

/// <summary>
/// Settings for automatic start alignment.
/// </summary>
public sealed class AutomaticAlignmentSettings
{
    /// <summary>Apparent screen pixels per mouse delta, measured during automatic alignment. Stored per-recording; null means uncalibrated.</summary>
    public double? CalibratedPixelsPerDelta { get; set; }

    /// <summary>Captured anchor reference used during anchor alignment.</summary>
    public AlignmentAnchorReference? Anchor { get; set; }

    /// <summary>
    /// Match score needed for the start view to count as aligned; the home-position and final-view
    /// checks use their own, looser thresholds.
    /// </summary>
    public double SimilarityThreshold { get; set; } = 0.90;

    /// <summary>Consecutive stable captures required before alignment counts as matched.</summary>
    public int RequiredStableCaptures { get; set; } = 3;

    /// <summary>
    /// Attempt and time limits are separate budgets; with the defaults, 20 attempts must fit within
    /// 20000 ms, which is 1 second per attempt on average.
    /// </summary>
    public int MaxAttempts { get; set; } = 20;

    public double MaxTotalTimeMs { get; set; } = 20000.0;

    /// <summary>
    /// Cleared together with the position keys by
    /// BasicMovementControlsStateCalculator.ApplyBasicMovementControls.
    /// </summary>
    public bool AllowCameraCorrection { get; set; } = true;

    /// <summary>
    /// Upper bound on a single camera correction step; larger corrections have to be spread over
    /// several steps.
    /// </summary>
    public int MaxCameraCorrectionPerStep { get; set; } = 60;

    /// <summary>
    /// Virtual-key codes that position correction is allowed to press (W, A, S, D by default).
    /// </summary>
    public List<int> AllowedPositionKeys { get; init; }
        = new() { 87, 65, 83, 68 };

    /// <summary>
    /// ApplyBasicMovementControls sets this together with the key list, so it tracks the group
    /// toggle.
    /// </summary>
    public bool AllowPositionCorrection { get; set; } = true;

    /// <summary>
    /// Distance moved per search step while looking for the reference; at most MaxSearchSteps of
    /// these steps are taken.
    /// </summary>
    public int SearchStepPixels { get; set; } = 40;

    /// <summary>Hard ceiling on total search steps.</summary>
    public int MaxSearchSteps { get; set; } = 36;

    /// <summary>Max left/right centering steps attempted.</summary>
    public int MaxCenteringSteps { get; set; } = 24;

    /// <summary>Max total forward/backward nudges attempted during anchor alignment.</summary>
    public int MaxApproachSteps { get; set; } = 40;

    /// <summary>Hold taken before the first correction movement.</summary>
    public double InitialPositionTapMs { get; set; } = 150;

    /// <summary>
    /// The gap, in milliseconds, left after activating the target before the first correction movement.
    /// </summary>
    public double ActivationCountdownMs { get; set; } = 2000;

    /// <summary>
    /// Deliberately lower than SimilarityThreshold (0.60 against 0.90), because the anchor only
    /// needs to be found, not matched exactly.
    /// </summary>
    public double AnchorMatchThreshold { get; set; } = 0.60;

    /// <summary>
    /// Default pulse length; MinMovementPulseMs (40) is the shortest a pulse may get when it is
    /// shortened.
    /// </summary>
    public double MovementPulseMs { get; set; } = 200;

    /// <summary>
    /// The anchor counts as centered when its center lies within 6% of the frame width of the
    /// expected center, for example ±115 px on a 1920 px frame.
    /// </summary>
    public double CenteringToleranceFraction { get; set; } = 0.06;

    /// <summary>Anchor alignment: size must stabilize within this fraction.</summary>
    public double ApproachSizeToleranceFraction { get; set; } = 0.15;

    /// <summary>Looser than <see cref="SimilarityThreshold"/>.</summary>
    public double HomePositionSimilarityThreshold { get; set; } = 0.8;

    /// <summary>Allowed horizontal-center drift from the captured home-position baseline, as a fraction of the frame's width.</summary>
    public double HomeHorizontalToleranceFraction { get; set; } = 0.05;

    /// <summary>Allowed size drift from the captured home-position baseline, as a fraction of that baseline size.</summary>
    public double HomeDistanceToleranceFraction { get; set; } = 0.12;

    /// <summary>The smallest movement-pulse duration used during correction.</summary>
    public double MinMovementPulseMs { get; set; } = 40.0;

    /// <summary>Hard ceiling on final-view refinement attempts before giving up.</summary>
    public int MaxFinalViewSteps { get; set; } = 36;

    /// <summary>
    /// Sits between HomePositionSimilarityThreshold (0.8) and SimilarityThreshold (0.90).
    /// </summary>
    public double FinalViewSimilarityThreshold { get; set; } = 0.85;

    /// <summary>Captured home-position reference.</summary>
    public HomePositionReference? HomePosition { get; set; }
    /// <summary>
    /// Captured final start-view reference.
    /// </summary>
    public FinalStartViewReference? FinalStartView { get; set; }
    /// <summary>Consecutive stable home position captures required before alignment may finish.</summary>
    public int RequiredStableHomePositionCaptures { get; set; } = 3;

    /// <summary>
    /// Consecutive stable final-view captures required before automatic alignment may finish.
    /// </summary>
    public int RequiredStableFinalViewCaptures { get; set; } = 3;

    /// <summary>
    /// Total time budget for anchor alignment.
    /// </summary>
    public double MaxAnchorAlignmentTotalTimeMs { get; set; } = 60000.0;
}
