/*
 * WPF user control whose code-behind does nothing but load its XAML markup in the constructor;
 * content is defined there.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Views
{
    /// <summary>
    /// Interaction logic for SharedControl.xaml
    /// </summary>
    public partial class SharedControl : UserControl
    {
        public SharedControl()
        {
            InitializeComponent();
        }
    }
}
