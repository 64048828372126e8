/*
 * Code-behind for the memory overclocking main view; its constructor only builds the layout
 * defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.MemoryOC.Views
{
    /// <summary>
    /// MemoryOCMainControl.xaml 的互動邏輯
    /// </summary>
    public partial class MemoryOCMainControl
    {
        public MemoryOCMainControl()
        {
            this.InitializeComponent();
        }
    }
}
