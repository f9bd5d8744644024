/*
 * Shared animation timing values and a starting scale, grouped in one static class with no
 * behaviour. Members declared const are copied into calling code at compile time, so changing one
 * means rebuilding the code that uses it. The plain static floats can be reassigned at runtime.
 */
using UnityEngine;

public static class AnimConstants
{
    public static float easeInSpeed { get; } = 0.25f;
    public const int AnimateChipsCount = 4;
    public const float AnimateChipsSeconds = 0.5f;
    /// <summary>
    /// A scale animation starting from this value begins at a quarter of the target size on every
    /// axis.
    /// </summary>
    public static Vector3 defaultScaleAnimStartValue { get; } = new Vector3(0.25f, 0.25f, 0.25f);
    public const float OpenCardTimeSeconds = 0.35f;
    public static float CardShowDownFlipSpeed = 0.125f;

    public static float NextCardStagger = 0.2f;
    public static float DealFlightDuration = 0.25f;
    public static float PreFlipDelay = 0.05f;
    public static float DealFlipPerspectiveDuration = 0.25f;
    public static float FlopSpreadDuration = 0.5f;
    public static float RevealFlipDuration = 0.125f;
    public static float RevealFlipPerspective = 0.375f;
    public static float PostFlipSpreadDelay = 0.25f;
    public const float DEFAULT_AVATAR_HOVER_DURATION = 0.6f;

    // Animation durations
    public const float DrawersInSpeed = 0.15f;
    public const float DrawersOutSpeed = 0.1f;

}
