using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;

namespace IXVEVO.Omen.Core.UI.Controls.Factories.Widgets
{
    /// <summary>
    /// The widgets, by id and in registration order, that the widget grid shows.
    /// </summary>
    public interface IWidgetRegistry
    {
        int RegistrationCount { get; }

        IReadOnlyList<KeyValuePair<Guid, WidgetRegistration>> WidgetRegistrations { get; }

        /// <summary>
        /// Registers a widget view and its view model under an id; an id registered before keeps its first registration.
        /// </summary>
        void RegisterWidget<TView, TViewModel>(Guid id) where TView : FrameworkElement where TViewModel : IWidget;
    }
}
