/*
 * Replays the assigned confetti Lottie each time the object is enabled, loading its text into the
 * Skottie player first.
 */
using UnityEngine;

public class RankConfettiPlayer : MonoBehaviour
{
    [SerializeField] private TextAsset confetiLottie;
    [SerializeField] private SkiaSharp.Unity.SkottiePlayerV2 skottiePlayer;

    private void OnEnable()
    {
        skottiePlayer.SetLottieFile(confetiLottie);
        skottiePlayer.LoadAnimation(confetiLottie.text);
        skottiePlayer.PlayAnimation();
    }
}
