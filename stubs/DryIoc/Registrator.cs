// Stand-in for DryIoc 4.x: the Registrator and Resolver extension methods on IRegistrator / IResolver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DryIoc
{
    public static class Registrator
    {
        public static void Register(this IRegistrator registrator, Type serviceType, Type implementationType, IReuse reuse = null,
            Made made = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new ReflectionFactory(implementationType, reuse, made, setup), serviceType, serviceKey, ifAlreadyRegistered);

        /// <summary>Registers a concrete type as its own service.</summary>
        public static void Register(this IRegistrator registrator, Type serviceAndImplementationType, IReuse reuse = null,
            Made made = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(serviceAndImplementationType, serviceAndImplementationType, reuse, made, setup, ifAlreadyRegistered, serviceKey);

        public static void Register<TService, TImplementation>(this IRegistrator registrator, IReuse reuse = null, Made made = null,
            Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null)
            where TImplementation : TService =>
            registrator.Register(typeof(TService), typeof(TImplementation), reuse, made, setup, ifAlreadyRegistered, serviceKey);

        public static void Register<TServiceAndImplementation>(this IRegistrator registrator, IReuse reuse = null, Made made = null,
            Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(typeof(TServiceAndImplementation), typeof(TServiceAndImplementation), reuse, made, setup, ifAlreadyRegistered, serviceKey);

        /// <summary>Registers one implementation under the given service types; they share one factory (one singleton).</summary>
        public static void RegisterMany(this IRegistrator registrator, Type[] serviceTypes, Type implementationType, IReuse reuse = null,
            Made made = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null)
        {
            var factory = new ReflectionFactory(implementationType, reuse, made, setup);
            foreach (var serviceType in serviceTypes)
                registrator.Register(factory, serviceType, serviceKey, ifAlreadyRegistered);
        }

        /// <summary>Registers <typeparamref name="TImplementation"/> under itself, its base classes and its interfaces
        /// (object, IDisposable and System.* types left out), sharing one factory.</summary>
        public static void RegisterMany<TImplementation>(this IRegistrator registrator, IReuse reuse = null, Made made = null,
            Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, Func<Type, bool> serviceTypeCondition = null,
            bool nonPublicServiceTypes = false, object serviceKey = null)
        {
            var implementationType = typeof(TImplementation);
            var baseTypes = new List<Type>();
            for (var t = implementationType; t != null && t != typeof(object); t = t.BaseType)
                baseTypes.Add(t);
            var serviceTypes = baseTypes.Concat(implementationType.GetInterfaces())
                .Where(t => (nonPublicServiceTypes || t.IsPublic || t.IsNestedPublic) && t != typeof(IDisposable) &&
                            t.Namespace != "System" && t.Namespace?.StartsWith("System.") != true)
                .Where(t => serviceTypeCondition == null || serviceTypeCondition(t))
                .ToArray();
            registrator.RegisterMany(serviceTypes, implementationType, reuse, made, setup, ifAlreadyRegistered, serviceKey);
        }

        public static void RegisterDelegate(this IRegistrator registrator, Type serviceType, Func<IResolverContext, object> factoryDelegate,
            IReuse reuse = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new DelegateFactory(factoryDelegate, reuse, setup), serviceType, serviceKey, ifAlreadyRegistered);

        public static void RegisterDelegate<TService>(this IRegistrator registrator, Func<IResolverContext, TService> factoryDelegate,
            IReuse reuse = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.RegisterDelegate(typeof(TService), r => factoryDelegate(r), reuse, setup, ifAlreadyRegistered, serviceKey);

        public static void RegisterDelegate<TService>(this IRegistrator registrator, Func<TService> factory,
            IReuse reuse = null, Setup setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.RegisterDelegate(typeof(TService), _ => factory(), reuse, setup, ifAlreadyRegistered, serviceKey);

        /// <summary>Registers an existing object (a singleton the container disposes unless the setup prevents it).</summary>
        public static void RegisterInstance(this IRegistrator registrator, Type serviceType, object instance,
            IfAlreadyRegistered? ifAlreadyRegistered = null, Setup setup = null, object serviceKey = null) =>
            registrator.Register(new InstanceFactory(instance, setup), serviceType, serviceKey, ifAlreadyRegistered);

        public static void RegisterInstance<TService>(this IRegistrator registrator, TService instance,
            IfAlreadyRegistered? ifAlreadyRegistered = null, Setup setup = null, object serviceKey = null) =>
            registrator.RegisterInstance(typeof(TService), instance, ifAlreadyRegistered, setup, serviceKey);

        /// <summary>Registers an existing object, replacing whatever is registered for the type and key.</summary>
        public static void UseInstance(this IRegistrator registrator, Type serviceType, object instance, bool preventDisposal = false,
            object serviceKey = null) =>
            registrator.RegisterInstance(serviceType, instance, IfAlreadyRegistered.Replace, Setup.With(preventDisposal), serviceKey);

        public static void UseInstance<TService>(this IRegistrator registrator, TService instance, bool preventDisposal = false,
            object serviceKey = null) =>
            registrator.UseInstance(typeof(TService), instance, preventDisposal, serviceKey);

        public static bool IsRegistered(this IRegistrator registrator, Type serviceType) => registrator.IsRegistered(serviceType, null);

        public static bool IsRegistered<TService>(this IRegistrator registrator, object serviceKey = null) =>
            registrator.IsRegistered(typeof(TService), serviceKey);

        public static void Unregister(this IRegistrator registrator, Type serviceType) => registrator.Unregister(serviceType, null);

        public static void Unregister<TService>(this IRegistrator registrator, object serviceKey = null) =>
            registrator.Unregister(typeof(TService), serviceKey);
    }

    public static class Resolver
    {
        public static object Resolve(this IResolver resolver, Type serviceType) =>
            resolver.Resolve(serviceType, IfUnresolved.Throw);

        public static object Resolve(this IResolver resolver, Type serviceType, object serviceKey,
            IfUnresolved ifUnresolved = IfUnresolved.Throw, object[] args = null) =>
            resolver.Resolve(serviceType, serviceKey, ifUnresolved, args);

        /// <summary>Resolves with extra constructor arguments, each matched to a parameter by type.</summary>
        public static object Resolve(this IResolver resolver, Type serviceType, object[] args,
            IfUnresolved ifUnresolved = IfUnresolved.Throw, object serviceKey = null) =>
            resolver.Resolve(serviceType, serviceKey, ifUnresolved, args);

        public static TService Resolve<TService>(this IResolver resolver, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            Cast<TService>(resolver.Resolve(typeof(TService), null, ifUnresolved, null));

        public static TService Resolve<TService>(this IResolver resolver, object serviceKey,
            IfUnresolved ifUnresolved = IfUnresolved.Throw, object[] args = null) =>
            Cast<TService>(resolver.Resolve(typeof(TService), serviceKey, ifUnresolved, args));

        public static TService Resolve<TService>(this IResolver resolver, object[] args,
            IfUnresolved ifUnresolved = IfUnresolved.Throw, object serviceKey = null) =>
            Cast<TService>(resolver.Resolve(typeof(TService), serviceKey, ifUnresolved, args));

        public static IEnumerable<object> ResolveMany(this IResolver resolver, Type serviceType, object serviceKey = null, object[] args = null) =>
            resolver.ResolveMany(serviceType, serviceKey, args);

        public static IEnumerable<TService> ResolveMany<TService>(this IResolver resolver, object serviceKey = null, object[] args = null) =>
            resolver.ResolveMany(typeof(TService), serviceKey, args).Cast<TService>();

        private static TService Cast<TService>(object value) => value == null ? default : (TService)value;
    }
}
