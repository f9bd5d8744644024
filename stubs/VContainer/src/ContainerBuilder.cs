// Stand-in for VContainer's IContainerBuilder, ContainerBuilder and ContainerBuilderExtensions.
using System;
using System.Collections.Generic;

namespace VContainer
{
    public interface IContainerBuilder
    {
        internal RegistrationBuilder Add(Registration registration);
    }

    public class ContainerBuilder : IContainerBuilder
    {
        private readonly List<RegistrationBuilder> builders = new List<RegistrationBuilder>();

        RegistrationBuilder IContainerBuilder.Add(Registration registration)
        {
            var builder = new RegistrationBuilder(registration);
            builders.Add(builder);
            return builder;
        }

        /// <summary>
        /// Nothing is made or checked here, so a dependency cycle or a missing registration shows
        /// only when a type is resolved, whereas VContainer's Build rejects a dependency cycle.
        /// </summary>
        public virtual IObjectResolver Build()
        {
            return new ScopedContainer(null, Collect());
        }

        /// <summary>Maps every contract type to its registration; a later registration of a type wins.</summary>
        internal Dictionary<Type, Registration> Collect()
        {
            var map = new Dictionary<Type, Registration>();
            foreach (var builder in builders)
            {
                if (builder.ContractTypes.Count == 0)
                {
                    map[builder.Registration.ImplementationType] = builder.Registration;
                }

                foreach (var type in builder.ContractTypes)
                {
                    map[type] = builder.Registration;
                }
            }

            return map;
        }
    }

    public static class ContainerBuilderExtensions
    {
        public static RegistrationBuilder Register<T>(this IContainerBuilder builder, Lifetime lifetime)
        {
            return builder.Add(new Registration { ImplementationType = typeof(T), Lifetime = lifetime });
        }

        public static RegistrationBuilder Register<TInterface>(this IContainerBuilder builder, Func<IObjectResolver, TInterface> implementationConfiguration, Lifetime lifetime)
        {
            return builder.Add(new Registration
            {
                ImplementationType = typeof(TInterface),
                Lifetime = lifetime,
                Factory = resolver => implementationConfiguration(resolver),
            });
        }

        public static RegistrationBuilder RegisterInstance<TInterface>(this IContainerBuilder builder, TInterface instance)
        {
            return builder.Add(new Registration
            {
                ImplementationType = typeof(TInterface),
                Lifetime = Lifetime.Singleton,
                HasInstance = true,
                Instance = instance,
            });
        }
    }
}
