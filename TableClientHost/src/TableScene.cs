using System.Collections.Generic;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using Kirurobo;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Utils;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TableClientHost
{
    /// <summary>
    /// The table scene as the engine would load it: the objects the start chain reaches, with
    /// their serialized fields. Each root is built inactive and activated once filled in, so the
    /// engine sends Awake/OnEnable to components whose fields are already set; Start and Update
    /// follow on the frame loop.
    /// </summary>
    public static class TableScene
    {
        /// <summary>
        /// Holds the credentials that the sceneLoaded handler rebuilds with. Once set, it also
        /// keeps Load from adding that handler a second time.
        /// </summary>
        private static CredentialsSO sceneCredentials;

        /// <summary>Builds the scene now, and again on each scene load, as the engine does.</summary>
        /// <param name="credentials">The scene's credentials asset (the fallback server address and
        /// room when the command line has none); an empty one when null.</param>
        public static void Load(CredentialsSO credentials = null)
        {
            // This test runs before the field is set below, so the handler is added on the first
            // Load. The handler reads the field at each scene load rather than a captured value,
            // so a later Load's credentials serve every later rebuild.
            if (sceneCredentials == null) SceneManager.sceneLoaded += (scene, mode) => Build(sceneCredentials);
            sceneCredentials = credentials ?? SceneObjects.Asset<CredentialsSO>();
            // This first build is called directly, because the handler above only fires for scene
            // loads that come after it was added.
            Build(sceneCredentials);
        }

        /// <summary>
        /// Every root below starts inactive, and nothing wakes until ActivateRoots at the end. That
        /// lets components on different roots be wired to each other in any order.
        /// </summary>
        private static void Build(CredentialsSO credentials)
        {
            // Composition roots: the app scope holds the app-wide services, the table scope is its child.
            GameObject appScopeObject = SceneObjects.Root("AppScope");
            AppScope appScope = SceneObjects.Add<AppScope>(appScopeObject, ("isRoot", true));
            GameObject tableScopeObject = SceneObjects.Root("TableScope");
            SceneObjects.Add<TableScope>(tableScopeObject, ("parentScope", appScope));

            // App-wide scene singletons.
            GameObject window = SceneObjects.Root("WindowController");
            SceneObjects.Add<UniWindowController>(window);
            SceneObjects.Add<WindowController>(window);

            GameObject sound = SceneObjects.Root("SoundComponent");
            SceneObjects.Add<AudioSource>(sound);
            SceneObjects.Add<SoundComponent>(sound, ("soundFileSO", SceneObjects.Asset<SoundFileSO>()));

            GameObject notification = SceneObjects.Root("GenericNotification");
            SceneObjects.Add<GenericNotificationComponent>(notification,
                ("notificationPanel", SceneObjects.Child(notification, "NotificationPanel").AddComponent<RectTransform>()),
                ("notificationText", SceneObjects.Text(notification, "NotificationText")),
                ("titleTextField", SceneObjects.Text(notification, "TitleText")),
                ("closeButton", SceneObjects.Child(notification, "CloseButton").AddComponent<Button>()),
                ("loaderUI", SceneObjects.Add(SceneObjects.Child(notification, "LoaderUI"), "UnityEngine.UI.RoundedLoaderUI")));

            // The table.
            GameObject table = SceneObjects.Root("Table");
            SceneObjects.Add<Data>(SceneObjects.Child(table, "Data"));

            GameObject loaderObject = SceneObjects.Child(table, "LoaderCanvas");
            loaderObject.AddComponent<Canvas>();
            loaderObject.AddComponent<CanvasGroup>();
            LoaderComponent loader = SceneObjects.Add<LoaderComponent>(SceneObjects.Child(table, "Loader"),
                ("loaderObject", loaderObject),
                ("logoRectTransform", SceneObjects.Child(loaderObject, "Logo").AddComponent<RectTransform>()),
                ("contentHolderCG", SceneObjects.Child(loaderObject, "Content").AddComponent<CanvasGroup>()),
                ("loaderStatusText", SceneObjects.Text(loaderObject, "StatusText")),
                ("LottiePlayerText", SceneObjects.Child(loaderObject, "LoadingText").AddComponent<SkottiePlayerV2>()));

            GameObject spotLight = SceneObjects.Child(table, "SpotLightLayer");
            spotLight.AddComponent<CanvasGroup>();
            spotLight.AddComponent<Image>();
            // The players, player buttons and table animation components are kept in locals
            // because the same instances go to both EventResponseHandler and
            // ScriptReferenceManager. Adding them a second time would hand those two different
            // components.
            PlayersComponent players = Players(table, spotLight);
            PlayerButtonsController playerButtons = SceneObjects.Add<PlayerButtonsController>(SceneObjects.Child(table, "PlayerButtons"));
            TableComponentAnim tableAnim = SceneObjects.Add<TableComponentAnim>(SceneObjects.Child(table, "TableComponentAnim"));
            TableOptionsController tableOptions = SceneObjects.Add<TableOptionsController>(SceneObjects.Child(table, "TableOptions"));
            // NativeOverlayManager, BankChipsComponent and SplashThePotComponent are created
            // inside the argument list because nothing else here refers to them.
            SceneObjects.Add<EventResponseHandler>(SceneObjects.Child(table, "EventResponseHandler"),
                ("nativeOverlayManager", SceneObjects.Add<NativeOverlayManager>(SceneObjects.Child(table, "NativeOverlayManager"))),
                ("playerButtonsController", playerButtons),
                ("playersComponent", players),
                ("bankChipsComponent", BankChips(table)),
                ("tableOptionsController", tableOptions),
                ("loaderComponent", loader),
                ("splashThePotComponent", SceneObjects.Add<SplashThePotComponent>(SceneObjects.Child(table, "SplashThePot"))),
                ("tableComponentAnim", tableAnim));
            // The table's event handlers and panels that table init reaches.
            SceneObjects.Add<Game>(SceneObjects.Child(table, "Game"));
            SceneObjects.Add<SeatInfo>(SceneObjects.Child(table, "SeatInfo"));
            SceneObjects.Add<GameModal>(SceneObjects.Child(table, "GameModal"));
            SceneObjects.Add<HoleCards>(SceneObjects.Child(table, "HoleCards"));
            SceneObjects.Add<BoardCards>(SceneObjects.Child(table, "BoardCards"));
            SceneObjects.Add<UserAction>(SceneObjects.Child(table, "UserAction"));
            SceneObjects.Add<Chips>(SceneObjects.Child(table, "Chips"));
            SceneObjects.Add<Messages>(SceneObjects.Child(table, "Messages"));
            SceneObjects.Add<Winner>(SceneObjects.Child(table, "Winner"));
            SceneObjects.Add<Emoji>(SceneObjects.Child(table, "Emoji"));
            SceneObjects.Add<PlayerSeatingControl>(SceneObjects.Child(table, "PlayerSeatingControl"));
            SceneObjects.Add<TournamentEvents>(SceneObjects.Child(table, "TournamentEvents"));
            SceneObjects.Add<OffloadChipsComponent>(SceneObjects.Child(table, "OffloadChips"));
            SceneObjects.Add<HudStatsView>(SceneObjects.Child(table, "HudStats"));
            SceneObjects.Add<GameTableRulesComponent>(SceneObjects.Child(table, "GameTableRules"));
            SceneObjects.Add<EmojiPanelComponent>(SceneObjects.Child(table, "EmojiPanel"));
            SceneObjects.Add<HandHistoryMenu>(SceneObjects.Child(table, "HandHistoryMenu"));
            SceneObjects.Add<TableMenuIcons>(SceneObjects.Child(table, "TableMenuIcons"));
            SceneObjects.Add<TableChipButtons>(SceneObjects.Child(table, "TableChipButtons"));
            SceneObjects.Add<TableOverlayButtons>(SceneObjects.Child(table, "TableOverlayButtons"));
            SceneObjects.Add<TitlebarFallbackMenu>(SceneObjects.Child(table, "TitlebarFallbackMenu"));
            SceneObjects.Add<FraudComp.FraudHandlingComp>(SceneObjects.Child(table, "FraudHandling"));
            GameObject leaderboardIcon = SceneObjects.Child(table, "LeaderboardIconBG");
            leaderboardIcon.AddComponent<Image>();
            LeaderBoardGamification leaderboard = SceneObjects.Add<LeaderBoardGamification>(SceneObjects.Child(table, "LeaderBoardGamification"),
                ("leaderboardIconBG", (RectTransform)leaderboardIcon.transform));
            SceneObjects.Add<ScriptReferenceManager>(SceneObjects.Child(table, "ScriptReferenceManager"),
                ("LeaderBoardGamification", leaderboard),
                ("playersComponent", players),
                ("playerButtonsController", playerButtons),
                ("tableComponentAnim", tableAnim));

            // The start script, last in the scene.
            GameObject initializer = SceneObjects.Root("AppInitializer");
            GameObject fps = SceneObjects.Child(initializer, "FPSDisplay");
            SceneObjects.Add<AppInitializer>(initializer,
                ("fPSDisplayManager", SceneObjects.Add<FPSDisplayManager>(fps, ("fpsText", SceneObjects.Text(fps, "FPSText")))),
                ("UserCredentials", credentials),
                ("textStyleOverrides", SceneObjects.Asset<LocaleTextStyleOverridesConfig>(("overrides", new List<LocaleTextStyleOverridesConfig.LanguageOverrideEntry>()))));

            // This must stay last. Activating any earlier would send Awake/OnEnable to components
            // whose serialized fields or cross references are not yet set.
            SceneObjects.ActivateRoots();
        }

        /// <summary>The seats: one layout per table size from 2 to 8 seats, and the seat prefab.</summary>
        private static PlayersComponent Players(GameObject table, GameObject spotLight)
        {
            GameObject playersObject = SceneObjects.Child(table, "Players");
            var seatHolders = new List<GameObject>();
            // This makes seven layouts, Seats2 to Seats8, so seatHolders[size - 2] is the layout
            // for that size. For example, index 4 is the six-seat layout with Seat0 to Seat5.
            // There are 35 seat objects in all.
            for (int size = 2; size <= 8; size++)
            {
                GameObject layout = SceneObjects.Child(playersObject, "Seats" + size);
                for (int seat = 0; seat < size; seat++) SceneObjects.Child(layout, "Seat" + seat);
                seatHolders.Add(layout);
            }
            GameObject seatPrefab = SceneObjects.Prefab("Player");
            SceneObjects.Add<_PROJECT_NEW.Components.Player_Component.PlayerComponent>(seatPrefab,
                ("dealCardsComponent", DealtCards(seatPrefab)));
            return SceneObjects.Add<PlayersComponent>(playersObject,
                ("mainBoardOpenCards", BoardCards(table, "MainBoard")),
                ("secondBoardOpenCards", BoardCards(table, "SecondBoard")),
                ("thirdBoardOpenCards", BoardCards(table, "ThirdBoard")),
                ("spotLightLayerTransform", spotLight.transform),
                ("playersHolderGO", SceneObjects.Child(playersObject, "PlayersHolder")),
                ("playerComponentPrefab", seatPrefab),
                ("seatHolders", seatHolders));
        }

        /// <summary>A board: three flop cards, the turn and the river.</summary>
        private static OpenCards BoardCards(GameObject table, string name)
        {
            GameObject board = SceneObjects.Child(table, name);
            // The three arrays run in step: index i of each refers to the same Flop card. The turn
            // and river get only a RectTransform, with no image or highlight.
            var flop = new RectTransform[3];
            var flopImages = new Image[3];
            var flopHighlights = new CardHighlight[3];
            for (int i = 0; i < flop.Length; i++)
            {
                GameObject card = SceneObjects.Child(board, "Flop" + i);
                // The cast comes before any UI component is added to the card, so it throws
                // InvalidCastException unless Child already gives the card a RectTransform.
                flop[i] = (RectTransform)card.transform;
                flopImages[i] = card.AddComponent<Image>();
                flopHighlights[i] = SceneObjects.Part<CardHighlight>(card, "Highlight");
            }
            return SceneObjects.Part<OpenCards>(board, "OpenCards", ("flopCards", flop), ("flopCardImages", flopImages), ("flopCardHighlights", flopHighlights),
                ("turnCard", (RectTransform)SceneObjects.Child(board, "Turn").transform),
                ("riverCard", (RectTransform)SceneObjects.Child(board, "River").transform));
        }

        /// <summary>A seat's hole cards: for each game, a holder with one card per hole card.</summary>
        private static DealCardsComponent DealtCards(GameObject seat)
        {
            var parents = new Dictionary<GameId, RectTransform>();
            var cards = new Dictionary<GameId, List<Image>>();
            GameObject holder = SceneObjects.Child(seat, "HoleCards");
            // Both dictionaries get a key for every GameId value, so a lookup by any game finds a
            // holder and a list.
            foreach (GameId game in System.Enum.GetValues<GameId>())
            {
                GameObject gameCards = SceneObjects.Child(holder, game.ToString());
                parents[game] = (RectTransform)gameCards.transform;
                cards[game] = new List<Image>();
                // Each game's card count comes from Cards.GetNumberOfCards. A count of zero or
                // less leaves that game's holder without cards and its list empty, while a
                // four-card game gets Card0 to Card3.
                for (int i = 0; i < Cards.GetNumberOfCards((int)game); i++)
                {
                    // A card: its holder with the highlight, the card image, and the image's face.
                    GameObject cardHolder = SceneObjects.Child(gameCards, "Card" + i);
                    SceneObjects.Add<CardHighlight>(cardHolder);
                    GameObject image = SceneObjects.Child(cardHolder, "Image");
                    SceneObjects.Child(image, "Face");
                    // The list keeps the inner Image, not the holder that carries the
                    // CardHighlight.
                    cards[game].Add(image.AddComponent<Image>());
                    image.AddComponent<Button>();
                }
            }
            return SceneObjects.Part<DealCardsComponent>(seat, "DealCards", ("holeCardsForAllGameIds", cards), ("holeCardsParentForAllGameIds", parents));
        }

        private static BankChipsComponent BankChips(GameObject table)
        {
            GameObject bankChips = SceneObjects.Child(table, "BankChips");
            GameObject totalPot = SceneObjects.Child(bankChips, "TotalPot");
            totalPot.AddComponent<HorizontalLayoutGroup>();
            return SceneObjects.Add<BankChipsComponent>(bankChips, ("totalPotAmount", SceneObjects.Text(totalPot, "TotalPotAmount")));
        }
    }
}
