/*
 * Dims a player's UI by multiplying every cached Graphic's color by a shared tint, and later puts
 * the saved colors back. Awake caches child Graphics, inactive ones included, except those whose
 * own GameObject carries SkipBlackOut. ShowBlackOut saves each color before tinting it, and
 * HideBlackOut restores them. CheckIfBlackOut switches between the two based on a player's status.
 */
using _PROJECT_NEW.AllInClub;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace _PROJECT_NEW.Components.Player_Component
{
    public class BlackOutManager : MonoBehaviour
    {
        List<Graphic> graphics = new List<Graphic>();
        Color[] originalColors = System.Array.Empty<Color>();
        /// <summary>
        /// Counts how many leading entries of originalColors hold saved colors; HideBlackOut resets
        /// it so the next blackout saves fresh colors.
        /// </summary>
        int capturedCount;
        public bool isBlackedOut = false;
        void Awake()
        {
            CacheAllGraphics();
        }

        private void OnDestroy()
        {
            capturedCount = 0;
            isBlackedOut = false;
        }
        void CacheAllGraphics()
        {

            foreach (var graphic in gameObject.GetComponentsInChildren<Graphic>(true))
            {
                if (!graphics.Contains(graphic) && graphic.gameObject.GetComponent<SkipBlackOut>() == null)
                {
                    graphics.Add(graphic);
                }
            }
        }
        void OnEnable()
        {
        }

        public void ShowBlackOut()
        {

            ApplyTintToUIElements();
            isBlackedOut = true;

        }

        void ApplyTintToUIElements()
        {

            if (originalColors.Length < graphics.Count)
            {
                System.Array.Resize(ref originalColors, graphics.Count);
            }

            for (int i = 0; i < graphics.Count; i++)
            {
                Graphic g = graphics[i];
                if (g == null) continue;

                // Capture original only once
                if (i >= capturedCount)
                {
                    // Saving only past capturedCount means a second ShowBlackOut tints from the
                    // saved colors instead of compounding: with tint 0.5, red 1 stays 0.5 rather
                    // than falling to 0.25.
                    originalColors[i] = g.color;
                    capturedCount = i + 1;
                }

                g.color = ApplyTint(originalColors[i]);
            }
        }

        public Color ApplyTint(Color originalColor)
        {
            return new Color(
            originalColor.r * Data.Instance.tintColor.r,
            originalColor.g * Data.Instance.tintColor.g,
            originalColor.b * Data.Instance.tintColor.b,
            originalColor.a * Data.Instance.tintColor.a
            );
        }
        /// <summary>
        /// Divides by the tint, so a zero tint channel yields an infinite or NaN component.
        /// </summary>
        public Color RevertTint(Color originalColor)
        {
            return new Color(
             originalColor.r / Data.Instance.tintColor.r,
             originalColor.g / Data.Instance.tintColor.g,
             originalColor.b / Data.Instance.tintColor.b,
             originalColor.a / Data.Instance.tintColor.a
         );
        }

        public void HideBlackOut()
        {
            // Only saved entries are restored, and Graphics destroyed since caching are skipped.
            for (int i = 0, count = Mathf.Min(capturedCount, graphics.Count); i < count; i++)
            {
                Graphic g = graphics[i];
                if (g == null) continue;
                g.color = originalColors[i];
            }

            capturedCount = 0;
            isBlackedOut = false;
        }

        public bool CheckIfBlackOut(StatusLabel infoStatusLabel = StatusLabel.None)
        {

            // Returns true only when this call switches the blackout on; None leaves the state
            // alone, and any other status lifts it.
            switch (infoStatusLabel)
            {
                case StatusLabel.None:

                    break;

                case StatusLabel.Fold:
                case StatusLabel.Sitout:
                case StatusLabel.Disconnected:
                case StatusLabel.WaitingForBlinds:
                    if (!isBlackedOut)
                    {
                        ShowBlackOut();
                        isBlackedOut = true;
                        return true;
                    }
                    break;

                default:
                    if (isBlackedOut)
                    {
                        HideBlackOut();
                        isBlackedOut = false;
                    }
                    break;

            }
            return false;
        }
    }
}
