// Starts the bridge process. Arguments are key=value pairs under the LobbyPipeConstants names:
// username, fbToken, sessionId, pipeName (the lobby pipe), serverIp (main lobby "host:port"),
// tourneyServerIp (comma separated), workingDomain, urlsToReplace, tlsDomains (comma separated),
// skipMainLobbyConnectOnLaunch, partnerId, userId, roomJoinTimeout (ms).
// Runs until Ctrl+C or SIGTERM.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NorneVel.Utils;
using PBBridge;
using PelleMex;

var values = args.Select(arg => arg.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
string Get(string key) => values.TryGetValue(key, out var value) ? value : null;

BaseLogger.SetLoggerMethod(Console.WriteLine);
if (int.TryParse(Get(LobbyPipeConstants.PartnerId), out var partnerId)) ConnectionConfig.PartnerId = partnerId;
if (long.TryParse(Get(LobbyPipeConstants.RoomJoinTimeout), out var roomJoinTimeout)) ConnectionConfig.RoomJoinTimeoutMs = roomJoinTimeout;
WSConnectionManager.Instance.UserId = Get(LobbyPipeConstants.UserId);

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); });

PBBridgeApplication.Init(Get(LobbyPipeConstants.Username), Get(LobbyPipeConstants.FBToken), Get(LobbyPipeConstants.SessionId),
    Get(LobbyPipeConstants.PipeName), Get(LobbyPipeConstants.ServerIp), Get(LobbyPipeConstants.TourneyServerIp),
    Get(LobbyPipeConstants.WorkingDomain) ?? "", Get(LobbyPipeConstants.UrlsToReplace) ?? "", Get(LobbyPipeConstants.TlsDomains)?.Split(','),
    token => Console.WriteLine("[host] firebase token received"),
    info => Console.WriteLine($"[host] fraud activity check requested: {info}"),
    Get(LobbyPipeConstants.SkipMainLobbyConnectOnLaunch) == "true",
    (sessionKey, sessionKey2) => Console.WriteLine("[host] session key received"));
Console.WriteLine("[host] bridge started");
stop.Wait();
Console.WriteLine("[host] stopping");
