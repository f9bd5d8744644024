using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace CardSqueeze
{
    /// <summary>
    /// UGUI host that puts the generic divider-card squeeze rig on the table for the Texas Hold'em River.
    ///
    /// The visible card is a 3D mesh, so unlike the hole-card canvas hosts it cannot be drawn by uGUI directly.
    /// It is rendered instead through a Camera into a RenderTexture, and that texture sits on a RawImage inside a
    /// RectTransform. The RectTransform is what does the placement work: Unity sizes it and handles the safe area,
    /// so "how big is a card here" reads as a single number rather than being recomputed on every device.
    ///
    /// Peel input is two layers, deliberately, because they cover different jobs:
    ///   1. uGUI pointer events on this panel (default). This is what makes the swipe belong to a component rather
    ///      than to the whole screen - anything drawn in FRONT of the panel takes the press instead, so an open
    ///      popup can no longer peel through it. The panel is a RawImage, so it is hit wherever it draws, and
    ///      with raycastTarget on it also stops presses falling through to the table behind it.
    ///   2. The rig's own global Mouse/Touch polling, which ignores layering - it is what would peel through an open
    ///      popup. It is switched off when input is routed through layer 1.
    ///
    /// Routed input reaches the rig as screen positions, the same coordinates its own polling reads, so its
    /// mapping is untouched by which layer produced the input.
    /// </summary>
    public class RiverSqueezeHostComp : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        // Each host parks its hidden card rig at its own offset along X, far away from the page, so rigs from
        // several hosts open at once never share a camera view. RigSlotSpacing is comfortably larger than a card.
        private const string SqueezeLayerName = "CardSqueezeLayer";
        private const float RigSlotSpacing = 5000f;
        private static int _nextRigSlot;

        // Unity caps a RenderTexture dimension at maxTextureSize, but the budget that actually bites lower is raw
        // pixel count - GPU memory is width x height x bytes-per-pixel. The panel is sized from the ON-DEVICE card,
        // which is much larger on a 3x phone than on a 1x tablet, so an unclamped texture would quietly cost several
        // MB of GPU memory on a flagship.
        private const int MaxRenderTexturePixels = 1048576;   // ~4MB of uncompressed colour, no depth buffer counted

        // Corner radius of the generated shadow, as a fraction of the card's width.
        private const float ShadowCornerFraction = 0.06f;

        // Peek below which a released card counts as flat again and gets its resting shadow back.
        private const float ShadowRestorePeek = 0.03f;

        [Tooltip("Let the scrim swallow clicks aimed at the table behind it. Off by default: the card panel sits above the scrim and gets its presses either way, so blocking only risks eating a click meant for the action bar.")]
        [SerializeField] private bool dimOverlayBlocksInput;

        [Header("Placement")]
        [Tooltip("The CARD's height on screen, in canvas units — not the panel's. The panel is larger because it has to contain the card's swept area, and that ratio is measured from the real bounds rather than assumed. 470 matches the team's reference shot (the canvas is 1080 units wide on every device, match-width).")]
        [SerializeField] private float cardHeight = 470f;

        [Tooltip("Vertical gap between the board card row and the top edge of the squeeze panel.")]
        [SerializeField] private float gapBelowBoardRow = 24f;

        [Tooltip("Optional art override. Left empty, a soft rounded-rect shadow is generated to match the card's exact proportions, so the blur stays even on all four sides.")]
        [SerializeField] private Sprite cardShadowSprite;

        [Tooltip("Shift the card front art vertically. Positive = move the art up.")]
        [SerializeField, Range(-0.5f, 0.5f)] private float cardFrontTextureVerticalShift;

        [Header("Backdrop")]
        [Tooltip("Which treatment to show. A selector rather than separate toggles so two backdrops can never be on at once.")]
        [SerializeField] private SqueezeBackdrop backdrop;

        [Tooltip("Blur reach past the card edge, canvas units. The Figma spec is Blur 0 / Spread 0, i.e. a hard offset silhouette. Raise this only if the hard edge reads badly once the card is moving.")]
        [SerializeField, Range(0f, 120f)] private float cardShadowSpread;

        [Header("Quality")]
        [Tooltip("MSAA samples on the squeeze RenderTexture. 1 = off.\n\nThe card's outline is MESH GEOMETRY, not an alpha test - the card-back texture has only ~29 partial-alpha pixels in the whole image - which is why MSAA fixes the jagged, crawling edge here. Against an alpha-tested silhouette it would do nothing without alpha-to-coverage and a custom shader.\n\nRuntime GPU memory only: the texture is built when a squeeze opens and released when it closes, so this has no effect on build size.")]
        [SerializeField, Range(1f, 8f)] private int renderTextureMsaa = 4;

        [Tooltip("Multiplier on the backdrop art's own alpha. 1 = exactly as authored.\n\ntable_shadow.png peaks at 151/255 = 59.2%, so 0.96 lands it at 56.8%. A multiplier rather than a flat subtraction, so the art's left-to-right gradient keeps its shape instead of the faint edges clipping to nothing.")]
        [SerializeField, Range(0f, 1f)] private float backdropOpacity = 0.96f;

        [Header("Framing")]
        [SerializeField] private float cameraFieldOfView = 35f;

        [Tooltip("Extra room on top of the swept square. The swept area already covers a folding flap, so this does not have to pay for the peel itself.\n\nIT ALSO SETS THE INPUT AREA, which is not obvious and bites hard. uGUI only delivers presses that land on this panel's RawImage, so the rig's Grip Halo is silently truncated by whatever this leaves over - however large a halo the rig asks for. At 1.08 the panel allowed only a 33% halo vertically, so grabs off the top and bottom of the card did nothing at all and the rig looked broken. 1.55 covers about 90%.\n\nGrowing it is cheaper than it looks: the RenderTexture is sized FROM this panel, so on a 1x or 2x screen both scale together and the card keeps exactly the same pixel count. Only on a 3x device, where the texture budget is already capped, does the card lose anything - measured 1.23x supersampled down to 0.95x, i.e. about pixel-exact.")]
        [SerializeField] private float framingMargin = 1.55f;

        [Header("Card Face")]
        [Tooltip("Zoom out the card front texture. 1 = fill the face, >1 = more margin around the art. Defaults match the hole-card rig so both squeezes read the same.")]
        [SerializeField, Range(1f, 2f)] private float cardFrontTextureZoom = 1f;

        [Header("Input")]
        [Tooltip("Feed the peel from uGUI pointer events on this panel instead of letting the rig poll mouse/touch globally. Polling has no notion of what is in front of it, so it would peel through an open popup or from a drag on another table. Turn this off to fall back to the rig's own polling if the EventSystem path misbehaves.")]
        [SerializeField] private bool routeInputThroughUgui = true;

        [Header("Card Shading")]
        [Tooltip("Build the key and fill lights for the card. Without them a lit material has nothing to shade against and the flap reads at flat ambient, so the crease shows no break and the fold looks like paper rather than a bending solid.\n\nTHIS NO LONGER PICKS THE SHADER. The rig's material is authored on the asset (RiverCard.mat, shared by both card faces), so turning this off leaves that material lit with nothing lighting it - author it unlit as well if that is what you want.\n\nThe lights are masked to the squeeze layer. ResolveSqueezeLayer falls back to Default if that layer is ever removed from the project, and the mask falls back with it - at which point these stop being confined to the card.")]
        [SerializeField] private bool shadeCard = true;

        [Tooltip("Key light strength. The flat card catches ~80% of this; the flap falls off to ambient as it turns away, which is the shading break that reads as card stock.")]
        [SerializeField, Range(0f, 3f)] private float keyLightIntensity = 1.1f;

        [Tooltip("Fill from the opposite side, so the turned-away flap darkens without going black.")]
        [SerializeField, Range(0f, 2f)] private float fillLightIntensity = 0.4f;

        [Tooltip("Key light direction: pitch (down from the camera axis) and yaw (off to one side).")]
        [SerializeField, Range(-80f, 80f)] private float keyLightPitch = 30f;
        [SerializeField, Range(-80f, 80f)] private float keyLightYaw = -20f;

        [Header("Flight")]
        [Tooltip("The card flies out of the board's river slot when the squeeze opens and back into it on reveal, so the community card visibly travels to the player and returns.\n\nThe PANEL is what moves, not a separate uGUI card: the squeeze card is a 3D mesh rendered to a RenderTexture, so tweening a uGUI stand-in would need a swap at the landing, and the swap is exactly where a mismatch would show. The RenderTexture is built at the resting size and the panel scales it down, so it stays sharp in flight.")]
        [SerializeField] private float flightSeconds = 0.35f;

        [SerializeField, Range(0f, 1.5f)] private float flightHomeFadeSeconds = 0.45f;

        [Tooltip("Which hand-back the flight home uses.")]
        [SerializeField] private ReturnStyle riverReturnStyle = ReturnStyle.Dissolve;

        [Tooltip("Height of the backdrop, in canvas units, shared by both versions. 564 is the supplied art's own size - 1440x752 exported at 1.333x is 1080x564, and 1080 is exactly the canvas width, so the designer sized it as a BAND across the table rather than a full-screen scrim. Stretching it to fill the page dimmed the header and the action bar too.\n\nTrimmed 4% off the top and 4% off the bottom of that: 564 x 0.92 = 518.88. The band is centre-anchored on the card, so the trim comes off both edges evenly and the card stays put.")]
        [SerializeField] private float backdropHeight = 518.88f;

        [Header("Card Shadow")]
        [Tooltip("Drop a soft shadow under the resting card.\n\nIt is a SEPARATE flat UI quad behind the panel, deliberately not part of the card. Painting a shadow into the card texture cannot work here for two reasons: the texture is mapped UV 0-1 onto the card MESH, so anything in it lands ON the card rather than outside its silhouette; and the card renders alpha-test Cutout, which makes alpha binary - measured on one such attempt, 99% of the shadow's soft pixels fell under the 0.5 cutoff and were discarded outright while the remaining 1% drew fully opaque, which is the hard speckled rim it produced.\n\nBeing a separate quad also means the shadow stays flat on the felt while the card peels, instead of folding away with the flap.")]
        [SerializeField] private bool showCardShadow = true;
        [SerializeField, Range(0f, 1f)] private float cardShadowOpacity = 0.25f;
        [Tooltip("Offset from the card, in canvas units. Negative Y drops it below, as a light source above the table would.")]
        [SerializeField] private Vector2 cardShadowOffset = new Vector2(0f, -7.84f);

        [Header("Diagnostics")]
        [Tooltip("Log the framing numbers on show and which grab gate fails on each press. On while the peel is being brought up; turn off once it behaves.")]
        [SerializeField] private bool logDiagnostics;
        public bool LogDiagnostics { get => logDiagnostics; set => logDiagnostics = value; }

        [Header("Lifetime")]
        [Tooltip("Safety net only. The authoritative game.squeeze_reveal broadcast normally hides this panel; this stops a peeled card sitting on the felt if that broadcast is slow or lost. 0 disables it.")]
        [SerializeField] private float autoHideAfterRevealSeconds = 3f;

        [Tooltip("How long the revealed card stays on screen after the server's game.squeeze_reveal broadcast, before the overlay closes.\n\nWithout it the face is visible for about 100ms: Flip Duration is 0, so the turn is a single frame, and the broadcast that dismisses the overlay comes back ~70ms after the open is sent. The player squeezes and the card is gone before they see it.\n\nCosts the squeezer this long before THEY see the board river - everyone else already has it. 0 restores the old instant close.")]
        [SerializeField, Range(0f, 3f)] private float revealDwellSeconds = 0.8f;

        [Tooltip("How long the revealed card takes to fade away once the dwell is over. The card stays where it is and keeps its size - the board has already opened the river underneath, so nothing has to travel.")]
        [SerializeField, Range(0f, 2f)] private float revealFadeOutSeconds = 0.3f;

        private bool _returnPending; // slot swap waiting for the flight home
        public enum ReturnStyle { Dissolve, Shrink }

        private bool _openForSqueeze;
        public bool IsOpen => _openForSqueeze;

        public static Func<string, Sprite> FallbackCardFrontSprite;
        public static Func<Sprite> FallbackCardBackSprite;

        private RectTransform _rect;
        private RawImage _rawImage;
        private RiverCardSqueezeComp _rigPrefab;
        private RiverSqueezeThemeHandler _themeHandler;
        private RiverCardSqueezeComp _rig;
        private Camera _camera;
        private RenderTexture _renderTexture;
        private Canvas _pageCanvas;

        public RiverCardSqueezeComp Rig => _rig;

        // Where the bottom of the board card row sits in world space, kept from Show so placement can be
        // re-applied later.
        private float _boardRowBottomWorldY;

        private const float RenderAngleEpsilon = 0.05f;
        private const int FramesRenderedAfterSettling = 2;                 // covers MSAA resolve / temporal AA lag
        private float _lastRenderedAngle = float.NaN;
        private int _settledFrames;

        private Coroutine _autoHide;
        private bool _committed;     // peel passed the threshold; safety net armed

        // Size of the CARD on this panel, in canvas units, and the soft shadow quad behind it.
        //
        // The panel is larger than the card because it holds the card's swept area, so the shadow is sized from
        // the card rather than the panel. It only marks where the card is resting: it goes when a peel starts and
        // comes back once the card is flat again.
        private Vector2 _cardScreenSize;
        private RectTransform _cardShadow;
        private Texture2D _cardShadowTex;
        private Sprite _cardShadowGenerated;
        private Coroutine _shadowRestore;

        // --------------------------------------------------------------
        // Input: route presses to the rig from this panel's own events.
        // --------------------------------------------------------------

        public void OnPointerDown(PointerEventData eventData)
        {
            // The press is forwarded as a screen position, the same space the rig's own polling
            // reads. A rig torn down between events ignores the press.
            if (_rig != null) _rig.TryBeginPeek(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_rig != null) _rig.UpdatePeek(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_rig != null) _rig.EndPeek();
        }

        // --------------------------------------------------------------
        // Mid-squeeze placement tweaks.
        //
        // cardHeight and gapBelowBoardRow change where the panel sits on screen and how big the quads behind it
        // are. Assigning them while a squeeze is open re-places the panel from the card bounds.
        //
        // cardHeight also changes the panel's size, and the panel's size is what the RenderTexture is built at -
        // so a live change rebuilds the texture rather than just resizing the quad behind it.
        // --------------------------------------------------------------

        public float CardHeight
        {
            get => cardHeight;
            set
            {
                // Approximately ignores float noise, so re-assigning the same value neither moves
                // the panel nor restarts the debounce.
                if (Mathf.Approximately(cardHeight, value)) return;
                cardHeight = value;
                ReapplyPlacement(rebuildRenderTexture: true);
            }
        }

        public float GapBelowBoardRow
        {
            get => gapBelowBoardRow;
            set
            {
                if (Mathf.Approximately(gapBelowBoardRow, value)) return;
                gapBelowBoardRow = value;
                ReapplyPlacement(rebuildRenderTexture: false);
            }
        }

        // Placement is debounced rather than done on every tick. Moving the panel is cheap and happens at once;
        // rebuilding the backdrop, the shadow and the RenderTexture waits until the value has held still for
        // PlacementSettleSeconds, so a value changed every frame does not rebuild every frame.
        private float _placementTweakedAt;
        private bool _placementSettlePending;
        private bool _placementNeedsRenderTexture;

        private bool _previewOnly;

        public event Action OnSqueezeCommitted;
        public event Action OnReturnedToBoard;
        public event Action OnClosed;

        // Lets presentation follow the fade of the card and its backdrop.
        public event Action<float> OverlayAlphaChanged;

        private const float PlacementSettleSeconds = 0.15f;

        private void ReapplyPlacement(bool rebuildRenderTexture)
        {
            // Nothing built yet - the values sit unused until Show() runs.
            if (_rig == null || _rect == null || _rawImage == null) return;

            var cardBounds = ResolveCardBounds();
            var framingBounds = ResolveFramingBounds(cardBounds);

            // Moves immediately - it is just the expensive rebuild part that waits.
            PlacePanel(_boardRowBottomWorldY, cardBounds, framingBounds);

            // The flag is OR-ed in, so a CardHeight change followed by a GapBelowBoardRow change
            // inside the settle window still rebuilds the texture.
            _placementNeedsRenderTexture |= rebuildRenderTexture;
            _placementSettlePending = true;
            _placementTweakedAt = Time.unscaledTime;
        }

        private void FinishPlacementTweak()
        {
            _placementSettlePending = false;
            bool rebuildRenderTexture = _placementNeedsRenderTexture;
            _placementNeedsRenderTexture = false;

            if (_rig == null || _rect == null || _rawImage == null) return;

            BuildDimOverlay();
            BuildCardShadow();

            if (!rebuildRenderTexture) return;

            // BuildRenderTexture releases the old texture and first detaches it from the camera,
            // so the camera is pointed at the new one here.
            BuildRenderTexture();
            if (_camera != null) _camera.targetTexture = _renderTexture;
            // Forces at least one render into the new texture even while the card is at rest.
            _lastRenderedAngle = float.NaN;
            _settledFrames = 0;
        }

        private void Update()
        {
            // The rebuild runs once the last tweak is PlacementSettleSeconds (0.15s) old. Each new
            // tweak resets _placementTweakedAt, so a value changed every frame never triggers the
            // rebuild until it stops changing.
            if (_placementSettlePending && Time.unscaledTime - _placementTweakedAt >= PlacementSettleSeconds)
                FinishPlacementTweak();

            // Re-evaluates every frame rather than only on a change: there is no change event for
            // "an ancestor Canvas left the active hierarchy" short of polling it.
            if (_camera == null) return;

            // With no canvas found the card is treated as visible. Otherwise rendering and the rig
            // follow whether the page canvas is active and enabled.
            bool policedByCanvasInput = _pageCanvas == null || _pageCanvas.isActiveAndEnabled;

            // The card rig runs its own per-frame work independently of the camera. Turning the camera off hides
            // the card but leaves that work running, so while the page canvas is off the rig is switched off too.
            if (_rig != null && _rig.enabled != policedByCanvasInput) _rig.enabled = policedByCanvasInput;

            float angle = _rig != null ? _rig.CurrentBendAngle : 0f;

            bool activelyMoving = _rig != null && (_rig.IsDragging || _rig.IsReviewScrubbing ||
                (_rig.IsAutoCompleting && !_rig.IsFullyRevealed));

            // A NaN last angle forces a render on the first frame after Show or RefreshCardBack,
            // because every comparison with NaN is false.
            if (float.IsNaN(_lastRenderedAngle) || Mathf.Abs(angle - _lastRenderedAngle) > RenderAngleEpsilon || activelyMoving)
            {
                _lastRenderedAngle = angle;
                _settledFrames = 0;
            }
            else if (_settledFrames <= FramesRenderedAfterSettling)
            {
                _settledFrames++;
            }

            // After movement stops, frames with _settledFrames 0, 1 and 2 still render, and then
            // the camera turns off. The RawImage keeps showing the last frame.
            bool shouldRender = policedByCanvasInput && _settledFrames <= FramesRenderedAfterSettling;
            if (_camera.enabled != shouldRender) _camera.enabled = shouldRender;
        }

        public string DescribeState()
        {
            return $"rigPrefab={(_rigPrefab != null)} rig={(_rig != null)} camera={(_camera != null)} " +
                   $"rt={(_renderTexture != null ? $"{_renderTexture.width}x{_renderTexture.height} created={_renderTexture.IsCreated()}" : "NULL")} " +
                   $"rawImage={(_rawImage != null)} rawTex={(_rawImage != null && _rawImage.texture != null)} " +
                   $"panelSize={(_rect != null ? _rect.sizeDelta.ToString() : "NULL")} " +
                   $"panelPos={(_rect != null ? _rect.anchoredPosition.ToString() : "NULL")} " +
                   $"activeInHierarchy={gameObject.activeInHierarchy} " +
                   $"pageCanvas={(_pageCanvas != null ? _pageCanvas.name : "NULL")} " +
                   $"layer={LayerMask.LayerToName(gameObject.layer)}";
        }

        private void OnDestroy()
        {
            CancelAutoHide();
            ReleaseRenderTexture();
            DestroyRig();
            DestroyCardShadow();
            DestroyDimOverlay();

            // A host destroyed while open still raises OnClosed. OnReturnedToBoard is not raised
            // here, even with a return pending.
            if (_openForSqueeze)
            {
                _openForSqueeze = false;
                OnClosed?.Invoke();
            }
        }

        // --------------------------------------------------------------
        // Creation
        // --------------------------------------------------------------

        /// <summary>
        /// Builds this host under the river table's page container: a pivot-centred RectTransform anchored to the
        /// parent centre, carrying the RawImage the card is rendered into. Starts inactive until Show().
        /// </summary>
        public static RiverSqueezeHostComp Create(RectTransform tablePage, RiverCardSqueezeComp rigPrefab, Sprite dimOverlay = null, Sprite tableShadow = null, RiverSqueezeThemeHandler themeHandler = null, bool showCardShadow = true)
        {
            var go = new GameObject("RiverSqueezeHost");
            // The host starts inactive, so no Update or input runs until Show activates it.
            go.SetActive(false);

            var rect = go.AddComponent<RectTransform>();
            // worldPositionStays is false, so the new rect takes local values under the table page
            // rather than keeping a world position.
            rect.SetParent(tablePage, false);
            rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);

            go.AddComponent<RawImage>();

            var host = go.AddComponent<RiverSqueezeHostComp>();
            host._rigPrefab = rigPrefab;
            host._dimOverlaySprite = dimOverlay;
            host._tableShadowSprite = tableShadow;
            host._themeHandler = themeHandler;
            host.showCardShadow = showCardShadow;

            return host;
        }

        // --------------------------------------------------------------
        // Show / Hide
        // --------------------------------------------------------------

        /// <summary>
        /// Opens the squeeze over <paramref name="cardId"/>, resting just under the bottom of the board card row.
        /// <paramref name="boardRowBottomWorldY"/> is that bottom edge in world space.
        /// </summary>
        public void Show(string cardId, float boardRowBottomWorldY, bool previewOnly = false)
        {
            if (_rigPrefab == null)
            {
                UnityLogger.Instance.Error("[RiverSqueezeHost] No card rig prefab assigned.", true);
                return;
            }

            // Already open for another card: tear down and open again.
            Hide("re-show: a new squeeze is starting");
            gameObject.SetActive(true);
            _rect = (RectTransform)transform;
            if (_rawImage == null) _rawImage = GetComponent<RawImage>();

            // This is read after SetActive(true), because GetComponentInParent skips inactive
            // objects by default.
            _pageCanvas = GetComponentInParent<Canvas>();

            _committed = false;

            // The rig is instantiated at this host's own slot before it is measured, so its bounds
            // come from where it actually renders.
            _rig = Instantiate(_rigPrefab, RigOrigin, Quaternion.identity);
            _rig.name = "RiverSqueezeCardRig";
            // The layer is set on the whole rig so the camera's culling mask sees it. The camera
            // and lights added later take the same layer.
            SetLayerRecursively(_rig.gameObject, ResolveSqueezeLayer());
            ApplyCardTextures(cardId);

            // Measure the swept area in isolation, place the panel around it, then build the RenderTexture -
            // it is sized FROM the panel, so the order here is load-bearing.
            var cardBounds = ResolveCardBounds();
            var framingBounds = ResolveFramingBounds(cardBounds);
            _boardRowBottomWorldY = boardRowBottomWorldY;
            PlacePanel(boardRowBottomWorldY, cardBounds, framingBounds);

            // Backdrop and shadow are placed from the resting rect, so they are built before the flight moves the panel.
            BuildDimOverlay();
            BuildCardShadow();

            BuildRenderTexture();
            BuildCamera(framingBounds);
            BuildLights();
            // The rig is handed the camera and panel after both exist, so it can map screen
            // positions onto the card.
            _rig.ConfigureHost(_camera, _rect);

            // Fly-in runs from the board's river slot to the squeeze position, which is where a peek against the
            // card actually happens once the flight has finished.
            BeginFlightIn();

            // When the host feeds the peel from its own events, the rig's global polling would otherwise peel
            // the same card twice from every press - and would peel through an open popup.
            _rig.LogPointerDiagnostics = logDiagnostics;
            // Routing is fixed when Show runs. Changing routeInputThroughUgui afterwards does not
            // move input between the two layers until the next Show.
            _rig.EnablePointerPolling = !routeInputThroughUgui;
            ApplyPanelRaycast();

            // Visible immediately. A previous show may have left it faded out.
            SetOverlayAlpha(1f);

            _previewOnly = previewOnly;
            _lastRenderedAngle = float.NaN;
            _settledFrames = 0;
            // Preview squeezes never arm the commit, the commit event or the safety-net timer from
            // a player reveal.
            if (!previewOnly) _rig.OnFullyRevealed.AddListener(HandleRevealed);
            // The rig announces when a peek claims a grab and when it lets go, so the resting shadow can leave
            // while the card is peeled and come back once it is flat again.
            _rig.OnPeekStarted.AddListener(HandlePeelStarted);
            _rig.OnPeekReleased.AddListener(HandlePeelReleased);

            if (logDiagnostics)
                Debug.Log(
                    $"[RiverSqueezeHost] shown card={cardId} panel={_rect.sizeDelta} at {_rect.anchoredPosition}" +
                    $" cardBounds(centre={cardBounds.center} size={cardBounds.size}) framing={framingBounds.size}" +
                    $" msaa={(_renderTexture != null ? _renderTexture.antiAliasing : 0)}x" +
                    $" rt={(_renderTexture != null ? $"{_renderTexture.width}x{_renderTexture.height}" : "NULL")} camera={_camera.transform.position}" +
                    $" layer={LayerMask.LayerToName(ResolveSqueezeLayer())}" +
                    $" pageCanvas={(_pageCanvas != null ? _pageCanvas.name : "NULL")}", this);

            // Set last, so a Show that returns early never counts as open and never raises
            // OnClosed.
            _openForSqueeze = true;
        }

        public void Hide(string reason = null)
        {
            if (_rig != null)
                Debug.Log($"[RiverSqueezeHost] HIDE ({reason ?? "table teardown / re-show"})  committed={_committed}", this);

            CancelAutoHide();
            // StopFlight runs before Hide's own teardown. A flight that calls Hide has already
            // cleared _flight, so it does not stop its own coroutine.
            StopFlight();
            ReleaseRenderTexture();
            DestroyRig();
            DestroyCardShadow();
            DestroyDimOverlay();

            // The texture reference is cleared so the RawImage does not point at a destroyed
            // RenderTexture while inactive.
            if (_rawImage != null) _rawImage.texture = null;
            _committed = false;
            gameObject.SetActive(false);

            // This runs after SetActive(false), so any board card shown by a listener appears with
            // the squeeze already hidden.
            HandOffToBoard();

            // OnClosed is raised only for a host that reached the end of Show, and at most once
            // per open.
            if (_openForSqueeze)
            {
                _openForSqueeze = false;
                OnClosed?.Invoke();
            }
        }

        // The slot swap. Called when the squeeze card has REACHED the slot - at the END of the flight home, at the
        // start of a shrink, or when the host closes with a return still pending.
        private void HandOffToBoard()
        {
            if (!_returnPending) return;
            _returnPending = false;
            OnReturnedToBoard?.Invoke();
        }
        // --------------------------------------------------------------
        // Geometry
        // --------------------------------------------------------------

        /// <summary>
        /// Sizes and positions the panel by first MEASURING the swept area, then scaling from it, so that the card
        /// itself is <see cref="cardHeight"/> tall and its top edge sits <see cref="gapBelowBoardRow"/> below the
        /// board row. Measuring keeps the framing right when the bend, camera or card geometry is tuned.
        /// </summary>
        private void PlacePanel(float boardRowBottomWorldY, Bounds cardBounds, Bounds framingBounds)
        {
            // This is the card's share of the panel height. For example, a card 1.0 tall in
            // framing 2.0 gives 0.5, so cardHeight 470 makes the panel 940. The share is clamped
            // to 0.1–1 so the panel is never smaller than the card or more than ten times its
            // size. Empty framing falls back to 0.75.
            float cardVerticalShare = framingBounds.size.y > 0.0001f
                ? Mathf.Clamp(cardBounds.size.y / framingBounds.size.y, 0.1f, 1f)
                : 0.75f;

            float panelHeight     = cardHeight / cardVerticalShare;
            // Framing from ResolveFramingBounds is square, so the aspect is normally 1 and the
            // panel is square.
            float aspect          = framingBounds.size.y > 0.0001f ? framingBounds.size.x / framingBounds.size.y : 1f;
            _rect.sizeDelta       = new Vector2(panelHeight * aspect, panelHeight);

            // Where the card itself lands inside it, so the flight starts from the right place.
            _cardScreenSize = new Vector2(
                _rect.sizeDelta.x * Mathf.Clamp01(cardBounds.size.x / Mathf.Max(0.0001f, framingBounds.size.x)),
                _rect.sizeDelta.y * Mathf.Clamp01(cardBounds.size.y / Mathf.Max(0.0001f, framingBounds.size.y)));

            var parent = (RectTransform)_rect.parent;
            if (parent == null) return;

            float boardBottomLocalY = parent.InverseTransformPoint(new Vector3(0f, boardRowBottomWorldY, 0f)).y;
            // Subtracting the parent rect centre turns a local Y into an anchoredPosition, because
            // the panel is anchored at the parent centre (see Create).
            float boardBottomPivotY = boardBottomLocalY - parent.rect.center.y;
            // The panel is centred on the card (both share cardBounds.center), so the card's top
            // edge lands gapBelowBoardRow under the board row.
            _rect.anchoredPosition = new Vector2(0f, boardBottomPivotY - gapBelowBoardRow - cardHeight * 0.5f);
        }

        /// <summary>
        /// The framing box: a square around the card's swept footprint grown by <see cref="framingMargin"/>, with
        /// the card's DEPTH KEPT so the camera distance still accounts for it.
        /// </summary>
        private Bounds ResolveFramingBounds(Bounds cardBounds)
        {
            // The card's diagonal is the minimum side, so a card rotated in-plane by any angle
            // still fits. The rig's swept diameter wins when it is larger.
            float span = new Vector2(cardBounds.size.x, cardBounds.size.y).magnitude;
            float side = (_rig != null ? _rig.SweptRadiusWorld * 2f : 0f);
            // The margin is floored at 1, so a framingMargin below 1 cannot crop the swept area.
            // At 1.55 the side is 1.55 times the larger of diagonal and swept diameter.
            float framed = Mathf.Max(span, side) * Mathf.Max(1f, framingMargin);
            return new Bounds(cardBounds.center, new Vector3(framed, framed, cardBounds.size.z));
        }

        // The resting card's own silhouette, from its real renderer rather than from assumed sizes.
        // (Measuring the swept area - which includes the folding flap - is ResolveFramingBounds.)
        // Falls back to a unit box if nothing has a renderer, which only happens if the rig prefab is missing one.
        private Bounds ResolveCardBounds()
        {
            var renderer = _rig != null ? _rig.GetComponentInChildren<Renderer>() : null;
            // The fallback box sits at RigOrigin, so the camera framing is still centred on this
            // host's rig slot.
            return renderer != null ? renderer.bounds : new Bounds(RigOrigin, Vector3.one);
        }

        // --------------------------------------------------------------
        // Render target + camera + lights
        // --------------------------------------------------------------

        private void BuildRenderTexture()
        {
            ReleaseRenderTexture();

            // Track the page canvas's real scale factor (clamped 1-2x), applied to the panel's own size.
            float scale = _pageCanvas != null ? Mathf.Clamp(_pageCanvas.scaleFactor, 1f, 2f) : 1f;
            int width = Mathf.RoundToInt(_rect.sizeDelta.x * scale);
            int height = Mathf.RoundToInt(_rect.sizeDelta.y * scale);

            // Cap the PIXEL COUNT, not just each dimension (that is clamped below).
            // Aspect is preserved, so the card keeps rendering as the same shape on every device - it is only
            // smaller. The panel's UV still covers the whole texture, so nothing letterboxes.
            if (width * height > MaxRenderTexturePixels)
            {
                // The square root is applied to both sides so that their product, not each side
                // alone, shrinks to the budget.
                float downscale       = Mathf.Sqrt(MaxRenderTexturePixels / (float)(width * height));
                width                 = Mathf.RoundToInt(width * downscale);
                height                = Mathf.RoundToInt(height * downscale);
            }

            // RenderTexture dimensions must be at least 1, and SystemInfo.maxTextureSize is the hard ceiling a
            // single dimension can reach on any device.
            int maxDimension = Mathf.Min(SystemInfo.maxTextureSize, 2048);
            width = Mathf.Clamp(width, 1, maxDimension);
            height = Mathf.Clamp(height, 1, maxDimension);

            // The field is an int shown with a float Range, so the floor is a no-op. The ladder
            // below maps 3 to 2, and 5 to 7 to 4.
            var renderTextureAntiAliasing = Mathf.FloorToInt(renderTextureMsaa);
            // A 16-bit depth buffer is requested, which is more GPU memory than the ARGB32 colour
            // figure in MaxRenderTexturePixels counts.
            _renderTexture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32)
            {
                // Unity's actual MSAA ladder is 1/2/4/8 - it does NOT do 3 or 6.
                antiAliasing = renderTextureAntiAliasing >= 8 ? 8 : renderTextureAntiAliasing >= 4 ? 4 : renderTextureAntiAliasing >= 2 ? 2 : 1,
                filterMode = FilterMode.Bilinear,
                useMipMap = false,
                autoGenerateMips = false,
                name = "RiverSqueezeRT"
            };

            _renderTexture.Create();
            _rawImage.texture = _renderTexture;
        }

        // --------------------------------------------------------------
        // Shadow
        //
        // A plain UI Image behind the panel, sized to the card rather than the panel.
        //
        // It is not painted into the card ART: the card mesh is alpha-TEST Cutout, so alpha is binary and a soft
        // shadow comes out as hard edges. This quad is not part of the card, so the shadow does not fold away
        // when the card peels.
        // --------------------------------------------------------------

        private void BuildCardShadow()
        {
            DestroyCardShadow();

            // A zero opacity builds nothing at all, not an invisible quad.
            if (!showCardShadow || cardShadowOpacity <= 0f) return;
            if (_rect == null || _rect.parent == null) return;
            // _cardScreenSize is only set by PlacePanel, so no shadow is built before placement
            // has run.
            if (_cardScreenSize.x <= 1f || _cardScreenSize.y <= 1f) return;

            // Spread grows the quad past the card by its own amount on each side, so the blur band sits between the
            // card edge and the quad edge.
            var quadSize = _cardScreenSize + Vector2.one * (cardShadowSpread * 2f);

            var go = new GameObject("RiverSqueezeCardShadow",
                typeof(RectTransform), typeof(Image));
            go.layer = gameObject.layer;

            _cardShadow = (RectTransform)go.transform;
            _cardShadow.SetParent(_rect.parent, false);
            // Directly behind the panel: siblings later in the parent draw on top of it.
            _cardShadow.SetSiblingIndex(_rect.GetSiblingIndex());

            // Centred on the panel, where the card sits, and moved by the shadow offset.
            _cardShadow.pivot = _cardShadow.anchorMin = _cardShadow.anchorMax = new Vector2(0.5f, 0.5f);
            _cardShadow.sizeDelta = quadSize;
            // The shadow follows the panel's resting position. During a flight it is switched off,
            // not moved.
            _cardShadow.anchoredPosition = _rect.anchoredPosition + cardShadowOffset;

            var image = go.GetComponent<Image>();
            image.raycastTarget = false;
            image.color = new Color(0f, 0f, 0f, cardShadowOpacity);
            // An art override is stretched over quadSize as it is. Only the generated sprite
            // follows the card's proportions and corner radius.
            image.sprite = cardShadowSprite != null ? cardShadowSprite : GenerateShadowSprite(quadSize);

            if (logDiagnostics)
                Debug.Log(
                    $"[RiverSqueezeHost] shadow built  quad={quadSize}  card={_cardScreenSize}" +
                    $"  opacity={cardShadowOpacity:0.00}  spread={cardShadowSpread:0}  offset={cardShadowOffset}" +
                    $"  sprite={(cardShadowSprite != null ? "art override" : "generated")}", this);
        }

        // A rounded-rect alpha mask that FILLS the quad, so the drop shadow has straight flanks and rounded
        // corners matching the card itself.
        //
        // The texture is sized to the card's PROPORTIONS and the sprite is stretched over the quad, so the fade
        // band is equally wide on every side.
        private Sprite GenerateShadowSprite(Vector2 sizeUnits)
        {
            // The scale factor is clamped to 0.5–3 here, which differs from the 1–2 clamp in
            // BuildRenderTexture.
            float reference = _pageCanvas != null ? Mathf.Clamp(_pageCanvas.scaleFactor, 0.5f, 3f) : 1f;

            // Height carries the size budget - the card's own proportions set the width from it.
            int   texH    = Mathf.Clamp(Mathf.RoundToInt(sizeUnits.y * reference * 0.35f), 128, 384);
            int   texW    = Mathf.Clamp(Mathf.RoundToInt(texH * (sizeUnits.x / Mathf.Max(1f, sizeUnits.y))), 8, 512);

            float pixPerUnit = texH / Mathf.Max(1f, sizeUnits.y);
            // With the default Blur 0 spread the fade band is still floored at 1 px, so the edge
            // is never infinitely hard and signedDistance / spread never divides by zero.
            float spread     = Mathf.Max(1f, cardShadowSpread * pixPerUnit);

            // Corner radius in texture pixels, taken from the card's width.
            float corner    = Mathf.Max(1f, _cardScreenSize.x * ShadowCornerFraction * pixPerUnit);

            // Clamped so the soft edge does not wrap round onto the opposite side.
            var tex = new Texture2D(texW, texH, TextureFormat.RGBA32, false);
            tex.wrapMode = TextureWrapMode.Clamp;

            var pixels    = new Color32[texW * texH];

            // The rect is inset by the spread from every side, and its half-extents pre-shrunk by the corner radius
            // so the distance field below rounds the corners.
            float halfW    = texW * 0.5f - spread;
            float halfH    = texH * 0.5f - spread;
            float innerX   = Mathf.Max(0f, halfW - corner);
            float innerY   = Mathf.Max(0f, halfH - corner);

            for (int y = 0; y < texH; y++)
            {
                float dy = Mathf.Abs(y + 0.5f - texH * 0.5f);

                for (int x = 0; x < texW; x++)
                {
                    float dx = Mathf.Max(Mathf.Abs(x + 0.5f - texW * 0.5f) - innerX, 0f);
                    float ey = Mathf.Max(dy - innerY, 0f);

                    // Signed distance to the rounded rect (negative inside): Euclidean distance to the inner rect,
                    // less the corner radius.
                    float signedDistance = Mathf.Sqrt(dx * dx + ey * ey) - corner;

                    // Smoothstep across the spread, so the fall-off is soft rather than linear.
                    float t = Mathf.Clamp01(1f - signedDistance / spread);
                    float soft = t * t * (3f - 2f * t);

                    pixels[y * texW + x] = new Color32(255, 255, 255, (byte)Mathf.RoundToInt(soft * 255f));
                }
            }

            tex.SetPixels32(pixels);
            // makeNoLongerReadable drops the CPU copy after upload, so these pixels cannot be read
            // back from the texture.
            tex.Apply(false, true);

            _cardShadowTex = tex;
            // At 100 pixels per unit the sprite's own size is irrelevant, because an Image
            // stretches it over the quad's sizeDelta.
            _cardShadowGenerated = Sprite.Create(tex, new Rect(0, 0, texW, texH), new Vector2(0.5f, 0.5f), 100f);
            return _cardShadowGenerated;
        }

        // --------------------------------------------------------------
        // Dim overlay
        //
        // A backdrop band behind the panel, centre-anchored on the card's row rather than stretched full screen,
        // so it dims the table around the card without covering the header or the action bar. DimBand stretches
        // across the parent's width; TableShadow keeps a fixed width.
        // --------------------------------------------------------------

        // Assigned by Create.
        private Sprite _dimOverlaySprite;
        private Sprite _tableShadowSprite;

        private RectTransform _dimOverlay;
        private Image _dimOverlayImage;

        private void BuildDimOverlay()
        {
            DestroyDimOverlay();

            if (_rect == null || _rect.parent == null) return;

            Sprite overlaySprite;
            Vector2 overlaySize;
            switch (backdrop)
            {
                case SqueezeBackdrop.DimBand:
                    overlaySprite = _dimOverlaySprite;
                    overlaySize = new Vector2(0f, backdropHeight);
                    break;

                case SqueezeBackdrop.TableShadow:
                    overlaySprite = _tableShadowSprite;
                    // 888 is a fixed width in canvas units. For DimBand the zero width combined
                    // with anchors at 0 and 1 below stretches the band across the whole parent.
                    overlaySize = new Vector2(888f, backdropHeight);
                    break;

                default:
                    return;
            }
            if (overlaySprite == null)
            {
                UnityLogger.Instance.Log($"[RiverSqueezeHost] backdrop={backdrop}", false);
                UnityLogger.Instance.Error("[RiverSqueezeHost] Backdrop sprite is not assigned.", true);
                return;
            }

            var go = new GameObject("RiverSqueezeDimOverlay",
                typeof(RectTransform), typeof(Image));
            go.layer = gameObject.layer;

            _dimOverlay = (RectTransform)go.transform;
            _dimOverlay.SetParent(_rect.parent, false);

            // Directly behind the panel: siblings later in the parent draw on top of it.
            _dimOverlay.SetSiblingIndex(_rect.GetSiblingIndex());

            // A width above 1 means a fixed-width band anchored at the centre. Otherwise the
            // horizontal anchors span the parent and sizeDelta.x of 0 matches its width.
            _dimOverlay.anchorMin = new Vector2(overlaySize.x > 1f ? 0.5f : 0f, 0.5f);
            _dimOverlay.anchorMax = new Vector2(overlaySize.x > 1f ? 0.5f : 1f, 0.5f);
            _dimOverlay.pivot = new Vector2(0.5f, 0.5f);

            _dimOverlay.sizeDelta = new Vector2(overlaySize.x > 1f ? overlaySize.x : 0f, overlaySize.y);
            // Only the panel's Y is copied, so the band stays centred horizontally even if the
            // panel is moved sideways.
            _dimOverlay.anchoredPosition = new Vector2(0f, _rect.anchoredPosition.y);

            var image = go.GetComponent<Image>();
            _dimOverlayImage = image;
            image.color = new Color(1f, 1f, 1f, backdropOpacity);
            image.sprite = overlaySprite;

            // Off by default: the card panel is a sibling placed ABOVE this overlay, so it draws and takes its
            // presses regardless, and blocking here only risks eating a click meant for the action bar behind it.
            image.raycastTarget = dimOverlayBlocksInput;

            if (logDiagnostics)
                Debug.Log(
                    $"[RiverSqueezeHost] backdrop {backdrop} built  sprite={overlaySprite.name}" +
                    $"  opacity={backdropOpacity:0.00}  size={_dimOverlay.rect.size}" +
                    $"  at y={_dimOverlay.anchoredPosition.y:0} " +
                    $" blocksInput={dimOverlayBlocksInput}", this);
        }

        // --------------------------------------------------------------
        // Flight
        //
        // Slides in from the board's river slot, and - on the way home - either dissolves onto the board or shrinks
        // into the slot.
        //
        // WHY the panel and not a separate uGUI card: the squeeze card is a 3D mesh rendered to a RenderTexture, so
        // tweening a uGUI stand-in would need a hide/show swap at the landing, and that swap is exactly where a
        // mismatch would show. The RenderTexture is built at the resting size (BuildRenderTexture sizes it FROM the
        // panel) and the panel scales it down, so the card stays sharp in flight.
        // --------------------------------------------------------------

        private Coroutine _flight;
        private bool _flightActive;

        private void BeginFlightIn()
        {
            StopFlight();

            if (!_hasFlightOrigin)
            {
                // Without an origin the panel simply appears at rest, and input is enabled
                // straight away because _flightActive was never set.
                Debug.Log("[RiverSqueezeHost] FLIGHT IN skipped: no origin set. SetFlightOrigin was not called before Show, or the board's river slot had no usable rect.", this); return;
            }

            if (flightSeconds <= 0f)
            {
                Debug.Log($"[RiverSqueezeHost] FLIGHT IN skipped: flightSeconds is {flightSeconds}", this);
                return;
            }

            if (!ResolveFlightOrigin(out var fromPos, out var fromSize))
            {
                Debug.Log("[RiverSqueezeHost] FLIGHT IN skipped: origin would not resolve into the panel's parent space (no parent RectTransform, or a zero lossyScale).", this);
                return;
            }

            // _rect is still at its REST rect here - placement happened first in Show.
            var toPos = _rect.anchoredPosition;
            var toSize = _rect.sizeDelta;

            if (logDiagnostics)
                Debug.Log(
                    $"[RiverSqueezeHost] FLIGHT IN  from pos{fromPos:0.#} size{fromSize:0.#}  ->  pos{toPos:0.#} size{toSize:0.#}" +
                    $"  over {flightSeconds:0.##}s" +
                    (toSize.sqrMagnitude < 1f ? "   DESTINATION SIZE IS ZERO - PlacePanel did not run" : ""), this);

            _flight = StartCoroutine(FlyCoroutine(fromPos, fromSize, toPos, toSize, null));
        }

        private void BeginFlightOutThenHide(string reason)
        {
            StopFlight();

            // Any missing prerequisite for the flight closes the squeeze at once rather than
            // leaving it open.
            if (!_hasFlightOrigin || flightSeconds <= 0f || !ResolveFlightOrigin(out var toPos, out var toSize))
            {
                Hide(reason);
                return;
            }

            _flight = StartCoroutine(FlyCoroutine(_rect.anchoredPosition, _rect.sizeDelta, toPos, toSize, reason));
        }
        private Vector2 _flightOriginWorldSize;
        private bool _hasFlightOrigin;
        private Vector3 _flightOriginWorld;

        /// <summary>
        /// Where the card sits on the board, in WORLD space. Captured by the caller BEFORE the slot is vacated - once it
        /// is, there is nothing left to read the rect from.
        /// </summary>
        public void SetFlightOrigin(Vector3 worldCentre, Vector2 worldSize)
        {
            _flightOriginWorld = worldCentre;
            _flightOriginWorldSize = worldSize;
            // A degenerate slot rect (either side ≤ 0.01 world units) disables both flights, not
            // just the size animation.
            _hasFlightOrigin = worldSize.x > 0.01f && worldSize.y > 0.01f;
        }

        /// <summary>
        /// This is true only after a commit, while a rig exists and there is a non-zero dwell,
        /// which is exactly when HideOnReveal takes the dwell path.
        /// </summary>
        public bool WillReturnToBoard => _rig != null && _committed && revealDwellSeconds > 0f;

        public void TestFlyHome()
        {
            if (_rig == null)
            {
                Debug.Log("[RiverSqueezeHost] Nothing showing - run the test peel first.", this);
                return;
            }

            // This forces the commit so that HideOnReveal takes the dwell-and-fade path even
            // without a real peel.
            _committed = true;
            HideOnReveal();
        }

        // The origin is held in WORLD space and only converted when the flight RUNS, so it stays right even if the
        // host has moved since it was captured.
        /// <summary>
        /// Converts the world-space slot rect into the panel's own parent space. Mirrors <see cref="PlacePanel"/>,
        /// which converts the same way.
        ///
        /// The size is DIVIDED by the parent's scale: the panel's sizeDelta is in parent-local units.
        /// </summary>
        private bool ResolveFlightOrigin(out Vector2 pos, out Vector2 size)
        {
            pos = Vector2.zero;
            size = Vector2.zero;

            var parent = _rect != null ? _rect.parent as RectTransform : null;
            if (parent == null) return false;

            var local = parent.InverseTransformPoint(_flightOriginWorld);
            pos = new Vector2(local.x - parent.rect.center.x, local.y - parent.rect.center.y);

            var scale = parent.lossyScale;
            // A zero or near-zero parent scale would make the size division blow up, so the origin
            // is reported as unresolved.
            if (Mathf.Abs(scale.x) < 1e-5f || Mathf.Abs(scale.y) < 1e-5f) return false;

            var slotSizeInParent = new Vector2(
                _flightOriginWorldSize.x / Mathf.Abs(scale.x),
                _flightOriginWorldSize.y / Mathf.Abs(scale.y));

            // The slot rect is the size of the CARD, but the panel is larger than its card because it holds the
            // swept area. The slot size is therefore scaled by the panel-to-card ratio, so that the card itself -
            // not the panel - starts at the slot's size.
            if (_cardScreenSize.x < 1f || _cardScreenSize.y < 1f)
            {
                size = slotSizeInParent; return true;
            }

            // For example, a slot 100 units wide with the panel twice as wide as its card starts
            // the panel at 200, so the card itself starts at 100.
            size = new Vector2(
                slotSizeInParent.x * (_rect.sizeDelta.x / _cardScreenSize.x),
                slotSizeInParent.y * (_rect.sizeDelta.y / _cardScreenSize.y));
            return true;
        }
        private IEnumerator FlyCoroutine(Vector2 fromPos, Vector2 fromSize, Vector2 toPos, Vector2 toSize,
            string hideReasonWhenDone)
        {
            _flightActive = true;
            ApplyPanelRaycast();

            // No flat shadow on the move: it marks where the card rests.
            if (_cardShadow != null) _cardShadow.gameObject.SetActive(false);

            // Shrink needs nothing here - the final size is zero, so the flight itself is the scale.
            bool flyingHome = hideReasonWhenDone != null;
            // Shrink is chosen only for a flight home. A flight in always scales up to the resting
            // size.
            bool shrinking = flyingHome && riverReturnStyle == ReturnStyle.Shrink;
            if (shrinking) toSize = Vector2.zero;

            _rect.anchoredPosition = fromPos;
            _rect.sizeDelta = fromSize;

            // Takes effect this frame rather than waiting for the first animated one.
            yield return null;

            // A shrink has no arrival beat to wait for - the slot is handed back as soon as the card starts to leave.
            if (shrinking) HandOffToBoard();

            // Each step is capped, so a frame-rate hitch cannot jump the card most of the way in one frame.
            int frames = 0;
            float t = 0f;
            while (t < 1f)
            {
                // The step is capped at RenderAngleEpsilon (0.05s) only because the two values
                // happen to match. At flightSeconds 0.35 the flight takes at least 7 frames, and a
                // 200ms hitch advances it by 0.05/0.35 ≈ 14%, not 57%.
                float dt = Mathf.Min(Time.unscaledDeltaTime, RenderAngleEpsilon);
                // The divisor has a 0.01s floor so that a near-zero flightSeconds cannot divide by
                // zero. BeginFlightIn already returns when flightSeconds <= 0.
                t += dt / Mathf.Max(0.01f, flightSeconds);
                float e = Mathf.Clamp01(t);
                // Smoothstep easing: e = 0.5 gives 0.5, and e = 0.25 gives 0.156. The card starts
                // and lands slowly and moves fastest mid-flight.
                e = e * e * (3f - 2f * e);
                _rect.anchoredPosition = Vector2.Lerp(fromPos, toPos, e);
                // When shrinking, toSize is zero, so the panel and its RenderTexture image scale
                // down to nothing as they travel.
                _rect.sizeDelta = Vector2.LerpUnclamped(fromSize, toSize, e);

                // A shrink fades as it goes.
                if (shrinking) SetOverlayAlpha(1f - Mathf.Clamp01(t));
                frames++;
                yield return null;
            }

            _rect.anchoredPosition = toPos;

            _rect.sizeDelta = toSize;

            // Arrived at rest: the panel takes presses again. A flight home keeps input off until the host closes.
            if (!flyingHome)
            {
                _flight = null;
                _flightActive = false;
                ApplyPanelRaycast();
            }

            // Shrink has already faded out on the way. Dissolve fades the card once it has landed on the slot.
            float dissolve = flyingHome && !shrinking ? Mathf.Max(0f, flightHomeFadeSeconds) : 0f;

            if (logDiagnostics)
                Debug.Log(
                    $"[RiverSqueezeHost] flight finished over {frames} frames" +
                    (frames <= 2 ? $"  <- TOO FEW, it will have looked instant" : "") +
                    $"  panelTakesInput={_rawImage != null && _rawImage.raycastTarget}" +
                    (!flyingHome ? "" :
                        shrinking ? $"  -> shrank into the slot, board already handed over" : $"  -> dissolve onto board over {dissolve:0.00}s"), this);

            if (!flyingHome)
            {
                // Back at rest: bring the resting shadow back unless the squeeze has already committed.
                if (_cardShadow != null && !_committed) _cardShadow.gameObject.SetActive(true);

                yield break;
            }

            if (shrinking)
            {
                SetOverlayAlpha(0f);
                _flight = null;
                _flightActive = false;
                Hide(hideReasonWhenDone);  // HandOffToBoard was already called at the start of the shrink.
                yield break;
            }

            // The board card takes over at the END of the flight, not at the start - exposing it up front put a
            // second identical card under the one still travelling.
            HandOffToBoard();
            // One frame passes between the hand-off and the fade, so listeners can show the board
            // card before the squeeze card starts to fade.
            yield return null;
            float fadeElapsed = 0f;

            // With flightHomeFadeSeconds at 0 this loop never runs, and the alpha drops straight
            // to zero below.
            while (fadeElapsed < dissolve)
            {
                fadeElapsed += Mathf.Min(Time.unscaledDeltaTime, RenderAngleEpsilon);
                SetOverlayAlpha(1f - Mathf.Clamp01(fadeElapsed / dissolve));
                yield return null;
            }

            SetOverlayAlpha(0f);
            _flight = null;
            _flightActive = false;
            Hide(hideReasonWhenDone);
        }

        private void StopFlight()
        {
            _flightActive = false;
            if (_flight == null) return;
            StopCoroutine(_flight);
            _flight = null;
        }

        // --------------------------------------------------------------
        // Input gating
        // --------------------------------------------------------------

        // The panel takes presses only while input is routed through uGUI and the card is not in flight.
        private void ApplyPanelRaycast()
        {
            if (_rawImage == null) return;

            // Turning the raycast off during flight means a press falls through to whatever is
            // behind the panel, since the overlay does not block by default.
            _rawImage.raycastTarget = routeInputThroughUgui && !_flightActive;
        }

        private void SetOverlayAlpha(float alpha)
        {
            alpha = Mathf.Clamp01(alpha);

            if (_rawImage != null)
            {
                var panelColor = _rawImage.color;
                panelColor.a = alpha;
                _rawImage.color = panelColor;
            }

            if (_dimOverlayImage != null)
            {
                var overlayColor = _dimOverlayImage.color;
                // The overlay fades relative to its authored opacity, so alpha 1 restores
                // backdropOpacity and not full opacity.
                overlayColor.a = backdropOpacity * alpha;
                _dimOverlayImage.color = overlayColor;
            }

            // Raised on every alpha change, including the per-frame steps of a fade.
            OverlayAlphaChanged?.Invoke(alpha);
        }

        private void DestroyDimOverlay()
        {
            if (_dimOverlay == null) return;

            Destroy(_dimOverlay.gameObject);
            _dimOverlay = null;
            _dimOverlayImage = null;
        }

        // A selector rather than separate toggles, so two backdrops can never be on at once.
        public enum SqueezeBackdrop
        {
            None,        // nothing behind the card. Use this when the card is not sitting over the cards it revealed.
            DimBand,     // the authored smoke band: dims the row around the card, leaves both game edges alone.
            TableShadow, // the table_shadow art at a fixed width behind the card - simplest option.
        }

        // Parks this host's rig well off to the side. The slot is taken from a global counter the first time it is
        // needed, so every host gets its OWN slot and rigs never stack on top of one another.
        private Vector3 RigOrigin
        {
            get
            {
                // The slot is taken lazily and kept for the life of the host. The static counter
                // is never decremented, so slots are never reused. Host n parks at X = 2000 +
                // 5000n.
                if (_rigSlot < 0) _rigSlot = _nextRigSlot++;
                return RigWorldOrigin + Vector3.right * (_rigSlot * RigSlotSpacing);
            }
        }
        private static readonly Vector3 RigWorldOrigin = new Vector3(2000f, 0f, 0f);
        private int _rigSlot = -1;

        private void BuildLights()
        {
            if (!shadeCard) return;

            // Scoped to the squeeze layer, same as the camera - otherwise lit geometry anywhere else in the scene
            // would be lit by them too.
            int layer = ResolveSqueezeLayer();
            CreateLight("RiverSqueezeKeyLight", Quaternion.Euler(keyLightPitch, keyLightYaw, 0f), keyLightIntensity, layer);
            // The fill comes from the opposite yaw and half the pitch, reversed, so the side
            // turned away from the key still catches some light.
            CreateLight("RiverSqueezeFillLight", Quaternion.Euler(-keyLightPitch * 0.5f, keyLightYaw + 180f, 0f), fillLightIntensity, layer);
        }

        private void CreateLight(string name, Quaternion rotation, float intensity, int layer)
        {
            var go = new GameObject(name);
            // The lights and camera are children of the rig, so DestroyRig removes them with it
            // and _camera only needs nulling.
            go.transform.SetParent(_rig.transform, false);
            go.transform.rotation = rotation;
            go.layer = layer;

            var light = go.AddComponent<Light>();
            light.type = LightType.Directional;
            light.intensity = intensity;
            light.shadows = LightShadows.None;

            // Confine the light to the squeeze layer. Without this a directional light affects every LIT object in
            // the scene - opaque table geometry included - not just the card rig.
            light.cullingMask = 1 << layer;
        }

        // --------------------------------------------------------------
        // Camera - renders the 3D card rig into the RenderTexture, framed by the MEASURED swept area
        // --------------------------------------------------------------

        private void BuildCamera(Bounds cardBounds)
        {
            var camGo = new GameObject("RiverSqueezeCamera");
            camGo.transform.SetParent(_rig.transform, false);

            _camera = camGo.AddComponent<Camera>();
            _camera.clearFlags = CameraClearFlags.SolidColor;
            // The transparent clear colour lets the RawImage show only the card. The background
            // around the mesh composites as empty.
            _camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
            _camera.orthographic = false;
            _camera.fieldOfView = cameraFieldOfView;
            _camera.nearClipPlane = 0.3f;
            _camera.farClipPlane = 1000f;
            _camera.cullingMask = 1 << ResolveSqueezeLayer();
            // MSAA also needs the texture's antiAliasing set above 1, which BuildRenderTexture
            // does from the same field.
            _camera.allowMSAA = renderTextureMsaa > 1;
            _camera.allowHDR = false;
            _camera.useOcclusionCulling = false;
            // A low depth only matters among cameras drawing to the screen. This one always draws
            // into its own texture.
            _camera.depth = -100f;

            _camera.targetTexture = _renderTexture;
            _camera.transform.rotation = Quaternion.identity;

            // Fit the framing box to the frustum by measurement, so the peel cannot run off an edge.
            float halfTanFov = Mathf.Max(0.0001f, Mathf.Tan(cameraFieldOfView * 0.5f * Mathf.Deg2Rad));
            // This reads the aspect from the texture, which must therefore exist. Show builds it
            // before the camera for this reason.
            float aspect = _renderTexture.height > 0 ? (float)_renderTexture.width / _renderTexture.height : 1f;

            // This is the distance at which half the framing height fills half the vertical FOV.
            // The width test divides by aspect so wide boxes back the camera off further.
            float distanceForHeight = cardBounds.extents.y / halfTanFov;
            float distanceForWidth = cardBounds.extents.x / (halfTanFov * Mathf.Max(0.0001f, aspect));
            // Adding half the depth measures from the box's near face, not its centre, so the
            // nearest part of the card still fits.
            float distance = Mathf.Max(distanceForHeight, distanceForWidth) + cardBounds.extents.z;

            _camera.transform.position = cardBounds.center + Vector3.back * distance;
        }

        // --------------------------------------------------------------
        // Card art from theme assets
        // --------------------------------------------------------------

        private void ApplyCardTextures(string cardId)
        {
            var renderer = _rig.GetComponentInChildren<Renderer>();
            if (renderer == null)
            {
                UnityLogger.Instance.Error("[RiverSqueezeHost] Card rig has no Renderer.", true);
                return;
            }

            Sprite frontSprite = _themeHandler != null ? _themeHandler.GetCardFront(cardId) : null;
            if (frontSprite == null)
                frontSprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
            if (frontSprite == null && FallbackCardFrontSprite != null)
                frontSprite = FallbackCardFrontSprite(cardId);

            Sprite backSprite = ResolveCardBack();

            if (frontSprite == null || backSprite == null)
            {
                UnityLogger.Instance.Log($"[RiverSqueezeHost] card={cardId} front={frontSprite != null} back={backSprite != null} theme={ThemeComponent.CurrentCardBackTheme}", false);
                UnityLogger.Instance.Error("[RiverSqueezeHost] Theme card art missing.", true);
            }

            // Renderer.materials hands out this renderer's own copies, so the art lands on this rig only.
            // Slot 0 is the face, slot 1 the back.
            Material[] materials = renderer.materials;

            if (materials.Length != 0 && frontSprite != null)
            {
                Texture2D texture = frontSprite.texture;
                Rect textureRect = frontSprite.textureRect;
                // This maps a sprite cut from an atlas onto the full 0–1 UV of the face material.
                // For example, a 256×256 region at (512,0) in a 1024×1024 atlas gives scale 0.25
                // and offset (0.5,0).
                Vector2 baseScale = new Vector2(textureRect.width / texture.width, textureRect.height / texture.height);
                Vector2 baseOffset = new Vector2(textureRect.x / texture.width, textureRect.y / texture.height);
                Vector2 scale = baseScale * cardFrontTextureZoom;
                // Zoom above 1 widens the UV window and re-centres it, so the art shrinks toward
                // the middle. The vertical shift is in units of the sprite's own height.
                Vector2 offset = baseOffset + new Vector2(
                    (baseScale.x - scale.x) * 0.5f,
                    (baseScale.y - scale.y) * 0.5f - (cardFrontTextureVerticalShift * baseScale.y));

                materials[0].mainTexture = texture;
                materials[0].mainTextureScale = scale;
                materials[0].mainTextureOffset = offset;
            }

            if (materials.Length > 1 && backSprite != null)
            {
                materials[1].mainTexture = backSprite.texture;
            }

            // The array is assigned back because Renderer.materials returns a copy of the array.
            // Edits to its elements alone would not be applied to the renderer.
            renderer.materials = materials;
        }

        /// <summary>
        /// Re-applies the CURRENT theme's card back to the mesh WITHOUT tearing the peek down, so a theme change
        /// while the squeeze is open keeps the player's partial peek.
        /// </summary>
        public void RefreshCardBack()
        {
            if (!_openForSqueeze || _rig == null) return;

            var renderer = _rig.GetComponentInChildren<Renderer>();
            if (renderer == null) return;

            Sprite backSprite = ResolveCardBack();
            if (backSprite == null)
            {
                UnityLogger.Instance.Log("[RiverSqueezeHost] refresh theme=" + ThemeComponent.CurrentCardBackTheme, false);
                UnityLogger.Instance.Error("[RiverSqueezeHost] Theme card back missing on refresh.", true);
                return;
            }

            Material[] materials = renderer.materials;
            if (materials.Length <= 1) return;

            materials[1].mainTexture = backSprite.texture;
            renderer.materials = materials;
            // This forces at least one render so the new back shows even while the card is at rest
            // with the camera off.
            _lastRenderedAngle = float.NaN;
            _settledFrames = 0;
        }

        private Sprite ResolveCardBack()
        {
            Sprite backSprite = null;
            // The handler's card back wins. The current theme is only tried when there is no
            // handler or it has no back, and the static fallback comes last.
            if (_themeHandler == null || !_themeHandler.TryGetCardBack(out backSprite))
                ThemeComponent.TryGetCurrentThemeCardBackSprite(out backSprite);
            if (backSprite == null && FallbackCardBackSprite != null)
                backSprite = FallbackCardBackSprite();
            return backSprite;
        }

        // --------------------------------------------------------------
        // Auto-hide watchdog and reveal dwell
        //
        // Once the peel commits, a safety-net timer closes the squeeze if the server's reveal never arrives.
        // When the reveal does arrive, the revealed card is held for the dwell so it is actually seen, then
        // fades out in place over the board river, which is already open underneath it.
        // --------------------------------------------------------------

        private void HandleRevealed()
        {
            // The reveal event can fire more than once. The commit event and the safety-net timer
            // are set up only on the first.
            if (_committed) return;
            _committed = true;

            OnSqueezeCommitted?.Invoke();
            // The safety net is armed only at commit, never on open. A squeeze the player never
            // finishes stays open until something else hides it.
            if (autoHideAfterRevealSeconds > 0f)
                _autoHide = StartCoroutine(HideAfterDelay(autoHideAfterRevealSeconds, "auto-hide safety net"));
        }

        /// <summary>
        /// The authoritative reveal: game.squeeze_reveal has arrived and the server-committed card is on the board.
        /// Keep the fully revealed squeeze card visible for the reveal dwell and then FADE it out in place - the
        /// board river is already open beneath it - instead of dismissing it at once.
        /// </summary>
        public void HideOnReveal()
        {
            // A card that has not finished turning is snapped face-up first, so the dwell shows its face.
            if (_rig != null && !_rig.IsFullyRevealed)
            {
                _committed = true;
                _rig.SnapToRevealed();
            }

            // Without a commit, or with no dwell, it closes on the spot.
            if (!_committed || revealDwellSeconds <= 0f)
            {
                Hide("server squeeze_reveal");
                return;
            }

            // Stops the safety-net timer before reusing _autoHide for the dwell.
            CancelAutoHide();

            // Set BEFORE the dwell starts, so a close that cuts it short still hands the slot back.
            _returnPending = true;
            _autoHide = StartCoroutine(DwellThenFlyHome());
        }

        /// <summary>
        /// Holds the revealed card for the reveal dwell, then fades it out in place.
        /// </summary>
        private IEnumerator DwellThenFlyHome()
        {
            yield return new WaitForSeconds(revealDwellSeconds);
            _autoHide = null;
            // The handle is reused for the fade, so CancelAutoHide and Hide stop the fade as well
            // as the dwell.
            _autoHide = StartCoroutine(FadeOutThenHide("reveal dwell + fade out"));
        }
        /// <summary>
        /// Stops any running flight first because FlyCoroutine also drives SetOverlayAlpha and the
        /// panel rect, and the two would overwrite each other frame by frame.
        /// </summary>
        private IEnumerator FadeOutThenHide(string reason)
        {
            // Any flight still running is stopped first so it cannot fight the fade.
            StopFlight();

            // Driven by unscaled elapsed time, with each step capped, so Time.timeScale does not stretch the fade.
            float duration = Mathf.Max(0.01f, revealFadeOutSeconds);
            float t = 0f;
            while (t < duration)
            {
                t += Mathf.Min(Time.unscaledDeltaTime, RenderAngleEpsilon);
                SetOverlayAlpha(1f - Mathf.Clamp01(t / duration));
                yield return null;
            }

            SetOverlayAlpha(0f);

            _autoHide = null;

            // Nothing to hand back: the board already shows the river beneath the faded card.
            _returnPending = false;
            Hide(reason);
        }
        private IEnumerator HideAfterDelay(float delay, string reason)
        {
            yield return new WaitForSeconds(delay);
            _autoHide = null;
            Hide(reason + " after " + delay.ToString("0.##") + "s");
        }

        private void CancelAutoHide()
        {
            if (_autoHide != null)
            {
                StopCoroutine(_autoHide);
                _autoHide = null;
            }
        }

        // --------------------------------------------------------------
        // Resting shadow during a peel
        // --------------------------------------------------------------

        private void HandlePeelStarted()
        {
            StopShadowRestore();
            if (_cardShadow != null) _cardShadow.gameObject.SetActive(false);
        }

        private void HandlePeelReleased()
        {
            if (_cardShadow == null || _rig == null) return;

            StopShadowRestore();
            _shadowRestore = StartCoroutine(RestoreShadowWhenFlat());
        }

        // Waits for a released card to settle back under ShadowRestorePeek before the shadow returns. A card that is
        // completing, revealed or committed keeps it off.
        private IEnumerator RestoreShadowWhenFlat()
        {
            // The state is checked once up front, since a card auto-completing on release is going
            // to reveal and should keep its shadow off.
            if (_rig.IsAutoCompleting || _rig.IsFullyRevealed || _committed)
            {
                _shadowRestore = null;
                yield break;
            }

            // The wait loop does not re-check IsFullyRevealed, so the check after it is what stops
            // a revealed card from getting its shadow back.
            while (_rig != null && _rig.PeekNormalized > ShadowRestorePeek &&
                   !_rig.IsAutoCompleting && !_committed)
                yield return null;

            if (_rig != null && _cardShadow != null &&
                !_rig.IsAutoCompleting && !_rig.IsFullyRevealed && !_committed)
                _cardShadow.gameObject.SetActive(true);

            _shadowRestore = null;
        }

        // Stopped wherever the shadow is destroyed, so it can never be re-enabled after it has gone away.
        private void StopShadowRestore()
        {
            if (_shadowRestore == null) return;
            StopCoroutine(_shadowRestore);
            _shadowRestore = null;
        }

        // --------------------------------------------------------------
        // Teardown
        // --------------------------------------------------------------

        private void DestroyRig()
        {
            if (_rig != null)
            {
                // This mirrors Show, which only adds HandleRevealed for non-preview squeezes.
                // _previewOnly is set before the rig can be destroyed.
                if (!_previewOnly) _rig.OnFullyRevealed.RemoveListener(HandleRevealed);
                _rig.OnPeekStarted.RemoveListener(HandlePeelStarted);
                _rig.OnPeekReleased.RemoveListener(HandlePeelReleased);
                Destroy(_rig.gameObject);
                _rig = null;
            }
            // The camera is a child of the rig and goes with it, so only the reference is cleared
            // here.
            _camera = null;
        }
        private void DestroyCardShadow()
        {
            StopShadowRestore();

            if (_cardShadow != null)
            {
                Destroy(_cardShadow.gameObject);
                _cardShadow = null;
            }

            // Only ever set for a generated shadow, so both are always this host's own objects.
            if (_cardShadowGenerated != null)
            {
                Destroy(_cardShadowGenerated);
                _cardShadowGenerated = null;
            }
            if (_cardShadowTex != null)
            {
                Destroy(_cardShadowTex);
                _cardShadowTex = null;
            }
        }
        private void ReleaseRenderTexture()
        {
            if (_renderTexture == null) return;

            // Detach it from the camera before releasing, so the camera never renders into a released texture.
            if (_camera != null) _camera.targetTexture = null;

            // Release frees the GPU memory at once. Destroy removes the object at the end of the
            // frame.
            _renderTexture.Release();
            Destroy(_renderTexture);
            _renderTexture = null;
        }

        // --------------------------------------------------------------
        // Helpers
        // --------------------------------------------------------------

        private static int ResolveSqueezeLayer()
        {
            int layer = LayerMask.NameToLayer(SqueezeLayerName);
            if (layer >= 0) return layer;

            UnityLogger.Instance.Log("[RiverSqueezeHost] layer=" + SqueezeLayerName, false);
            UnityLogger.Instance.Error("[RiverSqueezeHost] Squeeze layer is missing.", true);
            // This falls back to Default (layer 0). The camera and lights then see every object on
            // Default, not just the card.
            return 0;
        }

        private static void SetLayerRecursively(GameObject target, int layer)
        {
            target.layer = layer;
            for (int i = 0; i < target.transform.childCount; i++)
                SetLayerRecursively(target.transform.GetChild(i).gameObject, layer);
        }
    }
}
