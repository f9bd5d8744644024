// Stand-in for DOTween: the shortcut tweens on engine types (Transform, Camera, any Component).
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Create(() => target.localRotation, v => target.localRotation = v, endValue, duration, PluginSet.Rotation, new QuaternionOptions { rotateMode = mode }, target);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Create(() => target.rotation, v => target.rotation = v, endValue, duration, PluginSet.Rotation, new QuaternionOptions { rotateMode = mode }, target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            LocalMove(target, endValue, duration, 0, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            LocalMove(target, new Vector3(endValue, 0, 0), duration, 1, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            LocalMove(target, new Vector3(0, endValue, 0), duration, 2, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, endValue, duration, 0, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Move(target, new Vector3(endValue, 0, 0), duration, 1, snapping);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Scale(target, endValue, duration, 0);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            Scale(target, new Vector3(endValue, endValue, endValue), duration, 0);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            Scale(target, new Vector3(endValue, 0, 0), duration, 1);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Scale(target, new Vector3(0, endValue, 0), duration, 2);

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration) =>
            DOTween.Create(() => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, PluginSet.Float, default(FloatOptions), target);

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static bool IsTweening(this Component target, bool alsoCheckIfIsPlaying = false) => DOTween.IsTweening(target, alsoCheckIfIsPlaying);

        private static TweenerCore<Vector3, Vector3, VectorOptions> LocalMove(Transform target, Vector3 endValue, float duration, int axis, bool snapping) =>
            DOTween.Create(() => target.localPosition, v => target.localPosition = v, endValue, duration, PluginSet.Vector3, new VectorOptions { axis = axis, snapping = snapping }, target);

        private static TweenerCore<Vector3, Vector3, VectorOptions> Move(Transform target, Vector3 endValue, float duration, int axis, bool snapping) =>
            DOTween.Create(() => target.position, v => target.position = v, endValue, duration, PluginSet.Vector3, new VectorOptions { axis = axis, snapping = snapping }, target);

        private static TweenerCore<Vector3, Vector3, VectorOptions> Scale(Transform target, Vector3 endValue, float duration, int axis) =>
            DOTween.Create(() => target.localScale, v => target.localScale = v, endValue, duration, PluginSet.Vector3, new VectorOptions { axis = axis }, target);
    }
}
