/*
 * Code-behind for the account edit panel: it caches the DataContext as its view model and drives a
 * loader GIF on ProgressImage, starting it on Loaded and clearing it on Unloaded.
 */
using System.Windows.Controls;

using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Features.Services.Login.Modal;
using IXVEVO.Omen.Features.Services.Login.Management.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using System.Windows;
using System.Security.Policy;

namespace IXVEVO.Omen.Features.Services.Login.Management.Views;

/// <summary>
/// Interaction logic for AccountPanelEditView.xaml
/// </summary>
public partial class AccountPanelEditView : UserControl
{
    private AccountPanelEditViewModel _vm;
    public AccountPanelEditView()
    {
        InitializeComponent();
        DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The as cast leaves _vm null whenever the new DataContext is not an
        // AccountPanelEditViewModel.
        _vm = DataContext as AccountPanelEditViewModel;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // The GIF location is read as text from the application resource OCCLoaderGif;
        // FindResource throws if that key is missing.
        XamlAnimatedGifHelper.SetAnimatedGifUrl(ProgressImage, Application.Current
                                           .FindResource("OCCLoaderGif")
                                           .ToString());
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        // To free up the memory resources, reset the animatedgifUrl property with empty string to stop animation
        XamlAnimatedGifHelper.ResetAnimateGifUrl(ProgressImage);
    }
}
