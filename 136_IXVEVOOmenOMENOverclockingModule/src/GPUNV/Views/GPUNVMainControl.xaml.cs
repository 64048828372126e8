/*
 * Code-behind for the GPU main view; its constructor only builds the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.Views
{
    /// <summary>
    /// GPUNVMainControl.xaml 的互動邏輯
    /// </summary>
    public partial class GPUNVMainControl
    {
        public GPUNVMainControl()
        {
            this.InitializeComponent();
        }
    }
}
