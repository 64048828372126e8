/*
 * Code-behind that only initializes the XAML layout, adding no properties, events or logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SystemInfoControl.xaml
    /// </summary>        
    public partial class SystemInfoControl : UserControl
    {
        public SystemInfoControl()
        {
            InitializeComponent();
        }
    }
}
