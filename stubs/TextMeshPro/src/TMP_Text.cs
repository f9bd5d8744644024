// Stand-in for the TextMeshPro package's text components (TMPro): TMP_Text, TextMeshProUGUI, TMP_SubMeshUI and the
// text info they fill. No glyphs are drawn: a text keeps its string, font, materials and style, and a mesh update lays
// the characters out on a fixed advance of half the font size per character.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        /// <summary>
        /// TMP numbers these flags differently: there Bold is 1, Italic 2, LowerCase 8 and
        /// UpperCase 16, so a style stored as a number reads as another style in the package.
        /// </summary>
        LowerCase = 1,
        UpperCase = 2
    }

    public struct Extents
    {
        public Vector2 min;
        public Vector2 max;
    }

    public struct TMP_CharacterInfo
    {
        public TMP_FontAsset fontAsset;
        public Material material;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public Extents lineExtents;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Material material;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public int materialCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        // Read by name through reflection by callers: keep these names.
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        protected TMP_FontAsset m_currentFontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        protected Material m_currentMaterial;
        [SerializeField] protected Material[] m_fontSharedMaterials;
        protected Material m_fontMaterial;

        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private FontStyles m_fontStyle;
        [SerializeField] private TMP_ColorGradient m_fontColorGradientPreset;
        [SerializeField] private bool m_enableAutoSizing;
        [SerializeField] private bool m_enableVertexGradient;
        [SerializeField] private float m_characterSpacing;
        [SerializeField] private float m_wordSpacing;
        [SerializeField] private float m_lineSpacing;

        private TMP_TextInfo m_textInfo;

        internal bool havePropertiesChanged { get; private set; }

        public virtual string text
        {
            get => m_text;
            set
            {
                value ??= string.Empty;
                if (m_text == value)
                {
                    return;
                }

                m_text = value;
                MarkChanged();
            }
        }

        /// <summary>Setting a font also puts the text on that font's material.</summary>
        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set
            {
                if (m_fontAsset == value)
                {
                    return;
                }

                m_fontAsset = value;
                m_currentFontAsset = value;
                if (value != null && value.material != null)
                {
                    UseMaterial(value.material);
                    m_fontMaterial = null;
                }

                MarkChanged();
            }
        }

        public virtual Material fontSharedMaterial
        {
            get => m_sharedMaterial;
            set
            {
                UseMaterial(value);
                m_fontMaterial = null;
                MarkChanged();
            }
        }

        /// <summary>The text's own material: read, it is copied from the shared one the first time.</summary>
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null && m_sharedMaterial != null)
                {
                    m_fontMaterial = new Material(m_sharedMaterial);
                    UseMaterial(m_fontMaterial);
                }

                return m_fontMaterial;
            }
            set
            {
                m_fontMaterial = value;
                UseMaterial(value);
                MarkChanged();
            }
        }

        public override Color color
        {
            get => base.color;
            set => base.color = value;
        }

        public float alpha
        {
            get => color.a;
            set
            {
                var c = color;
                color = new Color(c.r, c.g, c.b, value);
            }
        }

        public float fontSize
        {
            get => m_fontSize;
            set { m_fontSize = value; MarkChanged(); }
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set { m_fontStyle = value; MarkChanged(); }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get => m_fontColorGradientPreset;
            set { m_fontColorGradientPreset = value; MarkChanged(); }
        }

        public bool enableAutoSizing
        {
            get => m_enableAutoSizing;
            set { m_enableAutoSizing = value; MarkChanged(); }
        }

        public bool enableVertexGradient
        {
            get => m_enableVertexGradient;
            set { m_enableVertexGradient = value; MarkChanged(); }
        }

        /// <summary>Extra space between characters, in hundredths of the font size.</summary>
        public float characterSpacing
        {
            get => m_characterSpacing;
            set { m_characterSpacing = value; MarkChanged(); }
        }

        /// <summary>Extra space after a space, in hundredths of the font size.</summary>
        public float wordSpacing
        {
            get => m_wordSpacing;
            set { m_wordSpacing = value; MarkChanged(); }
        }

        /// <summary>Extra space between lines, in hundredths of the font size.</summary>
        public float lineSpacing
        {
            get => m_lineSpacing;
            set { m_lineSpacing = value; MarkChanged(); }
        }

        public TMP_TextInfo textInfo => m_textInfo ??= new TMP_TextInfo();

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }

        /// <summary>Puts the number in place of each {0}; {0:N} shows it with N decimals.</summary>
        public void SetText(string sourceText, float arg0)
        {
            if (sourceText == null)
            {
                text = null;
                return;
            }

            var result = new StringBuilder(sourceText.Length + 8);
            for (var i = 0; i < sourceText.Length; i++)
            {
                var close = sourceText[i] == '{' ? sourceText.IndexOf('}', i) : -1;
                var token = close > i ? sourceText.Substring(i + 1, close - i - 1) : null;
                if (token != null && (token == "0" || token.StartsWith("0:")))
                {
                    var decimals = token.Length > 2 && int.TryParse(token.Substring(2), out var d) ? d : -1;
                    result.Append(decimals >= 0
                        ? arg0.ToString("F" + decimals, CultureInfo.InvariantCulture)
                        : arg0.ToString(CultureInfo.InvariantCulture));
                    i = close;
                    continue;
                }

                result.Append(sourceText[i]);
            }

            text = result.ToString();
        }

        /// <summary>Width of the longest line and height of all lines of the current text.</summary>
        public Vector2 GetPreferredValues()
        {
            return Measure(m_text, 0f);
        }

        /// <summary>Size of the given text, wrapped to the width when the width is positive.</summary>
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            return Measure(text, width);
        }

        /// <summary>Lays the characters out and fills the text info.</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (!ignoreActiveState && !isActiveAndEnabled)
            {
                return;
            }

            var shown = DisplayedText(m_text);
            var info = textInfo;
            var advance = Advance();
            var lineHeight = LineHeight();
            // Lines end only at '\n' here, and auto sizing changes nothing. TMP also wraps at the
            // rect width when wrapping is on, and shrinks the size to fit when auto sizing is on.
            var lines = shown.Split('\n');

            info.characterCount = shown.Length;
            info.characterInfo = new TMP_CharacterInfo[shown.Length];
            info.lineCount = lines.Length;
            info.lineInfo = new TMP_LineInfo[lines.Length];
            info.materialCount = 1;

            var visible = 0;
            foreach (var c in shown)
            {
                if (!char.IsWhiteSpace(c))
                {
                    visible++;
                }
            }

            var mesh = info.meshInfo.Length > 0 && info.meshInfo[0].mesh != null ? info.meshInfo[0].mesh : new Mesh();
            var vertices = new Vector3[visible * 4];
            var colors = new Color32[visible * 4];
            // Every vertex takes the plain color; TMP also applies the vertex gradient and the
            // gradient preset when they are set.
            Color32 vertexColor = color;

            var index = 0;
            var vertex = 0;
            for (var line = 0; line < lines.Length; line++)
            {
                var top = -line * lineHeight;
                var x = 0f;
                info.lineInfo[line].firstCharacterIndex = index;
                // The line break belongs to the line it ends.
                var count = lines[line].Length + (line < lines.Length - 1 ? 1 : 0);
                for (var k = 0; k < count; k++, index++)
                {
                    var c = shown[index];
                    var isVisible = !char.IsWhiteSpace(c);
                    info.characterInfo[index] = new TMP_CharacterInfo
                    {
                        fontAsset = m_currentFontAsset,
                        material = m_currentMaterial,
                        isVisible = isVisible,
                        materialReferenceIndex = 0,
                        vertexIndex = vertex
                    };

                    if (isVisible)
                    {
                        vertices[vertex] = new Vector3(x, top - m_fontSize, 0f);
                        vertices[vertex + 1] = new Vector3(x, top, 0f);
                        vertices[vertex + 2] = new Vector3(x + advance, top, 0f);
                        vertices[vertex + 3] = new Vector3(x + advance, top - m_fontSize, 0f);
                        for (var v = 0; v < 4; v++)
                        {
                            colors[vertex + v] = vertexColor;
                        }

                        vertex += 4;
                    }

                    x += advance + (c == ' ' ? m_wordSpacing * 0.01f * m_fontSize : 0f);
                }

                info.lineInfo[line].lastCharacterIndex = Mathf.Max(info.lineInfo[line].firstCharacterIndex, index - 1);
                info.lineInfo[line].lineExtents = new Extents
                {
                    min = new Vector2(0f, top - lineHeight),
                    max = new Vector2(x, top)
                };
            }

            // Only the colors are written to the mesh, and no canvas renderer receives it; TMP
            // writes vertices, UVs and colors into the mesh and uploads it for drawing.
            mesh.colors32 = colors;
            info.meshInfo = new[]
            {
                new TMP_MeshInfo { mesh = mesh, material = m_currentMaterial, vertices = vertices, colors32 = colors }
            };
            havePropertiesChanged = false;
        }

        /// <summary>Takes the given mesh as the geometry of the mesh at that index.</summary>
        public virtual void UpdateGeometry(Mesh mesh, int index)
        {
            // Here the mesh is only stored in the text info and the vertices marked dirty. TMP
            // recalculates the mesh bounds and hands it to the canvas renderer of the text for
            // index 0, or of the sub-mesh at that index.
            var meshes = textInfo.meshInfo;
            if (index >= 0 && index < meshes.Length)
            {
                meshes[index].mesh = mesh;
            }

            SetVerticesDirty();
        }

        private void UseMaterial(Material material)
        {
            m_sharedMaterial = material;
            m_currentMaterial = material;
            m_fontSharedMaterials = new[] { material };
        }

        private void MarkChanged()
        {
            havePropertiesChanged = true;
            SetVerticesDirty();
        }

        private float Advance()
        {
            return m_fontSize * (0.5f + m_characterSpacing * 0.01f);
        }

        private float LineHeight()
        {
            return m_fontSize * (1f + m_lineSpacing * 0.01f);
        }

        private Vector2 Measure(string source, float width)
        {
            var advance = Advance();
            var widest = 0f;
            var lineCount = 0;
            foreach (var line in DisplayedText(source).Split('\n'))
            {
                var lineWidth = line.Length * advance;
                for (var i = 0; i < line.Length; i++)
                {
                    if (line[i] == ' ')
                    {
                        lineWidth += m_wordSpacing * 0.01f * m_fontSize;
                    }
                }

                if (width > 0f && lineWidth > width)
                {
                    lineCount += Mathf.CeilToInt(lineWidth / width);
                    widest = Mathf.Max(widest, width);
                }
                else
                {
                    lineCount++;
                    widest = Mathf.Max(widest, lineWidth);
                }
            }

            return new Vector2(widest, lineCount * LineHeight());
        }

        /// <summary>The text as shown: rich-text tags removed and the case style applied.</summary>
        private string DisplayedText(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            var shown = new StringBuilder(source.Length);
            for (var i = 0; i < source.Length; i++)
            {
                // Anything between '<' and the next '>' is dropped, whatever it holds. TMP removes
                // only tags it recognises, and only when rich text is on, so unknown tags stay
                // visible there.
                var close = source[i] == '<' ? source.IndexOf('>', i) : -1;
                if (close > i)
                {
                    i = close;
                    continue;
                }

                shown.Append(source[i]);
            }

            var result = shown.ToString();
            if ((m_fontStyle & FontStyles.UpperCase) != 0)
            {
                return result.ToUpperInvariant();
            }

            return (m_fontStyle & FontStyles.LowerCase) != 0 ? result.ToLowerInvariant() : result;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        // Read by name through reflection by callers: keep this name. Slot 0 stands for the text's own mesh;
        // the others hold sub-meshes for further materials.
        [SerializeField] protected TMP_SubMeshUI[] m_subTextObjects = new TMP_SubMeshUI[8];

        public override void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            base.ForceMeshUpdate(ignoreActiveState, forceTextReparsing);
        }
    }

    /// <summary>A further mesh of a text, drawn with another font or material.</summary>
    public class TMP_SubMeshUI : MaskableGraphic
    {
        // Read by name through reflection by callers: keep these names.
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        protected Material m_material;
        protected Material m_fallbackMaterial;
    }
}
