/*
 * Code-behind for the second version of the accessory display performance view; it only loads its
 * markup through InitializeComponent and is left out of code coverage.
 */
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Views
{
    [ExcludeFromCodeCoverage]
    public partial class AccessoryDisplayPerformanceControlV2 : UserControl
    {
        public AccessoryDisplayPerformanceControlV2()
        {
            InitializeComponent();
        }
    }
}
