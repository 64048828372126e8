/*
 * Loads the control's XAML layout, then shows the element named V2UI whatever visibility the XAML
 * gives it.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for KBAniColorPickerControl.xaml
    /// </summary>
    public partial class KBAniColorPickerControl : UserControl
    {
        public KBAniColorPickerControl()
        {
            InitializeComponent();
            V2UI.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
