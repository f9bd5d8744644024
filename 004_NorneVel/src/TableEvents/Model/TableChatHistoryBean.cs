/*
 * Models the table-chat payloads: a chat entry, its reply reference, the chat rules, the history
 * and seat-state snapshots, a live entry tagged with its room, a spectator list and a viewing
 * toggle. TableChatHistoryBean and TableChatSeatStateBean share the room, table, rules, mini-game,
 * big-blind and seated fields; the history adds the entry list. TableChatLiveEntryBean inherits
 * every entry field and adds roomName, so history and live messages use one entry shape. Only
 * TableChatViewingBean derives from BaseBean.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class TableChatEntryBean
    {
        [JsonProperty("id")]
        public long id { get; set; }

        [JsonProperty("chatMessageId")]
        public string? chatMessageId { get; set; }

        [JsonProperty("avatarId")]
        public int avatarId { get; set; }

        [JsonProperty("isSpectator")]
        public bool isSpectator { get; set; }

        /// <summary>
        /// JsonIgnore keeps isSelf out of both reading and writing. After deserialization it is
        /// false until code sets it, and it is never sent.
        /// </summary>
        [JsonIgnore]
        public bool isSelf { get; set; }

        [JsonProperty("timestamp")]
        public long timestamp { get; set; }

        [JsonProperty("text")]
        public string text { get; set; } = "";

        /// <summary>
        /// Defaults to "text" when the key is absent. locId, emojiId and objectId below are
        /// nullable and stay null unless the payload sends them.
        /// </summary>
        [JsonProperty("kind")]
        public string kind { get; set; } = "text";

        [JsonProperty("locId")]
        public int? locId { get; set; }

        [JsonProperty("emojiId")]
        public int? emojiId { get; set; }

        [JsonProperty("objectId")]
        public int? objectId { get; set; }

        [JsonProperty("targetUserName")]
        public string? targetUserName { get; set; }

        [JsonProperty("userName")]
        public string userName { get; set; } = "";

        /// <summary>
        /// Null unless the payload carries this key. The referenced bean holds only the quoted text
        /// and user name, not a full entry.
        /// </summary>
        [JsonProperty("replyTo")]
        public TableChatReplyRefBean? replyTo { get; set; }

        [JsonProperty("errorCode")]
        public int? errorCode { get; set; }
    }

    public class TableChatReplyRefBean
    {
        /// <summary>
        /// text has no initializer and can be null, while userName defaults to an empty string.
        /// </summary>
        [JsonProperty("text")]
        public string text { get; set; }

        [JsonProperty("userName")]
        public string userName { get; set; } = "";
    }

    public class TableChatRulesBean
    {
        /// <summary>
        /// These three flags are plain bools defaulting to false. RoomPropertiesBean holds
        /// spectatorChatAllowed and allinChatAllowed as bool?, so a null there must be mapped to a
        /// value before it fits here.
        /// </summary>
        [JsonProperty("spectatorChatAllowed")]
        public bool spectatorChatAllowed { get; set; }

        [JsonProperty("allinChatAllowed")]
        public bool allinChatAllowed { get; set; }

        [JsonProperty("isAnonymous")]
        public bool isAnonymous { get; set; }
    }

    public class TableChatHistoryBean
    {
        [JsonProperty("roomName")]
        public string roomName { get; set; } = "";

        [JsonProperty("tableId")]
        public string tableId { get; set; } = "";

        /// <summary>
        /// Starts empty, so an absent entries key gives an empty history instead of null.
        /// </summary>
        [JsonProperty("entries")]
        public List<TableChatEntryBean> entries { get; set; } = new List<TableChatEntryBean>();

        /// <summary>
        /// Starts as a fresh TableChatRulesBean, so an absent rules key leaves a rules object with
        /// all three flags false. An explicit JSON null still sets it to null.
        /// </summary>
        [JsonProperty("rules")]
        public TableChatRulesBean rules { get; set; } = new TableChatRulesBean();

        [JsonProperty("miniGameTypeId")]
        public int miniGameTypeId { get; set; }

        [JsonProperty("bigBlind")]
        public decimal bigBlind { get; set; }

        [JsonProperty("isSelfSeated")]
        public bool isSelfSeated { get; set; }
    }

    public class TableChatSeatStateBean
    {
        [JsonProperty("roomName")]
        public string roomName { get; set; } = "";

        [JsonProperty("tableId")]
        public string tableId { get; set; } = "";

        [JsonProperty("rules")]
        public TableChatRulesBean rules { get; set; } = new TableChatRulesBean();

        [JsonProperty("miniGameTypeId")]
        public int miniGameTypeId { get; set; }

        [JsonProperty("bigBlind")]
        public decimal bigBlind { get; set; }

        [JsonProperty("isSelfSeated")]
        public bool isSelfSeated { get; set; }
    }

    public class TableChatLiveEntryBean : TableChatEntryBean
    {
        /// <summary>
        /// Adds roomName to every inherited entry field, so one entry type reads both history items
        /// and room-tagged live messages.
        /// </summary>
        [JsonProperty("roomName")]
        public string roomName { get; set; } = "";
    }

    public class TableChatSpectatorsBean
    {
        [JsonProperty("roomName")]
        public string roomName { get; set; } = "";

        /// <summary>
        /// Holds TableChatSpectatorBean items, a different type from SpectatorEntry in
        /// SpectatorListBean. total is sent separately and is not derived from the list.
        /// </summary>
        [JsonProperty("entries")]
        public List<TableChatSpectatorBean> entries { get; set; } = new List<TableChatSpectatorBean>();

        [JsonProperty("total")]
        public int total { get; set; }
    }

    public class TableChatViewingBean : BaseBean
    {
        [JsonProperty("roomName")]
        public string roomName { get; set; } = "";

        [JsonProperty("isViewing")]
        public bool isViewing { get; set; }
    }

    public class TableChatSpectatorBean
    {
        [JsonProperty("userName")]
        public string userName { get; set; } = "";

        /// <summary>
        /// Defaults to 1, not 0, matching the avatarId default in UserSeatBean.
        /// </summary>
        [JsonProperty("avatarId")]
        public int avatarId { get; set; } = 1;
    }
}
