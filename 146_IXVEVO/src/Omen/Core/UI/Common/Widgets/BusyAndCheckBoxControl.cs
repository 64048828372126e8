using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Widgets
{
    /// <summary>
    /// A labelled check box that cannot be toggled while a background operation runs (IsBusy);
    /// used in the footers of accessory overlay panels (042 AllStars share controls).
    /// </summary>
    public class BusyAndCheckBoxControl : UserControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(BusyAndCheckBoxControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(BusyAndCheckBoxControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(BusyAndCheckBoxControl),
                new PropertyMetadata(false, (d, e) => ((BusyAndCheckBoxControl)d)._checkBox.IsEnabled = !(bool)e.NewValue));

        private readonly CheckBox _checkBox;

        public BusyAndCheckBoxControl()
        {
            _checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            _checkBox.SetBinding(ContentControl.ContentProperty, new Binding(nameof(Label)) { Source = this });
            _checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                new Binding(nameof(IsChecked)) { Source = this, Mode = BindingMode.TwoWay });
            _checkBox.SetBinding(Control.ForegroundProperty, new Binding(nameof(Foreground)) { Source = this });
            Content = _checkBox;
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
    }
}
