// Stand-in for DOTween: its delegates, enums and plug-in option structs.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>The eases the callers use; Unset means the default (OutQuad for tweens, Linear for sequences).</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InQuart,
        InBack,
        OutBack,
        InOutBack,
        OutCirc,
        InOutCirc,
        OutBounce,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
    }

    public enum UpdateType
    {
        Normal,
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Axis: 0 all, 1 x, 2 y, 3 z.</summary>
    public struct VectorOptions
    {
        internal int axis;
        internal bool snapping;
    }

    public struct FloatOptions
    {
        internal bool snapping;
    }

    public struct ColorOptions
    {
        internal bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        internal RotateMode rotateMode;
    }
}
