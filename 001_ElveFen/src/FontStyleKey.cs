/// <summary>
/// Holds weight names and text-role names such as HEADING in one key set, with NONE between the two
/// groups.
/// </summary>
public enum FontStyleKey
{
    Regular,
    SemiBold,
    Bold,
    Medium,
    NONE,
    HEADING,
    TITLE,
    H3,
    MESSAGE,
    ALERT_MESSAGES,
    SMALL_BUTTON,
    TEXT_PRIMARY_DYNAMIC,
    Meta,
    FS6MidBig,
    CommonT
}
