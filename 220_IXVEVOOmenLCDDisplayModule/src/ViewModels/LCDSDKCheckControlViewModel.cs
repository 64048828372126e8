/*
 * Hosts an LCD SDK check page that delegates the check to a child LCDSanityCheckViewModel. The
 * constructor builds that child with the same region manager. Each navigation to this view passes
 * the child to SanityCheckUtilities.RunLCDSDKCheck. Window close and state events are accepted
 * with no effect.
 */
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LCDDisplayModule.Models;
using Microsoft.WindowsAPICodePack.Shell;
using Prism;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    public class LCDSDKCheckControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LCDSDKCheckControlViewModel"/> class.
        /// </summary>
        public LCDSDKCheckControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            // The child gets this page's region manager, so its navigation requests target the
            // same regions.
            SanityCheckVM = new LCDSanityCheckViewModel(_regionManager);
        }

        protected IRegionManager _regionManager;
        private readonly ILCDDisplayControlModel _model;

        private LCDSanityCheckViewModel _sanityCheckVM;
        public LCDSanityCheckViewModel SanityCheckVM { get { return _sanityCheckVM; } set { SetProperty(ref _sanityCheckVM, value); } }

        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // IsActiveChanged fires only on a real change, so assigning the current value
                // again raises nothing.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler IsActiveChanged;
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for every navigation to the view rather
            // than creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Runs on every arrival, so returning to the page repeats the check on the same child
            // view model.
            SanityCheckUtilities.RunLCDSDKCheck(SanityCheckVM);
        }
        public bool IsBlockWindowClose(Core.Common.Structs.OmenWindowCloseArgs args)
        {
            // OnNavigatedFrom has an empty body, so this method only returns false and never
            // blocks the window from closing.
            OnNavigatedFrom(null);
            return false;
        }
        public void WindowStateChange(System.Windows.WindowState state)
        {

            // Every branch is empty, so window state changes have no effect on this view model.
            switch (state)
            {
                case System.Windows.WindowState.Normal:

                    break;
                case System.Windows.WindowState.Minimized:

                    break;
                case System.Windows.WindowState.Maximized:

                    break;
                default:
                    break;
            }
        }

    }
}
