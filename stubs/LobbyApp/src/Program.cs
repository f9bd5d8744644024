// Stands in for the lobby app, an outside program: the server of the lobby pipe. It prints each
// message the bridge sends and sends each line typed on standard input to the bridge.
// Usage: LobbyApp <pipeName>; input lines: <event_name> [JSON object as data]
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PBNamedPipe.H.Pipes;
using PBNamedPipe.Model;

var pipeName = args.Length > 0 ? args[0] : "lobby";
var server = new PipeServer(pipeName);
server.ClientConnected += (_, _) => Console.WriteLine("[lobby] bridge connected");
server.ClientDisconnected += (_, _) => Console.WriteLine("[lobby] bridge disconnected");
server.MessageReceived += (_, e) => Console.WriteLine(
    $"[lobby] <- {e.Message.EventName}{(e.Message.RequestId == null ? "" : " " + e.Message.RequestId)} {JsonConvert.SerializeObject(e.Message.Data)}");
server.ExceptionOccurred += e => Console.WriteLine($"[lobby] error: {e.Message}");
server.Start();
Console.WriteLine($"[lobby] serving pipe {pipeName}");

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0)
    {
        continue;
    }
    var space = line.IndexOf(' ');
    var eventName = space < 0 ? line : line.Substring(0, space);
    try
    {
        var data = space < 0 ? null : JObject.Parse(line.Substring(space + 1)).ToObject<Dictionary<string, object>>();
        server.Write(new PipeMessage { EventName = eventName, Data = data });
        Console.WriteLine($"[lobby] -> {eventName}");
    }
    catch (Exception e)
    {
        Console.WriteLine($"[lobby] not sent: {e.Message}");
    }
}
// Standard input closed: keep serving until the process is stopped.
Thread.Sleep(Timeout.Infinite);
