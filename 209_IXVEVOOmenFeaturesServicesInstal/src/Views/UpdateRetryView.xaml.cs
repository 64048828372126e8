/*
 * Code-behind that binds each retry view to its own new UpdateRetryViewModel, which tracks the
 * view.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
  public partial class UpdateRetryView : UserControl
  {
    public UpdateRetryView()
    {
      InitializeComponent();
      this.DataContext = new UpdateRetryViewModel();
    }
  }
}
