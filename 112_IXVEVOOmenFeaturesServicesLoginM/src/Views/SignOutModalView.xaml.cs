using IXVEVO.Omen.Features.Services.Login.Modal.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Views;

/// <summary>
/// Interaction logic for SignOutModalView.xaml.
/// </summary>
public partial class SignOutModalView : UserControl
{
    private SignOutModalViewModel _vm;

    /// <summary>
    /// Initializes a new instance of the <see cref="SignOutModalView"/> class.
    /// </summary>
    public SignOutModalView()
    {
        InitializeComponent();

        this.DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // _vm is null when the DataContext is not a SignOutModalViewModel.
        _vm = this.DataContext as SignOutModalViewModel;
    }
}
