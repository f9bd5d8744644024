// Stand-in for DOTween: how each tweened value type is read, combined and interpolated.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    /// <summary>
    /// T1 is the type read and written on the target, T2 the type tweened. Merge puts the tweened
    /// parts of a value (one axis, or only alpha) over the current value.
    /// </summary>
    internal abstract class Plugin<T1, T2, TOptions> where TOptions : struct
    {
        public abstract T2 ToTweened(T1 value);
        public abstract T1 ToTarget(T2 value);
        public virtual T2 Merge(T2 current, T2 value, TOptions options) => value;
        public abstract T2 Add(T2 a, T2 b);
        public abstract T2 Lerp(T2 a, T2 b, float t, TOptions options);
        public virtual T2 PrepareEnd(T2 start, T2 end, TOptions options) => end;
    }

    internal static class PluginSet
    {
        public static readonly FloatPlugin Float = new FloatPlugin();
        public static readonly Vector2Plugin Vector2 = new Vector2Plugin();
        public static readonly Vector3Plugin Vector3 = new Vector3Plugin();
        public static readonly ColorPlugin Color = new ColorPlugin();
        public static readonly RotationPlugin Rotation = new RotationPlugin();

        public static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
    }

    internal sealed class FloatPlugin : Plugin<float, float, FloatOptions>
    {
        public override float ToTweened(float value) => value;
        public override float ToTarget(float value) => value;
        public override float Add(float a, float b) => a + b;
        public override float Lerp(float a, float b, float t, FloatOptions o) => PluginSet.Snap(a + (b - a) * t, o.snapping);
    }

    internal sealed class Vector2Plugin : Plugin<Vector2, Vector2, VectorOptions>
    {
        public override Vector2 ToTweened(Vector2 value) => value;
        public override Vector2 ToTarget(Vector2 value) => value;
        public override Vector2 Add(Vector2 a, Vector2 b) => a + b;

        public override Vector2 Merge(Vector2 current, Vector2 value, VectorOptions o) =>
            o.axis == 1 ? new Vector2(value.x, current.y) : o.axis == 2 ? new Vector2(current.x, value.y) : value;

        public override Vector2 Lerp(Vector2 a, Vector2 b, float t, VectorOptions o) =>
            new Vector2(PluginSet.Snap(a.x + (b.x - a.x) * t, o.snapping), PluginSet.Snap(a.y + (b.y - a.y) * t, o.snapping));
    }

    internal sealed class Vector3Plugin : Plugin<Vector3, Vector3, VectorOptions>
    {
        public override Vector3 ToTweened(Vector3 value) => value;
        public override Vector3 ToTarget(Vector3 value) => value;
        public override Vector3 Add(Vector3 a, Vector3 b) => a + b;

        public override Vector3 Merge(Vector3 current, Vector3 value, VectorOptions o)
        {
            switch (o.axis)
            {
                case 1: return new Vector3(value.x, current.y, current.z);
                case 2: return new Vector3(current.x, value.y, current.z);
                case 3: return new Vector3(current.x, current.y, value.z);
                default: return value;
            }
        }

        public override Vector3 Lerp(Vector3 a, Vector3 b, float t, VectorOptions o) =>
            new Vector3(
                PluginSet.Snap(a.x + (b.x - a.x) * t, o.snapping),
                PluginSet.Snap(a.y + (b.y - a.y) * t, o.snapping),
                PluginSet.Snap(a.z + (b.z - a.z) * t, o.snapping));
    }

    internal sealed class ColorPlugin : Plugin<Color, Color, ColorOptions>
    {
        public override Color ToTweened(Color value) => value;
        public override Color ToTarget(Color value) => value;
        public override Color Add(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);

        public override Color Merge(Color current, Color value, ColorOptions o) =>
            o.alphaOnly ? new Color(current.r, current.g, current.b, value.a) : value;

        public override Color Lerp(Color a, Color b, float t, ColorOptions o) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    /// <summary>Tweens Euler angles and writes a rotation; Fast takes the shortest way on each axis.</summary>
    internal sealed class RotationPlugin : Plugin<Quaternion, Vector3, QuaternionOptions>
    {
        public override Vector3 ToTweened(Quaternion value) => value.eulerAngles;
        public override Quaternion ToTarget(Vector3 value) => Quaternion.Euler(value);
        public override Vector3 Add(Vector3 a, Vector3 b) => a + b;

        public override Vector3 Lerp(Vector3 a, Vector3 b, float t, QuaternionOptions o) =>
            new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

        public override Vector3 PrepareEnd(Vector3 start, Vector3 end, QuaternionOptions o)
        {
            // WorldAxisAdd and LocalAxisAdd also fall through to the shortest-way path below. In
            // DOTween those two modes add the given angles around the world or local axes instead.
            if (o.rotateMode == RotateMode.FastBeyond360) return end;
            return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
