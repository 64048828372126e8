/*
 * View model for a warning panel whose visibility is a bindable property that starts collapsed and
 * notifies bindings through SetProperty. It joins Prism navigation, active-state tracking and the
 * window event contract, but its navigation callbacks have empty bodies and it never blocks the
 * window from closing.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Common;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using IXVEVO.Omen.PritaTor.Views;
using Prism;

namespace IXVEVO.Omen.PritaTor.ViewModels
{
    public class PowerWarningControlViewModel : BindableBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        private bool _isActive;

        #region Bindings

        /// <summary>
        /// Collapsed by default, so the warning takes no layout space until something sets it to
        /// Visible.
        /// </summary>
        private Visibility _powerWarningControlVisibility = Visibility.Collapsed;
        public Visibility PowerWarningControlVisibility
        {
            get => _powerWarningControlVisibility;
            set => SetProperty(ref _powerWarningControlVisibility, value);
        }

        public DelegateCommand CloseWarningCommand { get; set; }

        public string WarningText { get; set; }

        #endregion


        #region IActiveAware
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The event fires only on a real change, so assigning the same value twice raises
                // it once.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler IsActiveChanged;
        #endregion

        #region INavigationAware

        /// <summary>
        /// Returning true tells Prism to reuse this existing instance for every navigation request
        /// to the view instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        #endregion

        #region Window event aware
        /// <summary>
        /// Runs the navigated-from handler first, then returns false so the close goes ahead.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            OnNavigatedFrom(null);

            return false;
        }

        public void WindowStateChange(WindowState state)
        {
            // Every WindowState value reaches a bare break, so a state change leaves the view
            // model untouched.
            switch (state)
            {
                case WindowState.Normal:
                    break;
                case WindowState.Minimized:
                    break;
                case WindowState.Maximized:
                    break;
            }
        }
        #endregion
    }
}
