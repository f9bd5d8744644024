/*
 * Static lookup from lower-case server language names to Language values, covering thirteen
 * languages.
 */
using System.Collections.Generic;

/// <summary>Maps the server wire string to the engine Language enum.</summary>
public static class LocalisationLanguageMap {
    /// <summary>
    /// Lookups use the default case-sensitive comparer, so "English" finds no entry. Names not
    /// listed simply have no entry.
    /// </summary>
    public static readonly Dictionary<string, Language> ServerToLanguage = new() {
        { "english", Language.ENGLISH },
        { "chinese", Language.CHINESE },
        { "chinesetraditional", Language.CHINESETRADITIONAL },
        { "french", Language.FRENCH },
        { "german", Language.GERMAN },
        { "italian", Language.ITALIAN },
        { "japanese", Language.JAPANESE },
        { "korean", Language.KOREAN },
        { "portuguese", Language.PORTUGUESE },
        { "russian", Language.RUSSIAN },
        { "spanish", Language.SPANISH },
        { "thai", Language.THAI },
        { "vietnamese", Language.VIETNAMESE }
    };
}
