// Stand-in for Prism.DryIoc 7.2 (DryIocContainerExtension, PrismIocExtensions, DryIocServiceLocatorAdapter) and
// Prism.DryIoc.Extensions 7.2 (PrismContainerExtension): Prism's container abstraction over the DryIoc container.
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using DryIoc;
using Prism.DryIoc.Ioc;
using Prism.Ioc;

namespace Prism.DryIoc.Ioc
{
    public class DryIocContainerExtension : IContainerExtension<IContainer>
    {
        public DryIocContainerExtension(IContainer container)
        {
            Instance = container ?? throw new ArgumentNullException(nameof(container));
            var setup = Setup.With(preventDisposal: true);
            Instance.RegisterInstance<IContainerExtension>(this, IfAlreadyRegistered.Replace, setup);
            Instance.RegisterInstance<IContainerProvider>(this, IfAlreadyRegistered.Replace, setup);
            Instance.RegisterInstance<IContainerRegistry>(this, IfAlreadyRegistered.Replace, setup);
        }

        public IContainer Instance { get; }

        public void FinalizeExtension()
        {
        }

        // An instance replaces an earlier registration of the same service.
        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance, IfAlreadyRegistered.Replace);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance, string name)
        {
            Instance.RegisterInstance(type, instance, IfAlreadyRegistered.Replace, serviceKey: name);
            return this;
        }

        // Type registrations follow the container's IfAlreadyRegistered rule (Keep leaves the first one).
        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.Register(from, to, Reuse.Singleton);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to, string name)
        {
            Instance.Register(from, to, Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace, serviceKey: name);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.Register(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.Register(from, to, ifAlreadyRegistered: IfAlreadyRegistered.Replace, serviceKey: name);
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);

        public bool IsRegistered(Type type, string name) => Instance.IsRegistered(type, name);

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, (object)name);
    }
}

namespace Prism.DryIoc
{
    public class PrismContainerExtension : DryIocContainerExtension
    {
        public PrismContainerExtension(IContainer container) : base(container)
        {
        }

        public static IContainerExtension Current { get; private set; }

        public static IContainerExtension Create(Rules rules) => Create(new global::DryIoc.Container(rules));

        public static IContainerExtension Create(IContainer container) => Current = new PrismContainerExtension(container);
    }

    public static class PrismIocExtensions
    {
        public static IContainer GetContainer(this IContainerProvider containerProvider) =>
            ((IContainerExtension<IContainer>)containerProvider).Instance;

        public static IContainer GetContainer(this IContainerRegistry containerRegistry) =>
            ((IContainerExtension<IContainer>)containerRegistry).Instance;
    }

    public class DryIocServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IContainerExtension _containerExtension;

        public DryIocServiceLocatorAdapter(IContainerExtension containerExtension)
        {
            _containerExtension = containerExtension;
        }

        protected override object DoGetInstance(Type serviceType, string key) =>
            key == null ? _containerExtension.Resolve(serviceType) : _containerExtension.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) =>
            ((IContainerProvider)_containerExtension).GetContainer().ResolveMany(serviceType);
    }
}
