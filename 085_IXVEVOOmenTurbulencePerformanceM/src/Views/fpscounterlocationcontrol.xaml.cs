/*
 * Code-behind for the FPS counter location user control; its constructor only loads the control's
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Views
{
    /// <summary>
    /// Interaction logic for FPSCounterLocationControl.xaml
    /// </summary>
    public partial class FPSCounterLocationControl : UserControl
    {
        public FPSCounterLocationControl()
        {
            InitializeComponent();
        }
    }
}
