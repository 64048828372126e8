using System;

namespace IXVEVO.Omen.Core.UI.Controls.Factories.Widgets
{
    /// <summary>
    /// The view type and view model type registered for a widget.
    /// </summary>
    public sealed class WidgetRegistration
    {
        internal WidgetRegistration(Type viewType, Type viewModelType)
        {
            ViewType = viewType;
            ViewModelType = viewModelType;
        }

        public Type ViewType { get; }

        public Type ViewModelType { get; }
    }
}
