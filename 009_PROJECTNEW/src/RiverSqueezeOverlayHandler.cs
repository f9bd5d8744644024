using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using CardSqueeze;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The entry point for the river squeeze on a live table.
///
/// <para>
/// Put this anywhere in the table scene and assign the rig prefab, the backdrop sprites and the overlay parent. The
/// host, the card and its backdrop are built here at runtime, as children of the overlay parent, from the sprites
/// and the rig prefab.
/// </para>
///
/// <para><b>Who owns what afterwards</b></para>
/// <para>
/// The host owns the peel. This handler shows it for the offer, hides it on the reveal, and opens the board's
/// river once the peel has fully revealed the card.
/// </para>
/// </summary>
public class RiverSqueezeOverlayHandler : MonoBehaviour
{
    /// <summary>
    /// Passed to the host only when it is first created.
    /// </summary>
    [Tooltip("Drop a soft shadow under the resting squeeze card.")]
    [SerializeField] bool showCardShadow = true;

    [Tooltip("The 3D peel card. RiverSqueezeCardParent.prefab - the rig, not the flat card.")]
    [SerializeField] RiverCardSqueezeComp rigPrefab;

    [Tooltip("RiverSqueezeOverlay.prefab - the authored chrome: its own canvas, the full-screen dim, and the slot the peel panel is parented into. Leave empty and the peel still works, parented directly to the overlay parent with no dim.")]
    [SerializeField] RiverSqueezeOverlayController overlayPrefab;

    [Tooltip("Full-table UI rect the overlay is created under. The panel is positioned relative to THIS rect, so a sub-rect puts the card in the wrong place without erroring. Falls back to this component's own RectTransform if it has one.")]
    [SerializeField] RectTransform overlayParent;

    [Tooltip("Height of the squeeze card on screen, in canvas units. The panel and render target are sized around it.")]
    [SerializeField] float cardHeight = 720f;

    /// <summary>
    /// With the default of -450, the card sits 450 units higher than a zero gap would place it.
    /// </summary>
    [Tooltip("Vertical offset from the board card row. SUBTRACTED when the panel is placed, so a larger value drops the card lower down the felt and a NEGATIVE one lifts it back up towards the board row.")]
    [SerializeField] float gapBelowBoardRow = -450f;

    [Tooltip("The board card row. Read only for where its bottom edge sits, so the peel hangs below it. Held directly rather than reached through the table handler - the point of this class is that it does not depend on the event pump.")]
    [SerializeField] OpenCards boardCards;

    [Tooltip("Art for the flat DimBand backdrop. CardSqueezeModule/UI3DMethod/Textures/Rectangle 34626441.")]
    [SerializeField] Sprite dimBandSprite;

    [Tooltip("Art for the soft TableShadow backdrop, which is the default. CardSqueezeModule/UI3DMethod/Textures/table_shadow.")]
    [SerializeField] Sprite tableShadowSprite;

    readonly RiverSqueezeThemeHandler themeHandler = new RiverSqueezeThemeHandler();

    /// <summary>
    /// The open peel's flip duration, delivered from StaticConfig rather than left on the rig's inspector
    /// default. Held here and handed down at the show call, which is where both paths lead: the Open button
    /// and the window running out.
    /// </summary>
    RiverSqueezeAnimationConfig _riverSqueezeAnimationConfig = new RiverSqueezeAnimationConfig();

    /// <summary>The live host. The preview, the deal and the click all drive this same object.</summary>
    public RiverSqueezeHostComp Host => host;

    /// <summary>Whether a squeeze card is currently on screen.</summary>
    public bool IsShowing => host != null && host.gameObject.activeInHierarchy;

    /// <summary>
    /// Created on the first Show and reused after that, so its event subscriptions are added
    /// exactly once.
    /// </summary>
    RiverSqueezeHostComp host;
    RiverSqueezeOverlayController overlay;
    RiverCardSqueezeComp boardRevealRig;
    /// <summary>
    /// Set after host.Show, and read when the peel reports it has fully revealed the card.
    /// </summary>
    string squeezedCardId;

    /// <summary>
    /// Showing the card again can fire the host's close on a path where nothing is actually leaving. Held across the
    /// show, so the overlay chrome is not torn down under the card being shown.
    /// </summary>
    bool _reshowInProgress;

