// Stand-in for DryIoc 4.x: the container (IContainer / IResolver / IRegistrator) and its factories.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace DryIoc
{
    public interface IResolver
    {
        object Resolve(Type serviceType, IfUnresolved ifUnresolved);

        /// <summary>Resolves the service registered under <paramref name="serviceKey"/> (null: the default one);
        /// <paramref name="args"/> are handed to constructor parameters whose type accepts them.</summary>
        object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved, object[] args);

        /// <summary>All registrations of the service (only the keyed one when <paramref name="serviceKey"/> is given).</summary>
        IEnumerable<object> ResolveMany(Type serviceType, object serviceKey, object[] args);
    }

    public interface IRegistrator
    {
        void Register(Factory factory, Type serviceType, object serviceKey, IfAlreadyRegistered? ifAlreadyRegistered);

        bool IsRegistered(Type serviceType, object serviceKey);

        void Unregister(Type serviceType, object serviceKey);
    }

    /// <summary>What a registered delegate receives.</summary>
    public interface IResolverContext : IResolver, IDisposable { }

    public interface IContainer : IRegistrator, IResolverContext
    {
        Rules Rules { get; }
    }

    /// <summary>Builds the object of one registration; singletons are kept on the factory.</summary>
    public abstract class Factory
    {
        private object _singleton;
        private bool _hasSingleton;

        protected Factory(IReuse reuse, Setup setup)
        {
            Reuse = reuse ?? DryIoc.Reuse.Transient;
            Setup = setup ?? Setup.Default;
        }

        public IReuse Reuse { get; }
        public Setup Setup { get; }
        public virtual Type ImplementationType => null;

        internal abstract object Create(Container container, Request request, object[] args);

        internal bool TryGetSingleton(out object value)
        {
            var has = Volatile.Read(ref _hasSingleton);
            value = has ? _singleton : null;
            return has;
        }

        internal void SetSingleton(object value)
        {
            _singleton = value;
            Volatile.Write(ref _hasSingleton, true);
        }
    }

    /// <summary>Builds an implementation type through its constructor.</summary>
    public sealed class ReflectionFactory : Factory
    {
        private readonly Type _implementationType;

        public ReflectionFactory(Type implementationType, IReuse reuse = null, Made made = null, Setup setup = null) : base(reuse, setup)
        {
            _implementationType = implementationType ?? throw new ArgumentNullException(nameof(implementationType));
            Made = made ?? Made.Default;
        }

        public Made Made { get; }
        public override Type ImplementationType => _implementationType;

        internal override object Create(Container container, Request request, object[] args)
        {
            // When no constructor has all parameters resolvable, the largest one is tried so that the
            // missing dependency is reported with its resolution chain.
            var constructor = container.SelectConstructor(_implementationType, Made, request, args, null)
                ?? container.LargestConstructor(_implementationType, Made)
                ?? throw new ContainerException("No constructor of " + _implementationType.FullName + " can be used, when resolving " + request);
            var parameters = constructor.GetParameters();
            var used = new bool[args?.Length ?? 0];
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
                values[i] = container.SupplyParameter(parameters[i], Made, request, args, used);
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
        }
    }

    /// <summary>Calls a registered delegate.</summary>
    public sealed class DelegateFactory : Factory
    {
        private readonly Func<IResolverContext, object> _factoryDelegate;

        public DelegateFactory(Func<IResolverContext, object> factoryDelegate, IReuse reuse = null, Setup setup = null) : base(reuse, setup)
        {
            _factoryDelegate = factoryDelegate ?? throw new ArgumentNullException(nameof(factoryDelegate));
        }

        internal override object Create(Container container, Request request, object[] args) => _factoryDelegate(container);
    }

    /// <summary>Hands out an existing object.</summary>
    public sealed class InstanceFactory : Factory
    {
        public InstanceFactory(object instance, Setup setup = null) : base(DryIoc.Reuse.Singleton, setup)
        {
            SetSingleton(instance);
        }

        public override Type ImplementationType => TryGetSingleton(out var instance) ? instance?.GetType() : null;

        internal override object Create(Container container, Request request, object[] args) =>
            TryGetSingleton(out var instance) ? instance : null;
    }

    /// <summary>Dependency injection container: registrations by service type and optional key, constructor injection,
    /// singletons per container, Func/Lazy/IEnumerable/array wrappers, and disposal of what it owns.</summary>
    public sealed class Container : IContainer
    {
        private sealed class Registration
        {
            public Factory Factory;
            public object Key;
        }

        [ThreadStatic] private static HashSet<Factory> _building;

        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<Registration>> _registrations = new Dictionary<Type, List<Registration>>();
        private readonly Dictionary<Type, ReflectionFactory> _autoFactories = new Dictionary<Type, ReflectionFactory>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private bool _disposed;

        public Container(Rules rules = null, IScopeContext scopeContext = null)
        {
            Rules = rules ?? Rules.Default;
        }

        public Container(Func<Rules, Rules> configure, IScopeContext scopeContext = null) : this(configure(Rules.Default), scopeContext) { }

        public Rules Rules { get; }

        public bool IsDisposed => _disposed;

        #region Registration

        public void Register(Factory factory, Type serviceType, object serviceKey, IfAlreadyRegistered? ifAlreadyRegistered)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));
            if (serviceType == null) throw new ArgumentNullException(nameof(serviceType));
            var implementationType = factory.ImplementationType;
            if (factory is ReflectionFactory && (implementationType.IsAbstract || implementationType.IsInterface))
                throw new ContainerException("Unable to register " + implementationType.FullName + " for " + serviceType.FullName + ": it is abstract or an interface.");
            if (implementationType != null && !serviceType.IsAssignableFrom(implementationType))
                throw new ContainerException("Unable to register " + implementationType.FullName + ": it does not implement " + serviceType.FullName + ".");

            var mode = ifAlreadyRegistered ?? Rules.DefaultIfAlreadyRegistered;
            var registration = new Registration { Factory = factory, Key = serviceKey };
            lock (_lock)
            {
                ThrowIfDisposed();
                if (!_registrations.TryGetValue(serviceType, out var list))
                    _registrations[serviceType] = list = new List<Registration>();

                if (serviceKey != null)
                {
                    var index = list.FindIndex(r => Equals(r.Key, serviceKey));
                    if (index >= 0)
                    {
                        if (mode == IfAlreadyRegistered.Keep) return;
                        if (mode != IfAlreadyRegistered.Replace)
                            throw new ContainerException("Service " + serviceType.FullName + " is already registered with key " + serviceKey + ".");
                        list[index] = registration;
                    }
                    else
                        list.Add(registration);
                }
                else if (list.Any(r => r.Key == null))
                {
                    switch (mode)
                    {
                        case IfAlreadyRegistered.Throw:
                            throw new ContainerException("Service " + serviceType.FullName + " is already registered.");
                        case IfAlreadyRegistered.Keep:
                            return;
                        case IfAlreadyRegistered.Replace:
                            list.RemoveAll(r => r.Key == null);
                            list.Add(registration);
                            break;
                        case IfAlreadyRegistered.AppendNewImplementation:
                            if (implementationType != null && list.Any(r => r.Key == null && r.Factory.ImplementationType == implementationType)) return;
                            list.Add(registration);
                            break;
                        default:
                            list.Add(registration);
                            break;
                    }
                }
                else
                    list.Add(registration);

                if (factory is InstanceFactory && factory.TryGetSingleton(out var instance))
                    Track(instance, factory);
            }
        }

        public bool IsRegistered(Type serviceType, object serviceKey)
        {
            lock (_lock)
                return _registrations.TryGetValue(serviceType, out var list) && list.Any(r => Equals(r.Key, serviceKey));
        }

        public void Unregister(Type serviceType, object serviceKey)
        {
            lock (_lock)
                if (_registrations.TryGetValue(serviceType, out var list))
                    list.RemoveAll(r => Equals(r.Key, serviceKey));
        }

        #endregion

        #region Resolution

        public object Resolve(Type serviceType, IfUnresolved ifUnresolved) => Resolve(serviceType, null, ifUnresolved, null);

        public object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved, object[] args) =>
            ResolveCore(serviceType, serviceKey, ifUnresolved, args, null);

        public IEnumerable<object> ResolveMany(Type serviceType, object serviceKey, object[] args)
        {
            ThrowIfDisposed();
            Registration[] registrations;
            lock (_lock)
                registrations = _registrations.TryGetValue(serviceType, out var list)
                    ? list.Where(r => serviceKey == null || Equals(r.Key, serviceKey)).ToArray()
                    : new Registration[0];
            return registrations.Select(r => Create(r.Factory, new Request(this, serviceType, r.Key, null), args)).ToList();
        }

        private object ResolveCore(Type serviceType, object serviceKey, IfUnresolved ifUnresolved, object[] args, Request parent)
        {
            ThrowIfDisposed();
            var request = new Request(this, serviceType, serviceKey, parent);
            var factory = FindRegistered(request, out var registered);
            if (factory == null && !registered && serviceKey == null)
            {
                if (IsContainerService(serviceType)) return this;
                if (TryResolveWrapper(serviceType, out var wrapper)) return wrapper;
                factory = FindAutoConcrete(request);
            }

            if (factory != null)
            {
                if (ifUnresolved == IfUnresolved.ReturnDefault && !CanCreate(factory, args, new HashSet<Type>()))
                    return null;
                return Create(factory, request, args);
            }

            if (ifUnresolved == IfUnresolved.Throw)
                throw new ContainerException("Unable to resolve " + request + (registered ? "" : Environment.NewLine + "  (no registration found)"));
            return null;
        }

        /// <summary>The registered factory for the request's type and key; <paramref name="registered"/> tells whether any registration matched.</summary>
        private Factory FindRegistered(Request request, out bool registered)
        {
            var serviceType = request.ServiceType;
            registered = false;
            lock (_lock)
            {
                if (!_registrations.TryGetValue(serviceType, out var list)) return null;
                var matches = list.Where(r => Equals(r.Key, request.ServiceKey)).ToArray();
                if (matches.Length == 0) return null;
                registered = true;
                var factory = matches.Length == 1 ? matches[0].Factory
                    : Rules.FactorySelector?.Invoke(request, matches.Select(r => new KeyValuePair<object, Factory>(r.Key, r.Factory)).ToArray())
                      ?? throw new ContainerException("Expecting a single default registration of " + serviceType.FullName +
                                                      " but found " + matches.Length + ", when resolving " + request);
                request.ImplementationType = factory.ImplementationType;
                return factory;
            }
        }

        /// <summary>A transient factory for an unregistered concrete class, when the rules allow it.</summary>
        private Factory FindAutoConcrete(Request request)
        {
            var serviceType = request.ServiceType;
            if (request.ServiceKey != null || !IsAutoConcreteCandidate(serviceType) || Rules.AutoConcreteTypeResolution == null ||
                !Rules.AutoConcreteTypeResolution(request))
                return null;
            lock (_lock)
            {
                if (!_autoFactories.TryGetValue(serviceType, out var auto))
                    _autoFactories[serviceType] = auto = new ReflectionFactory(serviceType);
                request.ImplementationType = serviceType;
                return auto;
            }
        }

        /// <summary>IContainer, IResolver, IRegistrator and IResolverContext resolve to this container itself.</summary>
        private static bool IsContainerService(Type serviceType) =>
            serviceType == typeof(IContainer) || serviceType == typeof(IResolver) || serviceType == typeof(IRegistrator) ||
            serviceType == typeof(IResolverContext) || serviceType == typeof(Container);

        private static bool IsWrapperDefinition(Type definition) =>
            definition == typeof(Func<>) || definition == typeof(Lazy<>) || definition == typeof(IEnumerable<>) ||
            definition == typeof(IReadOnlyCollection<>) || definition == typeof(IReadOnlyList<>);

        private static bool IsAutoConcreteCandidate(Type type) =>
            type.IsClass && !type.IsAbstract && !type.IsArray && !type.ContainsGenericParameters && type != typeof(string) &&
            !typeof(Delegate).IsAssignableFrom(type) && type != typeof(object);

        private object Create(Factory factory, Request request, object[] args)
        {
            if (factory.Reuse == Reuse.Singleton)
            {
                if (factory.TryGetSingleton(out var existing)) return existing;
                lock (factory)
                {
                    if (factory.TryGetSingleton(out existing)) return existing;
                    var created = Build(factory, request, args);
                    factory.SetSingleton(created);
                    lock (_lock) Track(created, factory);
                    return created;
                }
            }

            var transient = Build(factory, request, args);
            if (Rules.TrackingDisposableTransients)
                lock (_lock) Track(transient, factory);
            return transient;
        }

        private object Build(Factory factory, Request request, object[] args)
        {
            var building = _building ??= new HashSet<Factory>();
            if (!building.Add(factory))
                throw new ContainerException("Recursive dependency detected when resolving " + request);
            try
            {
                return factory.Create(this, request, args);
            }
            finally
            {
                building.Remove(factory);
            }
        }

        /// <summary>Func&lt;T&gt;, Lazy&lt;T&gt;, IEnumerable&lt;T&gt; and T[] of services of this container.</summary>
        private bool TryResolveWrapper(Type serviceType, out object wrapper)
        {
            wrapper = null;
            Type itemType = serviceType.IsArray ? serviceType.GetElementType() : null;
            if (itemType == null && serviceType.IsGenericType && IsWrapperDefinition(serviceType.GetGenericTypeDefinition()))
            {
                var definition = serviceType.GetGenericTypeDefinition();
                var argument = serviceType.GetGenericArguments()[0];
                if (definition == typeof(Func<>) || definition == typeof(Lazy<>))
                {
                    var maker = definition == typeof(Func<>) ? nameof(MakeFunc) : nameof(MakeLazy);
                    wrapper = typeof(Container).GetMethod(maker, BindingFlags.NonPublic | BindingFlags.Instance)
                        .MakeGenericMethod(argument).Invoke(this, null);
                    return true;
                }
                itemType = argument;
            }
            if (itemType == null) return false;

            var items = ResolveMany(itemType, null, null).ToArray();
            var array = Array.CreateInstance(itemType, items.Length);
            Array.Copy(items, array, items.Length);
            wrapper = array;
            return true;
        }

        private Func<T> MakeFunc<T>() => () => (T)Resolve(typeof(T), IfUnresolved.Throw);

        private Lazy<T> MakeLazy<T>() => new Lazy<T>(() => (T)Resolve(typeof(T), IfUnresolved.Throw));

        #endregion

        #region Constructor injection

        /// <summary>The constructor to use: with a factory method rule, the one with most parameters that can all be
        /// supplied; without, the single public one.</summary>
        internal ConstructorInfo SelectConstructor(Type type, Made made, Request request, object[] args, HashSet<Type> path)
        {
            var selector = made.FactoryMethod ?? Rules.FactoryMethod;
            var flags = BindingFlags.Instance | BindingFlags.Public | (selector?.IncludeNonPublic == true ? BindingFlags.NonPublic : 0);
            var constructors = type.GetConstructors(flags);
            if (selector == null)
            {
                if (constructors.Length != 1)
                    throw new ContainerException("Unable to select the single public constructor of " + type.FullName + " (it has " +
                                                 constructors.Length + "), when resolving " + request);
                return constructors[0];
            }

            path ??= new HashSet<Type>();
            if (!path.Add(type)) return null;
            try
            {
                return constructors.OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => CanSupplyAll(c.GetParameters(), made, args, path));
            }
            finally
            {
                path.Remove(type);
            }
        }

        internal ConstructorInfo LargestConstructor(Type type, Made made)
        {
            var nonPublic = (made.FactoryMethod ?? Rules.FactoryMethod)?.IncludeNonPublic == true;
            return type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | (nonPublic ? BindingFlags.NonPublic : 0))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        }

        private bool CanSupplyAll(ParameterInfo[] parameters, Made made, object[] args, HashSet<Type> path)
        {
            var used = new bool[args?.Length ?? 0];
            foreach (var parameter in parameters)
            {
                var rule = FindParameterRule(parameter, made);
                if (rule != null)
                {
                    if (rule.GetValue != null || rule.IfUnresolved != IfUnresolved.Throw) continue;
                    if (!CanResolve(parameter.ParameterType, rule.ServiceKey, path)) return false;
                    continue;
                }
                if (TakeArg(parameter, args, used, out _)) continue;
                if (!parameter.HasDefaultValue && !CanResolve(parameter.ParameterType, null, path)) return false;
            }
            return true;
        }

        private bool CanResolve(Type serviceType, object serviceKey, HashSet<Type> path)
        {
            var request = new Request(this, serviceType, serviceKey, null);
            var factory = FindRegistered(request, out var registered);
            if (factory != null) return CanCreate(factory, null, path);
            if (registered || serviceKey != null) return false;
            if (IsContainerService(serviceType) || serviceType.IsArray) return true;
            if (serviceType.IsGenericType && IsWrapperDefinition(serviceType.GetGenericTypeDefinition()))
            {
                var definition = serviceType.GetGenericTypeDefinition();
                return (definition != typeof(Func<>) && definition != typeof(Lazy<>)) || CanResolve(serviceType.GetGenericArguments()[0], null, path);
            }
            factory = FindAutoConcrete(request);
            return factory != null && CanCreate(factory, null, path);
        }

        private bool CanCreate(Factory factory, object[] args, HashSet<Type> path)
        {
            if (!(factory is ReflectionFactory reflection) || factory.TryGetSingleton(out _)) return true;
            try
            {
                return SelectConstructor(reflection.ImplementationType, reflection.Made, null, args, path) != null;
            }
            catch (ContainerException)
            {
                return false;
            }
        }

        internal object SupplyParameter(ParameterInfo parameter, Made made, Request request, object[] args, bool[] used)
        {
            var rule = FindParameterRule(parameter, made);
            if (rule != null)
            {
                if (rule.GetValue != null)
                    return rule.GetValue(new Request(this, parameter.ParameterType, null, request));
                return ResolveCore(parameter.ParameterType, rule.ServiceKey, rule.IfUnresolved, null, request);
            }
            if (TakeArg(parameter, args, used, out var arg)) return arg;

            var value = ResolveCore(parameter.ParameterType, null,
                parameter.HasDefaultValue ? IfUnresolved.ReturnDefault : IfUnresolved.Throw, null, request);
            return value == null && parameter.HasDefaultValue ? parameter.DefaultValue : value;
        }

        private ParameterSelector.Rule FindParameterRule(ParameterInfo parameter, Made made) =>
            made.Parameters?.Find(parameter) ?? Rules.Parameters?.Find(parameter);

        private static bool TakeArg(ParameterInfo parameter, object[] args, bool[] used, out object arg)
        {
            arg = null;
            if (args == null) return false;
            for (var i = 0; i < args.Length; i++)
            {
                if (used[i] || !parameter.ParameterType.IsInstanceOfType(args[i])) continue;
                used[i] = true;
                arg = args[i];
                return true;
            }
            return false;
        }

        #endregion

        #region Disposal

        private void Track(object instance, Factory factory)
        {
            if (instance is IDisposable disposable && !factory.Setup.PreventDisposal && !ReferenceEquals(instance, this))
                _disposables.Add(disposable);
        }

        private void ThrowIfDisposed()
        {
            if (_disposed) throw new ContainerException("The container is disposed.");
        }

        /// <summary>Disposes the singletons, registered instances and tracked transients, the latest first.</summary>
        public void Dispose()
        {
            IDisposable[] disposables;
            lock (_lock)
            {
                if (_disposed) return;
                _disposed = true;
                disposables = _disposables.AsEnumerable().Reverse().Distinct().ToArray();
                _disposables.Clear();
                _registrations.Clear();
                _autoFactories.Clear();
            }
            foreach (var disposable in disposables)
                disposable.Dispose();
        }

        #endregion
    }
}
