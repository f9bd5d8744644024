/*
 * Spawns one PlayerComponent per seat from a prefab and places each on a seat-holder layout chosen
 * by the player count. Once the local seat is known, it rotates every seat so the list index equal
 * to currentPlayerSeatNumber lands on layout slot 0. It passes table-wide events (local player
 * leaving, avatar and game settings, card theme changes) on to each seat. It also drives shared
 * table UI: the spotlight overlay, the board open cards and pot, the card squeeze panel, the
 * dealer icon and chip-leader ranks. InitializePlayers fills playerComponents and subscribes the
 * theme handlers that OnDestroy removes. The lookups find players by list index, SeatNumber, name
 * or user id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CardSqueeze;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.UI;
using Utils;
using VGExtension;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;

public class PlayersComponent : SerializedMonoBehaviour
{
  /// <summary>
  /// Overlay whose CanvasGroup, Image, starting colour and parent are cached in Awake;
  /// ToggleSpotLightLayer moves it under another parent while shown and back to the cached parent
  /// when hidden.
  /// </summary>
  [SerializeField] private Transform spotLightLayerTransform;
  [Header("Decoy Card Pool")] [SerializeField]
  private DecoyCard decoyCardPrefab;
  [SerializeField]
  private Transform decoyPoolRoot;

  [Header("Settings")]
  [SerializeField] public RectTransform centerPosition;
  [SerializeField] public RectTransform offscreenPosition;
  public GameObject playersHolderGO;
  public GameObject playerComponentPrefab;
  public List<GameObject> seatHolders = new List<GameObject>();

  [Range(2, 8)] public int playersCount = 4;
  [Space] public List<PlayerComponent> playerComponents = new List<PlayerComponent>();
  /// <summary>
  /// Cached so every rearrangement reuses the same 0.25 s wait object.
  /// </summary>
  private WaitForSeconds delayForSittingOnTable = new WaitForSeconds(0.25f);
  [Header("Runtime Variables")] [SerializeField]
  public int currentPlayerSeatNumber = -1;

  [Header("Components")]
  [Header("Card Squeeze Comp")][SerializeField] private CardSqueezeComp cardSqueezeComp;

  [Header("Board Open Card")]
  public OpenCards mainBoardOpenCards;

  public OpenCards secondBoardOpenCards;
  public OpenCards thirdBoardOpenCards;
  public BankChipsComponent bankChipsComponent;

  public ExtraTimerComponent extraTimerComponent;
  [SerializeField] private PreflopExtraTimer preflopExtraTimer;
  [SerializeField] private SplineContainer splineToFollow;
  
  
  public PreflopExtraTimer preflopExtraTimerComponent => preflopExtraTimer;
  private ExtraTimerTagComponent extraTimerTagComponent;
  public HandStrengthMeterPrompt HandStrengthPrompt =>
    TableScope.Require<HandStrengthMeterPrompt>();

    private TableSettingsComponent.AvatarSettingsData tableAvatarSettingsData;

  public System.Action OnSpotLightShow { get; set; }
  public Transform SpotLightLayerTransform => spotLightLayerTransform;
  public Image SpotLightCGImage => spotLightCGImage;
  public ExtraTimerTagComponent ExtraTimerTagComponent => extraTimerTagComponent;

  
  const float scalePlayerUITweenAnimationTime = 0.1f;
  private CanvasGroup spotLightCG;
  private Image spotLightCGImage; 
  private Color startingSpotLightCgImageColor;

 
  /// <summary>
  /// Set on the first InitializePlayers call and never cleared in this class, so seats are spawned
  /// only once per component instance.
  /// </summary>
  private bool alreadyInitPlayersCompInCurrentSession;
  /// <summary>
  /// Picks which board the next ShowBoardCardRank call labels: 0 for main, 1 for second;
  /// ResetBoardCards sets it back to 0.
  /// </summary>
  private int currentBoardHandRankIndex;
  private TableSettingsComponent.GameSettingsData tableGameSettingsData;
  private PlayerComponent currentPlayerComponent;
  private Transform spotLightStartParentTransform;
  public bool IsSpotlightActive => spotLightLayerTransform.gameObject.activeInHierarchy;
  public PlayerComponent CurrentDealer { get; private set; }

  private void Awake()
  {
    // The colour and parent cached here are what ResetSpotLightCG and the hide branch of
    // ToggleSpotLightLayer restore.
    spotLightCG = spotLightLayerTransform.GetComponent<CanvasGroup>();
    spotLightCGImage = spotLightLayerTransform.GetComponent<Image>();
    startingSpotLightCgImageColor = spotLightCGImage.color;
    spotLightStartParentTransform = spotLightLayerTransform.parent;
   
    extraTimerTagComponent = GetComponentInChildren<ExtraTimerTagComponent>();
 
    AppLevelEvents.OnCurrentPlayerLeaveTable += OnCurrentPlayerLeaveTable;
    TableSettingsComponent.OnPlayerAvatarUpdate += OnPlayerAvatarUpdate;
    TableSettingsComponent.OnGameSettingsUpdate += OnGameSettingsUpdate;
    // Static hooks let the card squeeze panel read card back and front sprites from whichever
    // theme is current when it draws.
    CardSqueezeComp.GetCardBackSprite = () => ThemeComponent.CurrentThemeCardBackSprite;
    CardSqueezeComp.GetCardFrontSprite = (string cardID) => ThemeComponent.GetCurrentThemeCardFrontSprite(cardID);
  }

  private void Start()
  {
    // The prefab and root must be set before prewarming so the 12 pooled decoys are created from
    // it.
    DecoyCardPool.Instance.SetPrefabToSpawn(decoyCardPrefab, decoyPoolRoot);
    DecoyCardPool.Instance.EnsurePrewarmed(12);
  }

  private void OnDestroy()
  {
    AppLevelEvents.OnCurrentPlayerLeaveTable -= OnCurrentPlayerLeaveTable;
    TableSettingsComponent.OnPlayerAvatarUpdate -= OnPlayerAvatarUpdate;
    TableSettingsComponent.OnGameSettingsUpdate -= OnGameSettingsUpdate;
    // These two handlers are added in InitializePlayers rather than Awake; removing a handler that
    // was never added is a no-op for C# events.
    ThemeComponent.OnCardFrontThemeUpdate -= OnCardFrontThemeUpdate;
    ThemeComponent.OnCardBackThemeUpdate -= OnUpdateCardsBackTheme;
    DecoyCardPool.Instance.ResetPool();
  }

  private void OnCurrentPlayerLeaveTable()
  {
    for (int i = 0, length = playerComponents.Count; i < length; i++)
    {
      playerComponents[i].OnLocalPlayerLeft();
    }
  }

  private void OnPlayerAvatarUpdate(TableSettingsComponent.AvatarSettingsData avatarSettingsData)
  {
    // When no local player is set, the data is dropped, not stored, so RearrangePlayersSeating can
    // only replay the last update that was actually applied.
    if (avatarSettingsData == null || currentPlayerComponent == null) return;
    tableAvatarSettingsData = avatarSettingsData;
    currentPlayerComponent.SetAvatar(avatarSettingsData.avatarID);
  }

  private void OnGameSettingsUpdate(TableSettingsComponent.GameSettingsData gameSettings)
  {
    if (gameSettings == null)
      return;

    // Stored before the empty check, so settings that arrive before seats exist are still kept.
    tableGameSettingsData = gameSettings;

    if (playerComponents == null || playerComponents.Count == 0)
      return;

    for (int i = 0; i < playerComponents.Count; i++)
    {
      playerComponents[i].OnGameSettingsUpdate(tableGameSettingsData);
    }
    
    // Reached only when at least one player exists, so the stack sound and event do not fire on an
    // empty table.
    UpdateStackFromSettings();
  }

  private void ResetSpotLightCG()
  {
    // Re-enables the CanvasGroup at alpha 0 so the next fade-in starts invisible; the fade's
    // OnComplete turns the CanvasGroup off again.
    spotLightCG.enabled = true;
    spotLightCG.alpha = 0;
    spotLightCGImage.color = startingSpotLightCgImageColor;
  }

  public void PlayersAnteAccumulateAnimation(Sprite chipIcon, System.Action onFinishAction)
  {
    foreach (PlayerComponent p in playerComponents)
    {
      // Only players whose chip UI is active in the hierarchy and who are not sitting out play the
      // ante animation.
      if (p.userChipsComponent.gameObject.activeInHierarchy && p.infoStatusLabel != StatusLabel.Sitout)
      {
        p.AnteAnimation(chipIcon);
      }
    }

    // The finish callback runs after a fixed 0.18 s, whatever the length of the individual ante
    // animations.
    DOVirtual.DelayedCall(0.18f, () => { onFinishAction?.Invoke(); });
  }

  public void ToggleSpotLightLayer(bool toggleValue = true, Transform parentTransform = null)
  {
    if (toggleValue)
    {
      ResetSpotLightCG();

      if (parentTransform != null)
      {
        // Becoming the last sibling makes the overlay draw above the new parent's other UI
        // children; without a parent it stays where it is.
        spotLightLayerTransform.SetParent(parentTransform);
        spotLightLayerTransform.SetAsLastSibling();
      }

      spotLightLayerTransform.gameObject.SetActive(true);
      spotLightCG.DOFade(1, AnimConstants.easeInSpeed).OnComplete(() => { spotLightCG.enabled = false; });
      OnSpotLightShow?.Invoke();
    }
    else
    {
      spotLightLayerTransform.gameObject.SetActive(false);
      // Hiding returns the overlay to the parent cached in Awake so the next show starts from the
      // same place.
      spotLightLayerTransform.SetParent(spotLightStartParentTransform);
      spotLightLayerTransform.SetAsLastSibling();
      ResetSpotLightCG();
    }
  }

  public void RemoveCardsHighlighting()
  {
    foreach (PlayerComponent pc in playerComponents)
    {
      pc.dealCardsComponent?.DisableHighlight();
    }
  }

  public void ResetBoardCards()
  {
    // Reset so the next ShowBoardCardRank labels the main board first.
    currentBoardHandRankIndex = 0;
    mainBoardOpenCards.Reset();
    secondBoardOpenCards.Reset();
    thirdBoardOpenCards.Reset();
    // Each board gets its own slot index: 0 main, 1 second, 2 third.
    mainBoardOpenCards.UpdatePositionOnTheBoard(0);
    secondBoardOpenCards.UpdatePositionOnTheBoard(1);
    thirdBoardOpenCards.UpdatePositionOnTheBoard(2);
    bankChipsComponent.UpdateBoardPotUI();

    Scoped.Get<InfoToastComponent>().DisableToastInfoText();
  }

  public void UpdateBoardPositions()
  {
    int doubleBoardInt = TableDataManager.IsDoubleBoardHand ? 1 : 0;
    // Returns when the pot's board case is past this hand's board count: for a single board, a
    // CurrentBoardCase of 1 or more returns; for a double board, 2 or more.
    if (bankChipsComponent.CurrentBoardCase > doubleBoardInt) return;
    if (TableDataManager.IsDoubleBoardHand)
    {
      bankChipsComponent.UpdateBoardPotUI(1);
      mainBoardOpenCards.UpdatePositionOnTheBoard(0, 1);
      secondBoardOpenCards.UpdatePositionOnTheBoard(1, 1);
    }
    else
    {
      bankChipsComponent.UpdateBoardPotUI();
    }
  }

  public void ResetCurrentPlayer()
  {
    currentPlayerComponent = null;
    // Restores the "no local seat" sentinel that RearrangePlayersSeating checks.
    currentPlayerSeatNumber = -1;
  }

  public void SetCurrentPlayer(PlayerComponent player)
  {
    // A null argument is ignored and the previous current player stays set.
    if (player == null)
      return;

    currentPlayerComponent = player;
    currentPlayerSeatNumber = player.SeatNumber;
  }

 
  public void Debug_DealCardsToAllSeatedPlayers()
  {
    foreach (PlayerComponent p in playerComponents)
    {
      // A player counts as seated only when its activeHolder exists and is active itself.
      if (p == null || p.activeHolder == null)
        continue;

      if (!p.activeHolder.gameObject.activeSelf)
        continue;

      p.dealCardsComponent.SetHoleCardsPositionForPlayer();

      if (p.IsLocalPlayer)
        p.dealCardsComponent.Debug_DealCardsSelf();
      else
        p.dealCardsComponent.Debug_DealCardsOpponent();
    }
  }

  /// <summary>
  /// Initializes the Players and set the Type and Seat Numbers
  /// </summary>
  public void InitializePlayers()
  {
    // Repeat calls do nothing, so the list is not filled twice.
    if (alreadyInitPlayersCompInCurrentSession)
      return;
    
    alreadyInitPlayersCompInCurrentSession = true;
    ToggleSpotLightLayer(false);

    for (int i = 0; i < playersCount; i++)
    {
      PlayerComponent player = Instantiate(playerComponentPrefab, playersHolderGO.transform)
        .GetComponent<PlayerComponent>();
      player.Initialize(i, this);
      // seatHolders is indexed by playersCount - 2, so 2 players uses entry 0 and 8 uses entry 6;
      // child i of that layout is seat i's slot, so it needs at least playersCount children.
      player.transform.position = seatHolders[playersCount - 2].transform.GetChild(i).position;
      player.UpdatePlayerUI(i, playersCount);
      player.ToggleEmptySeatHolder(true);
      player.emptyBtn.onClick.RemoveAllListeners();
      // The lambda captures this iteration's player, so each empty-seat button reserves its own
      // seat.
      player.emptyBtn.onClick.AddListener(() => OnTakeSeatButtonClick(player));
      playerComponents.Add(player);
    }
    
    // Check the new Updated Settings for the Theme 
    ThemeComponent.OnCardFrontThemeUpdate += OnCardFrontThemeUpdate;
    // Subscribed once, behind the init guard, after the seats exist, because both handlers loop
    // over every player's dealCardsComponent.
    ThemeComponent.OnCardBackThemeUpdate += OnUpdateCardsBackTheme;
  }

  public void ShowCardSqueezeComp(string[] cardValues, DealCardsComponent selfPlayerDealCardsComp)
  {
    CardSqueezeComp cardSqueezeCompRef = this.cardSqueezeComp;
    // The deal cards component only acts as a guard here; when it or the panel is missing, nothing
    // is shown.
    if (cardSqueezeCompRef == null || selfPlayerDealCardsComp == null)
      return;

    cardSqueezeCompRef.ShowCardSqueeze(cardValues, true, () => { }, ThemeComponent.CurrentTableSprite); 
  }

  public void HideCardPeakComp()
  {
    CardSqueezeComp cardSqueezeCompRef = this.cardSqueezeComp;
    // Hiding and auto-hide both do nothing unless the squeeze panel is currently visible.
    if (cardSqueezeCompRef == null || !cardSqueezeCompRef.IsCardPanelVisible)
      return;

    cardSqueezeCompRef.HideCardSqueezeComp();
  }
  public void StartCardSqueezeAutoHide(float totalDuration)
  {
    CardSqueezeComp cardSqueezeCompRef = this.cardSqueezeComp;
    if (cardSqueezeCompRef == null || !cardSqueezeCompRef.IsCardPanelVisible)
      return;
    cardSqueezeCompRef.StartAutoHideAfterHalfTimer(totalDuration);
  }

  void OnTakeSeatButtonClick(PlayerComponent player)
  {
    // Blocks a second click before any check or seat request runs.
    player.emptyBtn.DisableDoubleClick();

    // The restriction applies only when CGWC is on and an allow list exists; with a null list any
    // user may take a seat.
    if (TableDataManager.isCGWCEnabled && TableDataManager.cgwcAllowedUsersIds != null &&
        !TableDataManager.cgwcAllowedUsersIds.Contains(TableDataManager.UserId))
    {
      Scoped.Get<GameModal>().RestrictInvalidCGWCUser();
      return;
    }

    // Seats are requested 1-based, so list seat 0 is sent as 1.
    ReserveSeat(player.SeatNumber + 1);
  }

  public void SetChipLeaderRanks(CentrifugeLBBase centrifugeLBBase)
  {
    foreach (var player in playerComponents)
    {
      // TopFive user ids are strings, so the player's numeric id is converted before comparing;
      // players outside the top five get their rank hidden.
      TopFive tp = centrifugeLBBase.TopFive.FirstOrDefault(tp => tp.UserId == player.userId.ToString());
      if (tp != null)
        player.SetChipLeaderRank(tp.Rank);
      else
        player.HideChipLeaderRank();
    }
  }

  public void SetChipLeaderRanks(List<NorneVel.TourneyLobbyEvents.Model.TopRank> tourneyTopRanks)
  {
    foreach (var player in playerComponents)
    {
      // Tourney ranks carry the same id type as the player, so ids are compared directly.
      var tp = tourneyTopRanks.FirstOrDefault(tp => tp.userId == player.userId);
      if (tp != null)
        player.SetChipLeaderRank(tp.rank);
      else
        player.HideChipLeaderRank();
    }
  }

  public void UpdateStackFromSettings()
  {
    // Plays the bet slider sound, then raises OnStackChange for listeners to refresh stacks.
    Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.BetRaiseSlider,true);
    AppLevelEvents.OnStackChange?.Invoke();
  }
  
  void OnUpdateCardsBackTheme()
  {
    for (int i = 0; i < playerComponents.Count; i++)
    {
      playerComponents[i].dealCardsComponent.OnUpdateCardsBackTheme();
    }
  }

  private void OnCardFrontThemeUpdate()
  {
    for (int i = 0; i < playerComponents.Count; i++)
    {
      playerComponents[i].dealCardsComponent.OnUpdateCardsFrontTheme();
    }
  }

  public IEnumerator RearrangePlayersSeating(PlayerComponent chosenPlayer, System.Action onComplete = null, bool isFromInit=false)
  {
    // Replays the last applied avatar data first, even when the method then exits early.
    OnPlayerAvatarUpdate(tableAvatarSettingsData);
    // With no local seat the coroutine ends here and onComplete is never invoked.
    if (currentPlayerSeatNumber == -1) yield break;
    chosenPlayer.SetPlayerState(PlayerComponent.PlayerState.Active);
    foreach (PlayerComponent pc in playerComponents)
    {
      if (pc != chosenPlayer)
      {
        // Every other seat's empty button is disabled and shows the empty label instead of the
        // buy-in label.
        pc.emptyBtn.interactable = false;
        pc.emptyText.SetActive(true);
        pc.buyInText.SetActive(false);
      }
    }

    // Bounds the loops if the list is shorter than playersCount.
    int safeCount = Mathf.Min(playersCount, playerComponents.Count);

    for (int i = 0; i < safeCount; i++)
    {
      // Seats shrink to zero, move, then grow back, so the jump to a new slot is not seen.
      playerComponents[i].transform.DOScale(Vector3.zero, scalePlayerUITweenAnimationTime);
    }
    
    // The 0.25 s pause is skipped when called during initialisation.
    if(!isFromInit) yield return delayForSittingOnTable;

    for (int i = 0; i < safeCount; i++)
    {
      // Rotates indexes so the local seat becomes slot 0: with 6 players and local seat 4, index 4
      // goes to 0, 5 to 1, 0 to 2 (-4 + 6) and 3 to 5 (-1 + 6).
      int newPos = i - currentPlayerSeatNumber;
      if (newPos < 0)
      {
        newPos += playersCount;
      }

      playerComponents[i].GetComponent<RectTransform>().transform.position =
        seatHolders[playersCount - 2].transform.GetChild(newPos).position;
      playerComponents[i].UpdatePlayerUI(newPos, playersCount);
      playerComponents[i].transform.DOScale(Vector3.one, scalePlayerUITweenAnimationTime);
    }

    // Runs as soon as the grow tweens start, not when they finish.
    onComplete?.Invoke();
  }

  public void ShowBoardCardRank(string rank)
  {
    // Only the sentence key is used here.
    var (sentenceKey, strength,filename) = StringUtility.GetFormattedPokerHandStrength(rank);
    float alpha = 0.5f;

    // The first call labels the main board and dims the second to 0.5 alpha, the second call does
    // the reverse, and later calls only raise the index.
    if (currentBoardHandRankIndex == 0)
    {
      mainBoardOpenCards.ShowRank(sentenceKey);
      secondBoardOpenCards.SetAlpha(alpha);
    }

    else if (currentBoardHandRankIndex == 1)
    {
      secondBoardOpenCards.ShowRank(sentenceKey);
      mainBoardOpenCards.SetAlpha(alpha);
    }

    currentBoardHandRankIndex++;
  }

  private bool IsAnimationRequiredCurrentPlayer(PlayerComponent player,int correctPosition)
  {
    Vector3 playerPos =GameUtils.ConvertToWorldPoint(player.GetComponent<RectTransform>());
    Vector3 targetPos =GameUtils.ConvertToWorldPoint(seatHolders[playersCount - 2].transform.GetChild(correctPosition).gameObject.GetComponent<RectTransform>());
    // The 0.1 distance threshold reuses the tween time constant; only a seat farther than that
    // from its target slot needs animating.
    if(Vector3.Distance(playerPos,targetPos)>scalePlayerUITweenAnimationTime)
    {
      var targetKnotIndex =GetKnotIndexFromSpline(targetPos);
      var playerKnotIndex=GetKnotIndexFromSpline(playerPos);
      // Passes the two nearest knot indexes and the total knot count to decide which way along the
      // spline is shorter.
      float middle =GameUtils.CountElementsInRange(playerKnotIndex,targetKnotIndex, splineToFollow.Splines[0].Knots.Count());
      ReverseSplineFlowIfNeeded(middle);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Returns the knot nearest to a screen-space position; each knot is turned from spline-local to
  /// world space, then to screen space through Camera.main. With no knots it returns -1.
  /// </summary>
  private int GetKnotIndexFromSpline(Vector3 position)
  {
    int closestKnotIndex = -1;
    float closestDistance = Mathf.Infinity;
    List<BezierKnot> knots = splineToFollow.Splines[0].Knots.ToList();
    for (int index =0;index<knots.Count;index++)
    { 
      Vector3 knotPositionInLocalSpace =knots[index].Position;
      
      Vector3 knotPositionInWorldSpace = splineToFollow.transform.TransformPoint(knotPositionInLocalSpace);
      Vector3 knotPositionInScreenSpace = Camera.main.WorldToScreenPoint(knotPositionInWorldSpace);

      float distance = Vector3.Distance(position, knotPositionInScreenSpace);
      if (distance < closestDistance)
      {
        closestDistance = distance;
        closestKnotIndex = index;
      }
    }

    return closestKnotIndex;
  }
  
  private void ReverseSplineFlowIfNeeded(float count)
  {
    // Integer division: with 7 knots the limit is 3, so a count above 3 reverses the spline's
    // flow.
    if (count> splineToFollow.Splines[0].Knots.Count()/2)
    {
      splineToFollow.ReverseFlow(0);
    }
  }

  public void UpdateDealerIconBlock(int playerSeatNumber)
  {
    // Matches on SeatNumber, not list index; CurrentDealer changes only when a player is found,
    // otherwise the miss is logged.
    PlayerComponent p = GetPlayerBySeatNo(playerSeatNumber);
    if (p != null)
    {
      p.ShowDealerIcon(playerComponents.Count);
      CurrentDealer = p;
    }
    else
    {
      UnityLogger.Instance.Log($"Class: {GetType().Name}>> Player Instance is null,seatNum: {playerSeatNumber},Players Count: {playerComponents.Count}");
    }
  }

  public void ReserveSeat(int seatId)
  {
    // OnTakeSeatButtonClick passes SeatNumber + 1, so seat ids here are 1-based.
    ReserveSeatHandler.ReserveSeat(seatId, true);
  }

  public PlayerComponent GetCurrentPlayerComponent()
  {
    return currentPlayerComponent;
  }

  public PlayerComponent GetPlayerComponent(string userName)
  {
    // Case-insensitive ordinal match on infoUsername; returns the first match or null.
    return playerComponents.FirstOrDefault(p =>
      string.Equals(p.infoUsername, userName, System.StringComparison.OrdinalIgnoreCase));
  }

  public PlayerComponent GetPlayerComponent(int seatId)
  {
    // Looks up by list index, not SeatNumber; indexes out of range give null.
    if (seatId >= 0 && seatId < playerComponents.Count())
    {
      return playerComponents[seatId];
    }
    else
    {
      return null;
    }
  }

  public PlayerComponent GetPlayerBySeatNo(int seatno)
  {
    return playerComponents.FirstOrDefault(p => p.SeatNumber == seatno);
  }

  public PlayerComponent GetPlayerByName(string userName)
  {
    // be careful with the use of this you have also use way to handle the GC Memory increasing 
    return playerComponents.FirstOrDefault(p =>
      string.Equals(p.infoUsername, userName, System.StringComparison.OrdinalIgnoreCase));
  }
  public PlayerComponent GetPlayerByUserId(int userId)
  {
    // Uses GameState's player list to turn the user id into a 1-based seatId, then into a list
    // index; entries out of range are skipped and the search continues.
    foreach (var playerBean in GameState.GetPlayerList())
    {
      if (playerBean.userId != userId)
        continue;

      int seatIndex = playerBean.seatId - 1;

      // Safe bounds check
      if (seatIndex < 0 || seatIndex >= playerComponents.Count)
        continue;

      var playerComponent = playerComponents[seatIndex];
      if (playerComponent != null)
      {
        return playerComponent;
      }
    }

    return null;
  }


  public void RefreshStatsData(bool isSetFromDropdown = false)
  {
    foreach (PlayerComponent p in playerComponents)
    {
      p.RefreshStats(isSetFromDropdown);
    }
  }

  public void RefreshNotes()
  {
    foreach (PlayerComponent p in playerComponents)
    {
      p.RefreshNotes();
    }
  }

  public void ToggleEmojis(bool isActive)
  {
    foreach (PlayerComponent p in playerComponents)
    {
      // The second argument is true only for the player whose infoUsername exactly matches the
      // table's user name (case-sensitive).
      p.emojiButtonComponent.SetEmojiButtonOrientation(isActive, p.infoUsername == TableDataManager.UserName);
    }
  }

  public PlayerStatsObject GetPlayerStatsObject(int userId)
  {
    foreach (PlayerComponent p in playerComponents)
    {
      if (p.userId == userId)
      {
        return p.playerStatsHandler.stats;
      }
    }

    // Returns a new PlayerStatsObject instead of null when no seated player has this id.
    return new PlayerStatsObject();
  }
}