    void OnEnable()
    {
        AppLevelEvents.OnRiverSqueezeOffer += HandleOffer;
        AppLevelEvents.OnRiverSqueezeReveal += HandleReveal;
        themeHandler.CardBackUpdated += HandleCardBackUpdated;
        themeHandler.Initialise();

        // StaticConfig, so the open-peel duration is tunable without shipping a build.
        TableDataManager.OnAppStaticConfigLoaded += ApplyRiverSqueezeConfig;
        // Applied now as well as on the event, in case the config loaded before this was enabled.
        ApplyRiverSqueezeConfig();
    }

    void OnDisable()
    {
        AppLevelEvents.OnRiverSqueezeOffer -= HandleOffer;
        AppLevelEvents.OnRiverSqueezeReveal -= HandleReveal;
        themeHandler.CardBackUpdated -= HandleCardBackUpdated;
        themeHandler.Dispose();
        TableDataManager.OnAppStaticConfigLoaded -= ApplyRiverSqueezeConfig;
        // Unbinding the peel here stops a disabled handler from opening the board's river.
        BindBoardRevealRig(null);
    }

    void ApplyRiverSqueezeConfig()
    {
        var config = TableDataManager.AppStaticConfig?.RiverSqueezeAnimationConfig;
        // When the config is missing, the previous values (or the defaults) are kept.
        if (config != null)
            _riverSqueezeAnimationConfig = config;
    }

    /// <summary>
    /// Follows the bound peel, so the board's river opens once the squeeze has fully revealed the card.
    /// </summary>
    void BindBoardRevealRig(RiverCardSqueezeComp rig)
    {
        // Removes the listener from the previous peel first, so one full reveal opens the river
        // only once.
        if (boardRevealRig != null)
            boardRevealRig.OnFullyRevealed.RemoveListener(HandleFullyRevealed);

        boardRevealRig = rig;
        if (boardRevealRig != null)
            boardRevealRig.OnFullyRevealed.AddListener(HandleFullyRevealed);
    }

    void HandleFullyRevealed()
    {
        // With no board or no recorded card, there is nothing to open.
        if (boardCards == null || string.IsNullOrEmpty(squeezedCardId))
            return;

        boardCards.OpenRiverWithSqueeze(squeezedCardId, _riverSqueezeAnimationConfig.RiverBoardCardRevealDuration);
    }

    void HandleCardBackUpdated()
    {
        if (host != null)
            host.RefreshCardBack();
    }

    /// <summary>
    /// The server's offer names the squeezer's exact card, which is why the table has to build the card from that
    /// rather than from whatever the board's open river happens to be.
    /// </summary>
    void HandleOffer(SqueezeOfferBean bean)
    {
        // Only the local squeezer gets the overlay; other players' offers are ignored.
        if (bean == null || !TableDataManager.IsLocalUser(bean.squeezerName))
            return;

        Show(
            Cards.GetFormattedCard(bean.riverCard),
            previewOnly: false,
            windowSeconds: bean.windowMs / 1000f);
    }

    /// <summary>
    /// Takes the squeeze card down once the server reveals the river.
    /// </summary>
    void HandleReveal(SqueezeRevealBean bean)
    {
        if (bean == null || host == null)
            return;

        host.HideOnReveal();
    }

