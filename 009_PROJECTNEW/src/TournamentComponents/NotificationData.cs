/*
 * Fills one notification entry: an animation from a Lottie text asset or a static sprite icon, an
 * optional message, and an optional redirect button whose click runs the given callback. Each part
 * is hidden when its input is null or empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SkiaSharp.Unity;

namespace TournamentComponents
{
    public class NotificationData : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private Button redirectButton;
        [SerializeField] private SkottiePlayerV2 skottiePlayer;

        public void SetData(Sprite icon, TextAsset lottie, string message, Action redirectCallBack)
        {
            // A Lottie asset takes precedence over the icon, and the sprite is cleared so the
            // hidden image keeps no previous icon.
            if (lottie != null)
            {
                iconImage.gameObject.SetActive(false);
                skottiePlayer.gameObject.SetActive(true);
                iconImage.sprite = null;
                skottiePlayer.SetLottieFile(lottie);
                skottiePlayer.LoadAnimation(lottie.text);
                skottiePlayer.PlayAnimation();
            }
            else
            {
                skottiePlayer.gameObject.SetActive(false);
                iconImage.gameObject.SetActive(icon != null);
                if (icon != null)
                {
                    iconImage.sprite = icon;
                }
            }
         

            messageText.gameObject.SetActive(!string.IsNullOrEmpty(message));
            if (!string.IsNullOrEmpty(message))
            {
                messageText.text = message;
            }

            // Listeners are cleared in both branches, so a reused entry never runs an earlier
            // callback.
            if (redirectCallBack != null)
            {
                redirectButton.gameObject.SetActive(true);
                redirectButton.onClick.RemoveAllListeners();
                redirectButton.onClick.AddListener(redirectCallBack.Invoke);
            }
            else
            {
                redirectButton.gameObject.SetActive(false);
                redirectButton.onClick.RemoveAllListeners();
            }
        }
    }
}
