// Stand-in for the Unity engine: GameObject, a named node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        internal string tag = "Untagged";
        private Transform transformComponent;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            if (components == null) return;
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool asset = false)
        {
            this.name = name;
            isAsset = asset;
            transformComponent = rect ? new RectTransform() : new Transform();
            AttachComponent(transformComponent);
            ObjectRegistry.GameObjects.Add(this);
        }

        public GameObject gameObject => this;

        public Transform transform => transformComponent;

        public Scene scene => isAsset ? default : dontDestroyOnLoad ? Scene.DontDestroyOnLoadScene : SceneManager.GetActiveScene();

        /// <summary>
        /// Any int is accepted here; Unity only allows layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed GameObject is silently ignored here, unlike Unity, which throws a
            // MissingReferenceException when a destroyed object is used.
            if (destroyed || activeSelfFlag == value) return;
            Lifecycle.ChangeActive(this, () => activeSelfFlag = value);
        }

        /// <summary>
        /// This is a plain string comparison, so an unknown tag just gives false, unlike Unity,
        /// which reports an error for a tag not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name)
        {
            foreach (GameObject go in ObjectRegistry.GameObjects.ToArray())
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string path = name.TrimStart('/');
                    string first = path.Split('/')[0];
                    if (go.transform.parentTransform == null && go.name == first)
                    {
                        Transform found = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            // Returns null on a destroyed GameObject, where Unity throws a
            // MissingReferenceException.
            if (destroyed) return null;
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transformComponent is RectTransform)) ReplaceTransformWithRect();
                return transformComponent;
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponentOfType(t) == null) AddComponent(t);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponentOfType(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because it already has one and it disallows multiple.");
                return null;
            }
            Component c = Component.Create(type, this);
            AttachComponent(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        private void ReplaceTransformWithRect()
        {
            Transform old = transformComponent;
            var rt = new RectTransform();
            rt.localPositionValue = old.localPositionValue;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentTransform = old.parentTransform;
            rt.children.AddRange(old.children);
            foreach (Transform ch in rt.children) ch.parentTransform = rt;
            if (old.parentTransform != null)
            {
                int i = old.parentTransform.children.IndexOf(old);
                old.parentTransform.children[i] = rt;
            }
            rt.owner = this;
            components[components.IndexOf(old)] = rt;
            transformComponent = rt;
            old.destroyed = true;
        }

        internal Component GetComponentOfType(Type t)
        {
            foreach (Component c in components)
                if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponentOfType(typeof(T));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
    }
}
