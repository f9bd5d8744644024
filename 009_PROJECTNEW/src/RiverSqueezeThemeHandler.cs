using System;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

/// <summary>
/// Delivers the local squeeze with the card back currently chosen on this client.
///
/// <para>
/// These are resources on every client rather than content pushed by a particular table. A table only names the
/// preference, then each device resolves it to the artwork installed locally.
/// </para>
/// </summary>
public sealed class RiverSqueezeThemeHandler
{
    /// <summary>
    /// Faces are keyed by sprite name, so a card ID must match a sprite's name exactly. If two
    /// sprites share a name, the later one wins.
    /// </summary>
    readonly Dictionary<string, Sprite> _fronts = new Dictionary<string, Sprite>();
    readonly Dictionary<string, Sprite> _backs = new Dictionary<string, Sprite>();
    /// <summary>
    /// Theme names that have been asked for. A name stays here even if its load failed, so it is
    /// not requested again.
    /// </summary>
    readonly HashSet<string> _backsRequested = new HashSet<string>();
    bool _frontsRequested;
    bool _subscribed;

    /// <summary>
    /// The high-resolution face deck loaded for the squeeze card.
    /// </summary>
    public static string CardFrontDeck => "river-squeeze-deck";

    /// <summary>
    /// Resources folder the squeeze's card backs are loaded from, one sprite per card-back theme.
    /// </summary>
    public static string RiverSqueezeCardBackDir =>
        AppConstants.elveFenCardBackThemeDir + "/RiverSqueeze";

    public event Action CardBackUpdated;

    public void Initialise()
    {
        // Guarded, so repeated Initialise calls never subscribe twice.
        if (!_subscribed)
        {
            ThemeComponent.OnCardBackThemeUpdate += HandleCardBackThemeChanged;
            _subscribed = true;
        }

        // Faces load once for the lifetime of this handler; a later Initialise does not reload
        // them.
        LoadFronts();
        RequestBack(ThemeComponent.CurrentCardBackTheme);
    }

    public void Dispose()
    {
        if (_subscribed)
        {
            ThemeComponent.OnCardBackThemeUpdate -= HandleCardBackThemeChanged;
            _subscribed = false;
        }
    }

    public Sprite GetCardFront(string cardId)
    {
        if (string.IsNullOrEmpty(cardId))
            return null;

        return _fronts.TryGetValue(cardId, out Sprite sprite) ? sprite : null;
    }

    /// <summary>
    /// The back for the current theme, if it has loaded. A miss requests it, and <see cref="CardBackUpdated"/>
    /// fires once it arrives.
    /// </summary>
    public bool TryGetCardBack(out Sprite sprite)
    {
        sprite = null;
        string themeName = ThemeComponent.CurrentCardBackTheme;
        // With no theme selected there is no back to return, and nothing is requested.
        if (string.IsNullOrEmpty(themeName))
            return false;

        // A cached null entry counts as a miss.
        if (_backs.TryGetValue(themeName, out sprite) && sprite != null)
            return true;

        RequestBack(themeName);
        sprite = null;
        return false;
    }

    void HandleCardBackThemeChanged()
    {
        RequestBack(ThemeComponent.CurrentCardBackTheme);
        // Fires right away so the host can refresh, and fires again from the load callback once
        // the new back arrives.
        CardBackUpdated?.Invoke();
    }

    void LoadFronts()
    {
        if (_frontsRequested)
            return;

        _frontsRequested = true;
        string path = AppConstants.cardFrontThemeDir + "/" + CardFrontDeck;
        ResourceLoader.LoadAllSprite(path, sprites =>
        {
            if (sprites == null || sprites.Length == 0)
            {
                UnityLogger.Instance.Log($"[RiverSqueezeTheme] path={path}");
                UnityLogger.Instance.Error("[RiverSqueezeTheme] Card faces missing.");
                return;
            }

            for (int i = 0; i < sprites.Length; i++)
                _fronts[sprites[i].name] = sprites[i];
        });
    }

    /// <summary>
    /// Loads the back for one theme, once per theme name.
    /// </summary>
    void RequestBack(string themeName)
    {
        // HashSet.Add returns false for a name already present, so each theme is loaded at most
        // once.
        if (string.IsNullOrEmpty(themeName) || !_backsRequested.Add(themeName))
            return;

        string path = RiverSqueezeCardBackDir + "/" + themeName;
        ResourceLoader.LoadSprite(path, sprite =>
        {
            if (sprite == null)
            {
                UnityLogger.Instance.Log($"[RiverSqueezeTheme] path={path}");
                UnityLogger.Instance.Error("[RiverSqueezeTheme] Card back missing.");
                return;
            }

            // The back is cached before the event fires, so listeners that call TryGetCardBack
            // find it.
            _backs[themeName] = sprite;
            CardBackUpdated?.Invoke();
        }, false);
    }
}
