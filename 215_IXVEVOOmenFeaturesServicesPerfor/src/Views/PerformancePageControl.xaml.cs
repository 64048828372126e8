/*
 * Code-behind for the performance page; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Performance.Module.Views
{
    /// <summary>
    /// PerformancePageControl
    /// </summary>
    public partial class PerformancePageControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PerformancePageControl()
        {
            InitializeComponent();
        }
    }
}
