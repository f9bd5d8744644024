/*
 * Boots the table client. Awake applies process-wide settings and waits for the build config to
 * load. Init then sets up logging, fills shared table state from command-line arguments and the
 * credentials asset, and starts table setup and theme loading. Table setup runs through InitTable,
 * which is handed to TableSettingsComponent as a callback; it starts the client connection on a
 * worker thread and, on success, returns to the main thread to raise the table-initialized event.
 * Much of this state lives in static holders such as TableEventHandler.GameState and
 * TableDataManager, so OnDestroy resets them.
 */
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using ElveFen.Localisation;
using DG.Tweening;
using PBClient;
using NorneVel.TableEvents.Enums;
using PBNamedPipe;
using PimDeWitte.UnityMainThreadDispatcher;
using Sentry;
using UnityEngine;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using _PROJECT_NEW.Scripts.UnityUtils;

public class AppInitializer : MonoBehaviour
{
    private const float MonitorInfoReportDelay = 1.5f;

    /// <summary>
    /// Addressable path of the IngameDebugConsole prefab, loaded when the debug log level is enabled.
    /// </summary>
    public const string DebugConsoleAddress = "Debug/IngameDebugConsole";

    [SerializeField] private FPSDisplayManager fPSDisplayManager;
    public CredentialsSO UserCredentials;

    [SerializeField]
    private LocaleTextStyleOverridesConfig textStyleOverrides;
    
    /// <summary>
    /// Starts true, but Init overwrites it in both branches before the FPS display and logger read
    /// it; PrintLog uses it to choose between console output and Sentry breadcrumbs.
    /// </summary>
    private bool debugLogsEnabled = true;

    private void Awake()
    {
        SetupRunSettings();
        // Init runs only from this callback, so nothing in it reads the build config before
        // loading has finished.
        BuildConfigInitializer.LoadConfig(() =>
        {
            Init();
        });
    }

    private void SetupRunSettings()
    {
        // Unity ignores targetFrameRate while vSyncCount is nonzero, so vSync is turned off for
        // the 60 fps cap below to take effect.
        QualitySettings.vSyncCount = 0;
        // Invariant culture keeps number and date text independent of the machine locale, so 1.5
        // is never written or parsed as 1,5. The default-thread settings cover threads created
        // later, and the two lines after them cover the current thread.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        DOTween.useSmoothDeltaTime = true;
        Application.targetFrameRate = 60;
        LocalisationServices.Configure(AddressablesAssetLoader.Shared, UnityLogger.Instance);
        LocalisationServices.SetTextStyleOverrides(textStyleOverrides);
        SyteNia.LanguageModule.SetLanguage(SyteNia.LanguageModule.GetCurrentLanguage);
    }

    private void Init()
    {
        // Debug builds shut Sentry down; they also force logs on, so PrintLog prints to the
        // console instead of adding breadcrumbs.
        if (Debug.isDebugBuild)
        {
            SentrySdk.Close();
        }

        if (BuildConfigInitializer.CurrentBuildConfig.isDebugLogEnabled || Debug.isDebugBuild)
        {
            EnableLogs();
        }
        else
        {
            DisableLogs();
        }
        
        fPSDisplayManager.Init(debugLogsEnabled);
        
        UnityLogger.Instance.InitLogger(debugLogsEnabled);
        
        // Filled only when empty, so connection params already set in GameState take precedence
        // over the command-line and credentials defaults.
        if (TableEventHandler.GameState.RoomConnectionParams == null)
        {
            TableEventHandler.GameState.RoomConnectionParams = CliArgs.GetConnectionParams(UserCredentials.serverIP, UserCredentials.roomName);
        }
        
        // InitTable is passed as the callback and reads RoomConnectionParams, so the assignment
        // above has to come first.
        TableSettingsComponent.InitDefaultTableSettings(InitTable);
        TableEventHandler.GameState.TableSize = CliArgs.GetTableSizeParams();
        TableDataManager.LobbyId = (LobbyId)CliArgs.GetLobbyIdParams();
        // A substring test, so any theme value that includes desk-kpoker switches the table to
        // K-Poker mode.
        TableDataManager.IsKPoker = CliArgs.GetThemeParams().Contains("desk-kpoker");

        GetResponsibleGamingData();

        // On a reload, the theme already chosen is re-applied instead of loading the one named on
        // the command line.
        if (TableEventHandler.GameState.isSceneReloading)
        {
            ThemeComponent.InvokeCurrentTableTheme();
        }
        else
        {
            ThemeComponent.LoadTableTheme(null, CliArgs.GetThemeParams());
        }
    }

    private void GetResponsibleGamingData()
    {
        // The ban flag and black-hours window always overwrite the values held in
        // ResponsibleGamingData. The object is created only when absent, so its other fields
        // survive.
        var isBanned = CliArgs.IsStateBanned();
        if (TableDataManager.ResponsibleGamingData == null)
        {
            TableDataManager.ResponsibleGamingData = new ResponsibleGamingData();
        }
        TableDataManager.ResponsibleGamingData.IsStateBanned = isBanned;
        
        var startTime = CliArgs.GetBlackHoursStartTime();
        var endTime = CliArgs.GetBlackHoursEndTime();
        
        if (TableDataManager.ResponsibleGamingData == null)
        {
            TableDataManager.ResponsibleGamingData = new ResponsibleGamingData();
        }

        TableDataManager.ResponsibleGamingData.RgBlackHours = new AppStaticConfig.RGBlackHours
        {
            StartTime = startTime,
            EndTime = endTime
        };
    }

