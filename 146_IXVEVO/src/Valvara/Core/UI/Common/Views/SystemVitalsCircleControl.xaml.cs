/*
 * Loads a circular vitals display from XAML and adds two styling dependency properties, a panel
 * margin and a percentage font family. Neither has a change callback, so the values are only
 * stored for whatever reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SystemVitalsCircleControl.xaml
    /// </summary>        
    public partial class SystemVitalsCircleControl : UserControl
    {
        public SystemVitalsCircleControl()
        {
            InitializeComponent();
        }

        public Thickness StackPanelMargin
        {
            get => (Thickness)GetValue(StackPanelMarginProperty);
            set => SetValue(StackPanelMarginProperty, value);
        }

        /// <summary>
        /// Defaults to a 10-unit bottom margin with no space on the other sides.
        /// </summary>
        public static readonly DependencyProperty StackPanelMarginProperty = DependencyProperty.Register(
            nameof(StackPanelMargin), 
            typeof(Thickness), 
            typeof(SystemVitalsCircleControl), 
            new PropertyMetadata(new Thickness(0, 0, 0, 10)));

        public FontFamily PercentageFontFamily
        {
            get => (FontFamily)GetValue(PercentageFontFamilyProperty);
            set => SetValue(PercentageFontFamilyProperty, value);
        }

        /// <summary>
        /// The default font is looked up once in the application's resources when the type is
        /// initialized, so that resource must already exist then; later resource changes don't
        /// alter this default.
        /// </summary>
        public static readonly DependencyProperty PercentageFontFamilyProperty = DependencyProperty.Register(
            nameof(PercentageFontFamily),
            typeof(FontFamily),
            typeof(SystemVitalsCircleControl),
            new PropertyMetadata((FontFamily)Application.Current.FindResource("GothamBlack")));
    }
}
