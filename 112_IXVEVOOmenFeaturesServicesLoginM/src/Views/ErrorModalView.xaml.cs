using IXVEVO.Omen.Features.Services.Login.Modal.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Views;

/// <summary>
/// Interaction logic for ErrorModalView.xaml.
/// </summary>
public partial class ErrorModalView : UserControl
{
    private ErrorModalViewModel _vm;

    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorModalView"/> class.
    /// </summary>
    public ErrorModalView()
    {
        InitializeComponent();

        this.DataContext = _vm;
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // _vm is null when the DataContext is not an ErrorModalViewModel.
        _vm = this.DataContext as ErrorModalViewModel;
    }
}
