/*
 * Builds one dependency container per MonoBehaviour from its subclass's Configure and resolves
 * through it. A scope becomes a child of its serialized parent. Without a parent, and unless
 * marked root, it becomes a child of the current AppDI root scope. Parents are built first so
 * their container exists. A root scope registers itself with AppDI once built, and on destroy
 * unregisters and disposes its container. SetParent must run before Build, which Awake calls.
 */
using System;
using UnityEngine;

namespace ElveFen.DependencyInjection
{
    public abstract class DIScope : MonoBehaviour, IDIResolver
    {
        [SerializeField]
        private DIScope parentScope;

        [SerializeField]
        private bool isRoot;

        private VContainerResolver resolver;

        public bool IsBuilt => resolver != null;

        public void SetParent(DIScope parent)
        {
            if (IsBuilt)
            {
                throw new InvalidOperationException("DIScope parent must be set before Build");
            }

            parentScope = parent;
        }

        protected virtual void Awake()
        {
            Build();
        }

        public void Build()
        {
            if (IsBuilt)
            {
                return;
            }

            var parent = parentScope;
            // A scope marked root never attaches to the app root, even with no parent set.
            if (parent == null && !isRoot)
            {
                var appRoot = AppDI.Root as DIScope;
                // The second check keeps the root scope from becoming its own parent.
                if (!ReferenceEquals(appRoot, null) && !ReferenceEquals(appRoot, this))
                {
                    parent = appRoot;
                }
            }

            if (parent != null)
            {
                // Build returns early when already built, so this only ensures the parent's
                // resolver exists before making a child.
                parent.Build();
                var childContainer = parent.resolver.CreateChild(builder =>
                {
                    Configure(new VContainerRegistrar(builder));
                });
                resolver = new VContainerResolver(childContainer);
            }
            else
            {
                var builder = new VContainer.ContainerBuilder();
                Configure(new VContainerRegistrar(builder));
                resolver = new VContainerResolver(builder.Build());
            }

            if (isRoot)
            {
                AppDI.SetRoot(this);
            }
        }

        public T Resolve<T>()
        {
            // Throws NullReferenceException before Build or after OnDestroy, because resolver is
            // null then.
            return resolver.Resolve<T>();
        }

        public bool TryResolve<T>(out T instance)
        {
            return resolver.TryResolve<T>(out instance);
        }

        protected abstract void Configure(IDIRegistrar registrar);

        protected virtual void OnDestroy()
        {
            if (isRoot)
            {
                AppDI.ClearRoot(this);
            }

            resolver?.Dispose();
            resolver = null;
        }
    }
}
