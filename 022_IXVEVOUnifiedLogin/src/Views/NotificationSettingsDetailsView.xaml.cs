/*
 * Code-behind for a WPF user control whose only logic is the generated InitializeComponent call,
 * which builds the control from its paired XAML markup.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.ViewModels;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Services;
using Prism.Events;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for NotificationSettingsDetailsView.xaml
    /// </summary>
    public partial class NotificationSettingsDetailsView : System.Windows.Controls.UserControl
    {
        public NotificationSettingsDetailsView()
        {
            // Builds the element tree declared in the XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}
