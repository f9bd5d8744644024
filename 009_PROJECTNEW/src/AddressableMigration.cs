/// <summary>
/// Holds two fixed lists of asset path prefixes, each ending in a slash.
/// </summary>
public static class AddressableMigration
{
    public static readonly string[] Prefixes = { "Avatars/", "Lottie/", "Themes/", "Sounds/" };
    public static readonly string[] AddressablesOnly = { "Overlays/" };
}
