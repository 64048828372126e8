/*
 * Hosts the accessory display performance screen by filling its content slot with a new V2
 * control.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Views
{
    [ExcludeFromCodeCoverage]
    public partial class AccessoryDisplayPerformanceControl : UserControl
    {
        public AccessoryDisplayPerformanceControl()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent because that call creates the named content
            // element this assignment needs.
            this.AccessoryDisplayPerformanceContent.Content = new AccessoryDisplayPerformanceControlV2();
        }
    }
}
