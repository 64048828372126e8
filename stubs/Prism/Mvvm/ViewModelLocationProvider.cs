// Stand-in for Prism 7.2 (Prism.Core): ViewModelLocationProvider (view -> view model lookup and creation).
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> _typeFactories = new Dictionary<string, Type>();
        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        // Views.X -> ViewModels.XViewModel, XView -> XViewModel, in the view's assembly.
        private static Type DefaultViewTypeToViewModelType(Type viewType)
        {
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(viewName + suffix);
        }

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory) => _defaultViewModelFactory = viewModelFactory;

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            Type viewModelType;
            lock (_typeFactories)
            {
                _typeFactories.TryGetValue(view.GetType().ToString(), out viewModelType);
            }
            viewModelType ??= DefaultViewTypeToViewModelType(view.GetType());
            if (viewModelType == null) return;
            setDataContextCallback(view, _defaultViewModelFactory(view, viewModelType));
        }

        public static void Register(string viewTypeName, Type viewModelType)
        {
            lock (_typeFactories) _typeFactories[viewTypeName] = viewModelType;
        }

        public static void Register<T, VM>() => Register(typeof(T).ToString(), typeof(VM));
    }
}
