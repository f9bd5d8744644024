// Stand-in for the Unity engine: engine messages (Awake, OnEnable, Start, ...) sent by reflection, activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds an instance method by name on the type or its base types (paramCount -1: any).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (cache)
            {
                if (cache.TryGetValue(key, out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount))
                        {
                            found = m;
                            break;
                        }
                cache[key] = found;
                return found;
            }
        }

        internal static bool HasMessage(Object target, string name) => FindMethod(target.GetType(), name, 0) != null;

        /// <summary>Sends an engine message; exceptions are logged, as the engine does.</summary>
        internal static void Send(Object target, string message, params object[] args)
        {
            // The method must have exactly as many parameters as there are arguments, unlike
            // Unity, which also delivers some messages, such as OnCollisionEnter, to a method
            // declared without its parameter.
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, args.Length == 0 ? null : args);
                if (r is IEnumerator e && target is MonoBehaviour mb && message == "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
            if (go.activeInHierarchy) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (!(c is MonoBehaviour)) return;
            Send(c, "Awake");
            if (!c.destroyed && c is Behaviour b && b.m_Enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour) || !b.awoken || b.destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            Send(b, b.m_Enabled ? "OnEnable" : "OnDisable");
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        /// <summary>Applies a change that may alter activeInHierarchy below root and sends the messages it causes.</summary>
        internal static void ChangeActive(GameObject root, Action change)
        {
            if (root.isAsset)
            {
                change();
                return;
            }
            List<GameObject> nodes = Subtree(root);
            var before = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject go = nodes[i];
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (before[i] == now) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed || go.activeInHierarchy != now) continue;
                    if (now)
                    {
                        if (!c.awoken) Awaken(c);
                        else if (c is MonoBehaviour mb && mb.m_Enabled) Send(c, "OnEnable");
                    }
                    else if (c is MonoBehaviour mb)
                    {
                        if (mb.awoken && mb.m_Enabled) Send(c, "OnDisable");
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.m_Enabled && go != null && go.activeInHierarchy) Send(mb, "OnDisable");
                if (mb.awoken) Send(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                EngineLoop.Unregister(mb);
            }
            c.destroyed = true;
            go?.components.Remove(c);
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> nodes = Subtree(root);
            if (root.activeInHierarchy && !root.isAsset)
                foreach (GameObject go in nodes)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && mb.m_Enabled && !mb.destroyed) Send(mb, "OnDisable");
            foreach (GameObject go in nodes)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (mb.awoken) Send(mb, "OnDestroy");
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                        EngineLoop.Unregister(mb);
                    }
            root.transform.parentTransform?.children.Remove(root.transform);
            root.transform.parentTransform = null;
            foreach (GameObject go in nodes)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                ObjectRegistry.GameObjects.Remove(go);
            }
        }
    }
}
