/*
 * View model that exposes the mask's visibility to the bound view. The mask starts Hidden and is
 * set to Collapsed at construction if any current EULA has been accepted. After that it follows
 * ToggleMiniShellMaskEvent: true shows the mask, and false collapses it and ends the subscription.
 */
using Prism.Mvvm;
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;

namespace IXVEVO.Omen.MiniShellMaskModule.ViewModels
{
    public class MiniShellMaskControlViewModel : BindableBase
    {

        /// <summary>
        /// Hidden keeps the mask's layout space, while Collapsed removes it.
        /// </summary>
        Visibility _miniShellMaskVisibility = Visibility.Hidden;
        public MiniShellMaskControlViewModel()
        {
            OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>.Instance.Subscribe(OnToggleMiniShellMaskEvent);

            if (Utility.HasUserAcceptedAnyCurrentEula())
            {
                MiniShellMaskVisibility = Visibility.Collapsed;
            }
        }

        public Visibility MiniShellMaskVisibility
        {
            get
            {
                return _miniShellMaskVisibility;
            }

            set
            {
                // SetProperty raises the change notification only when the new value differs from
                // the stored one.
                SetProperty(ref _miniShellMaskVisibility, value);
            }
        }
        private void OnToggleMiniShellMaskEvent(bool show)
        {

            if (!show)
            {
                MiniShellMaskVisibility = Visibility.Collapsed;
                // Once unsubscribed, this instance ignores later toggles, so a true event after a
                // false one no longer shows the mask.
                OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>.Instance.Unsubscribe(OnToggleMiniShellMaskEvent);
            }
            else
            {
                MiniShellMaskVisibility = Visibility.Visible;
            }
        }
    }
}
