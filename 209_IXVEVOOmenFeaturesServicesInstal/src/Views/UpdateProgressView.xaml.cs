/*
 * Code-behind that gives each progress view a new UpdateProgressViewModel, which subscribes to
 * update events and resets progress.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
  public partial class UpdateProgressView : UserControl
  {
    public UpdateProgressView()
    {
      InitializeComponent();
      this.DataContext = new UpdateProgressViewModel();
    }
  }
}
