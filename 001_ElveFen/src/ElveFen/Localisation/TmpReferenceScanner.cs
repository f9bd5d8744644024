/*
 * Scans TextMeshPro texts by reflection for any remaining reference to a set of assets and returns
 * one readable hint per hit. FindReferences first resolves the private field handles once through
 * EnsureFields and caches them in static fields. It then widens the asset set with Expand and
 * walks each text's own fields, its textInfo entries, its CanvasRenderer materials and, for UGUI
 * texts, its sub-mesh objects. Every value goes through Check, which opens material arrays and
 * also matches a material by the atlas texture it samples.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace ElveFen.Localisation
{
    // Finds references to the given objects on TextMeshPro instances, public or not, over the
    // font, material, text info, canvas renderer and sub-mesh tables.
    //
    // The material fields are read directly rather than through the virtual GetSharedMaterials,
    // so the result does not depend on an override.
    internal static class TmpReferenceScanner
    {
        /// <summary>
        /// NonPublic is included so the m_ fields are found whatever their access level.
        /// </summary>
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // A rename here makes EnsureFields fail.
        private static readonly string[] TextFields = { "m_fontAsset", "m_sharedMaterial", "m_currentFontAsset", "m_currentMaterial", "m_fontSharedMaterials" };

        /// <summary>
        /// Read on each TMP_SubMeshUI of a UGUI text rather than on the text itself.
        /// </summary>
        private static readonly string[] SubMeshFields = { "m_fontAsset", "m_sharedMaterial", "m_material", "m_fallbackMaterial" };

        private const string SubMeshesField = "m_subTextObjects";

        /// <summary>
        /// A null _textFields means "not resolved yet". All three caches are assigned together, and
        /// only after every name resolves, so a failed resolve leaves them null and the next call
        /// tries again and throws again.
        /// </summary>
        private static FieldInfo[] _textFields;
        private static FieldInfo[] _subMeshFields;
        private static FieldInfo _subMeshes;

        // Walks the texts and returns a hint for each reference, or empty when clean.
        // The hints carry the text's name and the member path, not the object path, so they may repeat.
        public static List<string> FindReferences(IEnumerable<TMP_Text> texts, ICollection<UnityEngine.Object> assets)
        {
            // Runs before the argument checks, so a missing field throws even when there are no
            // texts or assets to scan.
            EnsureFields();

            var result = new List<string>();

            if (texts == null || assets == null || assets.Count == 0)
            {
                return result;
            }

            // Font assets also bring their material and atlas textures, and materials their main
            // texture, so match by any of them.
            var targets = Expand(assets);

            foreach (var text in texts)
            {
                if (text == null)
                {
                    continue;
                }

                var name = text.name;

                foreach (var field in _textFields)
                {
                    Check(field.GetValue(text), $"{name}.{field.Name}", targets, result);
                }

                var info = text.textInfo;

                if (info != null)
                {
                    if (info.characterInfo != null)
                    {
                        // Bounded by both the live count and the array length, so entries past
                        // characterCount are not reported and an array shorter than the count is
                        // not overrun.
                        for (var i = 0; i < info.characterCount && i < info.characterInfo.Length; i++)
                        {
                            Check(info.characterInfo[i].fontAsset, $"{name}.textInfo.characterInfo[{i}].fontAsset", targets, result);
                            Check(info.characterInfo[i].material, $"{name}.textInfo.characterInfo[{i}].material", targets, result);
                        }
                    }

                    if (info.meshInfo != null)
                    {
                        for (var i = 0; i < info.materialCount && i < info.meshInfo.Length; i++)
                        {
                            Check(info.meshInfo[i].material, $"{name}.textInfo.meshInfo[{i}].material", targets, result);
                        }
                    }
                }

                // Materials held by the CanvasRenderer of a text rendered through one.
                var canvas = text.GetComponent<CanvasRenderer>();

                if (canvas != null)
                {
                    for (var i = 0; i < canvas.materialCount; i++)
                    {
                        Check(canvas.GetMaterial(i), $"{name}.canvasRenderer.GetMaterial({i})", targets, result);
                    }
                }

                if (text is TextMeshProUGUI)
                {
                    // A null value or any other type fails the pattern, and the sub-mesh pass is
                    // skipped for that text.
                    if (_subMeshes.GetValue(text) is TMP_SubMeshUI[] subTexts)
                    {
                        // Index 0 is never read. For example, materialCount 3 checks subTexts[1]
                        // and [2]. With no textInfo the bound is 0 and nothing runs.
                        for (var i = 1; i < (info?.materialCount ?? 0) && i < subTexts.Length; i++)
                        {
                            var subText = subTexts[i];

                            if (subText == null)
                            {
                                continue;
                            }

                            foreach (var field in _subMeshFields)
                            {
                                Check(field.GetValue(subText), $"{name}/{subText.name}.{field.Name}", targets, result);
                            }
                        }
                    }
                }
            }

            return result;
        }

        private static void EnsureFields()
        {
            if (_textFields != null)
            {
                return;
            }

            var missing = new List<string>();
            var textFields = Resolve(typeof(TMP_Text), TextFields, missing);
            var subMeshFields = Resolve(typeof(TMP_SubMeshUI), SubMeshFields, missing);
            // Takes the single resolved field. If it is null, its name is already in missing and
            // the throw below stops it from being cached.
            var subMeshes = Resolve(typeof(TextMeshProUGUI), new[] { SubMeshesField }, missing)[0];

            if (missing.Count > 0)
            {
                // The message lists every missing name at once, each as Type.field, such as
                // TMP_Text.m_fontAsset.
                throw new InvalidOperationException(
                    "TmpReferenceScanner: TextMeshPro no longer has " + string.Join(", ", missing) +
                    "; update the scanner for this TMP version.");
            }

            _textFields = textFields;
            _subMeshFields = subMeshFields;
            _subMeshes = subMeshes;
        }

        private static FieldInfo[] Resolve(Type type, string[] names, List<string> missing)
        {
            var fields = new FieldInfo[names.Length];

            for (var i = 0; i < names.Length; i++)
            {
                fields[i] = type.GetField(names[i], Instance);

                if (fields[i] == null)
                {
                    missing.Add($"{type.Name}.{names[i]}");
                }
            }

            return fields;
        }

        /// <summary>
        /// Null assets are skipped. A font asset with a material and two atlas textures adds up to
        /// four targets, and a material adds itself plus its main texture when it has one.
        /// </summary>
        private static HashSet<UnityEngine.Object> Expand(ICollection<UnityEngine.Object> assets)
        {
            var targets = new HashSet<UnityEngine.Object>();

            foreach (var asset in assets)
            {
                if (asset == null)
                {
                    continue;
                }

                targets.Add(asset);

                if (asset is TMP_FontAsset font)
                {
                    if (font.material != null)
                    {
                        targets.Add(font.material);
                    }

                    if (font.atlasTextures != null)
                    {
                        foreach (var texture in font.atlasTextures)
                        {
                            if (texture != null)
                            {
                                targets.Add(texture);
                            }
                        }
                    }
                }
                else if (asset is Material material && material.HasProperty(ShaderUtilities.ID_MainTex))
                {
                    var atlas = material.GetTexture(ShaderUtilities.ID_MainTex);

                    if (atlas != null)
                    {
                        targets.Add(atlas);
                    }
                }
            }

            return targets;
        }

        /// <summary>
        /// Hints take the form "path -&gt; name". A material array adds "[i]" to the path for each
        /// element, so a hit in m_fontSharedMaterials reads like "Label.m_fontSharedMaterials[1]
        /// -&gt; SomeMaterial".
        /// </summary>
        private static void Check(object value, string where, HashSet<UnityEngine.Object> targets, List<string> found)
        {
            if (value is Material[] materials)
            {
                for (var i = 0; i < materials.Length; i++)
                {
                    Check(materials[i], $"{where}[{i}]", targets, found);
                }

                return;
            }

            // The == on UnityEngine.Object also treats destroyed objects as null, so those are
            // skipped along with real nulls.
            if (!(value is UnityEngine.Object obj) || obj == null)
            {
                return;
            }

            // A direct match is reported once, and the atlas check below is not also run for it.
            if (targets.Contains(obj))
            {
                found.Add($"{where} -> {obj.name}");
                return;
            }

            // This catches a material that is not in the set itself but still samples an outgoing
            // atlas; the hint then adds the atlas name in parentheses.
            if (obj is Material material && material.HasProperty(ShaderUtilities.ID_MainTex))
            {
                var atlas = material.GetTexture(ShaderUtilities.ID_MainTex);

                if (atlas != null && targets.Contains(atlas))
                {
                    found.Add($"{where} -> {obj.name} (atlas {atlas.name})");
                }
            }
        }
    }
}
