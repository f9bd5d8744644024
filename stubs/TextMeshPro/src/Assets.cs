// Stand-in for the TextMeshPro package's assets (TMPro): TMP_Asset, TMP_FontAsset, TMP_ColorGradient, ShaderUtilities.
using UnityEngine;
using UnityEngine.TextCore;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    public class TMP_FontAsset : TMP_Asset
    {
        [SerializeField] private FaceInfo m_FaceInfo;
        [SerializeField] private Texture2D[] m_AtlasTextures;

        public FaceInfo faceInfo
        {
            get => m_FaceInfo;
            set => m_FaceInfo = value;
        }

        /// <summary>The first atlas page.</summary>
        public Texture2D atlasTexture => m_AtlasTextures != null && m_AtlasTextures.Length > 0 ? m_AtlasTextures[0] : null;

        public Texture2D[] atlasTextures
        {
            get => m_AtlasTextures;
            set => m_AtlasTextures = value;
        }
    }

    public class TMP_ColorGradient : ScriptableObject
    {
    }

    public static class ShaderUtilities
    {
        /// <summary>Id of the main texture property of the text shaders.</summary>
        public static int ID_MainTex = 1;
    }
}
