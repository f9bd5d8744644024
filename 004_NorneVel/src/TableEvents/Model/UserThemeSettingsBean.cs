/*
 * Holds a user's table preferences as JSON: autoMuck, hand strength, interactiveRit and isEvChop
 * toggles, card sorting, avatar selection, default buy-in and auto top-up settings, and the user
 * id. It does not derive from BaseBean.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Utils;

namespace NorneVel.TableEvents.Model
{
    public class UserThemeSettingsBean
    {
        [JsonProperty("autoMuck")]
        public bool autoMuck { get; set; } = false;

        [JsonProperty("showHandStrength")]
        public bool showHandStrength { get; set; } = false;

        [JsonProperty("interactiveRit")]
        public bool interactiveRit { get; set; } = false;

        [JsonProperty("isEvChop")]
        public bool isEvChop { get; set; } = false;

        /// <summary>
        /// sortBySuit and sortByRank are separate bools, and nothing in this class stops both from
        /// being true at once.
        /// </summary>
        [JsonProperty("sortBySuit")]
        public bool sortBySuit { get; set; } = false;

        [JsonProperty("sortByRank")]
        public bool sortByRank { get; set; } = false;

        [JsonProperty("avatarImage")]
        public int avatarImage { get; set; } = 1;

        [JsonProperty("avatarId")]
        public int avatarId { get; set; } = 1;

        /// <summary>
        /// Typed as AvatarType here, while the other beans hold activeAvatar as a string.
        /// Converting between the two needs ToString one way and parsing the other.
        /// </summary>
        [JsonProperty("activeAvatar")]
        public AvatarType activeAvatar { get; set; } = AvatarType.DEFAULT;

        [JsonProperty("avatarExternalImage")]
        public string avatarExternalImage { get; set; } = "";

        /// <summary>
        /// isDefaultBuyinAllowed and isAutoTopUpAllowed are ints rather than bools, so they are
        /// compared as numbers rather than used directly as conditions.
        /// </summary>
        [JsonProperty("isDefaultBuyinAllowed")]
        public int isDefaultBuyinAllowed { get; set; } = 0;

        [JsonProperty("defaultBuyInPercentage")]
        public double defaultBuyInPercentage { get; set; } = 0;

        [JsonProperty("isAutoTopUpAllowed")]
        public int isAutoTopUpAllowed { get; set; }

        [JsonProperty("autoTopUpStakeThreshold")]
        public double autoTopUpStakeThreshold { get; set; }

        [JsonProperty("autoTopUpValue")]
        public double autoTopUpValue { get; set; }

        [JsonProperty("userId")]
        public int userId { get; set; }
    }
}
