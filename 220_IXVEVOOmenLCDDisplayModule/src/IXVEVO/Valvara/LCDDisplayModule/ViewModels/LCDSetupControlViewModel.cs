using System;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Views;
using Newtonsoft.Json;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels;

/// <summary>
/// The view model for the LCD setup page
/// </summary>
public class LCDSetupControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware,  IActiveAware
{
    private bool _isActive;

    /// <summary>
    /// LCDSetupControlViewModel constructor
    /// </summary> 
    /// <param name="model"></param>
    public LCDSetupControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
    {
       
    }

    /// <summary>
    /// Raises IsActiveChanged only when the value actually changes; nothing in this class
    /// subscribes to it.
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        set 
        { 
            if (_isActive != value)
            {
                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public event EventHandler? IsActiveChanged;

    /// <summary>
    /// Returning false means this page never stops the window from closing.
    /// </summary>
    public bool IsBlockWindowClose(OmenWindowCloseArgs args)
    {
        return false;
    }

    public void WindowStateChange(WindowState state)
    {
    }

    #region Prism implementation

    /// <summary>
    /// Called before switching to this page
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedTo(NavigationContext navigationContext)
    {

    }

    /// <summary>
    /// Whether this page is the navigation target
    /// </summary>
    /// <param name="navigationContext"></param>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Always true, so Prism keeps reusing one instance of this page rather than creating a new
        // one per navigation.
        return true;
    }

    /// <summary>
    /// Called before leaving this page
    /// </summary>
    /// <param name="navigationContext"></param>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        
    }
    #endregion
}
