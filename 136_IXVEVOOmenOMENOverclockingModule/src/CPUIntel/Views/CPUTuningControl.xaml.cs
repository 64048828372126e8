/*
 * Code-behind for the CPU tuning view; its constructor only calls InitializeComponent to build the
 * XAML-defined visual tree, and the class holds no other logic.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Views
{
    /// <summary>
    /// CPUTuningControl.xaml 的互動邏輯
    /// </summary>
    public partial class CPUTuningControl
    {

        public CPUTuningControl()
        {
            InitializeComponent();
        }

    }
}
