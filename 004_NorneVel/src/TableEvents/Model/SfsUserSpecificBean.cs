/*
 * Holds per-user profile data as JSON: level, device, location, isKycComplete and avatar details.
 * It also nests TakeSeatData, which maps room-name strings to take-seat time strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{

    public class TakeSeatData
    {
        /// <summary>
        /// Has no initializer, so the map is null when takeSeatData or its key is absent.
        /// </summary>
        [JsonProperty("roomNameTakeSeatTimeMap")]
        public Dictionary<string, string> roomNameTakeSeatTimeMap { get; set; }
    }


    public class SfsUserSpecificBean
    {
        [JsonProperty("level")]
        public int level { get; set; }

        [JsonProperty("device")]
        public string device { get; set; } = "";

        [JsonProperty("location")]
        public string location { get; set; } = "";

        /// <summary>
        /// An int here, while UserSeatBean and UserSeatData declare isKycComplete as bool, so
        /// copying between them needs an explicit conversion.
        /// </summary>
        [JsonProperty("isKycComplete")]
        public int isKycComplete { get; set; }

        /// <summary>
        /// Defaults to a string form of AvatarType.DEFAULT, whereas UserThemeSettingsBean holds
        /// activeAvatar as the AvatarType value itself.
        /// </summary>
        [JsonProperty("activeAvatar")]
        public string activeAvatar { get; set; } = AvatarType.DEFAULT.ToString();

        [JsonProperty("avatarExternalImage")]
        public string avatarExternalImage { get; set; } = "";

        [JsonProperty("takeSeatData")]
        public TakeSeatData takeSeatData { get; set; }
    }



}
