/*
 * Backs the final error screen, reached from UpdateProgressViewModel when the retry workflow also
 * fails. Its four commands open Store or Windows settings URIs through the shell. The OK and close
 * commands also close this view, open the app's Store page, set UpdateDone in the shared common
 * settings and shut the application down. Only the close command and the two settings commands
 * send analytics.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using Prism.Commands;
using Prism.Events;
using System.Diagnostics;
using System.Windows;
using IXVEVO.UnifiedLogin.Storage;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels
{
  public class UpdateFromStoreViewModel : ViewModelBase
  {
    /// <summary>
    /// These are URIs, not executables; UseShellExecute = true is what lets Process.Start hand them
    /// to the registered URI handler.
    /// </summary>
    private const string OMEN_APP_STORE_LOCATION = "ms-windows-store://pdp/?ProductId=9NQDW009T0T5";
    private const string MSFT_STORE_SETTINGS = "ms-windows-store://settings";
    private const string ADD_OR_REMOVE_APPLICATIONS = "ms-settings:appsfeatures";

    public DelegateCommand OkCommand { get; set; }
    public DelegateCommand MSFTStoreSettingsCommand { get; set; }
    public DelegateCommand AddRemoveAppsCommand { get; set; }
    public DelegateCommand CloseFGAndBGCommand { get; set; }

    public UpdateFromStoreViewModel()
    {
      OkCommand = new DelegateCommand(OKCommandExecute);
      MSFTStoreSettingsCommand = new DelegateCommand(MSFTStoreSettingsCommandExecute);
      AddRemoveAppsCommand = new DelegateCommand(AddRemoveCommandExecute);
      CloseFGAndBGCommand = new DelegateCommand(CloseFGAndBGCommandExecute);
    }

    /// <summary>
    /// Same sequence as CloseFGAndBGCommandExecute but without an analytics call: the view is
    /// closed first, then the Store page is opened while the app is still running.
    /// </summary>
    private void OKCommandExecute()
    {
      this.CloseView<UpdateFromStore>("StoreUpdateRegion");
      Process.Start(new ProcessStartInfo(OMEN_APP_STORE_LOCATION) { UseShellExecute = true });
      // The flag is written before shutdown so that it is stored while the process is still alive.
      RequestBGShutdown();
      // Shutdown has to run on the application's dispatcher thread, and Invoke marshals it there
      // if needed.
      Application.Current.Dispatcher.Invoke(Application.Current.Shutdown);
    }

    private void MSFTStoreSettingsCommandExecute()
    {
      UpdaterAnalytics.AppStoreSettingsClicked();
      Process.Start(new ProcessStartInfo(MSFT_STORE_SETTINGS) { UseShellExecute = true });
    }

    private void AddRemoveCommandExecute()
    {
      UpdaterAnalytics.AddRemoveProgramsClicked();
      Process.Start(new ProcessStartInfo(ADD_OR_REMOVE_APPLICATIONS) { UseShellExecute = true });
    }

    private void CloseFGAndBGCommandExecute()
    {
      UpdaterAnalytics.AppStoreClicked();
      this.CloseView<UpdateFromStore>("StoreUpdateRegion");
      Process.Start(new ProcessStartInfo(OMEN_APP_STORE_LOCATION) { UseShellExecute = true });
      RequestBGShutdown();
      Application.Current.Dispatcher.Invoke(Application.Current.Shutdown);
    }

    /// <summary>
    /// Read-modify-write of the shared common settings: only UpdateDone changes, every other value
    /// is written back as read, and the write's out result is discarded.
    /// </summary>
    private void RequestBGShutdown()
    {
      CommonSettings commonSettings = CommonSettingsPublisherStorage.Instance.ReadCommonSettings();
      commonSettings.UpdateDone = true;
      CommonSettingsPublisherStorage.Instance.WriteCommonSettings(commonSettings, out _);
    }
  }
}
