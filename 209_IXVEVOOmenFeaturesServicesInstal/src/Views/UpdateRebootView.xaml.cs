/*
 * Code-behind that binds each restart reminder view to its own new UpdateRebootViewModel.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
  public partial class UpdateRebootView : UserControl
  {
    public UpdateRebootView()
    {
      InitializeComponent();
      this.DataContext = new UpdateRebootViewModel();
    }
  }
}
