/*
 * Central store of resource folder paths, file names, display labels, table size limits, shortcut
 * labels and rich-text tooltip and modal strings used across the client. These are spread over
 * several classes that hold only data. No logic runs here except the two properties that read
 * Unity's Application settings on each access, and the string concatenations evaluated once during
 * static initialisation. Strings containing {0} are composite format templates with one
 * placeholder for a value.
 */
using VGExtension;

public static class AppConstants
{
    /// <summary>
    /// Reads Application.companyName on every access instead of caching it, so it always reflects
    /// the settings of the running build.
    /// </summary>
    public static string CompanyName => UnityEngine.Application.companyName;
    public static string ProductName => UnityEngine.Application.productName;
    /// <summary>
    /// These directory values are relative paths that ThemeComponent joins with "/" and a resource
    /// name. For example, tableThemeDir plus DefaultTableName gives Themes/Tables/default_table.
    /// </summary>
    public static string defaultTableSettingsDir => "Default/TableSettings/tableSettings";
    public static string tableThemeDir => "Themes/Tables";
    public static string cardBackThemeDir => "Themes/CardBack";
    /// <summary>
    /// ThemeComponent.LoadCardBackResource uses this folder instead of cardBackThemeDir when
    /// VGExtension.Extension.IsElveFen() returns true.
    /// </summary>
    public static string elveFenCardBackThemeDir => "Themes/ElveFen/CardBack";
    public static string cardFrontThemeDir => "Themes/CardDeck";
    public static string avatarIconsDir => "Avatars";
    public static string debugReportFileName => "debug-report-pb";
    public const string LibraryText = "Library";
    public const string LogsText = "Logs";
	public const string AppLogFileName = "Player.log";
    public static string debugLogBlockLine => "-------------------------------";
	public const string SmallBlindBetSizeKey = "Small Blind";
    /// <summary>
    /// Holds a string key rather than display text. The default text beside it keeps {0} as the
    /// slot for one value.
    /// </summary>
    public const AppStringKey RabbitCardSelectedMsgInfo = AppStringKey.RabbitConfig_RabbitUsedMsgInfo;
    public const string RabbitCardSelectedMsgInfoDefaultValue = "{0} used Rabbit";
	/// <summary>
	/// Unlike the const and readonly members, these are mutable static fields, so any code can
	/// reassign them at runtime; the same holds for the AOF_TABLE to SuperHoldemTableName block
	/// below.
	/// </summary>
	public static string lottiesDir = "Lottie";
    public static string soundsDir = "Sounds";
    public static string lottiePostFix = "-emoji-lottie";
    public static string WinnerLottiePath = "/WinnerLottie/Winner_Stars_effect";


    /// <summary>
    /// The width, height, ratio and minimum values are independent literals. TABLE_RATIO is not
    /// computed from TABLE_WIDTH and TABLE_HEIGHT, so editing one does not change the others.
    /// </summary>
    public const float TABLE_WIDTH = 820f;
    public const float TABLE_HEIGHT = 600f;
    public const float TABLE_RATIO = 1.36752136752f;
    public const float MIN_TABLE_WIDTH = 560f;
    public const float TITLEBAR_MAC = 28f;
    public const float MIN_TABLE_HEIGHT = 410f;
    /// <summary>
    /// The report command and its description are kept as a pair; the description is the text that
    /// goes with the command.
    /// </summary>
    public const string debugReportCommand = "make-report";
    public const string debugReportCommandDiscription = "Create a current log report on your desktop";
    public const string ALL_IN_LABEL = "All-In";
    public const string POT_LABEL = "Pot";
    public const string MAX_LABEL = "Max";
    public const string INIT_TEXT = "Loading";
    public const string RECONNECT_TEXT = "Reconnecting";
    public const string ChatErrorMessage = "Chat is currently disabled";
    public const string MustShowTitle = " Must Show";
    /// <summary>
    /// This is a .NET custom numeric format that keeps at most two decimals and drops trailing
    /// zeros. For example, 12.5 gives "12.5", 3.0 gives "3" and 1.236 rounds to "1.24".
    /// </summary>
    public static string handleDecimalFormat => "0.##";
    public static string AOF_TABLE = "allin-fold";
    public static int AVATAR_RANGE = 35;
    public static int DEFAULT_AVATAR = 1;
    /// <summary>
    /// ThemeComponent compares the loaded table sprite's name against this value to tell the
    /// bundled default table from a downloaded theme. It must therefore equal the default sprite's
    /// asset name, which is also the file it loads from tableThemeDir.
    /// </summary>
    public static string DefaultTableName = "default_table";
    public static string SuperHoldemTableName = "super-holdem";
	public static readonly string StoredImageFolder = "ImageCache";
	
