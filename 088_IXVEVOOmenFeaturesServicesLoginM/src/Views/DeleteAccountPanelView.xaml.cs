/*
 * Code-behind for the delete-account panel; it only builds the XAML-defined content and leaves its
 * DataContext to be inherited or set from outside.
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
/// Interaction logic for DeleteAccountPanelView.xaml
/// </summary>
public partial class DeleteAccountPanelView : UserControl
{
    public DeleteAccountPanelView()
    {
        InitializeComponent();
    }
}
