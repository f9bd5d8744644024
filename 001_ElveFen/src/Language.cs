/*
 * Lists languages; UnityEngine supplies InspectorName, which shows CHINESETRADITIONAL as "CHINESE
 * TRADITIONAL" in the Inspector.
 */
using UnityEngine;

public enum Language
{
    ENGLISH,
    CHINESE,
    PORTUGUESE,
    RUSSIAN,
    SPANISH,
    FRENCH,
    GERMAN,
    JAPANESE,
    KOREAN,
    VIETNAMESE,
    ITALIAN,
    THAI,

    [InspectorName("CHINESE TRADITIONAL")]
    CHINESETRADITIONAL
}
