/*
 * Code-behind for the view that the module places in EntireRegion; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for EntireRegionLoadGifControl.xaml
    /// </summary>
    public partial class EntireRegionLoadGifControl : UserControl
    {
        public EntireRegionLoadGifControl()
        {
            InitializeComponent();
        }
    }
}
