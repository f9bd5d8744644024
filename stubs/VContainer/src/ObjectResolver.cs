// Stand-in for VContainer's IObjectResolver, IScopedObjectResolver and ObjectResolverExtensions,
// with the container behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VContainer
{
    public interface IObjectResolver : IDisposable
    {
        IScopedObjectResolver CreateScope(Action<IContainerBuilder> installation = null);
    }

    public interface IScopedObjectResolver : IObjectResolver
    {
    }

    public static class ObjectResolverExtensions
    {
        public static T Resolve<T>(this IObjectResolver resolver)
        {
            if (!Container(resolver).TryResolve(typeof(T), out var instance))
            {
                // This stub throws InvalidOperationException for an unknown type, unlike
                // VContainer, which throws its own VContainerException; callers that catch only
                // one of these types act differently.
                throw new InvalidOperationException($"No such registration of type: {typeof(T)}");
            }

            return (T)instance;
        }

        public static bool TryResolve<T>(this IObjectResolver resolver, out T resolved)
        {
            if (Container(resolver).TryResolve(typeof(T), out var instance))
            {
                resolved = (T)instance;
                return true;
            }

            resolved = default;
            return false;
        }

        private static ScopedContainer Container(IObjectResolver resolver)
        {
            // Resolution here works only on containers made by this stub; in VContainer, Resolve
            // is a member of IObjectResolver, so any implementation of it serves.
            return resolver as ScopedContainer ?? throw new ArgumentException("Resolver was not built by a ContainerBuilder");
        }
    }

    /// <summary>
    /// One container in a tree. A lookup walks up to the parents; a singleton lives in the container
    /// that registered it, a scoped object in the container it is resolved from, a transient nowhere.
    /// Disposing releases the disposable objects this container made (not given instances).
    /// </summary>
    internal sealed class ScopedContainer : IScopedObjectResolver
    {
        private readonly ScopedContainer parent;
        private readonly Dictionary<Type, Registration> registrations;
        private readonly Dictionary<Registration, object> owned = new Dictionary<Registration, object>();
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private readonly object gate;
        private bool disposed;

        public ScopedContainer(ScopedContainer parent, Dictionary<Type, Registration> registrations)
        {
            this.parent = parent;
            this.registrations = registrations;
            gate = parent?.gate ?? new object();
        }

        public IScopedObjectResolver CreateScope(Action<IContainerBuilder> installation = null)
        {
            var builder = new ContainerBuilder();
            installation?.Invoke(builder);
            return new ScopedContainer(this, builder.Collect());
        }

        public bool TryResolve(Type type, out object instance)
        {
            lock (gate)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(nameof(IObjectResolver));
                }

                for (var owner = this; owner != null; owner = owner.parent)
                {
                    if (owner.registrations.TryGetValue(type, out var registration))
                    {
                        instance = Get(registration, owner);
                        return true;
                    }
                }

                instance = null;
                return false;
            }
        }

        private object Get(Registration registration, ScopedContainer owner)
        {
            if (registration.HasInstance)
            {
                return registration.Instance;
            }

            switch (registration.Lifetime)
            {
                case Lifetime.Singleton:
                    return owner.GetOrCreate(registration);
                case Lifetime.Scoped:
                    return GetOrCreate(registration);
                default:
                    return Create(registration);
            }
        }

        private object GetOrCreate(Registration registration)
        {
            if (owned.TryGetValue(registration, out var existing))
            {
                return existing;
            }

            var instance = Create(registration);
            owned[registration] = instance;
            if (instance is IDisposable disposable)
            {
                disposables.Add(disposable);
            }

            return instance;
        }

        private object Create(Registration registration)
        {
            if (registration.Factory != null)
            {
                return registration.Factory(this);
            }

            // The public constructor with the most parameters, each parameter resolved here.
            var constructor = registration.ImplementationType
                .GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            // A constructor marked [Inject] gets no preference here, unlike VContainer, which
            // takes the marked constructor before the one with the most parameters.
            if (constructor == null)
            {
                throw new InvalidOperationException($"Type does not have a public constructor: {registration.ImplementationType}");
            }

            var arguments = constructor.GetParameters()
                .Select(p => TryResolve(p.ParameterType, out var value)
                    ? value
                    : throw new InvalidOperationException($"No such registration of type: {p.ParameterType} (for {registration.ImplementationType})"))
                .ToArray();
            return constructor.Invoke(arguments);
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (disposed)
                {
                    return;
                }

                disposed = true;
                for (var i = disposables.Count - 1; i >= 0; i--)
                {
                    disposables[i].Dispose();
                }

                disposables.Clear();
                owned.Clear();
            }
        }
    }
}
