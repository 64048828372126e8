/*
 * Backs the screen announcing a required update. The constructor loads the message and button
 * texts from resources and tracks the view. OK starts the update flow: it closes this screen,
 * calls MqttManager.KillProcess, shows the progress view and publishes UpdateProgressStartEvent.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Mqtt.Background;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Properties;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using Prism.Commands;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels
{
  public class UpdateRequiredViewModel : ViewModelBase
  {
    private string _updateMessage;
    private string _okButton;

    public DelegateCommand OKCommand { get; set; }

    public string UpdateMessage
    {
      get { return _updateMessage; }
      set { SetProperty(ref _updateMessage, value); }
    }

    public string OkButton
    {
      get { return _okButton; }
      set { SetProperty(ref _okButton, value); }
    }

    public UpdateRequiredViewModel()
    {
      UpdateMessage = Resources.UpdaterRequiredView_Message;
      OkButton = Resources.OK_Button;
      OKCommand = new DelegateCommand(OKCommandExecute);
      UpdaterAnalytics.TrackUpdateRequiredView();
    }

    private void OKCommandExecute()
    {
      this.LogInfo($"{nameof(OKCommandExecute)}: Enter");
      UpdaterAnalytics.StartUpdateClicked();
      this.CloseView<UpdateRequiredView>("StoreUpdateRegion");
      MqttManager.KillProcess();
      // Navigation is requested before the start event is published; UpdateProgressView creates
      // its view model in its constructor, and that view model subscribes to progress and finish
      // events.
      NavigateTo("StoreUpdateRegion", typeof(UpdateProgressView));

      EventAggregator.GetEvent<UpdateProgressStartEvent>().Publish();
      this.LogInfo($"{nameof(OKCommandExecute)}: Exit");
    }
  }
}
