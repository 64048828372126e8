/*
 * Code-behind for the GPU tuning view; its constructor only builds the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.Views
{
    /// <summary>
    /// GPUTuningControl.xaml 的互動邏輯
    /// </summary>
    public partial class GPUTuningControl
    {
        public GPUTuningControl()
        {
            InitializeComponent();
        }
    }
}
