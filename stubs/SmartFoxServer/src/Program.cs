// Stand-in for the game server (a SmartFox server): the program. Usage:
//   SmartFoxServer [--port <n>] [--rooms <rooms.json>]
// then type lines on standard input (see StandInServer.HandleLine), or redirect them from a file.
using System;
using System.Threading;

namespace SmartFoxServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 9933;
            string roomsFile = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--rooms") roomsFile = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: SmartFoxServer [--port <n>] [--rooms <rooms.json>]");
                    return 2;
                }
            }

            using var server = new StandInServer(port, roomsFile);
            server.Output += line => Console.WriteLine(line);
            server.Start();
            Console.WriteLine($"SmartFox server stand-in listening on 127.0.0.1:{server.Port}");

            string line;
            while ((line = Console.ReadLine()) != null) server.HandleLine(line);
            // Input ended (e.g. a file of lines): keep serving until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
