/// <summary>
/// Keys that callers name and that no string table holds a text for (the enum's positions map the
/// tables, so they are not members of it). Each has its own index outside the tables, where a
/// lookup returns the caller's default text.
/// </summary>
public static class AppStringKeysWithoutText
{
    /// <summary>
    /// These are C# extension members on the enum type itself, so callers write
    /// AppStringKey.Player_name as if it were a member. Each access re-evaluates the cast.
    /// </summary>
    extension(AppStringKey)
    {
        // The indices count down from -1 in steps of one with no gaps or repeats. A new key takes
        // the next free value, -45 after the last one here.
        public static AppStringKey Player_name => (AppStringKey)(-1);
        public static AppStringKey Amount_we => (AppStringKey)(-2);
        public static AppStringKey Players_We => (AppStringKey)(-3);
        public static AppStringKey Winner_nam => (AppStringKey)(-4);
        public static AppStringKey Tourney_cre => (AppStringKey)(-5);
        public static AppStringKey Tournament_c => (AppStringKey)(-6);
        // Suffixed names are separate keys with their own index (Tournament_c is -6,
        // Tournament_c_20403 is -7). The suffix plays no part in the lookup.
        public static AppStringKey Tournament_c_20403 => (AppStringKey)(-7);
        public static AppStringKey Tournament_c_20415 => (AppStringKey)(-8);
        public static AppStringKey Tournament_c_20417 => (AppStringKey)(-9);
        public static AppStringKey Tournament_c_20440 => (AppStringKey)(-10);
        public static AppStringKey Player_waiti => (AppStringKey)(-11);
        public static AppStringKey Player_Atten => (AppStringKey)(-12);
        public static AppStringKey Player_All_I => (AppStringKey)(-13);
        public static AppStringKey Players_will => (AppStringKey)(-14);
        public static AppStringKey Rank_List => (AppStringKey)(-15);
        public static AppStringKey Players_joi => (AppStringKey)(-16);
        public static AppStringKey Game_Info_We => (AppStringKey)(-17);
        public static AppStringKey Player_name_1999 => (AppStringKey)(-18);
        public static AppStringKey Player_name_22004 => (AppStringKey)(-19);
        public static AppStringKey Player_name_22098 => (AppStringKey)(-20);
        public static AppStringKey Hands_dealt__21999 => (AppStringKey)(-21);
        public static AppStringKey Hands_dealt_22000 => (AppStringKey)(-22);
        public static AppStringKey Scheduled_mai_22024 => (AppStringKey)(-23);
        public static AppStringKey Collecting_bl_22006 => (AppStringKey)(-24);
        public static AppStringKey BB_cannot_pos_22002 => (AppStringKey)(-25);
        public static AppStringKey Game_has_enou_23504 => (AppStringKey)(-26);
        // The rit_ keys run from -27 to -33 in the order listed. Lookup goes by the index, not by
        // any shared prefix.
        public static AppStringKey rit_sent_proposal => (AppStringKey)(-27);
        public static AppStringKey rit_is_timed_out => (AppStringKey)(-28);
        public static AppStringKey rit_is_cancelled => (AppStringKey)(-29);
        public static AppStringKey rit_has_declined => (AppStringKey)(-30);
        public static AppStringKey rit_request => (AppStringKey)(-31);
        public static AppStringKey rit_to_run_it => (AppStringKey)(-32);
        public static AppStringKey rit_to_run_it_twice => (AppStringKey)(-33);
        // The poker_ keys take -34 to -38 in order.
        public static AppStringKey poker_normal => (AppStringKey)(-34);
        public static AppStringKey poker_turbo => (AppStringKey)(-35);
        public static AppStringKey poker_spin_and_go => (AppStringKey)(-36);
        public static AppStringKey poker_lucky_sevens => (AppStringKey)(-37);
        public static AppStringKey poker_bounty => (AppStringKey)(-38);
        public static AppStringKey UPGRADE_ERROR_TABLE => (AppStringKey)(-39);
        public static AppStringKey UPGRADE_OTHER_SCREEN => (AppStringKey)(-40);
        public static AppStringKey LABEL_NO_MATCHING_SEATS_FOUND => (AppStringKey)(-41);
        public static AppStringKey Error6011 => (AppStringKey)(-42);
        public static AppStringKey DefaultNetworkStatus => (AppStringKey)(-43);
        // At -44 this is the lowest index in use, with 44 keys in total.
        public static AppStringKey key_table_pause_msg_hand_for_hand => (AppStringKey)(-44);
    }
}
