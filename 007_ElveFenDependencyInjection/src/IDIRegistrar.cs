/*
 * Declares the container-neutral registration API that DIScope.Configure receives. It also defines
 * the singleton, scoped and transient lifetimes, which VContainerRegistrar maps onto VContainer.
 */
using System;
using UnityEngine;

namespace ElveFen.DependencyInjection
{
    public enum DILifetime
    {
        Singleton,
        Scoped,
        Transient,
    }

    public interface IDIRegistrar
    {
        void Register<TContract, TImpl>(DILifetime lifetime) where TImpl : TContract;

        void Register<T>(DILifetime lifetime);

        void RegisterInstance<T>(T instance);

        void RegisterFactory<T>(Func<IDIResolver, T> factory, DILifetime lifetime);

        void RegisterComponentInHierarchy<T>() where T : Component;
    }
}
