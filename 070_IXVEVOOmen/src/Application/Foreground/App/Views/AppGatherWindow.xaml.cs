/*
 * Code-behind for StackSelectWindow: it loads the XAML layout, and its apply button only closes
 * the window.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.WinSdk;
using IXVEVO.Omen.Core.UI.Common.AttachedProperties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    /// <summary>
    /// Interaction logic for StackSelectWindow.xaml
    /// </summary>
    public partial class StackSelectWindow : Window
    {
        public StackSelectWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing is the only effect; DialogResult is not set here.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
