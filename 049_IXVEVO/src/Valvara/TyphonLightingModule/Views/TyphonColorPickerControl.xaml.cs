/*
 * User control that places a TyphonColorPickerControlU2 inside its TyphonColorPickerContent
 * element at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for TyphonColorPickerControl.xaml
    /// </summary>
    public partial class TyphonColorPickerControl : UserControl
    {
        public TyphonColorPickerControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the named element exists only after the XAML
            // loads.
            TyphonColorPickerContent.Content = new TyphonColorPickerControlU2();
        }
    }
}
