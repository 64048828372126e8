// Stand-in for Prism 7.2 (Prism.Core): ViewModelLocationProvider (view -> view model lookup and creation).
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Func<object>> _factories = new Dictionary<string, Func<object>>();
        private static readonly Dictionary<string, Type> _typeFactories = new Dictionary<string, Type>();
        private static Func<Type, object> _defaultViewModelFactory = Activator.CreateInstance;
        private static Func<object, Type, object> _defaultViewModelFactoryWithViewParameter;
        private static Func<Type, Type> _defaultViewTypeToViewModelTypeResolver = DefaultViewTypeToViewModelType;

        // Views.X -> ViewModels.XViewModel, XView -> XViewModel, in the view's assembly.
        private static Type DefaultViewTypeToViewModelType(Type viewType)
        {
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(viewName + suffix);
        }

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory) => _defaultViewModelFactory = viewModelFactory;

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory) => _defaultViewModelFactoryWithViewParameter = viewModelFactory;

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> resolver) => _defaultViewTypeToViewModelTypeResolver = resolver;

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            object viewModel = null;
            var key = view.GetType().ToString();
            Func<object> factory;
            lock (_factories)
            {
                _factories.TryGetValue(key, out factory);
            }
            if (factory != null)
            {
                viewModel = factory();
            }
            if (viewModel == null)
            {
                Type viewModelType;
                lock (_typeFactories)
                {
                    _typeFactories.TryGetValue(key, out viewModelType);
                }
                viewModelType ??= _defaultViewTypeToViewModelTypeResolver(view.GetType());
                if (viewModelType == null) return;
                viewModel = _defaultViewModelFactoryWithViewParameter != null
                    ? _defaultViewModelFactoryWithViewParameter(view, viewModelType)
                    : _defaultViewModelFactory(viewModelType);
            }
            setDataContextCallback(view, viewModel);
        }

        public static void Register(string viewTypeName, Func<object> factory)
        {
            lock (_factories) _factories[viewTypeName] = factory;
        }

        public static void Register<T>(Func<object> factory) => Register(typeof(T).ToString(), factory);

        public static void Register(string viewTypeName, Type viewModelType)
        {
            lock (_typeFactories) _typeFactories[viewTypeName] = viewModelType;
        }

        public static void Register<T, VM>() => Register(typeof(T).ToString(), typeof(VM));
    }
}
