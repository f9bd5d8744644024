/*
 * Once the app's static config has loaded, swaps a splash Image to a festive sprite if
 * TableDataManager reports the festive theme is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashUISpriteSwitcher : MonoBehaviour
{
    [SerializeField]
    private Image targetImage;

    [SerializeField]
    private Sprite festiveSprite;

    private void Start()
    {
        if (festiveSprite != null)
        {
            GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(ApplyFestiveSprite);
        }
    }

    private void ApplyFestiveSprite()
    {
        // The this == null check covers the component being destroyed before the deferred action
        // runs.
        if (this == null || !TableDataManager.UseFestiveSplashTheme())
        {
            return;
        }

        targetImage.sprite = festiveSprite;
    }
}
