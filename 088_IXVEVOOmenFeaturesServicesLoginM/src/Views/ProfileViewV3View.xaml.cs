/*
 * Code-behind for the profile view; the name of its AccountManagementDetailsRegion member is the
 * region key the account panels register into, and the class itself only tracks its view model.
 */
using System.Windows.Controls;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Login.Modal;
using IXVEVO.Omen.Features.Services.Login.Management.ViewModels;
using System.Windows;
using System.Security.Policy;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.Features.Services.Login.Management.Views;

/// <summary>
/// Interaction logic for ProfileViewV3View.xaml
/// </summary>
public partial class ProfileViewV3View : UserControl
{
    private ProfileViewV3ViewModel _vm;
    public ProfileViewV3View()
    {
        InitializeComponent();
        DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A DataContext of any other type sets _vm to null.
        _vm = DataContext as ProfileViewV3ViewModel;
    }
}