    /// <summary>
    /// Shows the microscene card and starts its local peeking loop.
    /// </summary>
    /// <param name="cardId">The river card being squeezed. Never guessed from the transient drag state.</param>
    /// <param name="previewOnly">True for a preview. False starts the peeking loop.</param>
    /// <param name="windowSeconds">How long the squeezer has, starting now, to reveal before the peel opens itself.</param>
    public void Show(string cardId, bool previewOnly = false, float windowSeconds = 0f)
    {
        if (rigPrefab == null)
        {
            UnityLogger.Instance.Log($"[RiverSqueeze] host={name}");
            UnityLogger.Instance.Error("[RiverSqueeze] rigPrefab is not assigned.");
            return;
        }

        RectTransform parent = ResolveParent();
        if (parent == null)
        {
            UnityLogger.Instance.Log($"[RiverSqueeze] host={name}");
            UnityLogger.Instance.Error("[RiverSqueeze] overlayParent is not assigned.");
            return;
        }

        // With no overlay prefab, the panel goes straight under the parent.
        RectTransform panelParent = ResolveOverlay(parent) ?? parent;

        if (host == null)
        {
            host = RiverSqueezeHostComp.Create(panelParent, rigPrefab, dimBandSprite, tableShadowSprite, themeHandler, showCardShadow);
            host.OnSqueezeCommitted += SendOpen;
            host.OnReturnedToBoard += ReleaseRiverToBoard;
            host.OnClosed += ReleaseRiverToBoard;
            host.OnClosed += HideOverlayChrome;
            host.OverlayAlphaChanged += HandleOverlayAlpha;
        }

        // Bring it up before the squeeze card arrives, so the first thing the table shows is the darkening table
        // and not the card pasted over the top of it.
        _reshowInProgress = true;
        try
        {
            // The overlay is shown before host.Show, so the dim is already up when the card
            // arrives.
            if (overlay != null)
                overlay.Show(_riverSqueezeAnimationConfig.OpenRevealAnimationDuration);

            // The card borrows the board's own placement: where the flight lands (the closed River pile). Supplied
            // per show because the host's slot is the same rect for the whole table and cannot know where the
            // river pile sits, so it is measured from the real pile.
            if (boardCards != null
                && boardCards.TryGetRiverSlotWorld(out Vector3 riverSlotWorld, out Vector2 riverSlotWorldSize))
            {
                // Both the slot's world centre and its world size are handed down.
                host.SetFlightOrigin(
                    riverSlotWorld,
                    riverSlotWorldSize);
            }

            host.CardHeight = cardHeight;
            host.GapBelowBoardRow = gapBelowBoardRow;
            // Height and gap are pushed on every show, so inspector values take effect without
            // rebuilding the host.
            host.Show(cardId, BoardRowBottomWorldY(parent), previewOnly);
        }
        finally
        {
            _reshowInProgress = false;
        }

        // Remember which card is squeezed, so the board can open it once the peel completes.
        squeezedCardId = cardId;
        // Rebinds on every show, in case the host's rig has changed.
        BindBoardRevealRig(host.Rig);
        if (overlay != null)
        {
            overlay.BindRig(host.Rig);
            // The timer starts after BindRig, so a timeout always finds a peel to open.
            overlay.StartTimer(windowSeconds);
        }
    }

    /// <summary>
    /// Removes the microscene overlay without sending an open. Exposed for table scenes that bind this component from
    /// UI controls rather than from the server event pump.
    /// </summary>
    public void Hide()
    {
        if (host != null)
            host.Hide();
    }

    /// <summary>
    /// World Y of the board card row's bottom edge. Prefers the board's own measured row over geometry, since the
    /// row's position is authored on the table and its size already holds the RESPONSIVE card scale.
    /// </summary>
    float BoardRowBottomWorldY(RectTransform parent)
    {
        if (boardCards != null)
            return boardCards.GetBoardRowBottomWorldY();

        // Without a board row, fall back to a quarter of the parent's height above its centre.
        float frameBottom = parent.rect.center.y + parent.rect.height * 0.25f;
        return parent.TransformPoint(new Vector3(0f, frameBottom, 0f)).y;
    }

    /// <summary>
    /// The host went back to the board or closed: release the board's claim on the river that was held for the
    /// card's flight.
    /// </summary>
    void ReleaseRiverToBoard()
    {
        if (boardCards != null)
            boardCards.ReleaseRiverFlightClaim();
    }

    static void SendOpen()
    {
        SqueezeHandler.SendOpen();
    }

    RectTransform ResolveParent()
    {
        return overlayParent != null ? overlayParent : transform as RectTransform;
    }

    /// <summary>
    /// Creates the chrome once and puts it under the handler's own parent. Returns the slot the card panel goes
    /// into, or null when there is no overlay prefab - the peel still works without one, parented to the overlay
    /// parent with none of this dim.
    /// </summary>
    RectTransform ResolveOverlay(RectTransform parent)
    {
        // Without a prefab there is no dim, no button and no timer; the handler skips all of them.
        if (overlayPrefab == null)
            return null;

        if (overlay == null)
        {
            // Instantiated once and reused; Awake hides it straight away.
            overlay = Instantiate(overlayPrefab, parent);
            overlay.name = overlayPrefab.name;
        }

        return overlay.PanelSlot;
    }

    /// <summary>
    /// The darkening rides the card's own reveal progress, so the table darkens as the player turns the card.
    /// </summary>
    void HandleOverlayAlpha(float alpha)
    {
        if (overlay != null)
            overlay.SetOverlayFade(alpha);
    }

    /// <summary>
    /// Called when the card goes away, to drop the scene.
    ///
    /// Skipped while a reshow is in progress: tearing the chrome down then would be tearing down the thing about
    /// to be showing again.
    /// </summary>
    void HideOverlayChrome()
    {
        // Skipped while a show is in progress, so a close fired during the reshow leaves the
        // chrome in place.
        if (_reshowInProgress || overlay == null)
            return;

        overlay.Hide();
    }
}
