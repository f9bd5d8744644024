/*
 * Reveals a poker table's shared board cards. The flop, turn and river are animated with DOTween:
 * cards are stacked face-down, flipped by squashing their X scale, and spread to their slots. The
 * same component shows the hand-rank label, runs rabbit-hunt and run-it-twice reveals, and hands
 * the river over to a squeeze overlay when one is active. ShowCards is the main entry point: it
 * runs one call at a time through a queue and a busy flag, cancels any earlier reveal through the
 * shared CancellationTokenSource, then awaits OpenFlop, OpenTurn and OpenRiver in order. Each
 * stage has an Init flag, so a later call with more cards opens only the stages still missing.
 * Reset must run between hands to put every card, parent, sibling index and flag back to the
 * layout captured in Awake, and three river flags stop normal loads from overwriting a squeeze
 * reveal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VGExtension;
using Debug = UnityEngine.Debug;

public class OpenCards : MonoBehaviour
{
    // === DEBUG ===
    [SerializeField]
    private string[] demoCardValues = { "5C", "KC", "10C", "JC", "QS" };

    [SerializeField]
    [Tooltip("Pivot applied to flopCardRotParent during the flip rotation. (0.5, 0.5) flips around the rect's center.")]
    private Vector2 flopRotatePivot = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// When false, GetEaseSpeed and GetPostDelay return zero, so every tween and awaited delay in
    /// the reveal finishes at once. The skipAnimation arguments clear it, and it is set back to
    /// true at the end of each Show method and in Reset.
    /// </summary>
    private bool allowAnimation = true;

    [SerializeField]
    private float fastForwardTimeScale = 20f;

    [SerializeField]
    [Tooltip("Rank shown when 'Showdown' is triggered.")]
    private AppStringKey debugShowdownRank = AppStringKey.HandStrength_Flush;

    [SerializeField]
    [Tooltip("Delay (ms) between stages in 'Play Full Hand'.")]
    private int debugStageDelayMs = 1800;

    // === ANIMATION POSITION PRESETS ===
    public bool IsBoardOpen => flopCardInit || turnCardInit || riverCardInit;

    // 3-Card Main Layout Modes
    #region Main Layout (3-Card)
    private const float mainBoardDefaultCaseYPos = 93.9f;     // <= 1 Card Open
    /// <summary>
    /// UpdatePositionOnTheBoard picks one Y value per board from boardOpenCase: 0 selects the
    /// default value, 1 the double value, and any other number the tripple value.
    /// </summary>
    private const float mainBoardDoubleCaseYPos = 138.3f;    // 2 Cards Open
    private const float mainBoardTrippleCaseYPos = 212.46f;   // 3 Cards Open
    #endregion

    #region Second Layout (Used with 2-Card RIT)
    /// <summary>
    /// Board index 1 in UpdatePositionOnTheBoard; its default Y equals the main board's, while the
    /// other two cases move it to its own rows.
    /// </summary>
    private const float secondBoardDefaultCaseYPos = 93.9f;  // <= 1 Card Open
    private const float secondBoardDoubleCaseYPos = -8.4f;   // 2 Cards Open
    private const float secondBoardTrippleCaseYPos = 72.66f;  // 3 Cards Open
    #endregion

    #region Third Layout (Used with 1-Card RIT) 
    /// <summary>
    /// Board index 2 in UpdatePositionOnTheBoard, chosen the same way from boardOpenCase.
    /// </summary>
    private const float trippleBoardDefaultCaseYPos = 93.9f;  // <= 1 Card Open
    private const float trippleBoardDoubleCaseYPos = 138.3f;    // 2 Cards Open
    private const float trippleBoardTrippleCaseYPos = -68.31f; // 3 Cards Open
    #endregion

    // === RABBIT CARD ANIMATION CONSTANTS ===
    private const float rabbitCardEffectEaseSpeed = 0.3f;
    /// <summary>
    /// ToggleRabbitCard resets the rabbit icon's scale to this value, then yoyos it toward the
    /// smaller animation scale. Each half-cycle takes rabbitCardEffectEaseSpeed seconds.
    /// </summary>
    private const float rabbitCardDefaultScaleValue = 0.8f;
    private const float rabbitCardAnimScaleValue = 0.6f;
    private const float rabbitCaseTurnStackPositon = 39.46f;
    private const float rabbitCaseRiverStackPositon = 42.2f;

    /// <summary>
    /// Expected to hold three cards: SetupAll5CardsHolder reads indices 0 to 2. flopCardImages and
    /// flopCardHighlights are indexed in parallel with it.
    /// </summary>
    [SerializeField] private RectTransform[] flopCards;
    /// <summary>
    /// Container the flop cards (or all five in the rabbit reveal) are reparented under, so
    /// RotateCard can flip the whole group at once by scaling this one transform.
    /// </summary>
    [SerializeField] private RectTransform flopCardRotParent;
    [SerializeField] private RectTransform turnCard;
    [SerializeField] private RectTransform riverCard;

    [Space]
    [SerializeField] private Image[] flopCardImages;
    [SerializeField] private Image turnCardImage;
    [SerializeField] private Image riverCardImage;

    [Space]
    [SerializeField] private CardHighlight[] flopCardHighlights;
    [SerializeField] private CardHighlight turnCardHighlight;
    [SerializeField] private CardHighlight riverCardHighlight;

    // River card mask for slide animation
    [SerializeField] private RectMask2D riverCardMask;
    /// <summary>
    /// Back-face panel shown inside riverCardMask while the river is held for a squeeze; it slides
    /// out of the masked slot during the slide reveal.
    /// </summary>
    [SerializeField] private RectTransform riverBackCard;
    [SerializeField] private Image riverBackCardImage;

    [Header("Flop-Anim-Config")]
    [SerializeField] private Ease flopSpreadCurve;

    [Header("Hand Rank")]
    [SerializeField] private RectTransform rankHolderRectTransform;
    [SerializeField] private TextMeshProUGUI rankText;

    [Header("Rabbit Card")]
    [SerializeField] private GameObject rabbitCardObject;
    [SerializeField] private CanvasGroup rabbitCardCanvasGroup;
    [SerializeField] private Button rabbitButton;

    // Card animation status
    private bool flopCardInit;
    /// <summary>
    /// The Init flags are set before each stage's await, so a queued or overlapping call does not
    /// open the same stage twice. The Placed flags are set once a stage's face-down card is on the
    /// board, and they gate theme refreshes in UpdateOpenCardTheme.
    /// </summary>
    private bool turnCardInit;
    private bool riverCardInit;
    private bool flopCardPlaced;
    private bool turnCardPlaced;
    private bool riverCardPlaced;
    /// <summary>
    /// Set while a ShowCards call is running; calls arriving meanwhile go into showCardsQueue
    /// instead of starting a second reveal.
    /// </summary>
    private bool isShowCardsBeingProcessed;
    /// <summary>
    /// Null until the first toggle, so the first ToggleRabbitCard call is processed whichever value
    /// it passes.
    /// </summary>
    private bool? _lastRabbitToggleValue = null; // Track last rabbit card toggle state

    /// <summary>
    /// Resting positions for the turn and river card slots, captured from the inspector layout.
    /// </summary>
    private Vector2 finalTurnCardPos;
    /// <summary>
    /// When riverCardMask exists this is the mask's position, and the river card itself rests at
    /// zero inside the mask.
    /// </summary>
    private Vector2 finalRiverCardPos;

    // Alongside Squeeze
    private bool _riverRevealedBySqueeze = false;
    /// <summary>
    /// Set by HoldRiverForSqueeze while the river is shown face-down for the squeeze. Cleared by
    /// OpenRiverWithSqueeze and Reset.
    /// </summary>
    private bool _riverHeldForSqueeze = false;
    /// <summary>
    /// Lets the public layout queries capture inspector values themselves if they run before Awake.
    /// </summary>
    private bool _layoutCaptured;

    /// <summary>
    /// Claim set by ClaimRiverForFlight while the squeeze card flies back. While it is set,
    /// ShowCards parks the river value instead of opening it.
    /// </summary>
    private bool _riverReturningFromSqueeze = false;
    /// <summary>
    /// River value and duration parked during a flight claim; ReleaseRiverFlightClaim replays them.
    /// </summary>
    private string _heldRiverCardValue = null;
    private float _heldRiverDuration = 0f;
    /// <summary>
    /// True while a squeeze reveal sequence is running; FastForwardRiverReveal acts only then.
    /// </summary>
    private bool _slowRiverActive;
    /// <summary>
    /// Last squeeze reveal sequence, kept so FastForwardRiverReveal can raise its timeScale.
    /// </summary>
    private Sequence _slowRiverCardSeq;

    // Flop/River parent layout values captured from the inspector - treated as the post-reset intended state.
    private Vector2 flopParentStartPivot;
    /// <summary>
    /// Restored by ResetFlopCardsParent before each flop or rabbit reveal, and in Reset.
    /// </summary>
    private Vector2 flopParentStartAnchorPosition;
    private Vector2 flopParentStartSizeDelta;
    private Quaternion flopParentStartRotation;

    private SoundComponent soundComponent;
    /// <summary>
    /// Shared by ShowCards, ShowRabbitCards and ShowRITCards; each one cancels the previous source
    /// before creating its own, so only the latest reveal keeps running.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource;
    private Transform startParentTransform;
    /// <summary>
    /// Parent and sibling index recorded in Awake; Reset puts the board back there, undoing
    /// ShowRank's move to last sibling.
    /// </summary>
    private int startSibilingIndex;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Indices 0 to 2 are the flop, 3 the turn and 4 the river; the image and highlight arrays
    /// below follow the same order.
    /// </summary>
    private RectTransform[] all5CardsRectTransforms;
    /// <summary>
    /// The river entry is zero when a mask exists, because the river then sits at its mask's
    /// origin.
    /// </summary>
    private Vector2[] all5CardsFinalPos;
    private Image[] all5cardsImages;
    private CardHighlight[] all5cardsHighlights;
    /// <summary>
    /// Holds ShowCards calls made while one is running; CheckShowCardsCallStack replays them one at
    /// a time in arrival order.
    /// </summary>
    private Queue<Action> showCardsQueue; // to handle one consuecitive call at a time
    /// <summary>
    /// Fetched in Awake and dereferenced only on Super Hold'em paths.
    /// </summary>
    private CardBorderHighlight[] flopCardBorderHighlights;
    private CardBorderHighlight turnCardBorderHighlight;
    private CardBorderHighlight riverCardBorderHighlight;

    // === MONOBEHAVIOUR METHODS ===

    private void Awake()
    {
        // Created first because OnTableSceneReloading, Reset and ShowCards all use the queue.
        showCardsQueue = new Queue<Action>();

        // Must run before SetupAll5CardsHolder, which copies finalTurnCardPos and
        // finalRiverCardPos into all5CardsFinalPos.
        CaptureInitialRectData();

        soundComponent = Scoped.Get<SoundComponent>();

        // Recorded so Reset can reattach the board to the same parent and sibling slot.
        startParentTransform = transform.parent;
        startSibilingIndex = transform.GetSiblingIndex();
        canvasGroup = GetComponent<CanvasGroup>();

        // Removed again in OnDestroy with RemoveAllListeners.
        rabbitButton.onClick.AddListener(OnRabbitCardClock);

        SetupAll5CardsHolder();

        // Initialize border highlight references for Super Hold'em
        flopCardBorderHighlights = new CardBorderHighlight[flopCards.Length];
        // One border component per flop card, read from the card itself; entries can be null when
        // a card has no CardBorderHighlight.
        for (int i = 0; i < flopCards.Length; i++)
        {
            flopCardBorderHighlights[i] = flopCards[i].GetComponent<CardBorderHighlight>();
        }

        turnCardBorderHighlight = turnCard.GetComponent<CardBorderHighlight>();
        riverCardBorderHighlight = riverCard.GetComponent<CardBorderHighlight>();

        // Static theme and scene events; they are unsubscribed in OnDestroy so a destroyed board
        // gets no more callbacks.
        ThemeComponent.OnCardFrontThemeUpdate += OnCardFrontThemeUpdate;
        ThemeComponent.OnCardBackThemeUpdate += OnCardBackThemeUpdate;

        AppLevelEvents.OnTableSceneReloading += OnTableSceneReloading;
    }

    /// <summary>
    /// Records the flop parent's pivot, size, position and rotation, plus the resting turn and
    /// river positions, as the state Reset returns to.
    /// </summary>
    private void CaptureInitialRectData()
    {
        _layoutCaptured = true;

        flopParentStartPivot = flopCardRotParent.pivot;
        flopParentStartAnchorPosition = flopCardRotParent.anchoredPosition;
        flopParentStartSizeDelta = flopCardRotParent.sizeDelta;
        flopParentStartRotation = flopCardRotParent.rotation;

        finalTurnCardPos = turnCard.anchoredPosition;
        // With a mask, the river slot is the mask's position, since the river card moves inside
        // it.
        finalRiverCardPos = riverCardMask != null
            ? ((RectTransform)riverCardMask.transform).anchoredPosition
            : riverCard.anchoredPosition;
    }

    private void OnDestroy()
    {
        // Clears queued reveals and cancels the running one before the object is gone.
        CancelPendingShowCards();

        rabbitButton.onClick.RemoveAllListeners();
        ThemeComponent.OnCardFrontThemeUpdate -= OnCardFrontThemeUpdate;
        ThemeComponent.OnCardBackThemeUpdate -= OnCardBackThemeUpdate;
        AppLevelEvents.OnTableSceneReloading -= OnTableSceneReloading;
    }

    // Cancels in-flight reveal work as soon as the scene reloads, instead of waiting for the next Reset.
    private void OnTableSceneReloading()
    {
        UnityLogger.Instance.Log(
            $"[OpenCards/{gameObject.name}] -> Scene reloading, cancelling {showCardsQueue?.Count ?? 0} queued ShowCards and the running reveal",
            false);

        // A cancelled ShowCards resumes in its catch block, clears its busy flag, and finds the
        // queue already empty.
        CancelPendingShowCards();
    }

    /// <summary>
    /// The busy flag is not touched here; the cancelled ShowCards clears it itself after catching
    /// the cancellation.
    /// </summary>
    private void CancelPendingShowCards()
    {
        showCardsQueue?.Clear();
        cancellationTokenSource?.Cancel();
    }

    private void OnCardFrontThemeUpdate() { UpdateOpenCardTheme(); }

    private void OnCardBackThemeUpdate() { UpdateFaceDownCardTheme(); }

    /// <summary>
    /// Refreshes only the face-down river surfaces: the squeeze back panel when it is active, and
    /// the river image while it is held for a squeeze.
    /// </summary>
    private void UpdateFaceDownCardTheme()
    {
        if (!ThemeComponent.TryGetCurrentThemeCardBackSprite(out var backSprite) || backSprite == null)
        {
            return;
        }

        // Skips the back panel while it is hidden; ShowRiverBackForSqueeze sets the sprite again
        // when the panel is next shown.
        if (riverBackCardImage != null && riverBackCard != null && riverBackCard.gameObject.activeSelf)
        {
            riverBackCardImage.sprite = backSprite;
        }

        if (_riverHeldForSqueeze && riverCardImage != null)
        {
            riverCardImage.sprite = backSprite;
        }
    }

    // === INITIALIZATION HELPERS ===

    private void SetupAll5CardsHolder()
    {
        // Gathers flop, turn and river into five-slot arrays so OpenAll5Rabbit can handle all
        // cards in one loop.
        all5CardsRectTransforms = new RectTransform[5];
        all5CardsRectTransforms[0] = flopCards[0];
        all5CardsRectTransforms[1] = flopCards[1];
        all5CardsRectTransforms[2] = flopCards[2];
        all5CardsRectTransforms[3] = turnCard;
        all5CardsRectTransforms[4] = riverCard;

        all5CardsFinalPos = new Vector2[5];
        all5CardsFinalPos[0] = flopCards[0].anchoredPosition;
        all5CardsFinalPos[1] = flopCards[1].anchoredPosition;
        all5CardsFinalPos[2] = flopCards[2].anchoredPosition;
        all5CardsFinalPos[3] = finalTurnCardPos;
        // A masked river sits at zero inside its mask, while an unmasked one uses its own resting
        // position.
        all5CardsFinalPos[4] = riverCardMask != null ? Vector2.zero : finalRiverCardPos;

        all5cardsImages = new Image[5];
        all5cardsImages[0] = flopCardImages[0];
        all5cardsImages[1] = flopCardImages[1];
        all5cardsImages[2] = flopCardImages[2];
        all5cardsImages[3] = turnCardImage;
        all5cardsImages[4] = riverCardImage;

        all5cardsHighlights = new CardHighlight[5];
        all5cardsHighlights[0] = flopCardHighlights[0];
        all5cardsHighlights[1] = flopCardHighlights[1];
        all5cardsHighlights[2] = flopCardHighlights[2];
        all5cardsHighlights[3] = turnCardHighlight;
        all5cardsHighlights[4] = riverCardHighlight;
    }

    // === EVENT HANDLERS ===

    private void CheckShowCardsCallStack()
    {
        // Replays one queued call; that call runs this check again when it finishes, so the queue
        // drains in order, one reveal at a time.
        if (showCardsQueue.Count == 0)
        {
            return;
        }

        var action = showCardsQueue.Dequeue();
        action?.Invoke();
    }

    /// <summary>
    /// cardValues is the whole board so far: three values open the flop, four also the turn, five
    /// also the river. Stages already open are only re-synced, not animated again.
    /// </summary>
    public async void ShowCards(string[] cardValues, bool skipAnimation = false, bool playSound = false, bool rabbitShow = false)
    {
        // Teardown race - a PotUpdated/HandResult can still be in flight while the table
        // is being destroyed. The UI is gone, so bail before the first GetComponent.
        if (this == null)
        {
            return;
        }

        UnityLogger.Instance.Log("SHOW CARDS CALLED : " + cardValues.Length.ToString() + " SKIPANIMATION : " + skipAnimation + " RABBIT HOW " + rabbitShow + "\n" +
                            "FLOP : " + flopCardInit + " TURN : " + turnCardInit + " RIVER " + riverCardInit);

        // An empty board returns before the busy flag is set, so it never blocks the queue.
        if (cardValues.Length == 0)
        {
            return;
        }

        // Queue consecutive calls while one is being processed
        if (isShowCardsBeingProcessed)
        {
            // The closure keeps this call's arguments; when replayed it passes the same checks
            // again and may re-queue if another call is running.
            showCardsQueue.Enqueue(() => { ShowCards(cardValues, skipAnimation, playSound, rabbitShow); });
            return;
        }

        isShowCardsBeingProcessed = true;

        if (skipAnimation)
        {
            allowAnimation = false;
        }

        // Cancelling here stops a rabbit or RIT reveal still in flight before this one starts.
        cancellationTokenSource?.Cancel();
        cancellationTokenSource = new CancellationTokenSource();
        var cancellationToken = cancellationTokenSource.Token;

        // If the cards are already open, then don't animate them
        if (flopCardInit && cardValues.Length >= flopCardImages.Length)
        {
            for (int i = 0; i < flopCardImages.Length; i++)
            {
                var cardValue = cardValues[i];
                if (!flopCardImages[i].sprite.name.Contains(cardValue))
                {
                    flopCardImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardValue);
                }
            }
        }

        if (turnCardInit && cardValues.Length >= 4)
        {
            var turnCardValue = cardValues[3];

            if (!turnCardImage.sprite.name.Contains(turnCardValue))
            {
                turnCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(turnCardValue);
            }
        }

        // The river is not touched while the squeeze owns it: held, revealed by squeeze, or
        // waiting for the flight claim.
        if (riverCardInit && !_riverHeldForSqueeze && !_riverRevealedBySqueeze && !_riverReturningFromSqueeze && cardValues.Length >= 5)
        {
            var riverCardValue = cardValues[4];
            if (!riverCardImage.sprite.name.Contains(riverCardValue))
            {
                riverCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(riverCardValue);
            }
        }

        try
        {
            if (!flopCardInit)
            {
                // Set before the await so any call replayed during the flop sees the stage as
                // taken.
                flopCardInit = true;

                var flopCardValues = cardValues.Take(3).ToArray();
                cancellationToken.ThrowIfCancellationRequested();
                // The last argument fills OpenFlop's skipAnimation, so when a turn or river
                // arrives together with the flop (more than three values), the flop lands and
                // flips instantly and only the later cards animate. rabbitShow fills the skipStack
                // parameter.
                await OpenFlop(flopCardValues, GetPostDelay(300), cancellationToken, playSound, rabbitShow, cardValues.Length > 3);
            }

            // Open turn card
            if (!turnCardInit && cardValues.Length >= 4)
            {
                // Same pattern as the flop: flag first, then the cancellable await.
                turnCardInit = true;
                cancellationToken.ThrowIfCancellationRequested();
                await OpenTurn(cardValues[3], GetPostDelay(600), cancellationToken, playSound);
            }

            if (!riverCardInit && !_riverRevealedBySqueeze && !_riverHeldForSqueeze
                && !_riverReturningFromSqueeze && cardValues.Length >= 5)
            {
                riverCardInit = true;
                cancellationToken.ThrowIfCancellationRequested();
                await OpenRiver(cardValues[4], GetPostDelay(600), cancellationToken, playSound);
            }
            else if (_riverReturningFromSqueeze && !riverCardInit && !_riverRevealedBySqueeze
                     && cardValues.Length >= 5)
            {
                // The squeeze flight owns the river, so its value is parked with zero duration.
                // ReleaseRiverFlightClaim later reveals it through OpenRiverWithSqueeze, where a
                // zero duration becomes the 0.01 s minimum.
                _heldRiverCardValue = cardValues[4];
                _heldRiverDuration = 0f;
                UnityLogger.Instance.LogWithFunctionName(
                    $"[OpenCards/{gameObject.name}] -> OpenRiver HELD (squeeze overlay owns the river)",
                    nameof(ShowCards));
            }
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
        }

        // Reached both after a normal finish and after a filtered cancellation, so skipAnimation
        // does not outlive this call.
        allowAnimation = true;
        UnityLogger.Instance.Log("SHOW CARDS CALLED : " + cardValues.Length.ToString() + " SKIPANIMATION : " + skipAnimation + " RABBIT HOW " + rabbitShow + "\n" +
                            "FLOP : " + flopCardInit + " | PALCED : " + flopCardPlaced + " TURN : " + turnCardInit + " | PALCED : " + turnCardPlaced + " RIVER " + riverCardInit + " | PALCED : " + riverCardPlaced);

        // The flag is cleared before draining, so the replayed call is not queued again.
        isShowCardsBeingProcessed = false;
        CheckShowCardsCallStack();
    }

    /// <summary>
    /// Not routed through showCardsQueue or the busy flag; it simply cancels whatever reveal holds
    /// the shared token. Five values reveal the whole board together, two reveal turn and river,
    /// one reveals the river, and any other count shows nothing.
    /// </summary>
    public async void ShowRabbitCards(string[] cardValues, bool skipAnimation = false)
    {
        if (skipAnimation)
        {
            allowAnimation = false;
        }

        cancellationTokenSource?.Cancel();
        cancellationTokenSource = new CancellationTokenSource();
        var cancellationToken = cancellationTokenSource.Token;

        var len = cardValues.Length;
        try
        {
            if (len == 5)
            {
                // All five cards come from the stacked rabbit animation, even stages already
                // marked as open.
                await OpenAll5Rabbit(cardValues, GetPostDelay(600), cancellationToken);
            }
            else if (len == 2)
            {
                // Open turn card
                if (!turnCardInit && cardValues.Length >= 1)
                {
                    turnCardInit = true;
                    cancellationToken.ThrowIfCancellationRequested();
                    // isRabbit shortens the fade and the flip in OpenTurn and OpenRiver.
                    await OpenTurn(cardValues[0], GetPostDelay(400), cancellationToken, playSound: true, isRabbit: true);
                }

                if (!riverCardInit && cardValues.Length >= 2)
                {
                    riverCardInit = true;
                    cancellationToken.ThrowIfCancellationRequested();
                    await OpenRiver(cardValues[1], GetPostDelay(400), cancellationToken, playSound: true, isRabbit: true);
                }
            }
            else if (len == 1)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The single-card path opens the river with no post delay and neither checks nor
                // sets riverCardInit.
                await OpenRiver(cardValues[0], 0, cancellationToken, playSound: true, isRabbit: true);
            }
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
        }

        allowAnimation = true;
    }

    /// <summary>
    /// Run-it-twice reveal. ritCardsToShow says how many cards this run adds: five hands the whole
    /// board to ShowCards, two adds turn and river, one adds only the river.
    /// </summary>
    public async void ShowRITCards(int ritCardsToShow, string[] cardValues, bool skipAnimation = false)
    {
        if (skipAnimation)
        {
            allowAnimation = false;
        }

        cancellationTokenSource?.Cancel();
        cancellationTokenSource = new CancellationTokenSource();
        var cancellationToken = cancellationTokenSource.Token;

        try
        {
            if (ritCardsToShow == 5)
            {
                // ShowCards makes its own token source, which cancels the one just created here,
                // and it ignores this call's skipAnimation.
                ShowCards(cardValues, skipAnimation: false, playSound: true);
            }
            else if (ritCardsToShow == 2)
            {
                // Open turn card
                if (!turnCardInit && cardValues.Length >= 1)
                {
                    turnCardInit = true;
                    cancellationToken.ThrowIfCancellationRequested();
                    await OpenTurn(cardValues[0], GetPostDelay(600), cancellationToken, playSound: true);
                }

                if (!riverCardInit && cardValues.Length >= 2)
                {
                    riverCardInit = true;
                    cancellationToken.ThrowIfCancellationRequested();
                    await OpenRiver(cardValues[1], GetPostDelay(600), cancellationToken, playSound: true);
                }
            }
            else if (ritCardsToShow == 1 && !riverCardInit && cardValues.Length >= 1)
            {
                // Unlike the rabbit single-card path, this one checks and sets riverCardInit, so a
                // river that is already open is skipped.
                riverCardInit = true;
                cancellationToken.ThrowIfCancellationRequested();
                await OpenRiver(cardValues[0], 0, cancellationToken, playSound: true);
            }
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
        }

        allowAnimation = true;
    }

    /// <summary>
    /// Shows or hides the rabbit prompt. Repeated calls with the same value are ignored through
    /// _lastRabbitToggleValue.
    /// </summary>
    public void ToggleRabbitCard(bool toggleValue, bool isAnimEnabled = false)
    {
        if (rabbitCardObject == null) { return; }

        // Skip processing if the toggle value is the same as last time
        if (_lastRabbitToggleValue.HasValue && _lastRabbitToggleValue.Value == toggleValue)
        {
            return;
        }

        // Update tracked state
        _lastRabbitToggleValue = toggleValue;

        // Kills any running fade first, so a hide still in progress cannot complete after this
        // call.
        if (rabbitCardCanvasGroup != null)
        {
            rabbitCardCanvasGroup.DOKill();
        }

        rabbitCardObject.transform.DOKill();
        // The pulsing icon is taken to be the first child; without children only the object itself
        // is toggled.
        var icon = rabbitCardObject.transform.childCount > 0 ? rabbitCardObject.transform.GetChild(0) : null;
        if (icon != null)
        {
            icon.DOKill();
            // Resets the scale so a new pulse always starts from the default size rather than
            // mid-yoyo.
            icon.localScale = new Vector3(rabbitCardDefaultScaleValue, rabbitCardDefaultScaleValue, rabbitCardDefaultScaleValue);
        }

        // Restore full alpha before hide path sets it to 0 (OnComplete runs after we return)
        if (rabbitCardCanvasGroup != null)
        {
            rabbitCardCanvasGroup.alpha = 1f;
        }

        // Showing activates the object, moves it onto the next closed slot, and starts the pulse.
        if (toggleValue)
        {
            rabbitCardObject.SetActive(true);
            PlaceRabbitCard();

            if (icon != null)
            {
                // A loop count of -1 repeats forever; with Yoyo the icon swings from 0.8 to 0.6
                // and back, 0.3 s each way.
                icon.DOScale(rabbitCardAnimScaleValue, rabbitCardEffectEaseSpeed).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
        else
        {
            // Fades out only when asked to animate, a canvas group exists and the object is
            // visible; otherwise it is hidden at once.
            if (isAnimEnabled && rabbitCardCanvasGroup != null && rabbitCardObject.activeSelf)
            {
                rabbitCardCanvasGroup.DOFade(0f, 0.12f).OnComplete(() =>
                {
                    // Checks the latest toggle value again after the 0.12 s fade, so a show that
                    // arrived meanwhile keeps the prompt visible.
                    if (_lastRabbitToggleValue == false && rabbitCardObject != null)
                    {
                        rabbitCardObject.SetActive(false);
                    }
                });
            }
            else
            {
                rabbitCardObject.SetActive(false);
            }
        }
    }

    // === PUBLIC METHODS ===
    public void Reset()
    {
        // The queue and busy flag are cleared before cancelling, so the cancelled ShowCards finds
        // nothing left to replay.
        showCardsQueue.Clear();
        isShowCardsBeingProcessed = false;
        cancellationTokenSource?.Cancel();

        // Puts the flop container's pivot, size, position and rotation back to the captured
        // layout.
        ResetFlopCardsParent();
        // Fades the board back to full opacity, over the ease duration unless animations are off.
        SetAlpha();
        ToggleHandRankHolder(false);
        ToggleRabbitCard(false);
        // Returns the board to its recorded parent and sibling slot, undoing ShowRank's move to
        // last sibling.
        SetParent(startParentTransform, startSibilingIndex);

        flopCardInit = false;
        turnCardInit = false;
        riverCardInit = false;
        _riverRevealedBySqueeze = false;
        _riverHeldForSqueeze = false;
        _riverReturningFromSqueeze = false;
        _heldRiverCardValue = null;
        flopCardPlaced = false;
        turnCardPlaced = false;
        riverCardPlaced = false;
        allowAnimation = true;
        // Clears the shared Super Hold'em highlight set so the next hand's SetCardID calls start
        // without it.
        Scoped.Get<BoardCards>().SuperHoldemHighlightCards = null;

        var defaultPivotValue = new Vector2(.5f, .5f);

        // Each flop card leaves the rotation container, returns to this transform at sibling index
        // i, and is hidden with its tweens killed.
        for (var i = 0; i < flopCards.Length; i++)
        {
            var card = flopCards[i];
            DOTween.Kill(card);
            card.SetParent(transform);
            card.SetSiblingIndex(i);
            card.pivot = defaultPivotValue;
            card.gameObject.SetActive(false);

            flopCardHighlights[i].ResetHighlight();

            // Reset flop card border highlight for Super Hold'em
            if (ScriptReferenceManager.Instance.playersComponent.GetCurrentPlayerComponent() != null &&
                TableDataManager.IsGameTypeSuperHoldem())
            {
                // Border highlights are reset only in Super Hold'em with a current player, the
                // same condition SetCardID uses to set them.
                flopCardBorderHighlights[i].ResetHighlight();
            }
        }

        // Sibling order is rebuilt as flop cards 0 to 2, turn 3, river slot 4, rotation container
        // 5 and rank label 6, so later elements draw on top.
        var flopCardCount = flopCards.Length;

        DOTween.Kill(turnCard);
        // Clears any rotation left by a flip or squeeze so the next reveal starts flat.
        turnCard.localEulerAngles = Vector3.zero;
        turnCardHighlight.ResetHighlight();
        turnCard.SetParent(transform);
        turnCard.pivot = defaultPivotValue;
        turnCard.SetSiblingIndex(flopCardCount);
        turnCard.gameObject.SetActive(false);

        // Reset turn card border highlight for Super Hold'em
        if (ScriptReferenceManager.Instance.playersComponent.GetCurrentPlayerComponent() != null &&
            TableDataManager.IsGameTypeSuperHoldem())
        {
            turnCardBorderHighlight.ResetHighlight();
        }

        // Kills river tweens, including squeeze sequences targeted at riverCard, whose OnKill
        // handlers then end the slide.
        DOTween.Kill(riverCard);
        riverCard.localEulerAngles = Vector3.zero;
        if (riverBackCard != null)
        {
            DOTween.Kill(riverBackCard);
        }
        riverCardHighlight.ResetHighlight();
        // The river returns inside its mask when one exists, because its positions are relative to
        // the mask.
        riverCard.SetParent(riverCardMask != null ? riverCardMask.transform : transform);
        riverCard.pivot = defaultPivotValue;
        // Hides the back panel, disables the mask and zeroes the river position before the slot is
        // reordered.
        EndRiverSlide();
        // The mask is the sibling that sits beside the other cards, so it is the one that gets the
        // river's index.
        RiverSlotTransform.SetSiblingIndex(flopCardCount + 1);
        riverCard.gameObject.SetActive(false);

        // Reset river card border highlight for Super Hold'em
        if (ScriptReferenceManager.Instance.playersComponent.GetCurrentPlayerComponent() != null &&
            TableDataManager.IsGameTypeSuperHoldem())
        {
            riverCardBorderHighlight.ResetHighlight();
        }

        // Flop rot parent
        flopCardRotParent.SetSiblingIndex(flopCardCount + 2); // Keeping it above the card object above - So that then will be the last children

        // Rank Holder
        if (rankHolderRectTransform)
        {
            rankHolderRectTransform.SetSiblingIndex(flopCardCount + 3);
        }
    }

    /// <summary>
    /// Activates the board first so a pooled, inactive board is visible again wherever it is
    /// attached; -1 keeps the sibling slot Unity assigns.
    /// </summary>
    public void SetParent(Transform newParent, int siblingIndex = -1)
    {
        // Activate this object for proper updates in case it's being dumped into the pool
        gameObject.SetActive(true);

        transform.SetParent(newParent);
        if (siblingIndex != -1)
        {
            transform.SetSiblingIndex(siblingIndex);
        }
    }

    /// <summary>
    /// Only the enabled state is switched here; card IDs and highlight flags are set through
    /// SetCardID.
    /// </summary>
    public void ToggleCardHighlightForSuperHoldem(bool value)
    {
        if (!TableDataManager.IsGameTypeSuperHoldem()) { return; }

        for (var i = 0; i < flopCards.Length; i++)
        {
            flopCardBorderHighlights[i].enabled = value;
        }

        turnCardBorderHighlight.enabled = value;
        riverCardBorderHighlight.enabled = value;
    }

    // === UTILITY METHODS ===

    private void PlaceRabbitCard()
    {
        // Moves the prompt to the next unrevealed slot: the river position once the turn is open,
        // the turn position once the flop is open, otherwise the first flop position.
        var rabbitRT = rabbitCardObject.transform.AsRectTransform();

        if (turnCardInit)
        {
            rabbitRT.anchoredPosition = finalRiverCardPos;
        }
        else if (flopCardInit)
        {
            rabbitRT.anchoredPosition = finalTurnCardPos;
        }
        else
        {
            rabbitRT.anchoredPosition = all5CardsFinalPos[0];
        }
    }

    /// <summary>
    /// Rebuilds front sprites from the IDs stored on the highlights, so only cards whose Placed
    /// flag is set and whose ID is non-empty are re-skinned.
    /// </summary>
    private void UpdateOpenCardTheme()
    {
        if (flopCardPlaced)
        {
            for (var i = 0; i < flopCards.Length; i++)
            {
                // Flop IDs are written only at the end of OpenFlop, so during the flop animation
                // these entries may still hold the previous hand's values or be empty.
                var cardID = flopCardHighlights[i].MyID;
                if (!string.IsNullOrEmpty(cardID))
                {
                    flopCardImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardID);
                }
            }
        }

        if (turnCardPlaced)
        {
            var cardID = turnCardHighlight.MyID;
            if (!string.IsNullOrEmpty(cardID))
            {
                turnCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardID);
            }
        }

        if (riverCardPlaced)
        {
            var cardID = riverCardHighlight.MyID;
            if (!string.IsNullOrEmpty(cardID))
            {
                riverCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardID);
            }
        }
    }

    private void ShowCardTestButton()
    {
        // ToArray passes a copy, so a queued replay is not affected by later inspector edits.
        ShowCards(demoCardValues.ToArray(), playSound: true);
    }

    private void ShowRabbitTestButton()
    {
        UnityLogger.Instance.Log("SHOW RABBIT");
        ShowRabbitCards(demoCardValues.ToArray());
    }

    // === DEBUG HELPERS === 

    private string[] GetDebugCards(int count)
    {
        // Returns null, after logging, when the demo array is missing or too short; every caller
        // then stops.
        if (demoCardValues == null || demoCardValues.Length < count)
        {
            UnityLogger.Instance.Log($"[Debug] Need at least {count} demoCardValues (have {demoCardValues?.Length ?? 0}).");
            return null;
        }
        return demoCardValues.Take(count).ToArray();
    }

    // === STAGE DEBUGS ===

    private void Debug_PreFlop()
    {
        UnityLogger.Instance.Log("[Debug] Pre-Flop");
        Reset();
    }

    private void Debug_Flop()
    {
        var flop = GetDebugCards(3);
        if (flop == null) { return; }
        UnityLogger.Instance.Log("[Debug] Flop");
        ShowCards(flop, playSound: true);
    }

    private void Debug_Turn()
    {
        var cards = GetDebugCards(4);
        if (cards == null) { return; }
        UnityLogger.Instance.Log("[Debug] Turn");
        ShowCards(cards, playSound: true);
    }

    private void Debug_River()
    {
        var cards = GetDebugCards(5);
        if (cards == null) { return; }
        UnityLogger.Instance.Log("[Debug] River");
        ShowCards(cards, playSound: true);
    }

    private void Debug_Showdown()
    {
        UnityLogger.Instance.Log($"[Debug] Showdown - {debugShowdownRank}");
        ShowRank(debugShowdownRank);
    }

    /// <summary>
    /// Walks a whole hand on fixed timers without cancellation; a stage that starts while the
    /// previous one is still running is queued by ShowCards.
    /// </summary>
    private async void Debug_PlayFullHand()
    {
        UnityLogger.Instance.Log("[Debug] Play Full Hand - Start");

        // Pre-Flop: reset board
        Debug_PreFlop();
        await Task.Delay(debugStageDelayMs);

        // Flop
        Debug_Flop();
        await Task.Delay(debugStageDelayMs);

        // Turn
        Debug_Turn();
        await Task.Delay(debugStageDelayMs);

        // River
        Debug_River();
    }

    // === RABBIT DEBUGS ===

    private async void Debug_RabbitOnFlop()
    {
        // Reset starts a blank board; after the prompt has been shown and hidden, all five cards
        // come out through the rabbit path.
        var cards = GetDebugCards(5);
        if (cards == null) { return; }
        UnityLogger.Instance.Log("[Debug] Rabbit On Flop - reveals flop+turn+river (pre-flop trigger)");

        Reset();
        await Task.Delay(debugStageDelayMs / 4);

        ToggleRabbitCard(true);
        await Task.Delay(debugStageDelayMs / 2);
        ToggleRabbitCard(false, Data.Instance.enableAnimations);

        ShowRabbitCards(cards);
    }

    private async void Debug_RabbitOnTurn()
    {
        var cards = GetDebugCards(5);
        if (cards == null) { return; }
        UnityLogger.Instance.Log("[Debug] Rabbit On Turn - reveals turn+river (flop trigger)");

        // Opens a normal flop first, then reveals turn and river through the rabbit path after the
        // prompt.
        Reset();
        await Task.Delay(debugStageDelayMs / 4);

        ShowCards(cards.Take(3).ToArray(), playSound: true);
        await Task.Delay(debugStageDelayMs);

        ToggleRabbitCard(true);
        await Task.Delay(debugStageDelayMs / 2);
        ToggleRabbitCard(false, Data.Instance.enableAnimations);

        ShowRabbitCards(cards.Skip(3).Take(2).ToArray());
    }

    private async void Debug_RabbitOnRiver()
    {
        var cards = GetDebugCards(5);
        if (cards == null) { return; }
        UnityLogger.Instance.Log("[Debug] Rabbit On River - reveals river (turn trigger)");

        // Opens flop and turn first, then waits twice the stage delay so the turn reveal can
        // finish before the river-only rabbit reveal.
        Reset();
        await Task.Delay(debugStageDelayMs / 4);

        ShowCards(cards.Take(4).ToArray(), playSound: true);
        await Task.Delay(debugStageDelayMs * 2);

        ToggleRabbitCard(true);
        await Task.Delay(debugStageDelayMs / 2);
        ToggleRabbitCard(false, Data.Instance.enableAnimations);

        ShowRabbitCards(new[] { cards[4] });
    }

    /// <summary>
    /// Slides the board vertically by board index and open case. For example, board 1 with case 1
    /// goes to Y -8.4, while case 2 or higher uses the tripple value. An index outside 0 to 2
    /// leaves Y at 0.
    /// </summary>
    public void UpdatePositionOnTheBoard(int baordIndex, int boardOpenCase = 0)
    {
        var rect = this.transform as RectTransform;
        var Y = 0f;
        // Zero duration when animations are off, which makes the move instant.
        var ease = Data.Instance.enableAnimations ? AnimConstants.easeInSpeed : 0f;

        // ========== BOARD 0 (Main/Primary Board) ==========
        if (baordIndex == 0)
        {
            Y = boardOpenCase switch
            {
                1 => mainBoardDoubleCaseYPos,
                0 => mainBoardDefaultCaseYPos,
                _ => mainBoardTrippleCaseYPos
            };
        }

        // ========== BOARD 1 (Second Parallel Board) ==========
        else if (baordIndex == 1)
        {
            Y = boardOpenCase switch
            {
                1 => secondBoardDoubleCaseYPos,
                0 => secondBoardDefaultCaseYPos,
                _ => secondBoardTrippleCaseYPos
            };
        }

        // ========== BOARD 2 (Third Parallel Board) ==========
        else if (baordIndex == 2)
        {
            Y = boardOpenCase switch
            {
                1 => trippleBoardDoubleCaseYPos,
                0 => trippleBoardDefaultCaseYPos,
                _ => trippleBoardTrippleCaseYPos
            };
        }

        rect.DOAnchorPosY(Y, ease).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Kills any earlier fade first, so repeated calls do not fight each other; with allowAnimation
    /// off the fade lands at once.
    /// </summary>
    public void SetAlpha(float alpha = 1f)
    {
        canvasGroup.DOKill();
        canvasGroup.DOFade(alpha, GetEaseSpeed(AnimConstants.easeInSpeed));
    }

    /// <summary>
    /// Makes the board last sibling so the rank label draws above sibling boards; Reset moves it
    /// back.
    /// </summary>
    public void ShowRank(AppStringKey rank)
    {
        rankText.Translate(rank);
        SetAlpha();
        ToggleHandRankHolder();
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Switches off highlighting on all five cards without clearing their stored IDs.
    /// </summary>
    public void DisableHighlighting()
    {
        foreach (var item in flopCardHighlights)
        {
            item.DisableHighlight();
        }

        turnCardHighlight.DisableHighlight();
        riverCardHighlight.DisableHighlight();
    }

    // === PRIVATE HELPERS ===

    private void ToggleHandRankHolder(bool toggleValue = true)
    {
        if (rankHolderRectTransform == null)
        {
            return;
        }
        rankHolderRectTransform.gameObject.SetActive(toggleValue);
    }

    /// <summary>
    /// Restores the four values captured in CaptureInitialRectData, undoing the pivot change and
    /// any tween left on the container by the last flip.
    /// </summary>
    private void ResetFlopCardsParent()
    {
        if (flopCardRotParent != null)
        {
            flopCardRotParent.SetPivot(flopParentStartPivot);
            flopCardRotParent.sizeDelta = flopParentStartSizeDelta;
            flopCardRotParent.anchoredPosition = flopParentStartAnchorPosition;
            flopCardRotParent.rotation = flopParentStartRotation;
        }
        else
        {
            UnityLogger.Instance.Log("flopCardRotParent: Rect Transform Ref is null");
        }
    }

    // === ANIMATION ROUTINES ===

    private async Task OpenAll5Rabbit(string[] cardValues, int postDelay, CancellationToken cancellationToken)
    {
        // Stacks all five cards face-down on the first flop slot, flips them together as one
        // group, then spreads each card to its own slot.
        var cardsLen = all5CardsRectTransforms.Length;

        ResetFlopCardsParent();

        var convertedFinalPos = new Vector2[cardsLen];
        for (int i = 0; i < cardsLen; i++)
        {
            var card = all5CardsRectTransforms[i];
            // Resetting the local position first makes the world-preserving reparent below produce
            // each slot's position in the rotation container's space.
            card.anchoredPosition = all5CardsFinalPos[i]; // setting original post to get updated world position

            card.SetParent(flopCardRotParent, true); // Setting parent to get the world position of the object
            convertedFinalPos[i] = card.anchoredPosition; // Updating final position
        }

        var flopCardPos = convertedFinalPos[0];
        // Cards start 10 units above the first slot, which gives the stack a small drop onto its
        // resting point.
        var startPos = new Vector2(flopCardPos.x, flopCardPos.y + 10f);

        for (int i = 0; i < cardsLen; i++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var rect = all5CardsRectTransforms[i];
            var image = all5cardsImages[i];

            image.sprite = ThemeComponent.CurrentThemeCardBackSprite;
            FadeEffect(ref image, 0.12f);
            // A speed of 0 (not the -1 default) places each card on the stack at once; only the
            // 0.12 s fade animates.
            PlaceCard(rect, startPos, flopCardPos, Ease.OutBack, 0f);
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(GetPostDelay(200), cancellationToken);

        // Flips the container for 0.08 s per half. At the midpoint, IDs and front sprites are set
        // from the last card to the first, and every card image gets the trapezoid perspective.
        RotateCard(ref flopCardRotParent,
            .08f,
            Ease.Linear,
            () =>
            {
                for (int i = cardsLen - 1; i >= 0; i--)
                {
                    var cardHighlight = all5cardsHighlights[i];
                    var cardValue = cardValues[i];

                    SetCardID(ref cardHighlight, cardValue);
                    all5cardsImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardValue);
                }
            },
            null,
            all5cardsImages);

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(GetPostDelay(400), cancellationToken);

        // Tweening
        var easeSpeed = GetEaseSpeed(0.32f);
        // All five spreads start together, because they are tweened in one loop with no awaits
        // between them.
        for (var i = cardsLen - 1; i >= 0; i--)
        {
            all5CardsRectTransforms[i].DOAnchorPos(convertedFinalPos[i], easeSpeed).SetUpdate(UpdateType.Normal).SetEase(flopSpreadCurve);
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(GetPostDelay(300), cancellationToken);

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // The caller's post delay runs last, so the next stage does not start while the spread is
        // still settling.
        await Task.Delay(postDelay, cancellationToken);
    }

    private async Task OpenFlop(string[] flopCardValues, int postDelay, CancellationToken cancellationToken, bool playSound = false, bool skipStack = false, bool skipAnimation = false)
    {
        // A missing flop array is logged and treated as zero cards.
        var flopCardLen = flopCards?.Length ?? 0;

        if (flopCards == null)
        {
            UnityLogger.Instance.Log("flopcard is null");
        }

        if (playSound)
        {
            if (soundComponent != null)
            {
                soundComponent.PlayAudioClip(SoundType.CardDealRiverSound, true);
            }
            else
            {
                UnityLogger.Instance.Log("soundcomponent is null");
            }
        }

        // Restores the container before reparenting, so the converted slot positions are measured
        // against the inspector layout.
        ResetFlopCardsParent();

        var convertedFinalPos = new Vector2[flopCardLen];
        // Converts each flop slot into the rotation container's space so the cards can stack and
        // later spread inside it.
        for (var i = 0; i < flopCardLen; i++)
        {
            var card = flopCards[i];
            card.anchoredPosition = all5CardsFinalPos[i]; // setting original post to get updated world position
            card.SetParent(flopCardRotParent, true); // Setting parent to get the world position of the object
            convertedFinalPos[i] = card.anchoredPosition; // Updating final position
        }

        var cardBackSprite = ThemeComponent.CurrentThemeCardBackSprite;

        var flopCardPos = convertedFinalPos[0];
        var startPos = new Vector2(flopCardPos.x, flopCardPos.y + 10f);
        // Zero for instant reveals; otherwise the drop onto the stack takes 0.2 s, further scaled
        // by performance mode.
        var speed = GetEaseSpeed(skipAnimation ? 0 : .2f);

        // Group anim & force completion at the end
        var flopSpreadSeq = DOTween.Sequence();
        for (var i = 0; i < flopCardLen; i++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var rect = flopCards[i];
            var image = flopCardImages[i];

            image.sprite = cardBackSprite;
            FadeEffect(ref image, 0f);

            rect.anchoredPosition = startPos;
            rect.gameObject.SetActive(true);

            flopSpreadSeq.Insert(0f, rect.DOAnchorPos(flopCardPos, speed).SetEase(Ease.OutBack));
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(GetPostDelay(skipAnimation ? 0 : 200), cancellationToken);

        // Marked as placed once the face-down stack has landed, before the flip begins.
        flopCardPlaced = true;

        // Pre-flip pause - let the cards land face-down before the flip reveals the values.
        await Task.Delay(GetPostDelay(skipAnimation ? 0 : (int)(AnimConstants.PreFlipDelay * 1000f)), cancellationToken);
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // The flip pivots around flopRotatePivot, e.g. the container's centre at (0.5, 0.5).
        flopCardRotParent.SetPivot(flopRotatePivot);
        var animSpeed = skipAnimation ? 0 : AnimConstants.RevealFlipDuration;
        // RotateCard is not awaited; the wait below is sized from the same duration.
        RotateCard(ref flopCardRotParent,
            animSpeed,
            Ease.Linear,
            () =>
            {
                for (var i = flopCards.Length - 1; i >= 0; i--)
                {
                    var image = flopCardImages[i];
                    var cardValue = flopCardValues[i];

                    image.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardValue);
                }
            },
            null,
            flopCardImages);

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // The flip has two halves, hence the factor 2000 (seconds to milliseconds, times two). A
        // 0.15 s half gives 300 ms, plus the post-flip pause.
        var rotationAnimTime = (int)(GetEaseSpeed(animSpeed) * 2000f);
        var afterFlipPostDelay = GetPostDelay(skipAnimation ? 0 : (int)(AnimConstants.PostFlipSpreadDelay * 1000f));
        await Task.Delay(rotationAnimTime + afterFlipPostDelay, cancellationToken);

        // Unity null checks after the await catch a board or container destroyed during the flip.
        if (this == null || flopCardRotParent == null)
        {
            return;
        }

        // Tweening - spread each flop card back to its final position
        var easeSpeed = GetEaseSpeed(skipAnimation ? 0 : AnimConstants.FlopSpreadDuration);
        // The three cards spread in parallel from the stacked point to their converted slots.
        var spreadSeq = DOTween.Sequence();
        for (var i = 0; i < flopCardLen; i++)
        {
            var rect = flopCards[i];
            spreadSeq.Insert(0f, rect.DOAnchorPos(convertedFinalPos[i], easeSpeed).SetEase(flopSpreadCurve).SetUpdate(UpdateType.Normal));
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(GetPostDelay(skipAnimation ? 0 : 300), cancellationToken);

        // IDs are written only after the spread, from the last card to the first; SetCardID also
        // updates Super Hold'em borders.
        for (var i = flopCards.Length - 1; i >= 0; i--)
        {
            var cardHighlight = flopCardHighlights[i];
            var cardValue = flopCardValues[i];

            SetCardID(ref cardHighlight, cardValue);
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(postDelay, cancellationToken);
    }

    /// <summary>
    /// Places the turn face-down at its slot, waits the pre-flip pause, then flips it to its front
    /// face. Unlike the flop, its ID is stored before the flip.
    /// </summary>
    private async Task OpenTurn(string turnCardValue, int postDelay, CancellationToken cancellationToken, bool playSound = false, bool isRabbit = false)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        if (playSound)
        {
            if (soundComponent != null)
            {
                soundComponent.PlayAudioClip(SoundType.CardDealRiverSound, true, -1, true);
            }
            else
            {
                UnityLogger.Instance.Log("soundcomponent is null");
            }
        }

        turnCard.anchoredPosition = finalTurnCardPos;
        turnCard.gameObject.SetActive(true);
        SetCardID(ref turnCardHighlight, turnCardValue);
        var image = turnCardImage;
        image.sprite = ThemeComponent.CurrentThemeCardBackSprite;
        // Rabbit reveals fade in over 0.07 s; normal reveals snap to full opacity.
        FadeEffect(ref image, isRabbit ? 0.07f : 0f);

        turnCardPlaced = true;

        // Pre-flip pause - card lands face-down first, then back flips to reveal the value.
        await Task.Delay(GetPostDelay((int)(AnimConstants.PreFlipDelay * 1000f)), cancellationToken);
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // The rabbit flip uses 0.15 s per half; normal reveals use the shared flip duration. The
        // front sprite swaps at the midpoint.
        RotateCard(ref turnCard, isRabbit ? rabbitCardEffectEaseSpeed / 2 : AnimConstants.RevealFlipDuration, Ease.Linear, () =>
        {
            turnCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(turnCardValue);
        });

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(postDelay, cancellationToken);
    }

    private async Task OpenRiver(string riverCardValue, int postDelay, CancellationToken cancellationToken, bool playSound = false, bool isRabbit = false)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        if (playSound)
        {
            if (soundComponent != null)
            {
                soundComponent.PlayAudioClip(SoundType.CardDealRiverSound, true, -1, true);
            }
            else
            {
                UnityLogger.Instance.Log("soundcomponent is null");
            }
        }

        // Reset the river slot before displaying.
        var displayPos = PrepareNormalRiverSlot();
        // Zero when the river sits inside a mask, otherwise its own resting position, as returned
        // by PrepareNormalRiverSlot.
        riverCard.anchoredPosition = displayPos;
        riverCard.gameObject.SetActive(true);
        // The ID is stored before the flip, as for the turn, so theme refreshes and highlights
        // know the card early.
        SetCardID(ref riverCardHighlight, riverCardValue);
        var image = riverCardImage;
        image.sprite = ThemeComponent.CurrentThemeCardBackSprite;
        FadeEffect(ref image, isRabbit ? 0.07f : 0f);

        riverCardPlaced = true;

        // Pre-flip pause - card lands face-down first, then back flips to reveal the value.
        await Task.Delay(GetPostDelay((int)(AnimConstants.PreFlipDelay * 1000f)), cancellationToken);
        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        // Same flip as the turn; the reveal does not wait for the flip to finish before starting
        // the post delay.
        RotateCard(ref riverCard, isRabbit ? rabbitCardEffectEaseSpeed / 2 : AnimConstants.RevealFlipDuration, Ease.Linear, () =>
        {
            riverCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(riverCardValue);
        });

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await Task.Delay(postDelay, cancellationToken);
    }

    // ═══════════════════════════════════════════════════════════
    // Squeeze Support (Hold River)
    // ═══════════════════════════════════════════════════════════

    /// <summary>
    /// World-space bottom edge of this parallel's 5-card row (center of river/turn/flop).
    /// Used to align side-pot overlay pills with every table.
    /// </summary>
    public float GetBoardRowBottomWorldY()
    {
        // Captures layout on demand so the query works even before Awake.
        if (!_layoutCaptured)
        {
            CaptureInitialRectData();
        }

        var boardRT = transform as RectTransform;
        var rowCenterLocalY = finalRiverCardPos.y;
        // For example, with the row centre at local Y 0 and a 200-unit-tall river card, the point
        // at local Y -100 is converted into world space.
        var halfCardH = riverCard.rect.height * 0.5f;
        return boardRT.TransformPoint(new Vector3(0f, rowCenterLocalY - halfCardH, 0f)).y;
    }

    /// <summary>
    /// Readies the river slot for a normal load/reveal and returns the position to display it at.
    /// Hides the back card, disables the mask and puts the mask slot back at the river position.
    /// </summary>
    private Vector2 PrepareNormalRiverSlot()
    {
        // Hides the squeeze back panel and kills its tweens so it cannot reappear over a normal
        // reveal.
        if (riverBackCard != null)
        {
            DOTween.Kill(riverBackCard);
            riverBackCard.gameObject.SetActive(false);
        }

        if (riverCardMask == null)
        {
            return finalRiverCardPos;
        }

        // Without a mask, the river is placed directly at its slot; with one, the mask is moved to
        // the slot and the card sits at its origin.
        riverCardMask.enabled = false;
        var maskRect = (RectTransform)riverCardMask.transform;
        DOTween.Kill(maskRect);
        maskRect.anchoredPosition = finalRiverCardPos;

        return Vector2.zero;
    }

    /// <summary>
    /// The transform that holds the river's place in the sibling order: the mask when present,
    /// otherwise the card itself.
    /// </summary>
    private RectTransform RiverSlotTransform
    {
        get
        {
            return riverCardMask != null ? (RectTransform)riverCardMask.transform : riverCard;
        }
    }

    /// <summary>Holds the river face-down for a squeeze reveal.</summary>
    public void HoldRiverForSqueeze(string cardId)
    {
        // Marks the river as started so ShowCards will not animate it, and stores its ID.
        // riverCardPlaced stays false, so theme refreshes skip the river.
        SetCardID(ref riverCardHighlight, cardId);
        riverCardInit = true;
        _riverHeldForSqueeze = true;
        ShowRiverBackForSqueeze();
    }

    /// <summary>Shows the river back card covering the full slot.</summary>
    private void ShowRiverBackForSqueeze()
    {
        // Without a mask, back panel and back image, nothing is shown; the squeeze reveal then
        // falls back to a rotation flip.
        if (riverCardMask == null || riverBackCard == null || riverBackCardImage == null)
        {
            return;
        }

        var maskRect = (RectTransform)riverCardMask.transform;
        DOTween.Kill(maskRect);
        maskRect.anchoredPosition = finalRiverCardPos;
        // The mask is sized to the card so the back panel fills exactly one slot.
        maskRect.sizeDelta = riverCard.sizeDelta;
        riverCardMask.enabled = true;

        DOTween.Kill(riverBackCard);
        riverBackCard.localEulerAngles = Vector3.zero;
        riverBackCard.sizeDelta = riverCard.sizeDelta;
        // Centred in the mask, covering the slot.
        riverBackCard.anchoredPosition = Vector2.zero;
        if (ThemeComponent.TryGetCurrentThemeCardBackSprite(out var backSprite) && backSprite != null)
        {
            riverBackCardImage.sprite = backSprite;
        }
        // Makes the back panel fully opaque at once, clearing any earlier fade.
        FadeEffect(ref riverBackCardImage, 0f);
        riverBackCard.gameObject.SetActive(true);
    }

    /// <summary>Reveals the river after a squeeze, by slide or by rotation.</summary>
    public void OpenRiverWithSqueeze(string cardId, float duration)
    {
        // Race guard - keep only the latest card while waiting
        if (_riverReturningFromSqueeze && !_riverRevealedBySqueeze)
        {
            // While the flight claim is active and no reveal has happened yet, each new call
            // overwrites the parked value, so the latest card wins.
            _heldRiverCardValue = cardId;
            _heldRiverDuration = duration;
            return;
        }

        // Only the first squeeze reveal of a hand runs; Reset clears this flag.
        if (_riverRevealedBySqueeze)
        {
            return;
        }

        // Stops any river tween still running so the reveal starts from a clean state.
        DOTween.Kill(riverCard);
        SetCardID(ref riverCardHighlight, cardId);
        riverCardInit = true;
        riverCardPlaced = true;
        _riverRevealedBySqueeze = true;
        // The river is marked opened and placed here, before the animation starts, so a later
        // ShowCards leaves it alone.
        _riverHeldForSqueeze = false;

        // Small-blind frame has no squeeze overlay - rotation-flip stand-in instead.
        if (riverCardMask == null || riverBackCard == null || riverBackCardImage == null)
        {
            // Without the mask and back panel, the reveal falls back to a flip of the river card.
            RevealRiverByRotation(cardId, duration);
            return;
        }

        RevealRiverBySlide(cardId, duration);
    }

    /// <summary>Slide reveal: the back panel slides out of the slot while the new card slides in.</summary>
    private void RevealRiverBySlide(string cardId, float duration)
    {
        // Both panels move by one slot width in the same time. With a 120-unit slot, the back goes
        // from 0 to -120 while the front comes from -120 to 0, and the mask hides whatever lies
        // outside the slot.
        var maskRect = (RectTransform)riverCardMask.transform;
        var slotWidth = riverCard.sizeDelta.x;

        DOTween.Kill(riverBackCard);
        DOTween.Kill(maskRect);
        riverCard.localEulerAngles = Vector3.zero;
        riverBackCard.localEulerAngles = Vector3.zero;

        maskRect.anchoredPosition = finalRiverCardPos;
        maskRect.sizeDelta = riverCard.sizeDelta;
        riverCardMask.enabled = true;

        riverBackCard.sizeDelta = riverCard.sizeDelta;
        riverBackCardImage.sprite = ThemeComponent.CurrentThemeCardBackSprite;
        FadeEffect(ref riverBackCardImage, 0f);

        riverBackCard.anchoredPosition = Vector2.zero;
        riverBackCard.gameObject.SetActive(true);

        // ── The next card via image slide ──
        riverCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
        FadeEffect(ref riverCardImage, 0f);

        // The front card starts one slot width to the left, just outside the mask.
        riverCard.anchoredPosition = new Vector2(-slotWidth, 0f);
        riverCard.gameObject.SetActive(true);

        // Sets a 0.01 s minimum so a zero duration still produces a valid tween.
        var moveSpeed = Mathf.Max(0.01f, duration); // same duration for both images (back and new card)

        // Targeting riverCard lets DOTween.Kill(riverCard) in Reset or OpenRiverWithSqueeze stop
        // this sequence; OnKill then tidies the slot.
        var seq = DOTween.Sequence();
        seq.SetTarget(riverCard);
        seq.Join(riverBackCard.DOAnchorPos(new Vector2(-slotWidth, 0f), moveSpeed).SetEase(Ease.InSine));
        seq.Join(riverCard.DOAnchorPos(Vector2.zero, moveSpeed).SetEase(Ease.InSine));

        // Both completion and kill end the slide, so the mask and back panel never stay active
        // after the reveal stops.
        seq.OnComplete(() =>
        {
            EndRiverSlide();
            _slowRiverActive = false;
        });
        seq.OnKill(() =>
        {
            EndRiverSlide();
            _slowRiverActive = false;
        });

        // Kept so FastForwardRiverReveal can speed up this sequence.
        _slowRiverActive = true;
        _slowRiverCardSeq = seq;
    }

    /// <summary>Ends the slide reveal: disables the mask and hides the back card.</summary>
    private void EndRiverSlide()
    {
        // Disables the mask, hides the back panel and zeroes the river inside the mask, ready for
        // the next normal reveal. Safe to call when nothing is sliding.
        if (riverCardMask != null)
        {
            riverCardMask.enabled = false;
        }

        if (riverBackCard != null)
        {
            riverBackCard.gameObject.SetActive(false);
        }

        // Set to zero so it's easier to place next time
        if (riverCardMask != null && riverCard != null)
        {
            // Zero only applies when a mask exists; an unmasked river keeps its own slot position.
            riverCard.anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>Small-blind frame has no squeeze overlay, so the next card uses a rotation flip.</summary>
    private void RevealRiverByRotation(string cardId, float duration)
    {
        // Flips the river over the given duration. The first half turns it edge-on, the front
        // sprite is swapped there, and the second half turns it back.
        riverCard.anchoredPosition = PrepareNormalRiverSlot();
        riverCard.localEulerAngles = Vector3.zero;
        riverCard.gameObject.SetActive(true);
        riverCardImage.sprite = ThemeComponent.CurrentThemeCardBackSprite;
        FadeEffect(ref riverCardImage, 0f);

        // For example, a duration of 1 gives 0.5 s per half; the minimum per half is 0.01 s.
        var half = Mathf.Max(0.01f, duration * 0.5f);
        var seq = DOTween.Sequence();
        seq.SetTarget(riverCard);
        seq.Append(riverCard.DORotate(new Vector3(0f, 90f, 0f), half, RotateMode.Fast).SetEase(Ease.InSine));
        seq.AppendCallback(() => riverCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId));
        seq.Append(riverCard.DORotate(new Vector3(0f, 360f, 0f), half, RotateMode.Fast).SetEase(Ease.OutSine));
        seq.OnComplete(() =>
        {
            riverCard.localEulerAngles = Vector3.zero;
            _slowRiverActive = false;
        });
        // The flag is cleared on kill as well, so a cancelled flip cannot be fast-forwarded.
        seq.OnKill(() => _slowRiverActive = false);

        _slowRiverActive = true;
        _slowRiverCardSeq = seq;
    }

    /// <summary>World-space slot of the river card, for the squeeze card's flight end.</summary>
    public bool TryGetRiverSlotWorld(out Vector3 worldCentre, out Vector2 worldSize)
    {
        // Outputs are zeroed first, so a false return leaves them empty.
        worldCentre = Vector3.zero;
        worldSize = Vector2.zero;

        if (riverCard == null)
        {
            return false;
        }

        if (!_layoutCaptured)
        {
            CaptureInitialRectData();
        }

        var boardRT = (RectTransform)transform;
        // The river's resting position is converted into world space through this board's
        // transform.
        worldCentre = boardRT.TransformPoint(new Vector3(finalRiverCardPos.x, finalRiverCardPos.y, 0f));

        var s = boardRT.lossyScale;
        // Absolute values keep the size positive when the board is mirrored by a negative scale.
        worldSize = new Vector2(riverCard.rect.width * Mathf.Abs(s.x), riverCard.rect.height * Mathf.Abs(s.y));

        // Returns false for a collapsed or zero-scaled board, whose slot size is not usable.
        return worldSize.x > 0.01f && worldSize.y > 0.01f;
    }

    /// <summary>Holds back normal river loads while the squeeze card flies in.</summary>
    public void ClaimRiverForFlight()
    {
        // From now on, river loads in ShowCards and OpenRiverWithSqueeze are parked until
        // ReleaseRiverFlightClaim.
        _riverReturningFromSqueeze = true;
    }

    /// <summary>
    /// Retires the return-flight claim and, if it swallowed a river load, re-runs the held
    /// reveal so the river is never lost.
    /// </summary>
    public void ReleaseRiverFlightClaim()
    {
        // Does nothing when no claim is active, so extra release calls are harmless.
        if (!_riverReturningFromSqueeze)
        {
            return;
        }

        _riverReturningFromSqueeze = false;

        var heldCard = _heldRiverCardValue;
        var heldDuration = _heldRiverDuration;
        _heldRiverCardValue = null;
        _heldRiverDuration = 0f;

        // Counts the river as loaded if a squeeze reveal already ran, or if the river was opened
        // normally rather than being held.
        var alreadyLoaded = _riverRevealedBySqueeze || (riverCardInit && !_riverHeldForSqueeze);
        if (string.IsNullOrEmpty(heldCard) || alreadyLoaded)
        {
            return;
        }

        // The claim is already cleared, so this call reveals the parked card instead of parking it
        // again.
        OpenRiverWithSqueeze(heldCard, heldDuration);
    }
    /// <summary>
    /// The flag is cleared first, so only the first call per reveal changes the speed.
    /// </summary>
    public void FastForwardRiverReveal()
    {
        if (!_slowRiverActive)
        {
            return;
        }

        _slowRiverActive = false;
        if (_slowRiverCardSeq != null && _slowRiverCardSeq.IsActive())
        {
            _slowRiverCardSeq.timeScale = fastForwardTimeScale;
        }
    }

    // === EVENT HANDLERS ===

    private void OnRabbitCardClock()
    {
        // The click only forwards a request; the reveal itself arrives later through
        // ShowRabbitCards.
        RabbitRunCardsHandler.RabbitRunRequest();
    }

    /// <summary>
    /// Stores the ID on the highlight. In Super Hold'em with a current player, it also sets the ID
    /// on the card's border component and applies the shared highlight set from BoardCards.
    /// </summary>
    private void SetCardID(ref CardHighlight cardHighlight, string id)
    {
        cardHighlight.SetCardID(id);

        // Super Hold'em: Update border highlight
        if (ScriptReferenceManager.Instance.playersComponent.GetCurrentPlayerComponent() != null &&
            TableDataManager.IsGameTypeSuperHoldem())
        {
            var borderHighlight = cardHighlight.GetComponent<CardBorderHighlight>();
            borderHighlight.SetCardID(id);
            // Pass down whether we are highlighting or not depending on what we got from the room data component
            borderHighlight.CardHighlightToggle(Scoped.Get<BoardCards>().SuperHoldemHighlightCards);
        }
    }

    /// <summary>
    /// Sets the image to opaque white, clearing any earlier tint or transparency, then starts an
    /// alpha tween to 1. The tween lasts finishTime, or zero when animations are globally disabled.
    /// </summary>
    private void FadeEffect(ref Image image, float finishTime = 0f)
    {
        image.color = Color.white;
        image.DOFade(1, Data.Instance.enableAnimations ? finishTime : 0f);
    }

    /// <summary>
    /// A speed of -1 means the default ease speed; 0 jumps the card straight to its slot.
    /// </summary>
    private void PlaceCard(RectTransform rectTransform, Vector2 startPosition, Vector2 position, Ease ease, float speed = -1)
    {
        if (speed == -1)
        {
            speed = GetEaseSpeed(AnimConstants.easeInSpeed);
        }

        rectTransform.anchoredPosition = startPosition;
        rectTransform.gameObject.SetActive(true);
        rectTransform.DOAnchorPos(position, speed).SetEase(ease);
    }

    /// <summary>
    /// Flips by squashing X scale to zero and restoring it, with firstCallback at the midpoint to
    /// swap faces and secondCallback at the end. It does not wait for the flip; callers time their
    /// own delays.
    /// </summary>
    private void RotateCard(
        ref RectTransform rectTransform,
        float easeSpeed = .15f,
        Ease ease = Ease.Linear,
        Action firstCallback = null,
        Action secondCallback = null,
        Image[] trapezoidCardImages = null)
    {
        var rect = rectTransform;
        var speed = GetEaseSpeed(easeSpeed);
        // The starting X scale is what the second half restores; a negative value, for a mirrored
        // card, is kept as it is.
        var originalScaleX = rect.localScale.x;
        // Guard against divide-by-zero in the perspective calc below if the card's base scale happens to be 0
        var safeOriginalScaleX = Mathf.Abs(originalScaleX) > 0.0001f ? originalScaleX : 1f;

        // Without explicit images, only the flipped object's own Image gets the perspective
        // effect, or nothing if it has none.
        var candidateImages = trapezoidCardImages;
        if (candidateImages == null)
        {
            var ownImage = rect.GetComponent<Image>();
            candidateImages = ownImage != null ? new[] { ownImage } : Array.Empty<Image>();
        }
        var trapezoids = new UITrapezoid[candidateImages.Length];
        for (var i = 0; i < candidateImages.Length; i++)
        {
            var cardImage = candidateImages[i];
            var trapezoid = cardImage.GetComponent<UITrapezoid>();
            if (trapezoid == null)
            {
                // Adds a UITrapezoid at runtime if the image lacks one; later flips reuse it.
                trapezoid = cardImage.gameObject.AddComponent<UITrapezoid>();
            }
            trapezoid.perspective = 0f;
            trapezoid.MarkDirty();
            trapezoids[i] = trapezoid;
        }

        // Applies one perspective value to every trapezoid and marks each for a redraw.
        void SetPerspective(float v)
        {
            for (int j = 0; j < trapezoids.Length; j++)
            {
                trapezoids[j].perspective = v;
                trapezoids[j].MarkDirty();
            }
        }
        // 3D depth illusion against current card size
        void UpdatePerspective(float sign)
        {
            // The skew grows as the card narrows. With an original scale of 1 and a current scale
            // of 0.25 the ratio is 0.75, so perspective is sign times RevealFlipPerspective times
            // 0.75, and the sign reverses for the second half.
            var scaleRatio = 1f - Mathf.Abs(rect.localScale.x / safeOriginalScaleX);
            var perspectiveValue = sign * AnimConstants.RevealFlipPerspective * scaleRatio;
            SetPerspective(perspectiveValue);
        }

        var flipSequence = DOTween.Sequence();
        flipSequence.Insert(
            0f,
            rect.DOScaleX(0f, speed).SetEase(ease).OnUpdate(() => UpdatePerspective(1f)));
        // Runs at the exact midpoint, when the card is edge-on, so the face swap cannot be seen.
        flipSequence.InsertCallback(speed, () => firstCallback?.Invoke());
        flipSequence.Insert(
            speed,
            rect.DOScaleX(originalScaleX, speed).SetEase(ease).OnUpdate(() => UpdatePerspective(-1f)));
        // Clears the skew once the flip ends so the card rests flat.
        flipSequence.OnComplete(() =>
        {
            SetPerspective(0f);
            secondCallback?.Invoke();
        });
    }

    /// <summary>
    /// Returns zero when allowAnimation is off; otherwise the value is adjusted for performance
    /// mode by GameUtils.
    /// </summary>
    private float GetEaseSpeed(float value)
    {
        if (allowAnimation == false)
        {
            return 0f;
        }

        return GameUtils.GetEaseSpeedInPerformanceMode(value);
    }

    /// <summary>
    /// Same rule for millisecond delays, truncated to a whole number of milliseconds.
    /// </summary>
    private int GetPostDelay(int value)
    {
        if (allowAnimation == false)
        {
            return 0;
        }

        return (int)(GameUtils.GetEaseSpeedInPerformanceMode(value));
    }
}
