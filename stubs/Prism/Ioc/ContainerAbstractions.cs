// Stand-in for Prism 7.2 (Prism.Core, Prism.Wpf): container abstractions IContainerRegistry, IContainerProvider,
// IContainerExtension and their extension methods (RegisterForNavigation, RegisterDialog among them).
using System;
using System.Collections.Generic;
using Prism.Mvvm;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterInstance(Type type, object instance, string name);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to, string name);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        bool IsRegistered(Type type);

        bool IsRegistered(Type type, string name);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
        void FinalizeExtension();
    }

    public interface IContainerExtension<out TContainer> : IContainerExtension
    {
        TContainer Instance { get; }
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    public static class IContainerRegistryExtensions
    {
        // Names given to RegisterForNavigation / RegisterDialog and the view types behind them.
        private static readonly Dictionary<string, Type> _namedViews = new Dictionary<string, Type>();

        internal static Type GetRegisteredViewType(string name)
        {
            lock (_namedViews)
            {
                return name != null && _namedViews.TryGetValue(name, out var type) ? type : null;
            }
        }

        private static void RegisterNamedView(IContainerRegistry containerRegistry, Type viewType, string name)
        {
            lock (_namedViews)
            {
                _namedViews[name] = viewType;
            }
            containerRegistry.Register(typeof(object), viewType, name);
        }

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance) =>
            containerRegistry.RegisterInstance(typeof(TInterface), instance);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry) =>
            containerRegistry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom =>
            containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<T>(this IContainerRegistry containerRegistry) =>
            containerRegistry.Register(typeof(T), typeof(T));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom =>
            containerRegistry.Register(typeof(TFrom), typeof(TTo));

        public static bool IsRegistered<T>(this IContainerRegistry containerRegistry) => containerRegistry.IsRegistered(typeof(T));

        public static void RegisterForNavigation<T>(this IContainerRegistry containerRegistry, string name = null) =>
            RegisterNamedView(containerRegistry, typeof(T), string.IsNullOrWhiteSpace(name) ? typeof(T).Name : name);

        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
        {
            ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            RegisterNamedView(containerRegistry, typeof(TView), string.IsNullOrWhiteSpace(name) ? typeof(TView).Name : name);
        }

        public static void RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TViewModel : Prism.Services.Dialogs.IDialogAware
        {
            ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            RegisterNamedView(containerRegistry, typeof(TView), string.IsNullOrWhiteSpace(name) ? typeof(TView).Name : name);
        }
    }
}
