/*
 * Code-behind for the FPS counter location control, which only loads its markup and is excluded
 * from code coverage.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Views
{
    [ExcludeFromCodeCoverage]
    public partial class FPSCounterLocationControl : UserControl
    {
        public FPSCounterLocationControl()
        {
            InitializeComponent();
        }
    }
}
