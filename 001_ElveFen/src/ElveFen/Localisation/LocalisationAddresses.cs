namespace ElveFen.Localisation
{
    /// <summary>
    /// Addressables addresses and fixed paths for localisation assets.
    /// </summary>
    public static class LocalisationAddresses
    {
        /// <summary>
        /// Strings("french") gives "Localisation/Strings/french"; the id is appended without
        /// checks.
        /// </summary>
        public const string StringsPrefix = "Localisation/Strings/";
        public const string FontsPrefix = "Fonts/";
        public const string MaterialSuffix = "/Material";

        /// <summary>
        /// Addressables group for the per-language string files.
        /// </summary>
        public const string StringsGroup = "Localisation-Strings";

        /// <summary>
        /// The language that never loads a strings file: it uses the built-in
        /// English catalog.
        /// </summary>
        public const string EnglishLanguageId = "english";

        /// <summary>
        /// Project folder of the per-language strings files.
        /// </summary>
        public const string StringsFolder = "Assets/_PROJECT_NEW/Localisation/Strings";

        /// <summary>
        /// Resource path of the language fonts asset.
        /// </summary>
        public const string LanguageFontsResource = "Localisation/LanguageFonts";

        public static string Strings(string languageId) { return StringsPrefix + languageId; }

        /// <summary>
        /// Font("roboto", "Bold") gives "Fonts/roboto/Bold", and Material adds "/Material" to that.
        /// </summary>
        public static string Font(string fontId, string weight) { return FontsPrefix + fontId + "/" + weight; }

        public static string Material(string fontId, string weight) { return Font(fontId, weight) + MaterialSuffix; }

        /// <summary>
        /// Preset("roboto", "Bold", "Outline") gives "Fonts/roboto/Bold/Outline", the same shape as
        /// Material, so a preset named "Material" would take the material's address.
        /// </summary>
        public static string Preset(string fontId, string weight, string presetName)
        {
            return Font(fontId, weight) + "/" + presetName;
        }
    }
}
