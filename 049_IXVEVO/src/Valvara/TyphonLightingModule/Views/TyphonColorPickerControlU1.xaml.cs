/*
 * Code-behind for a user control defined entirely in its XAML; the constructor only loads the
 * markup and adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for TyphonColorPickerControlU1.xaml
    /// </summary>
    public partial class TyphonColorPickerControlU1 : UserControl
    {
        public TyphonColorPickerControlU1()
        {
            InitializeComponent();
        }
    }
}
