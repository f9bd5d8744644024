/*
 * Reads launch options written as key=value from the process command line, with one static getter
 * per key and a default for each. Every getter scans Environment.GetCommandLineArgs again on each
 * call and caches nothing. The one exception is GetConnectionParams, which also stores buildName
 * in a shared static field that GetBuildName later returns.
 */
using System;
using NorneVel.Models;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public class CliArgs
    {
        /// <summary>
        /// Set only as a side effect of GetConnectionParams. GetBuildName returns null until that
        /// method has run, and after that it returns the last buildName it saw.
        /// </summary>
        private static string _buildName;

        public static AppEnvironment GetAppEnvironment()
        {
            // Stays prod when no mode= argument exists, and the last mode= wins when there are
            // several. A name that is not an AppEnvironment member makes Enum.Parse throw, and
            // nothing here catches it.
            AppEnvironment env = AppEnvironment.prod;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("mode="))
                {
                    // Split('=')[1] keeps only the text between the first and second '=', so
                    // mode=a=b yields a. The other getters split values the same way.
                    env = (AppEnvironment)Enum.Parse(typeof(AppEnvironment), arg.Split('=')[1]);
                }
            }
            
            return env;
        }

        /// <summary>
        /// Later serverIp= and roomName= arguments override earlier ones and the defaults passed
        /// in. Each default survives when its key is absent.
        /// </summary>
        public static ConnectionParams GetConnectionParams(string defaultAddress, string defaultRoom)
        {
            var address = defaultAddress;
            var room = defaultRoom;
            
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("serverIp="))
                {
                    address = arg.Split('=')[1];
                }
                else if (arg.StartsWith("roomName="))
                {
                    room = arg.Split('=')[1];
                }
                
                // Checked apart from the serverIp/roomName chain, so buildName is picked up on the
                // same pass that reads the connection parameters.
                if (arg.StartsWith("buildName="))
                {
                    _buildName = arg.Split('=')[1];
                }
            }
            
            return new ConnectionParams(address, room);
        }

        public static int GetTableSizeParams()
        {
            var tableSize = 2;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("tableSize="))
                {
                    // A value that fails to parse makes TryParse write 0 over the default.
                    // tableSize=abc returns 0, not 2, while no argument at all returns 2.
                    int.TryParse(arg.Split('=')[1], out tableSize);
                }
            }

            return tableSize;
        }
        
        public static string GetThemeParams()
        {
            // An empty string is returned when no theme= argument is given.
            var theme = "";
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("theme="))
                {
                    theme = arg.Split('=')[1];
                }
            }

            return theme;
        }
        
        public static int GetLobbyIdParams()
        {
            var lobbyId = 0;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("lobbyId="))
                {
                    // The last lobbyId= wins, and a value that fails to parse gives 0.
                    int.TryParse(arg.Split('=')[1], out lobbyId);
                }
            }

            return lobbyId;
        }

        public static bool IsStateBanned()
        {
            var isStateBanned = false;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("isStateBanned="))
                {
                    isStateBanned = bool.Parse(arg.Split('=')[1]);
                    // Stops at the first match, unlike the getters above, where the last match
                    // wins. bool.Parse accepts only true or false in any letter case and throws on
                    // anything else.
                    break;
                }
            }

            return isStateBanned;
        }

        public static int GetBlackHoursStartTime()
        {
            var startTime = 0;

            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("blackHoursStartTime="))
                {
                    // Only the first blackHoursStartTime= counts, and a missing or unparsable
                    // value gives 0.
                    int.TryParse(arg.Split('=')[1], out startTime);
                    break;
                }
            }

            return startTime;
        }

        public static int GetBlackHoursEndTime()
        {
            var endTime = 0;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("blackHoursEndTime="))
                {
                    // Same rule as the start time: the first match counts, otherwise 0.
                    int.TryParse(arg.Split('=')[1], out endTime);
                    break;
                }
            }

            return endTime;
        }

        public static bool IsSuspectedFraud()
        {
            var isSuspectedFraud = false;
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("isSuspectedFraud="))
                {
                    // The last matching argument decides. Text other than true or false makes
                    // bool.Parse throw.
                    isSuspectedFraud = bool.Parse(arg.Split('=')[1]);
                }
            }

            return isSuspectedFraud;
        }

        public static string GetPipeName()
        {
            var pipeName = "";
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("pipeName="))
                {
                    pipeName = arg.Split('=')[1];
                }
            }

            return pipeName;
        }

        public static string GetBuildName()
        {
            return _buildName;
        }
    }
}
