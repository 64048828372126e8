/*
 * Backs the restart reminder screen. It builds a Reminder header for the menu and keeps a "don't
 * show again" choice in step with a registry value through RestartRequiredHelper. One command
 * restarts Windows immediately through shutdown.exe. The other closes the view and publishes
 * Collapsed to hide the blur mask.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Updater;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using Prism.Commands;
using Prism.Events;
using System.Diagnostics;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels
{
  public class UpdateRebootViewModel : ViewModelBase
  {
    /// <summary>
    /// Header name of the menu item which represents this page.
    /// </summary>
    public StartupSanityCheckHeader RestartHeaderItem { get; }

    protected bool _dontShowAgain;
    /// <summary>
    /// SetProperty raises change notification only when the value differs, but the registry write
    /// runs on every set.
    /// </summary>
    public bool DontShowAgain
    {
      get { return this._dontShowAgain; }
      set 
      { 
        SetProperty(ref _dontShowAgain, value);
        //Write to registry if this property changes
        RestartRequiredHelper.WriteDontShowAgainReg(value);
      }
    }

    public DelegateCommand RestartCommand { get; set; }
    public DelegateCommand NotNowCommand { get; set; }

    public UpdateRebootViewModel()
    {
      // Common Header Properties
      StartupSanityCheckHeader header = new StartupSanityCheckHeader
      {
        HeaderBackgroundType = HeaderBackgroundTypes.Reminder,
        MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Reminder,
        MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_Reminder.png",
      };

      this.RestartHeaderItem = header;
      RestartCommand = new DelegateCommand(RestartCommandExecute);
      NotNowCommand = new DelegateCommand(NotNowCommandExecute);
      // Loads the stored choice; because this goes through the property instead of the field, the
      // value is also written straight back to the registry.
      DontShowAgain = RestartRequiredHelper.CheckDontShowAgainReg();
    }

    private void RestartCommandExecute()
    {
      string myFile = @"shutdown";
      // shutdown.exe arguments: /r restarts, /t 0 removes the delay, and /d records a planned
      // shutdown reason code.
      string myParams = @"/r /t 0 /d p:4:1";

      Process.Start(myFile, myParams);
    }

    private void NotNowCommandExecute()
    {
      this.CloseView<UpdateRebootView>("StoreUpdateRegion");
      // Closing the view alone would leave the blur mask visible, so it is hidden explicitly.
      OmenPubSubEventBase<ShowBlurMaskEvent, Visibility>.Instance.Publish(Visibility.Collapsed);
    }
  }
}
