/*
 * Adapts VContainer to this package's interfaces. VContainerRegistrar turns registrations and
 * lifetimes into IContainerBuilder calls. VContainerResolver wraps an IObjectResolver for lookup,
 * child scopes and disposal. DIScope passes a registrar into Configure and keeps the resolver it
 * builds.
 */
using System;
using UnityEngine;
using VContainer;

namespace ElveFen.DependencyInjection
{
    internal sealed class VContainerRegistrar : IDIRegistrar
    {
        private readonly IContainerBuilder builder;

        public VContainerRegistrar(IContainerBuilder builder)
        {
            this.builder = builder;
        }

        public void Register<TContract, TImpl>(DILifetime lifetime)
            where TImpl : TContract
        {
            // TImpl is exposed only under TContract, so resolving TImpl itself needs a separate
            // registration.
            builder.Register<TImpl>(Map(lifetime)).As<TContract>();
        }

        public void Register<T>(DILifetime lifetime)
        {
            builder.Register<T>(Map(lifetime)).AsSelf();
        }

        public void RegisterInstance<T>(T instance)
        {
            builder.RegisterInstance(instance).As<T>();
        }

        public void RegisterFactory<T>(Func<IDIResolver, T> factory, DILifetime lifetime)
        {
            // Each factory call wraps the resolving container in a new VContainerResolver, so the
            // factory resolves from that container's scope.
            builder.Register(resolver => factory(new VContainerResolver(resolver)), Map(lifetime));
        }

        public void RegisterComponentInHierarchy<T>()
            where T : Component
        {
            // Finds any loaded object of type T, including inactive ones, once per container;
            // yields null if none exists.
            builder.Register(_ => UnityEngine.Object.FindAnyObjectByType<T>(FindObjectsInactive.Include), Lifetime.Singleton);
        }

        private static Lifetime Map(DILifetime lifetime)
        {
            switch (lifetime)
            {
                case DILifetime.Singleton:
                    return Lifetime.Singleton;
                case DILifetime.Scoped:
                    return Lifetime.Scoped;
                // Transient and any value outside the enum both map to Transient.
                default:
                    return Lifetime.Transient;
            }
        }
    }

    internal sealed class VContainerResolver : IDIResolver, IDisposable
    {
        private readonly IObjectResolver resolver;

        public VContainerResolver(IObjectResolver resolver)
        {
            this.resolver = resolver;
        }

        public T Resolve<T>()
        {
            return resolver.Resolve<T>();
        }

        public bool TryResolve<T>(out T instance)
        {
            return resolver.TryResolve(out instance);
        }

        public IObjectResolver CreateChild(Action<IContainerBuilder> configure)
        {
            // The child runs configure on its own builder and falls back to this container for
            // unregistered types.
            return resolver.CreateScope(configure);
        }

        public void Dispose()
        {
            resolver.Dispose();
        }
    }
}
