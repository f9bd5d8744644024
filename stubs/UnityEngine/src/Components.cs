// Stand-in for the Unity engine: built-in components (no renderer, audio device or window: they keep state only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform?.parentTransform; t != null; t = t.parentTransform)
                {
                    Canvas c = t.gameObject.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        /// <summary>No renderer: nothing to rebuild.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        private Material[] materials = new Material[0];

        public int materialCount
        {
            get => materials.Length;
            set => Array.Resize(ref materials, Math.Max(0, value));
        }

        public Material GetMaterial(int index) => index >= 0 && index < materials.Length ? materials[index] : null;
    }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool orthographic { get; set; }
        public bool useOcclusionCulling { get; set; }
        public float depth { get; set; }
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;

        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            // Unlike Unity, where Camera.main is the first enabled camera tagged MainCamera, no
            // tag is checked here: any enabled camera on an active object is returned, or null if
            // there is none.
            get
            {
                foreach (Object o in ObjectRegistry.FindAll(typeof(Camera), false))
                    if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        /// <summary>No renderer: screen space equals world space (one unit = one pixel).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class AudioSource : Behaviour
    {
        private float playingUntil = -1f;

        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// No sound plays here and, unlike Unity, volumeScale, volume and mute have no effect; the
        /// call only pushes the end time for isPlaying to Time.time plus the clip length (at least
        /// one frame), and never moves an earlier end time back.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            playingUntil = Math.Max(playingUntil, Time.time + Math.Max(clip.length, FrameEpsilon));
        }

        private static float FrameEpsilon => EngineLoop.FrameSeconds;

        public void Stop() => playingUntil = -1f;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Only stores the value; unlike Unity, no state machine reacts to it, and an unknown
        /// parameter name is silently added rather than warned about.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
        }

        internal float duration = 5f;
        internal bool playing;
        internal float simulatedTime;

        public MainModule main => new MainModule { system = this };
        /// <summary>
        /// Play and Stop only flip a flag; unlike Unity, no particles are emitted or simulated.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            simulatedTime = restart ? t : simulatedTime + t;
            playing = false;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];
        public Bounds bounds { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Stored only; unlike Unity, nothing waits for the display, and RunUntilQuit paces frames
        /// at a fixed 16 ms whatever this holds.
        /// </summary>
        public static int vSyncCount { get; set; } = 1;
    }

    public struct LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only names at indices 0 to 5 of the table resolve; unlike Unity, layers named in project
        /// settings are unknown, so any other name gives -1, and LayerToName gives "" for layers 6
        /// and above.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "" ? -1 : Array.IndexOf(builtIn, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < builtIn.Length ? builtIn[layer] : "";
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
        public string styleName { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }

        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
        public int horizontal => m_Left + m_Right;
    }
}
