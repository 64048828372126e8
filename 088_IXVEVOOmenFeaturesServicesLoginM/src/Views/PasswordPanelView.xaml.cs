/*
 * Code-behind for the password panel; it keeps a typed reference to its PasswordPanelViewModel,
 * refreshed whenever DataContextChanged fires.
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
/// Interaction logic for PasswordPanelView.xaml
/// </summary>
public partial class PasswordPanelView : UserControl
{
    private PasswordPanelViewModel _vm;
    public PasswordPanelView()
    {
        InitializeComponent();
        DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A null DataContext, or one of any other type, leaves _vm null, so code that reads _vm
        // has to allow for that.
        _vm = DataContext as PasswordPanelViewModel;
    }
}
