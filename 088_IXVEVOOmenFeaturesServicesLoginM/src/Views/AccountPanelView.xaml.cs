/*
 * Code-behind for the read-only account panel, which only keeps a typed reference to whatever view
 * model arrives as its DataContext.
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
/// Interaction logic for AccountPanelView.xaml
/// </summary>
public partial class AccountPanelView : UserControl
{
    private AccountPanelViewModel _vm;
    public AccountPanelView()
    {
        InitializeComponent();
        DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The as cast leaves _vm null for any other DataContext type, including null.
        _vm = DataContext as AccountPanelViewModel;
    }
}
