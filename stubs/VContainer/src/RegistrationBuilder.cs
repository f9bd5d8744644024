// Stand-in for VContainer's RegistrationBuilder: one registration and the types it is resolved as.
using System;
using System.Collections.Generic;

namespace VContainer
{
    /// <summary>
    /// Holds one registration and its contract types, offering only As and AsSelf; VContainer's
    /// builder has more methods, such as WithParameter and AsImplementedInterfaces.
    /// </summary>
    public class RegistrationBuilder
    {
        internal readonly Registration Registration;
        internal readonly List<Type> ContractTypes = new List<Type>();

        internal RegistrationBuilder(Registration registration)
        {
            Registration = registration;
        }

        public RegistrationBuilder As<TInterface>()
        {
            return AddContract(typeof(TInterface));
        }

        public RegistrationBuilder AsSelf()
        {
            return AddContract(Registration.ImplementationType);
        }

        private RegistrationBuilder AddContract(Type type)
        {
            if (!type.IsAssignableFrom(Registration.ImplementationType))
            {
                throw new InvalidOperationException($"{Registration.ImplementationType} is not assignable to {type}");
            }

            if (!ContractTypes.Contains(type))
            {
                ContractTypes.Add(type);
            }

            return this;
        }
    }

    /// <summary>How one registered object is made: a given instance, a factory, or a constructor.</summary>
    internal sealed class Registration
    {
        public Type ImplementationType;
        public Lifetime Lifetime;
        public bool HasInstance;
        public object Instance;
        public Func<IObjectResolver, object> Factory;
    }
}
