/*
 * Maps numeric message codes to AppStringKey entries for localized text. There are two static
 * tables: one for tournament-table messages and one for game-table messages. Indexing either table
 * with an unlisted code throws KeyNotFoundException, while TryGetValue returns false instead.
 */
using System.Collections.Generic;

public static class GameEngineLocalizationSupport
{
    /// <summary>
    /// Codes here run from 1003 to 1060, and none of them overlap the game-table codes. A duplicate
    /// key in this initializer would throw when the type is first initialized.
    /// </summary>
    public static Dictionary<int, AppStringKey> TournamentTableMessage = new Dictionary<int, AppStringKey>
    {
        { 1011, AppStringKey.Player_name },
        { 1010, AppStringKey.Amount_we },
        { 1008, AppStringKey.Players_We },
        { 1009, AppStringKey.Winner_nam },
        { 1003, AppStringKey.Tourney_cre },
        { 1032, AppStringKey.Tournament_c },
        { 1020, AppStringKey.Player_waiti },
        { 1019, AppStringKey.Player_Atten },
        { 1015, AppStringKey.Player_All_I },
        { 1021, AppStringKey.Players_will },
        { 1014, AppStringKey.Rank_List },
        { 1004, AppStringKey.Players_joi },
        { 1043, AppStringKey.Tournament_c_20403 },
        { 1006, AppStringKey.Tournament_c_20415 },
        { 1060, AppStringKey.Tournament_c_20440 },
        { 1007, AppStringKey.Tournament_c_20417 }
    };

    /// <summary>
    /// This table uses its own code range (10 to 31, plus 6023), separate from the tournament
    /// codes, so a code must be looked up in the table it belongs to.
    /// </summary>
    public static Dictionary<int, AppStringKey> GameTableMessage = new Dictionary<int, AppStringKey>
    {
        { 10, AppStringKey.Game_Info_We },
        { 23, AppStringKey.Player_name_1999 },
        { 24, AppStringKey.Hands_dealt__21999 },
        { 25, AppStringKey.Player_name_22004 },
        { 31, AppStringKey.Player_name_22098 },
        { 27, AppStringKey.Hands_dealt_22000 },
        { 26, AppStringKey.Scheduled_mai_22024 },
        { 21, AppStringKey.Collecting_bl_22006 },
        { 22, AppStringKey.BB_cannot_pos_22002 },
        { 6023, AppStringKey.Game_has_enou_23504 }
    };
}