	public static readonly string AntiBanking = "Anti-Banking";
	public static readonly string Straddle = "Straddle";
    public static readonly string RIT = "Run it Multiple Times";
    public static readonly string ChipsOffload = "Chip Offload";
    public static readonly string Splash = "Splash";
    public static readonly string MustShow = "Must Show";
    public static readonly string BombThePot = "Bomb Pot";
    public static readonly string EVCashout = "EV Cashout";
    /// <summary>
    /// These tooltips use rich-text tags. The first and last lines are a single "0" drawn in a
    /// fully transparent colour at a tiny size, which adds vertical spacing. {0} takes the pot
    /// threshold in big blinds.
    /// </summary>
    public static readonly string EVChopMinPotToolTipText = "<size=3><color=#FFFFFF00>0</color></size>\n<size=12><color=#E6E6E8>Under {0}BB pot, player(s)\nwon’t be shown EV Cashout \noptions</color></size>\n<size=2><color=#FFFFFF00>0</color></size>";
    public static readonly string RITUpperThresholdToolTipText = "<size=3><color=#FFFFFF00>0</color></size>\n<size=12><color=#E6E6E8>For a pot size greater than\n{0}BB, player(s) will always \nbe shown Interactive RIT options</color></size>\n<size=2><color=#FFFFFF00>0</color></size>";
    public static readonly string RITToolTipText = "<size=3><color=#FFFFFF00>0</color></size>\n<size=12><color=#E6E6E8>Under {0}BB pot, player(s)\nwon’t be shown Interactive RIT \noptions</color></size>\n<size=2><color=#FFFFFF00>0</color></size>";
    public static readonly string EVChopUpperThresholdToolTipText = "<size=3><color=#FFFFFF00>0</color></size>\n<size=12><color=#E6E6E8>For a pot size greater than\n{0}BB, player(s) will always \nbe shown EV options</color></size>\n<size=2><color=#FFFFFF00>0</color></size>";

    // RIT modal descriptions
    public static readonly string RITCompulsoryTwiceDescription =
        "When players are all-in before river, the remaining community cards are dealt twice.";
    public static readonly string RITCompulsoryTwicePlusOne =
        "A third board is dealt only if one player wins the main pot after the first two boards.";
    /// <summary>
    /// Static readonly fields initialise in textual order. This concatenation gets the full text
    /// only because both fields it uses are declared above it. Moved higher, it would read null,
    /// which C# string concatenation treats as empty.
    /// </summary>
    public static readonly string RITCompulsoryTwicePlusOneDescription =
        RITCompulsoryTwiceDescription + "\n<size=6><color=#FFFFFF00>0</color></size>\n" + RITCompulsoryTwicePlusOne;

    // Interactive RIT modal — shown to all-in participants when they have a choice
    public static readonly string InteractiveRITStartDescription =
        "When two players are all-in before river, the remaining community cards can be dealt in the following ways:";
    public static readonly string InteractiveRITOnceDescription =
        "<size=12><color=#FFFFFF><b>Once</b></color></size>\nOne board is dealt, the winner takes the whole pot.";
    public static readonly string InteractiveRITTwiceDescription =
        "<size=12><color=#FFFFFF><b>Twice</b></color></size>\nTwo boards are dealt, with each half of the pot going to the winner of each board.";

    /// <summary>
    /// Depends on RITCompulsoryTwicePlusOne being declared earlier, for the same
    /// initialisation-order reason. The "+1" is drawn at 60% size and raised by half an em.
    /// </summary>
    public static readonly string InteractiveRITTwicePlusOneDescription =
        "<color=#FFFFFF><b>Twice<size=60%><voffset=0.5em>+1</voffset></size></b></color>\n" +
        RITCompulsoryTwicePlusOne;
    /// <summary>
    /// Ends with a space, so the rest of the sentence is expected to be appended after it.
    /// </summary>
    public static readonly string InteractiveRITEndDescription =
        "By default, the board will run ";
    /// <summary>
    /// The same superscript "+1" markup that InteractiveRITTwicePlusOneDescription embeds,
    /// available on its own for other text.
    /// </summary>
    public static readonly string TwicePlusOneTextWithInlineTag =
        "<size=60%><voffset=0.5em>+1</voffset></size>";
}

