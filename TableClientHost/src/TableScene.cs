using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using Kirurobo;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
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
        /// <param name="credentials">The scene's credentials asset (the fallback server address and
        /// room when the command line has none); an empty one when null.</param>
        public static void Load(CredentialsSO credentials = null)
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

            PlayersComponent players = SceneObjects.Add<PlayersComponent>(SceneObjects.Child(table, "Players"));
            PlayerButtonsController playerButtons = SceneObjects.Add<PlayerButtonsController>(SceneObjects.Child(table, "PlayerButtons"));
            TableComponentAnim tableAnim = SceneObjects.Add<TableComponentAnim>(SceneObjects.Child(table, "TableComponentAnim"));
            TableOptionsController tableOptions = SceneObjects.Add<TableOptionsController>(SceneObjects.Child(table, "TableOptions"));
            SceneObjects.Add<EventResponseHandler>(SceneObjects.Child(table, "EventResponseHandler"),
                ("nativeOverlayManager", SceneObjects.Add<NativeOverlayManager>(SceneObjects.Child(table, "NativeOverlayManager"))),
                ("playerButtonsController", playerButtons),
                ("playersComponent", players),
                ("bankChipsComponent", SceneObjects.Add<BankChipsComponent>(SceneObjects.Child(table, "BankChips"))),
                ("tableOptionsController", tableOptions),
                ("loaderComponent", loader),
                ("splashThePotComponent", SceneObjects.Add<SplashThePotComponent>(SceneObjects.Child(table, "SplashThePot"))),
                ("tableComponentAnim", tableAnim));
            SceneObjects.Add<ScriptReferenceManager>(SceneObjects.Child(table, "ScriptReferenceManager"),
                ("playersComponent", players),
                ("playerButtonsController", playerButtons),
                ("tableComponentAnim", tableAnim));

            // The start script, last in the scene.
            GameObject initializer = SceneObjects.Root("AppInitializer");
            GameObject fps = SceneObjects.Child(initializer, "FPSDisplay");
            SceneObjects.Add<AppInitializer>(initializer,
                ("fPSDisplayManager", SceneObjects.Add<FPSDisplayManager>(fps, ("fpsText", SceneObjects.Text(fps, "FPSText")))),
                ("UserCredentials", credentials ?? SceneObjects.Asset<CredentialsSO>()),
                ("textStyleOverrides", SceneObjects.Asset<LocaleTextStyleOverridesConfig>(("overrides", new System.Collections.Generic.List<LocaleTextStyleOverridesConfig.LanguageOverrideEntry>()))));

            SceneObjects.ActivateRoots();
        }
    }
}
