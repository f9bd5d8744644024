/*
 * Declares a five-step font weight scale, Regular to ExtraBold, and the IFontSource contract for
 * TextMeshPro font lookups; its Try methods return success as a bool and hand results back through
 * out parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;

namespace ElveFen.Localisation
{
    public enum FontWeight
    {
        Regular,
        Medium,
        SemiBold,
        Bold,
        ExtraBold
    }

    public interface IFontSource
    {
        /// <summary>
        /// Read font and material only after this returns true.
        /// </summary>
        bool TryResolve(TMP_FontAsset driver, out TMP_FontAsset font, out Material material);

        bool IsLanguageFont(TMP_FontAsset font);

        TMP_FontAsset RepresentativeDriver(TMP_FontAsset languageFont);

        bool TryGetPreset(Material originalMaterial, TMP_FontAsset targetFont, out Material preset);
    }
}
