// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        internal int instanceId = System.Threading.Interlocked.Increment(ref nextInstanceId);
        internal bool destroyed;
        private string objectName = "";

        public Object()
        {
            if (!(this is GameObject) && !(this is Component))
                ObjectRegistry.Track(this);
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = System.Threading.Interlocked.Increment(ref nextInstanceId);
            copy.destroyed = false;
            ObjectRegistry.Track(copy);
            return copy;
        }

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// There is no asset check, so a GameObject marked as an asset is destroyed too, whereas
        /// Unity refuses to destroy assets unless allowDestroyingAssets is passed.
        /// </summary>
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (Object o in ObjectRegistry.FindAll(typeof(T), includeInactive)) return (T)o;
            return null;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindAnyObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object =>
            FindObjectOfType<T>(findObjectsInactive == FindObjectsInactive.Include);

        /// <summary>
        /// sortMode is ignored and results come in registry order, while Unity sorts them by
        /// instance ID when asked for FindObjectsSortMode.InstanceID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in ObjectRegistry.FindAll(typeof(T), findObjectsInactive == FindObjectsInactive.Include)) list.Add((T)o);
            return list.ToArray();
        }
    }

    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None, InstanceID }

    /// <summary>Every live engine object: scene GameObjects (strongly, in creation order) and other objects (weakly).</summary>
    internal static class ObjectRegistry
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        /// <summary>
        /// These are held weakly, so a non-scene object that is no longer referenced elsewhere can
        /// drop out of searches, while in Unity such objects stay findable until destroyed or
        /// unloaded.
        /// </summary>
        private static readonly List<WeakReference<Object>> others = new List<WeakReference<Object>>();

        internal static void Track(Object o)
        {
            lock (others)
            {
                if (others.Count > 256 && others.Count % 256 == 0) others.RemoveAll(w => !w.TryGetTarget(out Object x) || x.destroyed);
                others.Add(new WeakReference<Object>(o));
            }
        }

        internal static List<Object> Others()
        {
            var list = new List<Object>();
            lock (others)
                foreach (var w in others)
                    if (w.TryGetTarget(out Object o) && !o.destroyed) list.Add(o);
            return list;
        }

        /// <summary>Objects assignable to type (components, GameObjects, other objects); inactive ones only when asked.</summary>
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive, bool includeAssets = false)
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (go.destroyed || (go.isAsset && !includeAssets)) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) && type != typeof(Object)) yield break;
            foreach (Object o in Others())
                if (type.IsInstanceOfType(o)) yield return o;
        }
    }
}
