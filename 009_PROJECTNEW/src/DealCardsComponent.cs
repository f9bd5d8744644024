using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using DTT.Utils.Extensions;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class DealCardsComponent : SerializedMonoBehaviour
{
    private readonly List<DecoyCard> activeDecoys = new List<DecoyCard>();
    private const int CardFlipShiftPixels = 8;

    private static readonly Vector3[] worldCornersBuffer = new Vector3[4];

    private _PROJECT_NEW.Components.Player_Component.PlayerComponent playerComponent;

    public bool IsCardsFolded { get; set; }

    [Header("References"), SerializeField] private Transform decoyRenderParent;
    [SerializeField] private Dictionary<GameId, List<Image>> holeCardsForAllGameIds;
    [SerializeField] private Dictionary<GameId, RectTransform> holeCardsParentForAllGameIds;
    [SerializeField] private Sprite[] demoDealCardSprites;

    /// <summary>
    /// Card highlight.
    /// </summary>
    private List<CardHighlight> cardHighlights;

    /// <summary>
    /// Card border highlight.
    /// </summary>
    private List<CardBorderHighlight> cardBorderHighlights;

    /// <summary>
    /// Get hole cards images.
    /// </summary>
    private Image[] holeCardsImages;

    /// <summary>
    /// Hole cards eye icon status.
    /// </summary>
    private List<bool> cardsEyeIconStatus;

    /// <summary>
    /// Opponents dealt cards back count.
    /// </summary>
    private int opponentsDealtCardsBackCount;

    /// <summary>
    /// Hold holder.
    /// </summary>
    private RectTransform holeDealCardsParent;

    /// <summary>
    /// Default holder position.
    /// </summary>
    private Vector3 holeDealCardsParentOriginalPosition;

    /// <summary>
    /// Hole cards original position.
    /// </summary>
    private List<Vector3> holeCardOriginalPositions;

    /// <summary>
    /// Hole card original rotation.
    /// </summary>
    private List<Vector3> holeCardsOriginalRotations;

    /// <summary>
    /// Hole card front faces status.
    /// </summary>
    private bool[] holeCardsFrontFaceStatus;

    /// <summary>
    /// The at-rest (scale, anchoredPosition) of each hole card image, captured in
    /// InitializeHoleCardsForGame. Used to "settle" the images so leftover tween or
    /// perspective offsets can never compound and overlap cards.
    /// </summary>
    private Vector3[] holeCardImageRestScales;
    private Vector2[] holeCardImageRestPositions;
    private const float RestScaleTolerance = 0.01f;
    private const float RestPositionTolerancePx = 0.5f;

    /// <summary>
    /// Number of cards dealt in current dealing animation.
    /// </summary>
    private int numOfCardsDealtInCurrentDealing = 0;

    private bool dealingCancelled;

    private bool isCardsDealAnimationRunning;

    private Action OnHoleCardsDealingFinished;

    private List<string> dealtCards = new List<string>();

    /// <summary>
    /// True once the current hand has hit the showdown-reveal state via
    /// RevealHoleCardsForFinalShowdown. Stays true until the next Reset call.
    /// Used by ToggleHoleCardHolder and the eye icon reveals to bail out so the revealed
    /// cards are not hidden again.
    /// </summary>
    private bool isInShowdownRevealState = false;

    public Action OnRevealCardsFinalShowdownAnimationComplete;

    /// <summary>
    /// True from the moment <see cref="RevealHoleCardsForFinalShowdown"/> starts the reveal until
    /// its reveal animation completes.
    /// </summary>
    public bool IsShowdownRevealAnimating { get; private set; }

    /// <summary>
    /// Gets whether the cards are in the showdown reveal state.
    /// </summary>
    public bool IsInSHowdownReveal => isInShowdownRevealState;

    /// <summary>
    /// Is called when we need to update the position of hole cards depending upon scale.
    /// </summary>
    public void Initialize(_PROJECT_NEW.Components.Player_Component.PlayerComponent playerComponent)
    {
        this.playerComponent = playerComponent;
        InitializeHoleCardsForGame();
    }

    /// <summary>
    /// Is called when we need to update the position of hole cards depending upon the player.
    /// </summary>
    public void SetHoleCardsPositionForPlayer()
    {
        var currentGameId = TableDataManager.GetGameId();
        var isCurrentUser = playerComponent.infoUsername == TableDataManager.UserName;
        switch (currentGameId)
        {
            case GameId.HoldEm:
            case GameId.PLO6Hi_Lo:
                // Hold'em and the hi-lo six-card variant share one layout; any other game id keeps
                // the previous anchored position.
                holeDealCardsParent.anchoredPosition = isCurrentUser
                    ? UIConstants.HoleCardsPositionCurrentUser_Holdem
                    : UIConstants.HoleCardsPositionOpponent_Holdem;
                break;
            case GameId.Plo6:
                holeDealCardsParent.anchoredPosition = isCurrentUser
                    ? UIConstants.HoleCardsPositionCurrentUser_6PLO
                    : UIConstants.HoleCardsPositionOpponent_6PLO;
                break;
            case GameId.Plo5:
                holeDealCardsParent.anchoredPosition = isCurrentUser
                    ? UIConstants.HoleCardsPositionCurrentUser_5PLO
                    : UIConstants.HoleCardsPositionOpponent_5PLO;
                break;
            case GameId.Plo4:
                holeDealCardsParent.anchoredPosition = isCurrentUser
                    ? UIConstants.HoleCardsPositionCurrentUser_4PLO
                    : UIConstants.HoleCardsPositionOpponent_4PLO;
                break;
            case GameId.SuperHoldEm:
                holeDealCardsParent.anchoredPosition = isCurrentUser
                    ? UIConstants.HoleCardsPositionCurrentUser_SuperHoldem
                    : UIConstants.HoleCardsPositionOpponent_SuperHoldem;
                break;
        }

        // This position is captured as the one Reset returns to, so it must be set after the
        // switch.
        holeDealCardsParentOriginalPosition = holeDealCardsParent.anchoredPosition;
        holeDealCardsParent.localScale = GetHoleCardsParentScale();
    }

    /// <summary>
    /// Is called when we need to grey out hole cards visibility.
    /// </summary>
    public void GreyOutHoleCardsVisibility()
    {
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            holeCardsImages[i].color = Color.gray;
        }
    }

    /// <summary>
    /// Is called when we need to enable or disable highlights for superholdem walker effects.
    /// </summary>
    private void ToggleSuperholdemHighlight(int index, bool value)
    {
        if (!TableDataManager.IsGameTypeSuperHoldem()) return;

        cardBorderHighlights[index].enabled = value;
    }

    /// <summary>
    /// Is called when we need to Listen to click event on hole cards.
    /// </summary>
    public void SubscribeDealCardsClick()
    {
        // Eye state gets one entry per image, all hidden, each time clicks are subscribed.
        cardsEyeIconStatus = new List<bool>(holeCardsImages.Length);
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            cardsEyeIconStatus.Add(false);
            var cardIndex = i;
            var cardButton = holeCardsImages[i].GetComponent<Button>();
            cardButton.onClick.RemoveAllListeners();
            // A copy of the loop index is captured so each button toggles its own card rather than
            // the last index.
            cardButton.onClick.AddListener(() => { OnClickDealCard(cardIndex); });

            ToggleSuperholdemHighlight(i, true);
        }
    }

    /// <summary>
    /// Is called when we need to Listen to unsubscribe hole cards click.
    /// </summary>
    public void UnsubscribeDealCardsClick()
    {
        cardsEyeIconStatus?.Clear();
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            var cardButton = holeCardsImages[i].GetComponent<Button>();
            cardButton.onClick.RemoveAllListeners();
            ToggleSuperholdemHighlight(i, false);
        }
    }

    /// <summary>
    /// Retrieves the scale value of the hole cards parent.
    /// </summary>
    private Vector3 GetHoleCardsParentScale()
    {
        var isCurrentUser = playerComponent.infoUsername == TableDataManager.UserName;
        switch (TableDataManager.GetGameId())
        {
            case GameId.Plo6: return isCurrentUser ? UIConstants.HoleCardsCurrentUserParentLocalScale_6PLO : UIConstants.HoleCardsOpponentParentLocalScale_6PLO;
            case GameId.Plo5: return isCurrentUser ? UIConstants.HoleCardsCurrentUserParentLocalScale_5PLO : UIConstants.HoleCardsOpponentParentLocalScale_5PLO;
            case GameId.Plo4: return isCurrentUser ? UIConstants.HoleCardsCurrentUserParentLocalScale_4PLO : UIConstants.HoleCardsOpponentParentLocalScale_4PLO;
            case GameId.SuperHoldEm: return isCurrentUser ? UIConstants.HoleCardsCurrentUserParentLocalScale_SuperHoldem : UIConstants.HoleCardsOpponentParentLocalScale_SuperHoldem;
            case GameId.HoldEm:
            case GameId.PLO6Hi_Lo:
                return isCurrentUser ? UIConstants.HoleCardsCurrentUserParentLocalScale_Holdem : UIConstants.HoleCardsOpponentParentLocalScale_Holdem;
            // Unknown games fall back to unit scale here, unlike the position switch, which leaves
            // values unchanged.
            default: return Vector3.one;
        }
    }

    /// <summary>
    /// Is called when we need to reveal hole cards for final showdown.
    /// </summary>
    /// <param name="receivedCardsList">Calculated best hand.</param>
    public void RevealHoleCardsForFinalShowdown(List<Card> receivedCardsList)
    {
        // Coroutines cannot start on an inactive object, so an inactive seat skips the reveal and
        // its completion callback never fires.
        if (!gameObject.activeInHierarchy) return;
        isInShowdownRevealState = true;
        IsShowdownRevealAnimating = true;
        playerComponent.ToggleVpipStatus(false);
        List<string> cardsList = new List<string>(receivedCardsList.Count);
        foreach (var card in receivedCardsList)
        {
            cardsList.Add(Cards.GetFormattedCard(card));
        }

        var gameId = TableDataManager.GetGameId();
        // A zero ease speed means performance mode, where everything is applied instantly.
        if (GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0)
        {
            StartCoroutine(FixHoleCardsForFinalShowdownCoroutine(cardsList, gameId));
        }
        else
        {
            FixHoleCardsForFinalShowdown(cardsList, gameId);
        }
    }

    /// <summary>
    /// Is called when we need to Fix hole cards for final showdown.
    /// </summary>
    private void FixHoleCardsForFinalShowdown(List<string> receivedCardsList, GameId gameId)
    {
        SetHoleCardsPosition(gameId);
        HoleCardsFinalShowdown(receivedCardsList);

        IsShowdownRevealAnimating = false;
        OnRevealCardsFinalShowdownAnimationComplete?.Invoke();
    }

    /// <summary>
    /// Is called when we need to Fix hole cards for final showdown coroutine.
    /// </summary>
    private IEnumerator FixHoleCardsForFinalShowdownCoroutine(List<string> receivedCardsList, GameId gameId)
    {
        // Showdown waits for any running deal animation so the flip does not fight the flight
        // tweens; if the deal never clears isCardsDealAnimationRunning, this waits until Reset
        // stops coroutines.
        yield return new WaitUntil(() => !isCardsDealAnimationRunning);
        yield return StartCoroutine(SetHoleCardsPositionCoroutine(gameId));
        yield return StartCoroutine(HoleCardsFinalShowdownCoroutine(receivedCardsList));
    }

    /// <summary>
    /// Is called when we need to set hole cards position.
    /// </summary>
    private void SetHoleCardsPosition(GameId gameId)
    {
        switch (gameId)
        {
            case GameId.HoldEm:
            case GameId.PLO6Hi_Lo:
                holeDealCardsParent.transform.localScale = UIConstants.HoleCardsCurrentUserParentLocalScale_Holdem;
                holeDealCardsParent.anchoredPosition = UIConstants.HoleCardsPositionCurrentUser_Holdem;
                break;

            case GameId.Plo6:
                holeDealCardsParent.transform.localScale = UIConstants.HoleCardsCurrentUserParentLocalScale_6PLO;
                holeDealCardsParent.anchoredPosition = UIConstants.HoleCardsPositionCurrentUser_6PLO;
                break;

            case GameId.Plo5:
                holeDealCardsParent.transform.localScale = UIConstants.HoleCardsCurrentUserParentLocalScale_5PLO;
                holeDealCardsParent.anchoredPosition = UIConstants.HoleCardsPositionCurrentUser_5PLO;
                break;

            case GameId.Plo4:
                holeDealCardsParent.transform.localScale = UIConstants.HoleCardsCurrentUserParentLocalScale_4PLO;
                holeDealCardsParent.anchoredPosition = UIConstants.HoleCardsPositionCurrentUser_4PLO;
                break;

            case GameId.SuperHoldEm:
                holeDealCardsParent.transform.localScale = UIConstants.HoleCardsCurrentUserParentLocalScale_SuperHoldem;
                holeDealCardsParent.anchoredPosition = UIConstants.HoleCardsPositionCurrentUser_SuperHoldem;
                break;
        }
    }

    /// <summary>
    /// Is called when we need to set hole cards position coroutine.
    /// </summary>
    private IEnumerator SetHoleCardsPositionCoroutine(GameId gameId)
    {
        switch (gameId)
        {
            case GameId.HoldEm:
            case GameId.PLO6Hi_Lo:
                holeDealCardsParent.transform.DOScale(UIConstants.HoleCardsCurrentUserParentLocalScale_Holdem, 0.2f);
                // The position tween is just under 0.2 seconds so it ends within the single
                // 0.2-second wait below.
                holeDealCardsParent.DOAnchorPos(UIConstants.HoleCardsPositionCurrentUser_Holdem, 0.19999999f);
                break;

            case GameId.Plo6:
                holeDealCardsParent.transform.DOScale(UIConstants.HoleCardsCurrentUserParentLocalScale_6PLO, 0.2f);
                holeDealCardsParent.DOAnchorPos(UIConstants.HoleCardsPositionCurrentUser_6PLO, 0.19999999f);
                break;

            case GameId.Plo5:
                holeDealCardsParent.transform.DOScale(UIConstants.HoleCardsCurrentUserParentLocalScale_5PLO, 0.2f);
                holeDealCardsParent.DOAnchorPos(UIConstants.HoleCardsPositionCurrentUser_5PLO, 0.19999999f);
                break;

            case GameId.Plo4:
                holeDealCardsParent.transform.DOScale(UIConstants.HoleCardsCurrentUserParentLocalScale_4PLO, 0.2f);
                holeDealCardsParent.DOAnchorPos(UIConstants.HoleCardsPositionCurrentUser_4PLO, 0.19999999f);
                break;

            case GameId.SuperHoldEm:
                holeDealCardsParent.transform.DOScale(UIConstants.HoleCardsCurrentUserParentLocalScale_SuperHoldem, 0.2f);
                holeDealCardsParent.DOAnchorPos(UIConstants.HoleCardsPositionCurrentUser_SuperHoldem, 0.19999999f);
                break;
        }

        yield return new WaitForSeconds(0.19999999f);
    }

    /// <summary>
    /// Is called when we need to initialize hole cards for game.
    /// </summary>
    private void InitializeHoleCardsForGame()
    {
        var gameId = TableDataManager.GetGameId();
        holeCardsParentForAllGameIds.TryGetValue(gameId, out holeDealCardsParent);
        holeCardsForAllGameIds.TryGetValue(gameId, out var cards);
        // The pool for the current game must exist in both dictionaries; a missing entry leaves
        // null and fails here.
        holeCardsImages = cards.ToArray();
        holeDealCardsParent.gameObject.SetActive(true);

        holeCardOriginalPositions = new List<Vector3>(holeCardsImages.Length);
        holeCardsOriginalRotations = new List<Vector3>(holeCardsImages.Length);
        holeCardsFrontFaceStatus = new bool[holeCardsImages.Length];
        holeCardImageRestScales = new Vector3[holeCardsImages.Length];
        holeCardImageRestPositions = new Vector2[holeCardsImages.Length];

        cardHighlights = new List<CardHighlight>(holeCardsImages.Length);
        cardBorderHighlights = new List<CardBorderHighlight>(holeCardsImages.Length);
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            var cardHolder = holeCardsImages[i].transform.parent;
            cardHighlights.Add(cardHolder.GetComponent<CardHighlight>());
            cardBorderHighlights.Add(holeCardsImages[i].GetComponent<CardBorderHighlight>());

            var cardRectTransform = cardHolder.AsRectTransform();
            holeCardOriginalPositions.Add(cardRectTransform.anchoredPosition);
            holeCardsOriginalRotations.Add(cardRectTransform.rotation.eulerAngles);

            // Capture the rest transform so every deal can "settle" the images back to a
            // known-good rest and nothing compounds across back-to-back runs.
            holeCardImageRestScales[i] = holeCardsImages[i].rectTransform.localScale;
            holeCardImageRestPositions[i] = holeCardsImages[i].rectTransform.anchoredPosition;
        }
    }

    /// <summary>
    /// Is called when we need to toggle hole card holder.
    /// </summary>
    public void ToggleHoleCardHolder(bool toggleValue = true)
    {
        if (holeDealCardsParent == null) return;

        var t = holeDealCardsParent.transform;
        t.DOKill();

        // Cards revealed at showdown stay on the table.
        if (toggleValue && isInShowdownRevealState) return;

        if (GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0)
        {
            ToggleHoleCardsVisibilityAnimated(toggleValue);
        }
        else
        {
            ToggleHoleCardsVisibility(toggleValue);
        }
    }

    /// <summary>
    /// Is called when we need to toggle hole cards visibility.
    /// </summary>
    private void ToggleHoleCardsVisibility(bool toggleValue = true)
    {
        var holeCardsParentScale = GetHoleCardsParentScale();
        holeDealCardsParent.transform.localScale = toggleValue ? holeCardsParentScale : Vector3.zero;
    }

    /// <summary>
    /// Is called when we need to toggle hole cards visibility with a scale tween.
    /// </summary>
    private void ToggleHoleCardsVisibilityAnimated(bool toggleValue = true)
    {
        var holeCardsParentScale = GetHoleCardsParentScale();
        holeDealCardsParent.transform.DOScale(toggleValue ? holeCardsParentScale : Vector3.zero,
                AnimConstants.easeInSpeed)
            .SetEase(Ease.Linear);
    }

    /// <summary>
    /// Is called when we need to hole cards final showdown.
    /// </summary>
    private void HoleCardsFinalShowdown(List<string> revealedCardsList)
    {
        // Revealed cards map to pool slots by order, so the list must not be longer than the pool.
        for (var i = 0; i < revealedCardsList.Count; i++)
        {
            holeCardsFrontFaceStatus[i] = true;
            var cardSprite = ThemeComponent.GetCurrentThemeCardFrontSprite(revealedCardsList[i]);
            holeCardsImages[i].sprite = cardSprite;
            cardHighlights[i].SetCardID(revealedCardsList[i]);
        }
    }

    // coroutine for hole cards final showdown animation
    private IEnumerator HoleCardsFinalShowdownCoroutine(List<string> revealedCardsList)
    {
        var totalCards = revealedCardsList.Count;
        var completedAnimations = 0;

        for (var i = 0; i < totalCards; i++)
        {
            holeCardsFrontFaceStatus[i] = true;
            cardHighlights[i].SetCardID(revealedCardsList[i]);
            StartCoroutine(RotateCardTo90(i, revealedCardsList[i], CardFlipShiftPixels));
        }

        // Every card starts its first half-flip together, so one wait of the flip speed covers
        // them all before the second halves begin.
        yield return new WaitForSeconds(AnimConstants.CardShowDownFlipSpeed);

        for (var i = 0; i < totalCards; i++)
        {
            var cardIndex = i;
            StartCoroutine(RotateCardTo0(cardIndex, CardFlipShiftPixels, -1f, () =>
            {
                completedAnimations++;
                
                // The completion callback fires once, when the last card's second half-flip ends;
                // with zero revealed cards no RotateCardTo0 runs and the callback never fires.
                if (completedAnimations == totalCards)
                {
                    IsShowdownRevealAnimating = false;
                    // IsShowdownRevealAnimating clears at once, but listeners are told 0.7 seconds
                    // later so the face-up cards stay readable first.
                    DOVirtual.DelayedCall(0.7f, () =>
                    {
                        OnRevealCardsFinalShowdownAnimationComplete?.Invoke();
                    });
                }
            }));
        }
    }

    /// <summary>
    /// Is called when hole card clicked
    /// </summary>
    /// <param name="cardIndex"></param>
    private void OnClickDealCard(int cardIndex)
    {
        // Each click toggles that card's eye icon and sends the full set of marked indices, so an
        // empty list means show none.
        cardsEyeIconStatus[cardIndex] = !cardsEyeIconStatus[cardIndex];
        holeCardsImages[cardIndex].transform.GetChild(0).gameObject.SetActive(cardsEyeIconStatus[cardIndex]);
        var eyeIconStatus = new List<int>();
        for (var i = 0; i < cardsEyeIconStatus.Count; i++)
        {
            if (!cardsEyeIconStatus[i]) continue;
            eyeIconStatus.Add(i);
        }

        ShowCardsHandler.ShowCards(eyeIconStatus);
    }

    /// <summary>
    /// Is called when we need to deal cards.
    /// </summary>
    /// <param name="dealCardsValues">Cards received from the Getcards event</param>
    /// <param name="shouldOpenCards">Is cards have to be shown by default</param>
    public void DealCards(string[] dealCardsValues, bool shouldOpenCards, int cardsCount)
    {
        // only start animation chain if the GameObject is active
        if (!gameObject.activeInHierarchy) return;
        if (IsCardsFolded) return;

        // Cancel any in-flight hole-card coroutines and return any flying decoys to the pool
        // before we reset state.
        StopAllCoroutines();

        // Decoys still in the air are returned before the new deal starts so they never land on
        // the new hand's slots.
        foreach (var decoy in activeDecoys)
        {
            decoy.ForceReturnToPool();
        }

        activeDecoys.Clear();

        // Kill any in-flight per-card tweens left from a previous run, then restore the captured
        // rest transform so the newly-dealt pool starts from a clean rest pose.
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            // Killing tweens first keeps a half-finished flip from overwriting the rest pose that
            // SettleHoleCardImage restores next.
            holeCardsImages[i].DOKill();
            SettleHoleCardImage(i);
            // Cards start transparent so only the flying decoy is visible until each one lands.
            holeCardsImages[i].color = ColorConstants.ZeroAlphaWhiteColor;
        }

        // Re-assert the parent scale for the current user/game.
        holeDealCardsParent.transform.localScale = GetHoleCardsParentScale();

        isCardsDealAnimationRunning = true;
        dealingCancelled = false;
        if (GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0)
        {
            // IsCardsFolded is false here anyway, since the method returns early when it is true;
            // the flag is set again only on the animated path.
            IsCardsFolded = false;
            StartCoroutine(HoleCardsDealingCoroutine(dealCardsValues, shouldOpenCards, cardsCount));
        }
        else
        {
            HoleCardsDealing(dealCardsValues, shouldOpenCards, cardsCount);
        }

        // A seated player who is not playing this hand gets grey cards and a parent scaled to
        // zero, applied after both deal paths so it wins over their settings.
        if (!GameState.GetPlayerByUserName(playerComponent.infoUsername).isPlaying)
        {
            GreyOutHoleCardsVisibility();
            holeDealCardsParent.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Checks the local player's shown hole cards against the given card values. Any card that
    /// shows a wrong face or is displaced from its rest pose is snapped back to its expected face,
    /// at rest and fully visible.
    /// </summary>
    /// <returns>The number of cards repaired (0 = nothing to do / not applicable).</returns>
    public int VerifyLocalCardsShowFaces(string[] cardValues, out string detail, out int wrongFaces)
    {
        detail = string.Empty;
        wrongFaces = 0;
        // Repair applies only to the local player's live, unfolded hand outside showdown; in any
        // other state the shown faces are left alone and 0 is returned.
        if (playerComponent == null || !playerComponent.IsLocalPlayer || !gameObject.activeInHierarchy
            || IsCardsFolded || isInShowdownRevealState || IsShowdownRevealAnimating
            || dealingCancelled
            || cardValues == null || holeCardsImages == null)
        {
            return 0;
        }

        // Only indices present in both the values and the images are checked; extra entries on
        // either side are ignored.
        var count = Mathf.Min(cardValues.Length, holeCardsImages.Length);
        var expectedSprites = new Sprite[count];
        StringBuilder mismatch = null;
        for (var i = 0; i < count; i++)
        {
            if (string.IsNullOrEmpty(cardValues[i])) continue;
            expectedSprites[i] = ThemeComponent.GetCurrentThemeCardFrontSprite(cardValues[i]);
            var shown = holeCardsImages[i].sprite;
            var offRest = !IsHoleCardImageAtRest(i);
            // A value with no front sprite in the current theme cannot be compared, so that card
            // is skipped rather than counted as wrong.
            if (expectedSprites[i] == null)
            {
                continue;
            }
            if (!IsSameCardFace(shown, expectedSprites[i]) || offRest)
            {
                var imageRect = holeCardsImages[i].rectTransform;
                (mismatch ?? (mismatch = new StringBuilder()))
                    .Append($" [card {i}: shown={(shown != null ? shown.name : "null")} expected={expectedSprites[i].name}"
                            + $" scale={imageRect.localScale} pos={imageRect.anchoredPosition} offRest={offRest}"
                            + (HasHoleCardImageRest(i)
                                ? $" rest={holeCardImageRestScales[i]}/{holeCardImageRestPositions[i]}"
                                : "") + "]");
            }
        }

        // With no mismatch the cards are left untouched, but their front-face flags are set so
        // later theme changes repaint them.
        if (mismatch == null)
        {
            // Nothing to repair; record the expected faces as front faces.
            for (var i = 0; i < count; i++)
            {
                if (expectedSprites[i] != null && holeCardsFrontFaceStatus != null
                    && i < holeCardsFrontFaceStatus.Length)
                {
                    holeCardsFrontFaceStatus[i] = true;
                }
            }

            return 0;
        }

        detail = $"dealingCancelled={dealingCancelled} isCardsDealAnimationRunning={isCardsDealAnimationRunning}{mismatch}";

        // Repair stops every running coroutine and returns decoys, so any deal or flip still in
        // progress is abandoned in favour of the snapped state.
        StopAllCoroutines();

        foreach (var decoy in activeDecoys)
        {
            decoy.ForceReturnToPool();
        }

        activeDecoys.Clear();

        var repaired = 0;
        for (var i = 0; i < count; i++)
        {
            var expectedSprite = expectedSprites[i];
            if (expectedSprite == null) continue;

            var cardImage = holeCardsImages[i];
            var cardHolderRect = cardImage.transform.parent.AsRectTransform();
            var wrongFace = !IsSameCardFace(cardImage.sprite, expectedSprite);
            if (wrongFace)
            {
                wrongFaces++;
            }

            // A card counts as repaired when its face is wrong or it is off rest; every card with
            // a known sprite is still reset, so the count can be lower than the number touched.
            if (wrongFace || !IsHoleCardImageAtRest(i))
            {
                repaired++;
            }

            cardImage.DOKill();
            cardHolderRect.DOKill();
            SettleHoleCardImage(i);
            cardHolderRect.anchoredPosition = holeCardOriginalPositions[i];
            cardHolderRect.rotation = Quaternion.Euler(holeCardsOriginalRotations[i]);
            cardHolderRect.gameObject.SetActive(true);

            cardImage.sprite = expectedSprite;
            cardImage.color = Color.white;
            cardImage.raycastTarget = true;

            if (cardHighlights != null && i < cardHighlights.Count && cardHighlights[i] != null)
            {
                cardHighlights[i].SetCardID(cardValues[i]);
            }

            if (TableDataManager.IsGameTypeSuperHoldem() && cardBorderHighlights != null
                && i < cardBorderHighlights.Count && cardBorderHighlights[i] != null)
            {
                cardBorderHighlights[i].SetCardID(cardValues[i]);
            }

            if (holeCardsFrontFaceStatus != null && i < holeCardsFrontFaceStatus.Length)
            {
                holeCardsFrontFaceStatus[i] = true;
            }
        }

        // The deal is marked finished so a showdown reveal waiting on it can go ahead.
        isCardsDealAnimationRunning = false;
        return repaired;
    }

    /// <summary>
    /// Post-tween normalization. Restores the image's rest scale/position and strips the
    /// UITrapezoid perspective so no residue from a killed tween can carry into the next hand
    /// and push this pool's cards onto each other.
    /// </summary>
    private void SettleHoleCardImage(int i)
    {
        var cardImage = holeCardsImages[i];

        // Tweens on the RectTransform are a separate DOTween target from the Image, so both need
        // killing before the rest values are written.
        cardImage.rectTransform.DOKill();

        if (cardImage.TryGetComponent<UITrapezoid>(out var trapezoid))
        {
            // Drop any outstanding perspective tween and reset the perspective.
            trapezoid.DOKill();
            trapezoid.perspective = 0f;
            trapezoid.MarkDirty();
        }

        // Without a captured rest, scale and position are left as they are; only the perspective
        // is cleared.
        if (HasHoleCardImageRest(i))
        {
            cardImage.rectTransform.localScale = holeCardImageRestScales[i];
            cardImage.rectTransform.anchoredPosition = holeCardImageRestPositions[i];
        }
    }

    private bool HasHoleCardImageRest(int i)
    {
        return holeCardImageRestScales != null
               && holeCardImageRestPositions != null
               && i < holeCardImageRestScales.Length
               && i < holeCardImageRestPositions.Length;
    }

    private bool IsHoleCardImageAtRest(int i)
    {
        // Missing rest data counts as at rest, so such a card is never flagged as displaced.
        if (!HasHoleCardImageRest(i)) return true; // no captured rest: nothing tracked
        var image = holeCardsImages[i].rectTransform;
        // Tolerances absorb float drift from finished tweens: a scale off by under 0.01 or a
        // position under half a pixel still counts as at rest.
        return Vector3.Distance(image.localScale, holeCardImageRestScales[i]) < RestScaleTolerance
               && Vector2.Distance(image.anchoredPosition, holeCardImageRestPositions[i]) < RestPositionTolerancePx;
    }

    private static bool IsSameCardFace(Sprite shown, Sprite expected)
    {
        // Sprites match by reference or by name, so a theme that loads a fresh instance of the
        // same face is not reported as wrong.
        return shown == expected || (shown != null && expected != null && shown.name == expected.name);
    }

    /// <summary>
    /// Is called when we need to rotate and reveal self cards.
    /// </summary>
    private IEnumerator RotateAndRevealSelfCards(string[] cardValues, bool anim = true)
    {
        if (cardValues == null) yield break;

        var rotateCustomEaseSpeed = anim ? 0.3f : 0f;
        // The stagger is spread over 0.2 seconds in total; with 4 cards each waits 0.05 seconds.
        var waitBetweenEach = anim ? 0.19999999f / cardValues.Length : 0f;
        for (var i = 0; i < cardValues.Length; i++)
        {
            holeCardsFrontFaceStatus[i] = true;
            dealtCards.Add(cardValues[i]);
            var cardHolder = holeCardsImages[i].transform.parent;
            var cardRectTransform = cardHolder.AsRectTransform();
            cardRectTransform.anchoredPosition = holeCardOriginalPositions[i];
            cardHolder.DORotate(holeCardsOriginalRotations[i], 0f);

            holeCardsImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardValues[i]);

            var cardHighlight = cardHolder.GetComponent<CardHighlight>();
            cardHighlight.SetCardID(cardValues[i]);
            StartCoroutine(RotateCardTo90(i, cardValues[i], CardFlipShiftPixels, rotateCustomEaseSpeed));
            yield return new WaitForSeconds(waitBetweenEach);
        }

        // Second halves start only after every first half has been started, so faces turn in the
        // order they were dealt.
        for (var i = 0; i < cardValues.Length; i++)
        {
            StartCoroutine(RotateCardTo0(i, CardFlipShiftPixels, rotateCustomEaseSpeed));
            yield return new WaitForSeconds(waitBetweenEach);
        }

        // Positions and rotations snap back at once after the loop, without waiting for the
        // second-half tweens.
        for (var i = 0; i < cardValues.Length; i++)
        {
            var cardHolder = holeCardsImages[i].transform.parent;
            var rectTransform = cardHolder.AsRectTransform();
            rectTransform.anchoredPosition = holeCardOriginalPositions[i];
            cardHolder.DORotate(holeCardsOriginalRotations[i], 0f);
        }
    }

    /// <summary>
    /// Coroutine for hole cards dealing animation (decoy flight -> reveal), one card per stagger.
    /// </summary>
    private IEnumerator HoleCardsDealingCoroutine(string[] dealCardsValues, bool shouldOpenCards, int cardsCount)
    {
        numOfCardsDealtInCurrentDealing = 0;

        // Always walk the full per-game pool.
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            // Reset sets dealingCancelled, so a deal interrupted between staggers stops before
            // starting another card.
            if (dealingCancelled) yield break;
            StartSingleCardDeal(i, dealCardsValues, shouldOpenCards);
            yield return new WaitForSeconds(AnimConstants.NextCardStagger);
        }
    }

    /// <summary>
    /// Begins one card's visual deal: parks the real card invisible and face-down in its slot, then
    /// spawns a decoy that flies from the players area to the slot. On landing the decoy is returned
    /// to the pool and the real card is shown.
    /// </summary>
    private void StartSingleCardDeal(int i, string[] dealCardsValues, bool shouldOpenCards)
    {
        var cardHolderRect = holeCardsImages[i].transform.parent.AsRectTransform();

        cardHolderRect.DOKill();
        holeCardsImages[i].DOKill();

        // Keep the real card hidden until the decoy lands so the two images don't visually overlap.
        holeCardsImages[i].raycastTarget = playerComponent.IsLocalPlayer;
        holeCardsImages[i].sprite = ThemeComponent.CurrentThemeCardBackSprite;
        holeCardsImages[i].color = ColorConstants.ZeroAlphaWhiteColor;

        // The holder is forced to its captured rest pose here, since a previous hand may have left
        // it raised or rotated.
        cardHolderRect.localScale = Vector3.one;
        cardHolderRect.rotation = Quaternion.Euler(holeCardsOriginalRotations[i]);
        cardHolderRect.anchoredPosition = holeCardOriginalPositions[i];
        cardHolderRect.gameObject.SetActive(true);

        if (shouldOpenCards)
        {
            holeCardsFrontFaceStatus[i] = true;
            dealtCards.Add(dealCardsValues[i]);
            if (TableDataManager.IsGameTypeSuperHoldem())
            {
                // not solely a visual aid, cards' set id is useful in comparing specific highlighted cards on netting
                cardBorderHighlights[i].SetCardID(dealCardsValues[i]);
            }
        }

        var decoy = DecoyCardPool.Instance.GetCardFromPool();
        if (decoy == null)
        {
            // Fall back to the instant show path so the deal still resolves.
            UnityLogger.Instance.Log(
                "[DealCardsComponent] DecoyCardPool.GetCardFromPool() returned null -- skipping decoy flight for this card.",
                false);
            // Without a decoy the card is shown straight away through the same completion path, so
            // the deal count still reaches the pool size.
            ShowRealCardInstantly(i, shouldOpenCards, shouldOpenCards ? dealCardsValues[i] : null, OnSingleCardDealComplete);
            return;
        }

        activeDecoys.Add(decoy);
        decoy.transform.SetParent(decoyRenderParent, true);
        decoy.transform.SetAsLastSibling();

        var from = playerComponent.PlayersComponent.transform.position;
        // Visual center of the card image, not its tween anchor.
        var to = GetVisualCenterWorldPosition(holeCardsImages[i].transform.GetRectTransform());

        var backSprite = ThemeComponent.CurrentThemeCardBackSprite;
        var cardIndex = i;

        // The landing callback removes the decoy from activeDecoys itself, so Reset or a new deal
        // only force-returns decoys still flying.
        decoy.PlayFlight(from, to, holeCardsOriginalRotations[i], backSprite, AnimConstants.DealFlightDuration,
            () =>
            {
                activeDecoys.Remove(decoy);
                ShowRealCardInstantly(cardIndex, shouldOpenCards,
                    shouldOpenCards ? dealCardsValues[cardIndex] : null, OnSingleCardDealComplete);
            });
    }

    private void OnSingleCardDealComplete()
    {
        // A decoy that lands after Reset must not advance the count or fire the finished callback
        // for a hand that is gone.
        if (dealingCancelled) return;
        numOfCardsDealtInCurrentDealing += 1;
        // Completion needs one callback per pool image; with a 4-card pool the fourth landing ends
        // the deal animation.
        if (numOfCardsDealtInCurrentDealing >= holeCardsImages.Length)
        {
            isCardsDealAnimationRunning = false;
            OnHoleCardsDealingFinished?.Invoke();
        }
    }

    /// <summary>
    /// Immediate deal path. Used by perf mode (no flight animation). Sets raycastTarget so the
    /// local user can tap the cards.
    /// </summary>
    private void HoleCardsDealing(string[] dealCardsValues, bool shouldOpenCards, int cardsCount)
    {
        // The instant path clears dealtCards itself; the animated path only appends, so it keeps
        // earlier entries until Reset.
        dealtCards.Clear();

        // Only cardsCount images are filled here, while the animated path fills the whole pool;
        // cardsCount must not exceed the pool size.
        for (var i = 0; i < cardsCount; i++)
        {
            holeCardsImages[i].raycastTarget = playerComponent.IsLocalPlayer;
            holeCardsImages[i].sprite = ThemeComponent.CurrentThemeCardBackSprite;
            holeCardsImages[i].color = Color.white;

            if (shouldOpenCards)
            {
                holeCardsFrontFaceStatus[i] = true;
                dealtCards.Add(dealCardsValues[i]);
                holeCardsImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(dealCardsValues[i]);

                if (TableDataManager.IsGameTypeSuperHoldem())
                {
                    // not solely a visual aid, cards' set id is useful in comparing specific highlighted cards on netting
                    cardBorderHighlights[i].SetCardID(dealCardsValues[i]);
                }
            }

            holeCardsImages[i].transform.parent.gameObject.SetActive(true);
        }

        isCardsDealAnimationRunning = false;
    }

    /// <summary>
    /// Is called when cards theme updated for front faces.
    /// </summary>
    public void OnUpdateCardsFrontTheme()
    {
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            // Only face-up cards are repainted, using the id kept on their highlight; a face-up
            // card whose highlight has no id keeps its old sprite.
            if (!holeCardsFrontFaceStatus[i]) continue;
            var id = cardHighlights[i].MyID;
            if (string.IsNullOrEmpty(id)) continue;
            holeCardsImages[i].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(id);
        }
    }

    /// <summary>
    /// Is called when cards theme updated for back faces.
    /// </summary>
    public void OnUpdateCardsBackTheme()
    {
        var cardBackSprite = ThemeComponent.CurrentThemeCardBackSprite;
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            // Back faces are repainted only for cards not flagged face-up, so a theme change never
            // hides a revealed card.
            if (holeCardsFrontFaceStatus[i]) continue;
            holeCardsImages[i].sprite = cardBackSprite;
        }

        // In-flight decoys baked the back sprite at fire time; repaint so the theme flip lands on the flying card too.
        foreach (var decoy in activeDecoys)
        {
            decoy.SetBackSprite(cardBackSprite);
        }
    }

    /// <summary>
    /// Is called when resetting whole thing.
    /// </summary>
    public void Reset()
    {
        // Cancel the deal coroutines and any in-flight visual work from the previous hand
        // before resetting state.
        StopAllCoroutines();
        // The flag blocks any late decoy landing from finishing a deal, and it stays set until the
        // next DealCards clears it.
        dealingCancelled = true;

        foreach (var decoy in activeDecoys)
        {
            decoy.ForceReturnToPool();
        }

        activeDecoys.Clear();

        isInShowdownRevealState = false;
        IsShowdownRevealAnimating = false;
        isCardsDealAnimationRunning = false;
        dealtCards.Clear();
        IsCardsFolded = false;

        var cardBackSprite = ThemeComponent.CurrentThemeCardBackSprite;
        for (var i = 0; i < holeCardsImages.Length; i++)
        {
            holeCardsFrontFaceStatus[i] = false;

            var cardHolderTransform = holeCardsImages[i].transform.parent;
            var cardHolderRectTransform = cardHolderTransform.AsRectTransform();

            cardHolderTransform.DOKill(false);
            holeCardsImages[i].DOKill();

            // Restore the image's rest transform too, so a card still mid-flip does not
            // strand flat/displaced into the next hand's pool.
            SettleHoleCardImage(i);
            holeCardsImages[i].sprite = cardBackSprite;
            holeCardsImages[i].color = Color.white;
            cardHighlights[i].ResetHighlight();
            cardHolderTransform.gameObject.SetActive(false);
            holeCardsImages[i].transform.GetChild(0).gameObject.SetActive(false);
            cardHolderRectTransform.anchoredPosition = holeCardOriginalPositions[i];

            // The eye state list only exists once clicks have been subscribed; an empty list means
            // no per-card state to clear.
            if (cardsEyeIconStatus != null && cardsEyeIconStatus.Count > 0)
            {
                cardsEyeIconStatus[i] = false;
            }

            // Border highlights are reset only for the local player in super hold'em, the only
            // case that uses them per card here.
            if (!playerComponent.IsLocalPlayer || !TableDataManager.IsGameTypeSuperHoldem())
            {
                continue;
            }

            cardBorderHighlights[i].ResetHighlight();
        }

        // The parent gets back the position captured in SetHoleCardsPositionForPlayer, undoing any
        // showdown move.
        holeDealCardsParent.DOKill();
        holeDealCardsParent.anchoredPosition = holeDealCardsParentOriginalPosition;
        holeDealCardsParent.localScale = GetHoleCardsParentScale();
        playerComponent.Reset();
    }

    /// <summary>
    /// Can reveal cards for opponents, upon EyeIcon button clicks
    /// </summary>
    /// <param name="showCardsBean">Cards list to reveal</param>
    public void EyeIconRevealCardsForOpponents(ShowCardsBean showCardsBean)
    {
        if (!gameObject.activeInHierarchy) return;

        // Showdown reveal already fired - the player's cards are on the table. Bail.
        if (isInShowdownRevealState) return;

        var revealedCardsList = new List<string>(showCardsBean.showCardIndexMap.Count);
        foreach (var t in showCardsBean.showCardIndexMap)
        {
            revealedCardsList.Add(Cards.GetFormattedCard(t.card));
        }

        // opponentsDealtCardsBackCount is never assigned in this class, so as written this loop
        // does not run.
        for (var i = 0; i < opponentsDealtCardsBackCount; i++)
        {
            holeCardsImages[i].sprite = ThemeComponent.CurrentThemeCardBackSprite;
            holeCardsImages[i].color = Color.gray;
            holeCardsImages[i].transform.parent.gameObject.SetActive(true);
        }

        if (GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0)
        {
            StartCoroutine(RevealSelectedCardsForOpponentsCoroutine(revealedCardsList, showCardsBean));
        }
        else
        {
            RevealSelectedCardsForOpponents(revealedCardsList, showCardsBean);
        }
    }

    /// <summary>
    /// Is called when hole cards needs reveal.
    /// </summary>
    private void RevealSelectedCardsForOpponents(
        List<string> revealedCardsList, ShowCardsBean showCardsBean)
    {
        for (var i = 0; i < showCardsBean.showCardIndexMap.Count; i++)
        {
            var index = showCardsBean.showCardIndexMap[i].index;
            holeCardsFrontFaceStatus[index] = true;
            var cardSprite = ThemeComponent.GetCurrentThemeCardFrontSprite(revealedCardsList[i]);
            var cardRectTransform = holeCardsImages[index]
                .transform.parent.AsRectTransform();

            // Each shown card is raised by 99 units; this offset is removed only by Reset, which
            // restores the captured holder positions.
            cardRectTransform.anchoredPosition = new Vector2(
                cardRectTransform.anchoredPosition.x,
                cardRectTransform.anchoredPosition.y + 99f);
            holeCardsImages[index].color = Color.white;
            holeCardsImages[index].sprite = cardSprite;
            cardHighlights[index].SetCardID(revealedCardsList[i]);
        }
    }

    /// <summary>
    /// Coroutine for eye reveal
    /// </summary>
    private IEnumerator RevealSelectedCardsForOpponentsCoroutine(
        List<string> revealedCardsList, ShowCardsBean showCardsBean)
    {
        // The reveal waits one ease-in period so the cards are settled before they flip.
        yield return new WaitForSeconds(AnimConstants.easeInSpeed); // Wait for the dealing animation to complete

        for (var i = 0; i < showCardsBean.showCardIndexMap.Count; i++)
        {
            var index = showCardsBean.showCardIndexMap[i].index;
            holeCardsFrontFaceStatus[index] = true;
            cardHighlights[index].SetCardID(revealedCardsList[i]);

            // Cards go up 114 and come down 24 units, leaving each shown card raised by 90.
            StartCoroutine(RotateCardTo90(index, revealedCardsList[i], 114));
            yield return new WaitForSeconds(0.19999999f / showCardsBean.showCardIndexMap.Count);
        }

        for (var i = 0; i < showCardsBean.showCardIndexMap.Count; i++)
        {
            var index = showCardsBean.showCardIndexMap[i].index;
            StartCoroutine(RotateCardTo0(index, 24));
            yield return new WaitForSeconds(0.19999999f / showCardsBean.showCardIndexMap.Count);
        }
    }

    /// <summary>
    /// Can reveal cards for current user, upon EyeIcon button clicks
    /// Animate card reveal for selected cards
    /// </summary>
    public void EyeIconRevealCardsForCurrentUser(List<int> showCardsList)
    {
        if (!gameObject.activeInHierarchy) return;

        // See EyeIconRevealCardsForOpponents for rationale.
        if (isInShowdownRevealState) return;

        for (var i = 0; i < dealtCards.Count; i++)
        {
            // Cards the user has not marked to show are dimmed; the check uses the click-toggled
            // eye state, not showCardsList.
            if (i < 0 || i >= holeCardsImages.Length || cardsEyeIconStatus[i]) continue;
            holeCardsImages[i].color = Color.gray;
        }

        if (GameUtils.GetEaseSpeedInPerformanceMode(1f) > 0f)
        {
            StartCoroutine(RevealSelectedCardsForCurrentUserCoroutine(showCardsList));
        }
        else
        {
            RevealSelectedCardsForCurrentUser(showCardsList);
        }
    }

    /// <summary>
    /// Is called when reveal client shows cards.
    /// </summary>
    private void RevealSelectedCardsForCurrentUser(List<int> showCardsList)
    {
        foreach (var cardIndex in showCardsList)
        {
            var cardSprite = holeCardsImages[cardIndex].sprite;
            var cardRectTransform = holeCardsImages[cardIndex]
                .transform.parent.AsRectTransform();

            // The instant path raises shown cards by 6 units, while the animated path below nets
            // 17 − 9 = 8.
            cardRectTransform.anchoredPosition = new Vector2(
                cardRectTransform.anchoredPosition.x,
                cardRectTransform.anchoredPosition.y + 6f);

            holeCardsImages[cardIndex].color = Color.white;
            holeCardsImages[cardIndex].sprite = cardSprite;
        }
    }

    /// <summary>
    /// Coroutine for reveal of selected cards in user's card holder
    /// </summary>
    private IEnumerator RevealSelectedCardsForCurrentUserCoroutine(List<int> showCardsList)
    {
        yield return new WaitForSeconds(AnimConstants.easeInSpeed); // Wait for the dealing animation to complete

        foreach (var cardIndex in showCardsList)
        {
            // The face comes from the highlight id set at deal time, so only cards dealt face-up
            // have an id to reveal.
            var cardId = cardHighlights[cardIndex].MyID;
            StartCoroutine(RotateCardTo90(cardIndex, cardId, 17));

            yield return new WaitForSeconds(0.19999999f / showCardsList.Count);
        }

        foreach (var cardIndex in showCardsList)
        {
            StartCoroutine(RotateCardTo0(cardIndex, 9));
            yield return new WaitForSeconds(0.19999999f / showCardsList.Count);
        }
    }

    /// <summary>
    /// Is called when rotation of card reaches 90deg.
    /// </summary>
    private IEnumerator RotateCardTo90(int cardKey, string cardId, int shiftCardsUp, float customEaseSpeed = -1f)
    {
        holeCardsImages[cardKey].color = Color.white;
        //Set to back so that we can rotate it later
        holeCardsImages[cardKey].sprite = ThemeComponent.CurrentThemeCardBackSprite;

        var cardHolder = holeCardsImages[cardKey].transform.parent;
        // The flip keeps the current X and Z angles and tweens only Y to -90, at which point the
        // card is edge-on and its face can be swapped unseen.
        var rotationOn0deg = cardHolder.rotation.eulerAngles;

        var cardRectTransform = cardHolder.AsRectTransform();
        var cardCurrentPosition = cardRectTransform.anchoredPosition;
        // -1 means "use the default showdown flip speed"; any other value, including 0, is used as
        // given.
        var rotationSpeed = customEaseSpeed != -1f ? customEaseSpeed : AnimConstants.CardShowDownFlipSpeed;
        cardRectTransform.DOAnchorPos(
            new Vector2(cardCurrentPosition.x, cardCurrentPosition.y + shiftCardsUp), rotationSpeed);

        cardHolder.DOLocalRotate(new Vector3(rotationOn0deg.x, -90f, rotationOn0deg.z),
            rotationSpeed);

        // The wait equals the tween time, so the face swap happens when the card is edge-on.
        yield return new WaitForSeconds(rotationSpeed);

        //Unveil the card face at 90deg rotation of card.
        holeCardsImages[cardKey].sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
    }

    /// <summary>
    /// Is called when rotation of card is reset
    /// </summary>
    private IEnumerator RotateCardTo0(int cardKey, int shiftCardsDown, float customEaseSpeed = -1f, System.Action onComplete = null)
    {
        var cardHolder = holeCardsImages[cardKey].transform.parent;
        var rotationOn90deg = cardHolder.rotation.eulerAngles;

        var cardRectTransform = cardHolder.AsRectTransform();
        var cardCurrentPosition = cardRectTransform.anchoredPosition;
        var rotationSpeed = customEaseSpeed != -1f ? customEaseSpeed : AnimConstants.CardShowDownFlipSpeed;
        cardRectTransform.DOAnchorPos(
            new Vector2(cardCurrentPosition.x, cardCurrentPosition.y - shiftCardsDown), rotationSpeed);
        cardHolder.DOLocalRotate(new Vector3(rotationOn90deg.x, 0f, rotationOn90deg.z),
            rotationSpeed);

        yield return new WaitForSeconds(rotationSpeed);
        
        onComplete?.Invoke();
    }

    public void DisableHighlight()
    {
        foreach(var cardHighlight in cardHighlights)
        {
            cardHighlight.DisableHighlight();
        }
    }

    /// <summary>
    /// World position of the visible center of a UI card slot: the midpoint of its world corners 0 and 2.
    /// </summary>
    private static Vector3 GetVisualCenterWorldPosition(RectTransform rect)
    {
        rect.GetWorldCorners(worldCornersBuffer);
        return (worldCornersBuffer[0] + worldCornersBuffer[2]) * 0.5f;
    }

    /// <summary>
    /// Shows the real card after its decoy landed. Open cards are flipped face up before
    /// <paramref name="onComplete"/> fires; closed cards complete immediately.
    /// </summary>
    private void ShowRealCardInstantly(int index, bool shouldOpenCards, string cardId, System.Action onComplete)
    {
        // Folded user: dimmed gray; otherwise full white.
        holeCardsImages[index].color = IsCardsFolded ? Color.gray : Color.white;

        if (shouldOpenCards)
        {
            cardHighlights[index].SetCardID(cardId);
            StartCoroutine(FlipRevealAfterLanding(index, cardId, onComplete));
        }
        else
        {
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Flips the landed card image back -> front in place (scale X plus trapezoid perspective),
    /// then back to its rest scale.
    /// </summary>
    private System.Collections.IEnumerator FlipRevealAfterLanding(int index, string cardId, System.Action onComplete)
    {
        var cardImage = holeCardsImages[index];
        // The flip returns to the captured rest X scale; the live scale is used only when no rest
        // was captured.
        var originalScaleX = holeCardImageRestScales != null && index < holeCardImageRestScales.Length
            ? holeCardImageRestScales[index].x
            : cardImage.rectTransform.localScale.x;

        var trapezoid = cardImage.GetComponent<UITrapezoid>();
        if (trapezoid == null)
        {
            trapezoid = cardImage.gameObject.AddComponent<UITrapezoid>();
        }

        yield return StartCoroutine(RotateHoleCardImageTo90(index, cardId, CardFlipShiftPixels, trapezoid));
        yield return StartCoroutine(RotateHoleCardImageTo0(index, CardFlipShiftPixels, originalScaleX, trapezoid, onComplete));
    }

    /// <summary>
    /// First half of the image flip: shrinks the image to scale X 0 while raising it and ramping the
    /// perspective, then sets the front face.
    /// </summary>
    private System.Collections.IEnumerator RotateHoleCardImageTo90(int cardKey, string cardId, int shiftCardsUp, UITrapezoid trapezoid)
    {
        var cardImage = holeCardsImages[cardKey];
        cardImage.color = Color.white;
        //Set to back so that we can rotate it later
        cardImage.sprite = ThemeComponent.CurrentThemeCardBackSprite;

        var imageRect = cardImage.rectTransform;
        var flipSpeed = AnimConstants.CardShowDownFlipSpeed;

        trapezoid.perspective = 0f;
        trapezoid.MarkDirty();

        imageRect.DOAnchorPos(
            new Vector2(imageRect.anchoredPosition.x, imageRect.anchoredPosition.y + shiftCardsUp), flipSpeed);
        // Scaling X to 0 stands in for a 90° turn of the image while the holder's rotation is left
        // alone.
        imageRect.DOScaleX(0f, flipSpeed)
            .SetEase(Ease.Linear);
        DOTween.To(() => trapezoid.perspective, value =>
                {
                    trapezoid.perspective = value;
                    trapezoid.MarkDirty();
                }, AnimConstants.DealFlipPerspectiveDuration, flipSpeed)
            .SetEase(Ease.Linear)
            .SetTarget(trapezoid);

        yield return new WaitForSeconds(flipSpeed);

        //Unveil the card face at the edge-on point of the flip.
        cardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
    }

    /// <summary>
    /// Second half of the image flip: grows the image back to <paramref name="originalScaleX"/> while
    /// lowering it and easing the perspective back to 0.
    /// </summary>
    private System.Collections.IEnumerator RotateHoleCardImageTo0(int cardKey, int shiftCardsDown, float originalScaleX, UITrapezoid trapezoid, System.Action onComplete = null)
    {
        var imageRect = holeCardsImages[cardKey].rectTransform;
        var flipSpeed = AnimConstants.CardShowDownFlipSpeed;

        imageRect.DOAnchorPos(
            new Vector2(imageRect.anchoredPosition.x, imageRect.anchoredPosition.y - shiftCardsDown), flipSpeed);
        imageRect.DOScaleX(originalScaleX, flipSpeed)
            .SetEase(Ease.Linear);

        if (trapezoid != null)
        {
            // The perspective jumps to its opposite sign so the second half leans the other way,
            // as a real card turning past edge-on would.
            trapezoid.perspective = -AnimConstants.DealFlipPerspectiveDuration;
            trapezoid.MarkDirty();
            DOTween.To(() => trapezoid.perspective, value =>
                    {
                        trapezoid.perspective = value;
                        trapezoid.MarkDirty();
                    }, 0f, flipSpeed)
                .SetEase(Ease.Linear)
                .SetTarget(trapezoid);
        }

        yield return new WaitForSeconds(flipSpeed);

        // Perspective is forced to exactly 0 after the wait so float remainder from the tween
        // cannot leave a skew on the card.
        if (trapezoid != null)
        {
            trapezoid.perspective = 0f;
            trapezoid.MarkDirty();
        }

        onComplete?.Invoke();
    }

    private string[] GetDebugDealCardValues(int count)
    {
        if (demoDealCardSprites == null || demoDealCardSprites.Length < count)
        {
            UnityLogger.Instance.Log(
                $"[Debug] Need at least {count} demoDealCardSprites (have {demoDealCardSprites?.Length ?? 0}).",
                false);
            return null;
        }

        // Debug card values are the sprite names, so they match only where sprite names are valid
        // card ids for the theme lookup.
        return demoDealCardSprites.Take(count).Select(s => s.name).ToArray();
    }

    public void Debug_DealCardsSelf()
    {
        if (!Application.isPlaying || holeCardsImages == null || holeCardsImages.Length == 0) return;

        var cardValues = GetDebugDealCardValues(holeCardsImages.Length);
        if (cardValues == null) return;

        Data.Instance.enableAnimations = true;
        dealingCancelled = false;
        IsCardsFolded = false;
        UnityLogger.Instance.Log("[Debug] Deal Cards (Self)", false);
        DealCards(cardValues, true, holeCardsImages.Length);
    }

    public void Debug_DealCardsOpponent()
    {
        if (!Application.isPlaying || holeCardsImages == null || holeCardsImages.Length == 0) return;

        Data.Instance.enableAnimations = true;
        dealingCancelled = false;
        IsCardsFolded = false;
        UnityLogger.Instance.Log("[Debug] Deal Cards (Opponent)", false);
        // Opponent debug deals pass null values, which is safe only because closed cards never
        // read dealCardsValues.
        DealCards(null, false, holeCardsImages.Length);
    }
}
