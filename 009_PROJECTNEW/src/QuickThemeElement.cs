/*
 * Shows one selectable theme thumbnail in the quick theme panel and applies that theme when it is
 * clicked. InitializeThemeInUI stores the owning panel and the theme key, looks the key up in the
 * shared theme table, and loads the thumbnail either through the disk-cache loader or over HTTP.
 * The element is activated only once the sprite arrives. A click calls UpdateTheme, which resolves
 * the theme's path again from the stored key and loads it, then asks the panel to hide.
 */
using System;
using System.Linq;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.State;
using Deform;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class QuickThemeElement : MonoBehaviour
{
    [SerializeField] string theme;
    [SerializeField] Button selectButton;
    [SerializeField] GameObject outlineComponent;
    [SerializeField] Image themeImage;
    QuickThemePanelView quickThemePanelView;

    private void OnEnable()
    {
        selectButton.onClick.AddListener(OnClickSelectThemeButton);
    }

    private void OnDisable()
    {
        selectButton.onClick.RemoveListener(OnClickSelectThemeButton);
    }

    public void ToggleOutlineComponent(bool value)
    {
        outlineComponent.SetActive(value);
    }

    /// <summary>
    /// This must run before any click, because OnClickSelectThemeButton uses the panel stored here
    /// and UpdateTheme uses the stored key.
    /// </summary>
    public void InitializeThemeInUI(QuickThemePanelView quickThemePanelView, string themeKey, Action onFirstImageLoaded = null)
    {
        this.quickThemePanelView = quickThemePanelView;
        this.theme = themeKey;

        var themeData = TableDataManager.ThemeData
            ?.Themes
            ?.FirstOrDefault(t => t.Key == themeKey);

        var thumbnailUrl = themeData?.TableThumbnail;

        // Callback for both load methods
        Action<Sprite> setImageAndContinue = (sprite) =>
        {
            themeImage.sprite = sprite;
            gameObject.SetActive(true);
            onFirstImageLoaded?.Invoke();
        };

        // Use Electron disk cache or HTTP fallback
        if (TableDataManager.AppStaticConfig?.ElectronImageDownloadConfig?.IsFeatureEnabled == true)
        {
            ElectronImageDownloader.Load(themeData?.CacheThumbnailPath, thumbnailUrl, setImageAndContinue);
        }
        else
        {
            ResourceDownloader.DownloadImage(thumbnailUrl, setImageAndContinue);
        }
    }

    void OnClickSelectThemeButton()
    {        
        UpdateTheme();
        quickThemePanelView.HideThemePanel();
    }

    public void UpdateTheme()
    {
        var themeData = TableDataManager.ThemeData
            ?.Themes
            ?.FirstOrDefault(t => t.Key == theme);

        var themePath = TableDataManager.GetThemePaths(themeData).Item1;

        ThemeComponent.LoadTableTheme(null, themePath, true);
        ToggleOutlineComponent(true);
    }
}
