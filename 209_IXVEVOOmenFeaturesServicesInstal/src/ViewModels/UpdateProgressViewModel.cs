using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Properties;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;
using IXVEVO.Omen.Features.Services.Install.Updater.Module.Views;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.StoreUpdater;
using Microsoft.Win32.TaskScheduler;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.ViewModels
{
  /// <summary>
  /// Shows update progress, schedules a relaunch task near the end, and routes to the retry or
  /// store views when a workflow fails.
  /// </summary>
  public class UpdateProgressViewModel : ViewModelBase
  {
    private string _progressMessage;
    private double _progressBarValue;

    // name of the restart task for the scheduler to use
    private const string RESTART_TASK_PATH = @"OMEN_Restart";

    // the class for the MS Windows shell
    private const string EXPLORER_EXE = @"C:\Windows\explorer.exe";

    // the custom shell command for the command center
    private const string RESTART_COMMAND = @"shell:appsfolder\AD2F1837.OMENCommandCenter_v10z8vjag6ke6!AD2F1837.OMENCommandCenter";

    /// <summary>
    /// Progress arrives as a fraction, so the task is created once it reaches 0.9.
    /// </summary>
    private const int PROGRESS_PERCENT_TO_ADD_TASK = 90;

    /// <summary>
    /// Static, so it is shared by all instances; Init sets it back to true for each new view model.
    /// </summary>
    private static bool _needToSetTask = true;
    /// <summary>
    /// Nothing here resets it, so after the first retry failure, later retry failures in this
    /// process return early.
    /// </summary>
    private static bool _navToUpdateFromStore = false;

    public string ProgressMessage
    {
      get { return _progressMessage; }
      set { SetProperty(ref _progressMessage, value); }
    }

    public double ProgressBarValue
    {
      get { return _progressBarValue; }
      set { SetProperty(ref _progressBarValue, value); }
    }

    public UpdateProgressViewModel()
    {
      Init();
    }

    /// <summary>
    /// Initializer
    /// </summary>
    private void Init()
    {
      EventAggregator.GetEvent<UpdateProgressEvent>().Subscribe(OnUpdateProgressEvent);
      EventAggregator.GetEvent<UpdateFinishedEvent>().Subscribe(OnUpdateFinishedEvent);
      EventAggregator.GetEvent<UpdateRetryFinishedEvent>().Subscribe(OnUpdateRetryFinishedEvent);

      _needToSetTask = true;
      UpdateUI(0);
      UpdaterAnalytics.TrackProgressView();
    }

    /// <summary>
    /// This event handler handles the progress changed callback from the normal update (FG) workflow
    /// </summary>
    /// <param name="progress">run progress</param>
    private void OnUpdateProgressEvent(double progress)
    {
      // Events may arrive off the UI thread; BeginInvoke queues the bound property updates on the
      // dispatcher without blocking the publisher.
      Application.Current.Dispatcher.BeginInvoke(new System.Action(delegate () { UpdateUI(progress); }));
    }

    /// <summary>
    /// This event handler handles the completion callback from the normal update (FG) workflow
    /// </summary>
    private void OnUpdateFinishedEvent(StoreUpdateState results)
    {
      HandleFinishedEvent(results, true);
    }

    /// <summary>
    /// This event handler handles the completion callback from the retry update (Background) workflow
    /// which is used if the normal update workflow fails to install packages
    /// </summary>
    private void OnUpdateRetryFinishedEvent(StoreUpdateState results)
    {
      HandleFinishedEvent(results, false);
    }

    /// <summary>
    /// Handles the finished event regardless of the update workflow which completed
    /// </summary>
    /// <param name="results">result value from the storeupdater class</param>
    /// <param name="normal">true if this was a finish from the normal workflow</param>
    private void HandleFinishedEvent(StoreUpdateState results, bool normal)
    {
      //Close this UpdateProgressView regardless the results
      this.CloseView<UpdateProgressView>("StoreUpdateRegion");

      // Any finished result other than MoveToNextModule is treated as a failure.
      if (StoreUpdateState.Completed == results)
      {
        // we are done
        return;
      }
      else if (!NetworkInterface.GetIsNetworkAvailable())
      {
        // if no network available, publish network lost
        EventAggregator.GetEvent<UpdateNetworkLostEvent>().Publish();
        return;
      }

      // A first failure leads to the retry prompt; only a failed retry leads to the store view.
      if (normal)
      {
        // from the normal update workflow, launch a background update which
        // closes the FG process before updating packages and shows a progress
        // window (see UpdateRetryViewModel.cs)
        string msg = $"{nameof(HandleFinishedEvent)}: Updater normal workflow failed, notify we will launch the retry workflow.  Result: {results.ToString()}";
        OMENEventSource.Log.Info(msg);
        NavigateTo("StoreUpdateRegion", typeof(UpdateRetryView));
      }
      else
      {
        if (_navToUpdateFromStore)
        {
          return;
        }

        _navToUpdateFromStore = true;

        // the retry workflow also failed, navigate to the error ready to open the store url
        string msg = $"{nameof(HandleFinishedEvent)}: Updater retry workflow failed, notify we will launch the store url.  Result: {results.ToString()}";

        // The pending relaunch task is removed so the scheduler does not restart the app after a
        // failed update.
        using (TaskService ts = new TaskService())
        {
          Task existingTask = ts.GetTask(RESTART_TASK_PATH);
          if (null != existingTask)
          {
            this.LogInfo("Deleting restart task from update");
            ts.RootFolder.DeleteTask(RESTART_TASK_PATH);
            this.LogInfo("Successfully deleted restart task from update");
          }

          OMENEventSource.Log.Info(msg);

          var toggleArgs = new List<bool>() { true };
          OmenPubSubEventBase<TogglePrimeBarEvent, List<bool>>.Instance.Publish(toggleArgs);

          NavigateTo("StoreUpdateRegion", typeof(UpdateFromStore));
        }
      }
    }

    /// <summary>
    /// UpdateUI will conditionally update the UI depending if a change in the progress value
    /// has been reported in a granularity that is 1% or greater
    /// </summary>
    /// <param name="progress"></param>
    private void UpdateUI(double progress)
    {
      this.LogInfo($"{nameof(UpdateUI)}: {progress} : {nameof(_needToSetTask)} : {_needToSetTask}");

      // Example: progress 0.42 becomes 42.0.
      double adjustedProgressValue = progress * 100.0;
      if ((PROGRESS_PERCENT_TO_ADD_TASK <= adjustedProgressValue) && _needToSetTask)
      {
        this.LogInfo($"Progess at {adjustedProgressValue}. Attempt to create restart task");
        // Cleared before creation, so a later call does not try again, even if creation throws.
        _needToSetTask = false;
        // make sure we create the restart task so we are sure to restart
        // and can then re-install the store version
        CreateRestartTask();
      }

      // Values below the current bar are ignored so the bar never moves back, except 0 and 100,
      // which always apply. Example: 45 followed by 42 keeps 45.
      if ((adjustedProgressValue >= ProgressBarValue) ||
        (0.0 == adjustedProgressValue) || 
        (100.0 == adjustedProgressValue))
      {
        ProgressBarValue = adjustedProgressValue;
        ProgressMessage = string.Format(Resources.UpdaterProgressView_Message, ProgressBarValue);
      }
    }

    /// <summary>
    /// CreateRestartTask creates the trigger task for the windows scheduler to execute the Omen Command Center shell command.
    /// This task will launch the explorer.exe application with the COC shell command as an argument.
    /// </summary>
    private void CreateRestartTask()
    {
      this.LogInfo("Creating restart task from update");

      // Get the service on the local machine
      TaskService ts = TaskService.Instance;

      // Create a new task definition and assign properties
      TaskDefinition td = ts.NewTask();
      td.RegistrationInfo.Description = "Restart the Omen Gaming Hub after it has been updated.";
      td.RegistrationInfo.Author = "IXVEVO, Inc.";
      // InteractiveToken runs the action in the logged-on user's session, so explorer can start
      // the app there.
      td.Principal.LogonType = TaskLogonType.InteractiveToken;

      // hard limit of 70 seconds to ensure task is deleted if we don't restart
      td.Settings.DeleteExpiredTaskAfter = TimeSpan.FromSeconds(70);

      // Create a trigger that fires 25 seconds after the task is registered
      RegistrationTrigger trigger = new RegistrationTrigger
      {
        Delay = TimeSpan.FromSeconds(25),
        // After this time, the task will be deleted from this machine.
        EndBoundary = DateTime.Now.Add(TimeSpan.FromSeconds(50))
      };
      // Example: with registration at t=0, the action runs at 25 s. The trigger expires at 50 s,
      // counted from when the definition was built, and the task may then be deleted 70 s after
      // that.
      td.Triggers.Add(trigger);

      // Create an action that will launch the OMEN Command Center using the shell when the trigger fires
      td.Actions.Add(new ExecAction(EXPLORER_EXE, RESTART_COMMAND, null));

      // This is written before registration, so the setting stays true even if registering the
      // task throws.
      OmenCommandCenterSettingsProvider.TrySetValueToSettings(IXVEVO.Omen.Core.Utilities.Constants.FORCE_UPDATES, true);

      // Register the task in the root folder of the local machine
      ts.RootFolder.RegisterTaskDefinition(RESTART_TASK_PATH, td);
    }
  }
}
