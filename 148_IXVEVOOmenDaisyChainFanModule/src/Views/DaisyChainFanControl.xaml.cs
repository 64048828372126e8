/*
 * Code-behind for the fan control view; its constructor only loads the XAML content.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Common;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DaisyChainFanModule.Views
{
    /// <summary>
    /// Interaction logic for DaisyChainFanControl.xaml
    /// </summary>
    public partial class DaisyChainFanControl : UserControl
    {
        public DaisyChainFanControl()
        {
            // Must run first, because it builds the controls defined in the XAML.
            InitializeComponent();
        }


    }
}
