/*
 * Exposes a fixed key count and builds the English string table through AppStrings_ENGLISH.
 */
namespace ElveFen.Localisation
{
    public static class LocalisationData
    {
        public const int KeyCount = 839;

        public static string[] BuildEnglish()
        {
            return AppStrings_ENGLISH.Build();
        }
    }
}
