// Stand-in for the Unity engine: Transform (the scene tree with local TRS) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        internal virtual Vector3 GetLocalPosition() => localPositionValue;
        internal virtual void SetLocalPosition(Vector3 v) => localPositionValue = v;

        public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                // lossyScale here only multiplies the local scales up the parent chain and ignores
                // rotation. Unity reads it from the world matrix, so under a rotated parent with
                // non-uniform scale the two give different values: a child rotated 90° about z
                // under a parent scaled (2,1,1) gets (2,1,1) here but about (1,2,1) in Unity.
                for (Transform t = parentTransform; t != null; t = t.parentTransform) s = Vector3.Scale(s, t.localScaleValue);
                return s;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This enumerates a copy of the children taken when the loop starts, so adding, removing
        /// or reordering children inside a foreach does not affect it. Unity's enumerator reads the
        /// children by index as it goes, so such changes show up in the middle of the loop.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                position = t.localRotationValue * Vector3.Scale(position, t.localScaleValue) + t.localPosition;
            return position;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var chain = new List<Transform>();
            for (Transform t = this; t != null; t = t.parentTransform) chain.Add(t);
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                Transform t = chain[i];
                position = Vector3.InverseScale(Quaternion.Inverse(t.localRotationValue) * (position - t.localPosition), t.localScaleValue);
            }
            return position;
        }

        public Vector3 TransformVector(float x, float y, float z)
        {
            var v = new Vector3(x, y, z);
            for (Transform t = this; t != null; t = t.parentTransform) v = t.localRotationValue * Vector3.Scale(v, t.localScaleValue);
            return v;
        }

        public void Rotate(Vector3 eulers) => localRotationValue = localRotationValue * Quaternion.Euler(eulers);

        public void Rotate(Vector3 axis, float angle) => localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);

        public int GetSiblingIndex() => parentTransform == null ? RootIndex() : parentTransform.children.IndexOf(this);

        private int RootIndex()
        {
            int i = 0;
            foreach (GameObject go in ObjectRegistry.GameObjects)
            {
                if (go == gameObject) return i;
                if (go.transform.parentTransform == null && !go.isAsset) i++;
            }
            return 0;
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            // This stub leaves a transform that has no parent where it is, while Unity also
            // reorders root objects within their scene.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(parent)) parent = null;
            if (parent == parentTransform && parent != null) return;
            for (Transform t = parent; t != null; t = t.parentTransform)
                if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Lifecycle.ChangeActive(gameObject, () =>
            {
                parentTransform?.children.Remove(this);
                parentTransform = parent;
                parent?.children.Add(this);
            });
            if (worldPositionStays)
            {
                rotation = wr;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScaleValue = Vector3.InverseScale(ws, ps);
                position = wp;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchoredPositionValue;
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private float z;

        public Vector2 anchorMin { get => anchorMinValue; set => anchorMinValue = value; }
        public Vector2 anchorMax { get => anchorMaxValue; set => anchorMaxValue = value; }
        public Vector2 anchoredPosition { get => anchoredPositionValue; set => anchoredPositionValue = value; }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }

        public Vector2 offsetMin
        {
            get => anchoredPositionValue - Vector2.Scale(sizeDeltaValue, pivotValue);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDeltaValue -= offset;
                anchoredPositionValue += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPositionValue + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDeltaValue += offset;
                anchoredPositionValue += Vector2.Scale(offset, pivotValue);
            }
        }

        private Rect ParentRect()
        {
            if (parentTransform is RectTransform prt) return prt.rect;
            Canvas canvas = gameObject != null ? gameObject.GetComponent<Canvas>() : null;
            if (canvas != null && canvas.renderMode != RenderMode.WorldSpace)
            {
                float f = canvas.scaleFactor == 0 ? 1 : canvas.scaleFactor;
                return new Rect(0, 0, Screen.width / f, Screen.height / f);
            }
            return new Rect(0, 0, 0, 0);
        }

        public Rect rect
        {
            get
            {
                Canvas canvas = parentTransform is RectTransform || gameObject == null ? null : gameObject.GetComponent<Canvas>();
                Vector2 size = canvas != null && canvas.renderMode != RenderMode.WorldSpace
                    ? ParentRect().size
                    : sizeDeltaValue + Vector2.Scale(anchorMaxValue - anchorMinValue, ParentRect().size);
                return new Rect(-Vector2.Scale(pivotValue, size), size);
            }
        }

        private Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            if (!(parentTransform is RectTransform)) return Vector2.zero;
            Vector2 anchor = anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue);
            return p.position + Vector2.Scale(anchor, p.size);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 v = AnchorReference() + anchoredPositionValue;
            return new Vector3(v.x, v.y, z);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            anchoredPositionValue = (Vector2)v - AnchorReference();
            z = v.z;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) return;
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 parentSize = ParentRect().size;
            Vector2 sd = sizeDeltaValue;
            sd[i] = size - parentSize[i] * (anchorMaxValue[i] - anchorMinValue[i]);
            sizeDeltaValue = sd;
        }

        internal void CopyLayoutFrom(RectTransform o)
        {
            anchorMinValue = o.anchorMinValue; anchorMaxValue = o.anchorMaxValue; anchoredPositionValue = o.anchoredPositionValue;
            sizeDeltaValue = o.sizeDeltaValue; pivotValue = o.pivotValue; z = o.z;
        }
    }

    public static class RectTransformUtility
    {
        // No renderer: screen space is the world space of an overlay canvas (one unit = one pixel).
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }

        /// <summary>
        /// The camera argument is ignored in this stub, which always treats the screen point as a
        /// world point at the rectangle's depth and returns true for a non-null rect. Unity does
        /// the same only for a null camera; with a camera it casts a ray onto the rectangle's plane
        /// and returns false when the ray misses.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null) return false;
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }

        /// <summary>
        /// The camera argument is ignored here too, so the result is always the screen point at the
        /// rectangle's depth. Unity casts a ray from a given camera onto the rectangle's plane
        /// instead.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