/// <summary>
/// Game-type display names. TableConstantsKeys below mirrors these members by name with dotted key
/// strings.
/// </summary>
public class TableConstants
{
    public const string Holdem = "HOLD'EM";
    public const string Plo4 = "4 PLO";
    public const string Plo5 = "5 PLO";
    public const string Plo6 = "6 PLO";
    public const string Texas6 = "Texas 6+";
    public const string SuperHoldem = "SUPER HOLD'EM";
}

public class TableConstantsKeys
{
    public const string Holdem = "tableConstants.Holdem";
    public const string Plo4 = "tableConstants.Plo4";
    public const string Plo5 = "tableConstants.Plo5";
    public const string Plo6 = "tableConstants.Plo6";
    public const string Texas6 = "tableConstants.Texas6";
    public const string SuperHoldem = "tableConstants.SuperHoldem";
}


/// <summary>
/// Shortcut labels for display, with a Windows form and a macOS form for each command. They are
/// plain strings and bind no keys by themselves.
/// </summary>
public class CommandConstants
{
    public const string TableSettingsWin = "Ctrl+,";
    public const string TableSettingsMac = "⌘ ,";
    public const string TableThemesWin = "Ctrl+K";
    public const string TableThemesMac = "⌘ K";
    public const string TileTableWin = "Ctrl+T";
    public const string TileTableMac = "⌘ T";
    public const string CascadeTableWin = "Ctrl+C";
    public const string CascadeTableMac = "⌘ C";
    public const string FullSizeWin = "Ctrl+F";
    public const string FullSizeMac = "⌘ F";
    public const string StandardSizeWin = "Ctrl+S";
    public const string StandardSizeMac = "⌘ S";
}

/// <summary>
/// Popup texts. AICDescription, AICLockedEmoji and AICLockedEmojiDescription each carry one {0}
/// placeholder, while the two AppStringKey members are keys rather than text.
/// </summary>
public class PopupConstants
{
    public const string Alert = "Alert";
    public const string Ok = "OK";
    public const string Cancel = "Cancel";
    public const string Yes = "Yes";
    public const string AutoSitOutTitle = "Auto Sit-Out";
    public const string JoinNow = "Join Now";
    public const string RebuyTitle = "Rebuy";
    public const string RebuyDescription = "You need to add more chips to the table in order to continue.";
    public const string ClaimChips = "Claim Chips";
    public const string ClaimedChips = "Claimed";
    public const string AddCash = "Add Cash";
    public const string TopUp = "Top-up";
    public const string LeaveSeat = "Leave Seat";
    public const string LeaveExit = "Leave & Exit";
    public const string LeaveSeatMsg = "Are you sure you want to leave your seat? If you are still active in the hand, you will be removed from your seat at the end of the hand.";
    public const string WindowCloseMsg = "Do you want to close the window?";
    public const string AutoSitOutMsg = "Since you are timed-out, you will sit-out in the next hand";
    public const string FoldAlertMsg = "You have an option to check. Are you sure you want to fold?";
    public const AppStringKey WinnerBigHandStrength = AppStringKey.PopupConstant_WinnerBigHandStrength;
    public const AppStringKey WinnerBigPot = AppStringKey.PopupConstant_WinnerBigPot;

    // Power-Up & 3-BET member CTA modals
    public const string AICTitle = "Are you ready to Power-Up?";
    public const string AICDescription = "Activate Power-Up and enjoy boosted cashback for the next {0} hours.";
    public const string AICAccept = "Activate";
    public const string AICDecline = "Cancel";

    public const string AICMembersTitle = "3-BET CLUB";
    public const string AICMembersDescription = "Unlock a world of exclusive rewards and priority benefits with the ALL-IN CLUB membership";

    public const string AICPowerUpTitle = "Power–Up";
    public const string AICPowerUpDescription = "Power-Up is an exclusive feature for 3 BET CLUB members";

    public const string AICLockedEmoji = "3-BET CLUB {0}";
    public const string AICLockedEmojiDescription = "Become an 3-BET CLUB member to use this exclusive {0}";
}
