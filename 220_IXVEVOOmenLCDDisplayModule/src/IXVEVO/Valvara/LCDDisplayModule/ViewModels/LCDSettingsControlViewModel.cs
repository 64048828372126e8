using System;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.LCDDisplayModule.Enums;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Properties;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using IXVEVO.Omen.LCDDisplayModule.Views;
using IXVEVO.Omen.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels;

/// <summary>
/// The view model for the LCD settings page
/// </summary>
public class LCDSettingsControlViewModel : BindableBase, INavigationAware, IActiveAware
{
    #region Members
    private bool _isDisplayGameEnabled;
    private bool _isDisplayOGHEventEnabled;
    private bool _isCheckedShowOnce;
    private TooltipControlViewModel _tooltipDisplayGame;
    private TooltipControlViewModel _tooltipDisplayOGHEvent;
    private DelegateCommand<object> _displayGameCheckedCommand;
    private DelegateCommand<object> _displayOGHEventCheckedCommand;
    private DelegateCommand<object> _displayGameClickCommand;
    private bool _isActive;
    #endregion
    /// <summary>
    /// Switch status value for display game
    /// </summary>
    public bool IsDisplayGameEnabled { get => _isDisplayGameEnabled; set => SetProperty(ref _isDisplayGameEnabled, value); }

    /// <summary>
    /// Switch status value for display OGH event
    /// </summary>
    public bool IsDisplayOGHEventEnabled { get => _isDisplayOGHEventEnabled; set => SetProperty(ref _isDisplayOGHEventEnabled, value); }

    /// <summary>
    /// Determine whether the show once checkbox is selected
    /// </summary>
    public bool IsCheckedShowOnce { get => _isCheckedShowOnce; set => SetProperty(ref _isCheckedShowOnce, value); }

    /// <summary>
    /// Tooltip for the display game switch
    /// </summary>
    public TooltipControlViewModel TooltipDisplayGame { get => _tooltipDisplayGame; set => SetProperty(ref _tooltipDisplayGame, value); }

    /// <summary>
    /// Tooltip for the display OGH event switch
    /// </summary>
    public TooltipControlViewModel TooltipDisplayOGHEvent { get => _tooltipDisplayOGHEvent; set => SetProperty(ref _tooltipDisplayOGHEvent, value); }

    /// <summary>
    /// Get the switch status of Dispplay game
    /// </summary>
    public DelegateCommand<object> DisplayGameCheckedCommand => _displayGameCheckedCommand ?? (_displayGameCheckedCommand = new DelegateCommand<object>(DisplayGameChecked));

    /// <summary>
    /// Get the switch status of Dispplay OGH event
    /// </summary>
    public DelegateCommand<object> DisplayOGHEventCheckedCommand => _displayOGHEventCheckedCommand ?? (_displayOGHEventCheckedCommand = new DelegateCommand<object>(DisplayOGHEventChecked));

    /// <summary>
    /// Get the selection state
    /// </summary>
    public DelegateCommand<object> DisplayGameClickCommand => _displayGameClickCommand ?? (_displayGameClickCommand = new DelegateCommand<object>(DisplayGameClick));