    /// <summary>
    /// Public, so other code can switch logging on later; even then, the debug console is withheld
    /// in the prod environment.
    /// </summary>
    public void EnableLogs()
    {
        debugLogsEnabled = true;

        LoadDebugConsole();
    }

    private void LoadDebugConsole()
    {
        if (CliArgs.GetAppEnvironment() == AppEnvironment.prod) return;

        // Loads asynchronously, and a null prefab is ignored, so a missing console asset leaves
        // the app running without it.
        AddressablesAssetLoader.Shared.Load<GameObject>(DebugConsoleAddress, (prefab, _) =>
        {
            if (prefab != null)
            {
                Instantiate(prefab);
            }
        });
    }
    
    private void DisableLogs()
    {
        debugLogsEnabled = false;
    }
    
    private void PrintLog(object message)
    {
        // The timestamp uses local time to the millisecond. With logs off, the message goes to
        // Sentry as a breadcrumb instead, and a failure there is logged rather than thrown.
        string stampedMessage = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss:fff}] {message}";
        
        if (debugLogsEnabled)
        {
            print(stampedMessage);
        }
        else
        {
            try
            {
                  SentrySdk.AddBreadcrumb(stampedMessage);
            }
            catch(Exception ex)
            {
               UnityLogger.Instance.Error("Error in AddBreadcrumb  : "+ex.Message);
            }
        }
    }
    
    private void OnDestroy()
    {
        // Table state lives in static holders that outlast this object, so it is cleared here and
        // TableInitialised is set back to false for whatever loads next.
        TableSettingsComponent.Reset();
        TableDataManager.Reset();
        TableEventHandler.GameState.ResetData();
        TableEventHandler.GameState.TableInitialised = false;
    }

    private void InitTable()
    {
        var appVersion = Application.version;
        UnityLogger.Instance.Log($"Table is running on version : {appVersion} in {CliArgs.GetAppEnvironment()} mode");
        
        TableDataManager.RoomName = TableEventHandler.GameState.RoomConnectionParams.RoomName;
        // Room id and room name end up with the same value.
        TableDataManager.RoomId = TableDataManager.RoomName;
        TableDataManager.IsSuspectedFraud = CliArgs.IsSuspectedFraud();
        var pipeName = CliArgs.GetPipeName();

        // With no pipe name, the room name built from the command line and credentials asset is
        // used as the pipe name.
        if (string.IsNullOrEmpty(pipeName))
        {
            var roomConnectionParams =
                CliArgs.GetConnectionParams(UserCredentials.serverIP, UserCredentials.roomName);
            UnityLogger.Instance.LogWithFunctionName("Pipe name is empty, initializing client pipe with roomName instead " + roomConnectionParams.RoomName + ", pipeName: " + pipeName);
            pipeName = roomConnectionParams.RoomName;
        }
        
        // These values are read into locals on the main thread, so the worker thread below uses
        // only the locals, not GameState or this Unity object.
        var connectionParams = TableEventHandler.GameState.RoomConnectionParams;
        var capturedPipeName = pipeName;

        // Handlers are resolved and registered on the main thread before the worker starts;
        // OnTableInitialized calls ReapplyPBClientRegistration once Init has completed.
        var pipeMessageHandler = AppDI.Resolve<IPipeMessageHandler>();
        var eventResponseHandler = Scoped.Get<EventResponseHandler>();
        EventResponseHandler.OnRegisteredWithPBClient(eventResponseHandler);

        var initTask = Task.Run(() =>
        {
            PBClientApplication.Instance.Init(
                connectionParams,
                capturedPipeName,
                pipeMessageHandler,
                eventResponseHandler
            );
        });
        // Exactly one of the two continuations runs. A fault logs the innermost exception's
        // message; success dispatches OnTableInitialized back to the Unity main thread, because
        // the continuation itself runs on a pool thread.
        initTask.ContinueWith(t =>
        {
            UnityLogger.Instance.Error("Error in client initialization : " + t.Exception?.GetBaseException().Message);
        }, TaskContinuationOptions.OnlyOnFaulted);
        initTask.ContinueWith(_ =>
        {
            return UnityMainThreadDispatcher.Dispatch(OnTableInitialized);
        }, TaskContinuationOptions.OnlyOnRanToCompletion);
    }

    private void OnTableInitialized()
    {
        // Runs on the main thread after PBClientApplication.Init has returned; registration is
        // reapplied before the bridge event announces that the table is ready.
        EventResponseHandler.ReapplyPBClientRegistration();
        UnityLogger.Instance.Log("Initializing table with " + TableEventHandler.GameState.RoomConnectionParams);
        BridgeEventManager.SendTableInitializedEvent();
    }
}
