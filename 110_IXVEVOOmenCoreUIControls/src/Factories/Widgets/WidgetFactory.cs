using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DryIoc;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;

namespace IXVEVO.Omen.Core.UI.Controls.Factories.Widgets
{
    /// <summary>
    /// Keeps the widget registrations and creates each widget's view and view model through the container.
    /// </summary>
    public sealed class WidgetFactory : IWidgetFactory, IWidgetRegistry
    {
        private readonly object _lock = new object();
        private readonly IResolver _resolver;
        private readonly List<KeyValuePair<Guid, WidgetRegistration>> _registrations = new List<KeyValuePair<Guid, WidgetRegistration>>();
        private readonly Dictionary<Guid, Func<(FrameworkElement, IWidget)>> _creators = new Dictionary<Guid, Func<(FrameworkElement, IWidget)>>();

        public WidgetFactory(IResolver resolver)
        {
            _resolver = resolver;
        }

        public int RegistrationCount
        {
            get
            {
                lock (_lock)
                {
                    return _registrations.Count;
                }
            }
        }

        public IReadOnlyList<KeyValuePair<Guid, WidgetRegistration>> WidgetRegistrations
        {
            get
            {
                lock (_lock)
                {
                    return _registrations.ToArray();
                }
            }
        }

        public void RegisterWidget<TView, TViewModel>(Guid id) where TView : FrameworkElement where TViewModel : IWidget
        {
            lock (_lock)
            {
                if (_registrations.All(registration => registration.Key != id))
                {
                    _registrations.Add(new KeyValuePair<Guid, WidgetRegistration>(id, new WidgetRegistration(typeof(TView), typeof(TViewModel))));
                }
            }
        }

        /// <summary>
        /// Builds a creator for every registration that has none yet.
        /// </summary>
        public void BuildFactory()
        {
            lock (_lock)
            {
                for (int index = 0; index < _registrations.Count; index++)
                {
                    KeyValuePair<Guid, WidgetRegistration> registration = _registrations[index];
                    if (!_creators.ContainsKey(registration.Key))
                    {
                        int widgetId = index;
                        WidgetRegistration widgetRegistration = registration.Value;
                        _creators.Add(registration.Key, () => Create(widgetRegistration, widgetId));
                    }
                }
            }
        }

        /// <summary>
        /// Creates the widget registered under the id; an id that is not registered gives no view and no view model.
        /// </summary>
        public (FrameworkElement, IWidget) CreateWidget(Guid id)
        {
            Func<(FrameworkElement, IWidget)> creator;
            lock (_lock)
            {
                if (!_creators.ContainsKey(id))
                {
                    BuildFactory();
                }

                if (!_creators.TryGetValue(id, out creator))
                {
                    return (null, null);
                }
            }

            return creator();
        }

        private (FrameworkElement, IWidget) Create(WidgetRegistration registration, int widgetId)
        {
            var widget = (IWidget)_resolver.Resolve(registration.ViewModelType, IfUnresolved.Throw);
            widget.Id = widgetId;
            var view = (FrameworkElement)_resolver.Resolve(registration.ViewType, IfUnresolved.Throw);
            view.DataContext = widget;
            return (view, widget);
        }
    }
}
