// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages are found by reflection, see Lifecycle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] private static GameObject pendingOwner;
        internal GameObject owner;
        internal bool awoken;

        public Component()
        {
            owner = pendingOwner;
            pendingOwner = null;
        }

        internal static Component Create(Type type, GameObject go)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot add component of type " + type.FullName);
            pendingOwner = go;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                pendingOwner = null;
            }
        }

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public T GetComponent<T>() => owner == null ? default : owner.GetComponent<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T c in Search<T>(transform, includeInactive, true)) return c;
            return default;
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponentOfType(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => new List<T>(Search<T>(transform, includeInactive, false)).ToArray();

        private static IEnumerable<T> Search<T>(Transform root, bool includeInactive, bool firstOnly)
        {
            if (root == null) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && c is T tc) yield return tc;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !destroyed && owner != null && !owner.isAsset && owner.activeInHierarchy && awoken;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool startCalled;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return r is IEnumerator e ? StartCoroutine(e) : null;
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }
}
