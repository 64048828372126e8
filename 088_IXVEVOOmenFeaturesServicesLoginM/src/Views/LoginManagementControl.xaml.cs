/*
 * Top-level account management control that scrolls its content back to the top every time it is
 * loaded.
 */
using System.Windows.Controls;

using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Login.Modal;
using IXVEVO.Omen.Features.Services.Login.Management.ViewModels;
using System.Windows;
using System.Security.Policy;


namespace IXVEVO.Omen.Features.Services.Login.Management.Views;

/// <summary>
/// Interaction logic for LoginManagementControl.xaml
/// </summary>
public partial class LoginManagementControl : UserControl
{
    public LoginManagementControl()
    {
        // The handler is attached before InitializeComponent but runs only on Loaded, when
        // manageAccountScrollViewer already exists.
        Loaded += (s, e) =>
        {
            manageAccountScrollViewer.ScrollToTop();
        };

        InitializeComponent();
    }
}
