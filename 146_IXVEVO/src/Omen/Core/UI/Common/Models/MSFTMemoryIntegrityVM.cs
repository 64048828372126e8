/*
 * Shows a dismissible menu entry about Memory Integrity. Its link command opens the Windows
 * Security settings, and its close command hides the entry. The first time the entry becomes
 * visible, two analytics hits are sent, and a flag stops them from being sent again.
 */
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using Prism.Commands;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MSFTMemoryIntegrityVM : MenuItem
    {
        /// <summary>
        /// Set to true on the first show and never reset, so the analytics hits fire at most once
        /// for each instance.
        /// </summary>
        private bool _hasFiredGA;
        private bool _menuVisibility;
        /// <summary>
        /// This override keeps its own backing field, so the base class's _menuVisibility is not
        /// updated by this setter.
        /// </summary>
        public override bool MenuVisibility
        {
            get => _menuVisibility;
            set
            {
                if (value != this._menuVisibility)
                {
                    if (value && !this._hasFiredGA)
                    {
                        _hasFiredGA = true;
                        // The returned task is not awaited, so the setter does not wait for the
                        // hit to be sent.
                        CoreUiCommonAnalytics.TrackCheckDeviceSecurityView().ConfigureAwait(false);

                        StartupSanityCheckGA.TrackScreenViewHit(StartupSanityCheckGA.ScreenView.VBSOnFeatureOff);
                    }
                }

                // Runs even when the value is unchanged, but SetProperty then raises no
                // PropertyChanged.
                this.SetProperty(ref this._menuVisibility, value);
            }
        }

        public MSFTMemoryIntegrityVM()
        {
            string mem_sec_fix_button = Resources.Text_Memory_HVCI;

            MenuName = mem_sec_fix_button;
            MenuCommand = new DelegateCommand<string>(OnHyperLinkClick);
            MenuObjCommand = new DelegateCommand<object>(OnCloseButtonClick);
        }

        private void OnCloseButtonClick(object obj)
        {
            MenuVisibility = false;
            this.LogError("Memory Integrity warning dismissed.");
        }

        private void OnHyperLinkClick(string obj)
        {
            Utility.LaunchUWPSettings("windowsdefender", string.Empty);
        }

    }
}
