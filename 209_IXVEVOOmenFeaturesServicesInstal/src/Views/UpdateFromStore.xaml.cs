/*
 * Code-behind for the Store error screen; it records an error-view analytics event when the
 * control first loads.
 */
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Views
{
  public partial class UpdateFromStore : UserControl
  {
    public UpdateFromStore()
    {
      InitializeComponent();
      Loaded += UpdateFromStore_Loaded;
    }

    private void UpdateFromStore_Loaded(object sender, RoutedEventArgs e)
    {
      // Loaded can fire again when the control re-enters the visual tree; unsubscribing here keeps
      // the event to one per instance.
      Loaded -= UpdateFromStore_Loaded;
      UpdaterAnalytics.TrackErrorView();
    }
  }
}
