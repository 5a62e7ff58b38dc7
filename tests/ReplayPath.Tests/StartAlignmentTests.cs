/*
 * Tests the start-alignment helpers: the state of the basic movement controls and how it is
 * applied, the target check and status text, capture failure messages, capture region size, and
 * when playback shows the overlay or runs automatic alignment. Each test feeds known inputs and
 * compares exact results.
 */
using ReplayPath.Models;
using ReplayPath.Playback;

namespace ReplayPath.Tests;

public class StartAlignmentTests
{
    [Fact]
    public void BasicMovementControls_ComputeAndApply()
    {
        var settings = new AutomaticAlignmentSettings();
        // A new settings object starts with every basic control allowed.
        Assert.Equal(BasicMovementControlsState.AllEnabled, BasicMovementControlsStateCalculator.Compute(settings));

        // Removing a single allowed key is enough to move the state from AllEnabled to Mixed.
        settings.AllowedPositionKeys.Remove(65);
        Assert.Equal(BasicMovementControlsState.Mixed, BasicMovementControlsStateCalculator.Compute(settings));

        BasicMovementControlsStateCalculator.ApplyBasicMovementControls(settings, false);
        Assert.Equal(BasicMovementControlsState.AllDisabled, BasicMovementControlsStateCalculator.Compute(settings));
        Assert.False(settings.AllowPositionCorrection);

        // The extra key is added before enabling to show that enabling resets the list to exactly
        // the four default keys, in that order, dropping 112.
        settings.AllowedPositionKeys.Add(112);
        BasicMovementControlsStateCalculator.ApplyBasicMovementControls(settings, true);
        Assert.Equal(new[] { 87, 65, 83, 68 }, settings.AllowedPositionKeys);
        Assert.True(settings.AllowCameraCorrection && settings.AllowPositionCorrection);
    }

    [Fact]
    public void TargetGate_NeedsTargetAndDescribesIt()
    {
        Assert.False(StartAlignmentTargetGate.CanCaptureOrTest(null));
        // With no target the status is the fixed no-target message, whatever the input mode.
        Assert.Equal(StartAlignmentTargetGate.NoTargetMessage, StartAlignmentTargetGate.DescribeTargetStatus(null, ExecutionInputMode.Foreground));

        var target = new TargetApplicationDescriptor { DisplayName = "Editor" };
        Assert.True(StartAlignmentTargetGate.CanCaptureOrTest(target));
        // The status has two lines: the target's display name, then the input mode's label from
        // ExecutionInputModeDisplay.
        Assert.Equal(
            "Target Application: Editor\nInteraction Mode: " + ExecutionInputModeDisplay.Describe(ExecutionInputMode.Background),
            StartAlignmentTargetGate.DescribeTargetStatus(target, ExecutionInputMode.Background));
    }

    [Fact]
    public void CaptureFailure_NamesTheTargetOrFallsBack()
    {
        Assert.StartsWith("Choose a Target Application first", StartAlignmentCaptureFailureFormatter.Format(StartAlignmentCaptureFailureReason.NoTargetConfigured, "Editor"));
        Assert.StartsWith("'Editor' could not be found or activated.", StartAlignmentCaptureFailureFormatter.Format(StartAlignmentCaptureFailureReason.TargetNotFound, "Editor"));
        // A name of only spaces is not used, so the message falls back to the generic wording.
        Assert.StartsWith("The target application could not be captured right now.", StartAlignmentCaptureFailureFormatter.Format(StartAlignmentCaptureFailureReason.RegionNotAvailable, "  "));
        Assert.StartsWith("ReplayPath couldn't capture", StartAlignmentCaptureFailureFormatter.Format(StartAlignmentCaptureFailureReason.CaptureFailed, "Editor"));
    }

    [Fact]
    public void CaptureRegion_MustHaveArea()
    {
        Assert.True(CaptureRegionValidator.IsValid(1, 1));
        // A zero width or a negative height is rejected.
        Assert.False(CaptureRegionValidator.IsValid(0, 10));
        Assert.False(CaptureRegionValidator.IsValid(10, -1));
    }

    [Fact]
    public void PlaybackGate_FollowsModeAndImage()
    {
        Assert.False(StartPositionPlaybackGate.ShouldShowOverlay(null));
        Assert.False(StartPositionPlaybackGate.ShouldRunAutomaticAlignment(null));
        // An image alone is not enough while the mode is left at its default; the overlay needs
        // Manual mode and an image together.
        Assert.False(StartPositionPlaybackGate.ShouldShowOverlay(new StartPositionReference { HasImage = true }));
        Assert.False(StartPositionPlaybackGate.ShouldShowOverlay(new StartPositionReference { Mode = StartAlignmentMode.Manual }));

        var manual = new StartPositionReference { Mode = StartAlignmentMode.Manual, HasImage = true };
        Assert.True(StartPositionPlaybackGate.ShouldShowOverlay(manual));
        Assert.False(StartPositionPlaybackGate.ShouldRunAutomaticAlignment(manual));

        var automatic = new StartPositionReference { Mode = StartAlignmentMode.Automatic };
        // Automatic alignment runs without any image, and automatic mode does not show the
        // overlay.
        Assert.True(StartPositionPlaybackGate.ShouldRunAutomaticAlignment(automatic));
        Assert.False(StartPositionPlaybackGate.ShouldShowOverlay(automatic));
    }
}
