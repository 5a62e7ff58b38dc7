using System.Collections.Generic;

namespace ReplayPath.Models;

/// <summary>
/// The combined state of camera correction and the four WASD keys in Automatic Alignment's "Basic movement" group.
/// </summary>
public enum BasicMovementControlsState
{
    /// <summary>Camera + all WASD keys selected.</summary>
    AllEnabled,
    /// <summary>Everything cleared.</summary>
    AllDisabled,
    /// <summary>Somewhere in between.</summary>
    Mixed
}

/// <summary>
/// Derives <see cref="BasicMovementControlsState"/> from the current settings, and applies an enabled/disabled choice back to them.
/// </summary>
public static class BasicMovementControlsStateCalculator
{
    /// <summary>All-fields form of the calculation, independent of the settings object.</summary>
    public static BasicMovementControlsState Compute(bool camera, bool w, bool a, bool s, bool d)
    {
        // Camera and all four keys must be enabled for AllEnabled; any single difference produces
        // Mixed.
        if (camera && w && a && s && d)
        {
            return BasicMovementControlsState.AllEnabled;
        }
        if (!camera && !w && !a && !s && !d)
        {
            return BasicMovementControlsState.AllDisabled;
        }
        return BasicMovementControlsState.Mixed;
    }

    /// <summary>
    /// Only the membership of the four key codes matters here; duplicates or other codes in the
    /// list do not affect the result. AllowPositionCorrection is not part of the calculation.
    /// </summary>
    public static BasicMovementControlsState Compute(AutomaticAlignmentSettings settings)
    {
        // inline helper keeps the rest of this method terse
        bool KeyAllowed(int vk) => settings.AllowedPositionKeys.Contains(vk);
        return Compute(
            settings.AllowCameraCorrection,
            KeyAllowed(87),
            KeyAllowed(65),
            KeyAllowed(83),
            KeyAllowed(68));
    }

    /// <summary>The W, A, S, D virtual-key codes toggled as one group.</summary>
    private static readonly int[] WasdKeys = { 87, 65, 83, 68 };

    /// <summary>Applies camera + WASD enabled/disabled together to the settings.</summary>
    public static void ApplyBasicMovementControls(AutomaticAlignmentSettings settings, bool enabled)
    {
        // Clearing first and then adding makes the result exactly WASD, and any other keys already
        // in the list are dropped.
        settings.AllowCameraCorrection = enabled;
        settings.AllowedPositionKeys.Clear();
        if (enabled)
        {
            settings.AllowedPositionKeys.AddRange(WasdKeys);
        }
        settings.AllowPositionCorrection = enabled;
    }
}
