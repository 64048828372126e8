using System;
using System.Windows;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;

namespace IXVEVO.Omen.Core.UI.Controls.Factories.Widgets
{
    /// <summary>
    /// Creates registered widgets: a view with its view model as data context.
    /// </summary>
    public interface IWidgetFactory
    {
        void BuildFactory();

        (FrameworkElement, IWidget) CreateWidget(Guid id);
    }
}