    #region Ctor
    /// <summary>
    /// LCDSettingsControlViewModel constructor
    /// </summary> 
    public LCDSettingsControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
    {
        // Subscribed before anything else so Prism's first IsActive change reaches OnActiveChanged
        // and sets up the profile subscription.
        IsActiveChanged += OnActiveChanged;
        // The three tooltip lines are joined with CRLF so they show as separate lines in one
        // tooltip.
        TooltipDisplayGame = new TooltipControlViewModel(Resources.Text_DisplayCurrentGame_Tooltip1 + "\r\n" + Resources.Text_DisplayCurrentGame_Tooltip2 + "\r\n" + Resources.Text_DisplayCurrentGame_Tooltip3, Core.UI.Common.Enums.PopMsgType.Icon_text);
        TooltipDisplayOGHEvent = new TooltipControlViewModel(Resources.Text_ShowOGHEvents_Tooltip, Core.UI.Common.Enums.PopMsgType.Icon_text);
        // Loads the stored values at construction so the switches are correct even before the
        // first navigation.
        GetSettings();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Get the current Lcd settings information from storage and assign values to the switches
    /// </summary>
    private void GetSettings()
    {
        IsDisplayGameEnabled = LCDEffectUtility.StorageHelper.LCDDisplayCurrentGame;
        IsDisplayOGHEventEnabled = LCDEffectUtility.StorageHelper.LCDDisplayOGHEvent;
        IsCheckedShowOnce = LCDEffectUtility.StorageHelper.LCDDisplayShowSetting;
    }

    /// <summary>
    /// Save the value of DisplayGameEnabled to storage
    /// </summary>
    /// <param name="obj"></param> 
    private void DisplayGameChecked(object obj)
    {
        try
        {
            OMENEventSource.Log.Info("LCDSettingsControlViewModel DisplayGameChecked");
            // The command runs after the binding has updated IsDisplayGameEnabled, so the property
            // already holds the new switch state to save.
            LCDEffectUtility.StorageHelper.LCDDisplayCurrentGame = IsDisplayGameEnabled;
        }
        catch (Exception e)
        {
            // A storage failure is logged and swallowed; the switch keeps its new state even
            // though the stored value may not have changed.
            OMENEventSource.Log.Error("LCDSettingsControlViewModel DisplayGameChecked ex: " + e.ToString());
        }
    }

    /// <summary>
    /// Save the value of DisplayOGHEvent to storage
    /// </summary>
    /// <param name="obj"></param>
    private void DisplayOGHEventChecked(object obj)
    {
        try
        {
            OMENEventSource.Log.Info("LCDSettingsControlViewModel DisplayOGHEventChecked");
            // Saves immediately on each toggle; as with the game switch, a failure only reaches
            // the log and the switch is not reverted.
            LCDEffectUtility.StorageHelper.LCDDisplayOGHEvent = IsDisplayOGHEventEnabled;
        }
        catch (Exception e)
        {
            OMENEventSource.Log.Error("LCDSettingsControlViewModel DisplayOGHEventChecked ex: " + e.ToString());
        }
    }

    /// <summary>
    /// Click to save the value of display selection
    /// </summary>
    /// <param name="obj"></param>
    private void DisplayGameClick(object obj)
    {
        try
        {
            OMENEventSource.Log.Info("LCDSettingsControlViewModel DisplayGameClick");
            // The saved value comes from IsCheckedShowOnce, not from the parameter; a call without
            // a string parameter, including null, saves nothing.
            if (!(obj is string param))
            {
                return;
            }
            LCDEffectUtility.StorageHelper.LCDDisplayShowSetting = IsCheckedShowOnce;
        }
        catch (Exception e)
        {
            OMENEventSource.Log.Error("LCDSettingsControlViewModel DisplayGameClick ex: " + e.ToString());
        }
    }
    #endregion

    #region  profile handler  
    private void OnActiveChanged(object sender, EventArgs e)
    {
        if (IsActive)
        {
            // Only an active page listens for profile changes; the subscription is dropped when
            // the page goes inactive, so hidden instances do not reload.
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
        }
        else
        {
            ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
        }
    }
    protected void OnProfileChanged()
    {
        // The handler is posted to the UI thread because the profile event may be raised from
        // another thread, and the bound properties set by GetSettings must change on the
        // dispatcher.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            // OnNavigatedFrom has an empty body, so the net effect is GetSettings re-reading all
            // three values for the new profile.
            OnNavigatedFrom(null);
            OnNavigatedTo(null);
        }));
    }
    #endregion

    #region Prism implement



    public bool IsActive
    {
        get => _isActive;
        set 
        { 
            // The event fires only on a real change, so subscribe and unsubscribe in
            // OnActiveChanged stay paired and the handler is not added twice.
            if (_isActive != value)
            {
                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public event EventHandler? IsActiveChanged;

    /// <summary>
    /// Called Invoke before switching to this page
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // Reloading on every navigation picks up values saved elsewhere since the page was last
        // shown.
        GetSettings();
    }

    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Returning true lets Prism reuse this one instance for every navigation to the page, so
        // OnNavigatedTo is what refreshes it.
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        
    }
    #endregion
}
