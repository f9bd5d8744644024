/*
 * Carries a room's spectators in three shapes: SpectatorEntry objects with user and avatar
 * details, a plain list of name strings, and SpectatorData items with a name and avatar id. A
 * separate total count comes alongside them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace NorneVel.TableEvents.Model
{
    public class SpectatorData
    {
       /// <summary>
       /// These are public fields without JsonProperty. Json.NET still maps public fields by
       /// default, using playerName and avatarId as the JSON keys.
       /// </summary>
       public string playerName;
       public int avatarId;
    }

    public class SpectatorEntry
    {
        [JsonProperty("userName")]
        public string userName { get; set; }
        [JsonProperty("userId")]
        public int userId { get; set; }
        [JsonProperty("activeAvatar")]
        public string activeAvatar { get; set; } = AvatarType.DEFAULT.ToString();
        [JsonProperty("avatarNumber")]
        public int avatarNumber { get; set; }
        [JsonProperty("avatarExternalImage")]
        public string avatarExternalImage { get; set; } = "";
    }
    /// <summary>
    /// SpectatorListBean is used for msg => SPECTATOR_LIST
    /// </summary>

    public class SpectatorListBean : BaseBean
    {
        /// <summary>
        /// None of the three lists has an initializer, so each is null when its key is absent.
        /// totalSpectatorCount is a separate value and is not computed from any list.
        /// </summary>
        [JsonProperty("spectators")]
        public List<SpectatorEntry> spectators { get; set; }
        [JsonProperty("spectatorList")]
        public List<string>? spectatorList { get; set; }
        [JsonProperty("spectatorDataList")]
        public List<SpectatorData>? spectatorDataList { get; set; }
        [JsonProperty("totalSpectatorCount")]
        public int totalSpectatorCount { get; set; }
    }
}
