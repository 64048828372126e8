/*
 * Provides shared view-model behaviour for macro list screens: it holds the list control, tracks
 * whether the view is active, and reloads when the profile changes. When IsActive changes it
 * raises IsActiveChanged, and OnActiveChanged subscribes to or unsubscribes from profile-change
 * notices based on the new state. Nothing in this class attaches OnActiveChanged to
 * IsActiveChanged, so derived classes must do so. Derived classes supply the reload, rename and
 * button-state logic by overriding the three virtual hooks.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public abstract class BaseMacroViewModel : BindableBase, Prism.IActiveAware
    {
        private OmenListControlViewModelV2 _macroListControl;
        private bool _isActive;

        public OmenListControlViewModelV2 MacroListControl
        {
            get => _macroListControl;
            set => SetProperty(ref _macroListControl, value);
        }

        /// <summary>
        /// The getter builds a new command on every read, so each binding lookup gets its own
        /// DelegateCommand instance.
        /// </summary>
        public DelegateCommand<MouseButtonEventArgs> OnUserControlMouseDown => new DelegateCommand<MouseButtonEventArgs>(async obj =>
        {
            await this.OnUserControlMouseDownEvent(obj);
        });
        /// <summary>
        /// A click anywhere in the control ends an in-progress rename. It commits the first
        /// editable second-level item it finds, refreshes button states, and then stops.
        /// </summary>
        private async Task OnUserControlMouseDownEvent(MouseButtonEventArgs obj)
        {
            foreach (OmenListTwoLevelMenuItem item in this.MacroListControl.DataList.DataCollection)
            {
                var itemEditable = item.SecondLevelMenuCollection.FirstOrDefault(x => !x.IsMenuNameReadOnly);
                if (itemEditable != null)
                {
                    itemEditable.IsMenuNameReadOnly = true;
                    await this.RenameButtonClick(itemEditable);
                    this.UpdateCommonButtonEnabledStatus();
                    break;
                }
            }
        }

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Setting the same value raises nothing, so subscribers only see real transitions.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            // Profile notices may arrive off the UI thread, so the reload is queued on the
            // dispatcher and not awaited.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ModuleOnNavigatedInit().ConfigureAwait(false);
            }));
        }

        public virtual async Task ModuleOnNavigatedInit()
        {
            await Task.CompletedTask;
        }

        protected virtual void UpdateCommonButtonEnabledStatus()
        {
        }

        protected virtual async Task RenameButtonClick(OmenListDataMenuItem obj)
        {
            await Task.CompletedTask;
        }
    }
}
