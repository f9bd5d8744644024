// Stand-in for the Unity engine: Instantiate (copies a GameObject tree with its components and their serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    CopyFields(original, copy, new Dictionary<object, Object>(ReferenceEqualityComparer.Instance), 0);
                }
                else if (original is Material m) copy = new Material(m);
                else
                {
                    copy = original.ShallowCopy();
                    if (copy is Texture2D t) t.pixels = (Color32[])t.pixels?.Clone();
                }
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Lifecycle.Send(copy, "Awake");
                    Lifecycle.Send(copy, "OnEnable");
                }
                return copy;
            }

            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, Object>>(map))
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map, 0);

            if (Object.IsNull(parent)) parent = null;
            if (pose.HasValue)
            {
                root.transform.localPosition = pose.Value.position;
                root.transform.localRotation = pose.Value.rotation;
                Attach(root.transform, parent, true);
            }
            else if (worldPositionStays)
            {
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
                root.transform.localScale = src.transform.lossyScale;
                Attach(root.transform, parent, true);
            }
            else Attach(root.transform, parent, false);

            foreach (GameObject go in Lifecycle.Subtree(root))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) EngineLoop.Register(mb);
            if (root.activeInHierarchy)
                foreach (GameObject go in Lifecycle.Subtree(root))
                    foreach (Component c in go.components.ToArray())
                        if (go.activeInHierarchy) Lifecycle.Awaken(c);
            return map[original];
        }

        private static void Attach(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent == null) return;
            Vector3 wp = t.position, ws = t.lossyScale;
            Quaternion wr = t.rotation;
            t.parentTransform = parent;
            parent.children.Add(t);
            if (!worldPositionStays) return;
            t.rotation = wr;
            t.localScale = Vector3.InverseScale(ws, parent.lossyScale);
            t.position = wp;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform st = src.transform, dt = go.transform;
            dt.localPositionValue = st.localPositionValue;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform srt) ((RectTransform)dt).CopyLayoutFrom(srt);
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = Component.Create(c.GetType(), go);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToArray())
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = dt;
                dt.children.Add(childCopy.transform);
            }
            return go;
        }

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        private static void CopyFields(object from, object to, Dictionary<object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f)) continue;
                    object current = f.GetValue(to);
                    if (TryCopy(f.GetValue(from), f.FieldType, current, map, depth, out object value)) f.SetValue(to, value);
                }
            if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
        }

        /// <summary>Copies one serialized value: engine objects remapped into the copy, collections copied, plain serializable classes copied by field.</summary>
        private static bool TryCopy(object value, Type type, object current, Dictionary<object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o)
            {
                result = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            if (value is UnityEventBase)
            {
                // The copy keeps its own event, or a fresh one, so the original's persistent
                // listeners are not carried over; Unity copies a serialized UnityEvent's
                // persistent calls into the clone.
                result = current ?? Activator.CreateInstance(value.GetType());
                return true;
            }
            // Values nested past depth 8 are not copied, so the clone's field keeps its own
            // initial value; Unity's serializer stops only at a depth limit of 10.
            if (depth > 8) return false;
            Type vt = value.GetType();
            if (vt.IsArray)
            {
                var src = (Array)value;
                Type et = vt.GetElementType();
                Array arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopy(src.GetValue(i), et, null, map, depth + 1, out object e)) arr.SetValue(e, i);
                result = arr;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                    list.Add(TryCopy(item, et, null, map, depth + 1, out object e) ? e : null);
                result = list;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // Dictionaries of serialized-by-plug-in components (Odin) survive a copy too.
                Type[] kv = vt.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry entry in (IDictionary)value)
                    if (TryCopy(entry.Key, kv[0], null, map, depth + 1, out object k) && k != null)
                        dict[k] = TryCopy(entry.Value, kv[1], null, map, depth + 1, out object e) ? e : null;
                result = dict;
                return true;
            }
            // Structs are copied whole, so Object references inside a struct still point at the
            // original's objects; Unity remaps references inside serializable structs as well.
            if (vt.IsValueType) return true;
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsAbstract && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && (vt.Namespace == null || !vt.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                object copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
