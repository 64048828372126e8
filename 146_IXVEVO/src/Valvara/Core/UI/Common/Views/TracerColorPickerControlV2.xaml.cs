/*
 * Code-behind for a second tracer color picker view; it only loads the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class TracerColorPickerControlV2 : UserControl
    {
        public TracerColorPickerControlV2()
        {
            InitializeComponent();
        }
    }
}
