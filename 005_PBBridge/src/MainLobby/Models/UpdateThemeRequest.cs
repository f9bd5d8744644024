namespace PBBridge.MainLobby.Models
{
    public class UpdateThemeRequest
    {
        /// <summary>
        /// Wrapped under themeEngineObject, the key name the lobby.theme_engine payload uses.
        /// </summary>
        public ThemeEngineObject themeEngineObject { get; set; }

        public UpdateThemeRequest(ThemeEngineObject themeEngineObject)
        {
            this.themeEngineObject = themeEngineObject;
        }
    }

    // Only the seat/table preference the launch packet carries today
    // (FlutterBinaryBridge.BuildSeatPreferenceData); walk-up tables use the same
    // client-side default applied on the cash path. The remaining serialized
    // fields mirror the sfs themeEngineObject shape (PelleMex.Models.VarList.
    // BuildThemeEngineObject), defaulted to the connector's COPY_OF_DEFAULT_THEME_OBJECT.
    public class ThemeEngineObject
    {
        /// <summary>
        /// Typed as object so that whatever shape the launch packet gives passes through unchanged.
        /// </summary>
        public object seatPreference { get; set; }
        public int avatarImage { get; set; } = 1;
        public int showTableSwitching { get; set; } = 1;
        public int showBBDetails { get; set; }
        public int showHandStrength { get; set; }
        public int autoMuck { get; set; }
        public bool interactiveRit { get; set; }
        public bool isEvChop { get; set; }
        public bool sortBySuit { get; set; }
        public bool sortByRank { get; set; }
        /// <summary>
        /// Unset ints default to 1 or 0 and bools to false, so a request carrying only
        /// seatPreference still sends a full object.
        /// </summary>
        public int tableType { get; set; } = 1;
        public int backCardType { get; set; } = 1;
        public int backGroundType { get; set; } = 1;
        public int frontCardType { get; set; } = 1;
        public int soundType { get; set; } = 1;
        public int isDefaultBuyinAllowed { get; set; }
        public int defaultBuyInPercentage { get; set; }
        public int isAutoTopUpAllowed { get; set; }
        public int autoTopUpStakeThreshold { get; set; }
        public int autoTopUpValue { get; set; }
    }
}
