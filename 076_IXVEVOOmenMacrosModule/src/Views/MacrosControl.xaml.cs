/*
 * Code-behind for the view MacrosModule places in FeatureRegion; after loading its XAML it fills
 * its content control with a new MacrosControlV2.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public partial class MacrosControl : UserControl
    {
        public MacrosControl()
        {
            InitializeComponent();
            MacrosControlContentControl.Content = new MacrosControlV2();
        }       
    }
}
