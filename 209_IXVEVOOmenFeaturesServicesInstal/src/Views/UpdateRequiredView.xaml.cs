/*
 * Code-behind that binds each update-required view to its own new UpdateRequiredViewModel when the
 * view is constructed.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
  public partial class UpdateRequiredView : UserControl
  {
    public UpdateRequiredView()
    {
      InitializeComponent();
      this.DataContext = new UpdateRequiredViewModel();
    }
  }
}
