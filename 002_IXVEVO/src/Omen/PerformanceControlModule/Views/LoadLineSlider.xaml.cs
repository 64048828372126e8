/*
 * Code-behind for the load-line slider user control; it only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for LoadLineSlider.xaml
    /// </summary>
    public partial class LoadLineSlider : UserControl
    {
        public LoadLineSlider()
        {
            InitializeComponent();
        }
    }
}
