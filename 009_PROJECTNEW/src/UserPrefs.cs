/*
 * Stores one user's preference record (popup counters, flags, recent emoji and throwable maps,
 * chat settings) as JSON in LocalSaveHandler, keyed by user ID. The last record loaded or saved is
 * mirrored in a static field. Every save serializes and stores the record, replaces the field and
 * raises OnUserPrefDataChanged, and every successful read also replaces the field. Init should run
 * for the current user first, because GetChatSettings prefers the in-memory record whatever user
 * ID it is given.
 */
using _PROJECT_NEW.Scripts.Models;
using Newtonsoft.Json;

/// <summary>
/// Handles User Pref
/// </summary>
public static class UserPrefs
{
    /// <summary>
    /// Raised after every save, including the default record Init creates and each
    /// UpdateChatSettings call.
    /// </summary>
    internal static System.Action OnUserPrefDataChanged;

    /// <summary>
    /// Null until Init or any successful get or set.
    /// </summary>
    private static UserPrefData userPrefData;

    public static UserPrefData CurrentUserPrefData
    {
        get { return userPrefData; }
    }

    public static void Init(string userID)
    {
        UserPrefData data = GetUserPrefData(userID);
        if (data == null)
        {
            // First use for this user: a default record is saved, which also raises
            // OnUserPrefDataChanged.
            SetUserPrefData(userID, new UserPrefData(userID));
        }
        else
        {
            userPrefData = data;
        }
    }

    public static void SetUserPrefData(string userID, UserPrefData userData)
    {
        string json = JsonConvert.SerializeObject(userData);
        LocalSaveHandler.SetString(userID, json);
        userPrefData = userData;
        OnUserPrefDataChanged?.Invoke();
    }

    public static UserPrefData GetUserPrefData(string userID)
    {
        string json = LocalSaveHandler.GetString(userID, "");
        // A missing key returns the empty default, which maps to null.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        // The assignment means a read also replaces the in-memory record.
        return userPrefData = JsonConvert.DeserializeObject<UserPrefData>(json);
    }

    public static void UpdateChatSettings(string userID, ChatSettings chatSettings)
    {
        // Reloads from storage rather than using CurrentUserPrefData, so changes made to the
        // in-memory record without saving are replaced by the stored copy.
        UserPrefData data = GetUserPrefData(userID);
        if (data == null)
        {
            data = new UserPrefData(userID);
        }
        data.chatSettings = chatSettings;
        SetUserPrefData(userID, data);
    }

    public static ChatSettings GetChatSettings(string userID)
    {
        // Any record in memory is used, even one loaded for a different user ID.
        if (CurrentUserPrefData != null)
        {
            return CurrentUserPrefData.chatSettings;
        }

        var userPrfData = GetUserPrefData(userID);
        if (userPrfData != null)
        {
            return userPrfData.chatSettings;
        }

        // With nothing in memory or storage, fresh default settings are returned without being
        // saved.
        return new ChatSettings();
    }

    public class UserPrefData
    {
        public string userName;
        public int currentSplashInfoPopupShownCount = 0;
        public int currentBombThePotInfoPopupShowCount = 0;
        public int aofInfoPopupShownCount = 0;
        public int? mustShowInfoPopupShowCount = 0;
        public int timeBankInfoPopupCount = 0;
        public int transferWinningsPopupCount = 0;
        public int evChopRulePopupCount = 0;
        public int noLimpInfoPopupCount = 0;
        public int offloadChipsInfoPopupCount = 0;
        public int kPokerInfoPopupCount = 0;
        public int fastTrackInfoPopupCount = 0;
        public int minVpipInfoPopupCount = 0;
        public int cardSqueezeHintDisplayCount = 0;
        public bool isDealerChatHoverKnown = false;
        public bool isDealerChatfeatureKnown = false;
        public bool isSkillScoreFlipTutorialExposed = false;
        public System.Collections.Generic.Dictionary<int, string> RecentlyPlayedEmojisList;
        public System.Collections.Generic.Dictionary<int, string> RecentlyPlayedThrowablesList;
        public ChatSettings chatSettings;

        /// <summary>
        /// Counters start at zero and flags at false from their initializers; the recent maps start
        /// empty and all three chat options start off.
        /// </summary>
        public UserPrefData(string userName)
        {
            this.userName = userName;
            RecentlyPlayedEmojisList = new System.Collections.Generic.Dictionary<int, string>();
            RecentlyPlayedThrowablesList = new System.Collections.Generic.Dictionary<int, string>();
            chatSettings = new ChatSettings
            {
                muteSpectator = false,
                hideChatBubbles = false,
                muteAllChats = false,
            };
        }
    }
}
