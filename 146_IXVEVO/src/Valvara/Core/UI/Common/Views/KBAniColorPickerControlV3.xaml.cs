/*
 * Code-behind for a user control that only loads its XAML layout in the constructor.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for KBAniColorPickerControlV3.xaml
    /// </summary>
    public partial class KBAniColorPickerControlV3 : UserControl
    {
        public KBAniColorPickerControlV3()
        {
            InitializeComponent();
        }
    }
}
