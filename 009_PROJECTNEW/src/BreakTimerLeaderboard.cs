/*
 * Shows the tournament break header, the countdown text and two Lottie animations. UpdateTimer
 * only replaces the time text. ShowTimeBreakUI translates the header, hides the deal icon and
 * loads and plays each animation only when its asset is assigned.
 */
using SyteNia;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
using VGExtension;

public class BreakTimerLeaderboard : MonoBehaviour
{
    [SerializeField] private Transform popup;
    [SerializeField] private TextMeshProUGUI headerText;
    [SerializeField] private TextMeshProUGUI breakTimeText;
    [SerializeField] private Transform dealIcon;
    [SerializeField] private SkottiePlayerV2 skottiePlayer;
    [SerializeField] private TextAsset vaporLottie;
    [SerializeField] private SkottiePlayerV2 cupSkottiePlayer;
    [SerializeField] private TextAsset cupLottie;

    private const string breakHeader = "Break Time";

    public void UpdateTimer(string time)
    {
        breakTimeText.text = time;
    }

    public void ShowTimeBreakUI()
    {
        LanguageModule.Translate(headerText, AppStringKey.Common_BreakTimelabel, FontStyleKey.H3, false);
        dealIcon.gameObject.SetActive(false);

        if (vaporLottie != null)
        {
            skottiePlayer.SetLottieFile(vaporLottie);
            skottiePlayer.LoadAnimation(vaporLottie.text);
            skottiePlayer.gameObject.SetActive(true);
            skottiePlayer.PlayAnimation();
        }
        else
        {
            // Without a vapor asset, the player is hidden rather than left showing an earlier
            // animation.
            skottiePlayer.gameObject.SetActive(false);
        }
        
        // The cup player and its asset are both optional; when either is missing, the cup state is
        // left untouched.
        if (cupSkottiePlayer != null && cupLottie != null)
        {
            cupSkottiePlayer.SetLottieFile(cupLottie);
            cupSkottiePlayer.LoadAnimation(cupLottie.text);
            cupSkottiePlayer.gameObject.SetActive(true);
            cupSkottiePlayer.PlayAnimation();
            // Runs after the cup player is activated, so the parent is rebuilt with it visible.
            cupSkottiePlayer.transform.parent.AsRectTransform().Rebuild();
        }
    }
}
