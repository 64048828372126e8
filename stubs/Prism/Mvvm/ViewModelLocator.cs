// Stand-in for Prism 7.2 (Prism.Wpf): ViewModelLocator.AutoWireViewModel attached property.
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                new PropertyMetadata(false, AutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d)) return;
            if ((bool)e.NewValue)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, Bind);
            }
        }

        private static void Bind(object view, object viewModel)
        {
            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
            }
        }

        // Wires a view created by the framework (navigation, dialogs, view discovery) that has no
        // DataContext and no explicit AutoWireViewModel setting.
        internal static void AutowireIfNeeded(object view)
        {
            if (view is FrameworkElement element && element.DataContext == null &&
                element.ReadLocalValue(AutoWireViewModelProperty) == DependencyProperty.UnsetValue)
            {
                SetAutoWireViewModel(element, true);
            }
        }
    }
}
