/*
 * Drives a view with a two-entry combo box that turns the SmartAccess graphics mux control on or
 * off through SAGHelper. The view also shows a mux position label, a tooltip and a reset button.
 * The constructor builds the combo box from SAGHelper's current mode, and each navigation to the
 * view re-reads the mode and the mux position. Selecting an entry writes the mode at once; reset
 * forces mux control off and refreshes both shown values. Apply and Discard are hidden, so no
 * pending state waits to be committed.
 */
using IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.GraphicsSwitcherModule.Models;
using IXVEVO.Omen.GraphicsSwitcherModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.GraphicsSwitcherModule.ViewModels
{
    public class SmartAccessGraphicsControlViewModel : BindableBase, INavigationAware
    {
        protected CommonActionButtonViewModel _commonButtonDataContext;
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private ComboBoxMenuItem _smartAccessGraphicsComboBox;
        private string _muxPosition;
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            get
            {
                // Created once and then reused, so every combo box built here binds to the same
                // command instance.
                _comboBoxSelectedChangeCommand = this._comboBoxSelectedChangeCommand ?? new DelegateCommand<ComboBoxMenuItem>(ComboBoxChange);
                return _comboBoxSelectedChangeCommand;
            }
        }
        /// <summary>
        /// Leaves the combo box, mux position and tooltip unset.
        /// </summary>
        public SmartAccessGraphicsControlViewModel()
        {
        }
        public SmartAccessGraphicsControlViewModel(IGraphicsSwitcherControlModel graphicsSwitcherControlModel)
        {
            SmartAccessGraphicsComboBox = GetSmartAccessGraphicsComboBox();
            this.MuxPosition = SAGHelper.SmartAccessGraphicsMuxPosition.ToString();
            this.TooltipMuxPosition = new TooltipControlViewModel(Resources.Text_AMD_SmartAccess_Graphics_Tooltip, IXVEVO.Omen.Core.UI.Common.Enums.PopMsgType.Normal);
            // This first read of CommonButtonDataContext creates the button view model with
            // ResetButtonClick as its handler; of the three buttons, only reset stays visible.
            this.CommonButtonDataContext.ResetButton.MenuEnabled = true;
            this.CommonButtonDataContext.ResetButton.MenuAutomationId = "SmartAccessGraphicsResestButton";
            this.CommonButtonDataContext.ApplyButton.MenuVisibility = false;
            this.CommonButtonDataContext.DiscardButton.MenuVisibility = false;
        }
        public CommonActionButtonViewModel CommonButtonDataContext => this._commonButtonDataContext = this._commonButtonDataContext ?? new CommonActionButtonViewModel(ResetButtonClick);
        public ComboBoxMenuItem SmartAccessGraphicsComboBox
        {
            get => _smartAccessGraphicsComboBox;
            set => SetProperty(ref _smartAccessGraphicsComboBox, value);
        }
        public string MuxPosition
        {
            get => _muxPosition;
            set
            {
                SetProperty(ref _muxPosition, value);
                // SetProperty raises the notification only when the value changes; this call
                // raises it again every time, even for an equal string.
                RaisePropertyChanged(nameof(this.MuxPosition));
            }
        }
        public TooltipControlViewModel TooltipMuxPosition { get; set; }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The cast mode value is used directly as the list index, where index 0 is the enabled
            // entry and index 1 the disabled (hybrid) one.
            this.SmartAccessGraphicsComboBox.MenuSelectedIndex = (int)SAGHelper.SmartAccessGraphicsMode;
            this.MuxPosition = SAGHelper.SmartAccessGraphicsMuxPosition.ToString();
        }
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance on every navigation to the view.
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        protected async Task ResetButtonClick(object obj)
        {
            // Reset always means mux control disabled; the mode is then read back from SAGHelper,
            // not assumed, so the combo box shows what SAGHelper reports.
            SAGHelper.SetSmartAccessGraphicsMode(ADLSmartMuxEnableState.ADL_MUXCONTROL_DISABLED);
            this.SmartAccessGraphicsComboBox.MenuSelectedIndex = (int)SAGHelper.SmartAccessGraphicsMode;
            this.MuxPosition = SAGHelper.SmartAccessGraphicsMuxPosition.ToString();
			// No work is awaited; this only completes the Task the async signature requires.
			await Task.CompletedTask;
		}
        public ComboBoxMenuItem GetSmartAccessGraphicsComboBox()
        {
            ObservableCollection<IMenuItem> menuList = new ObservableCollection<IMenuItem>();
            string MenuName = Resources.Text_AMD_SmartAccess_Graphics;
            // MenuData holds the enum member's name as a string, not its number.
            string MenuData = ADLSmartMuxEnableState.ADL_MUXCONTROL_ENABLED.ToString();
            menuList.Add(new MenuItem
            {
                MenuName = MenuName,
                MenuData = MenuData
            });
            MenuName = Resources.Text_Hybrid_Graphics_Mode;
            MenuData = ADLSmartMuxEnableState.ADL_MUXCONTROL_DISABLED.ToString();
            menuList.Add(new MenuItem
            {
                MenuName = MenuName,
                MenuData = MenuData,
            });
            // Selects the entry matching SAGHelper's current mode when the combo box is first
            // shown.
            var menuSelectedIndex = (int)SAGHelper.SmartAccessGraphicsMode;
            var comboBoxMenuItem = new ComboBoxMenuItem
            {
                MenuStyle = Application.Current.Resources["SmartAccessGraphicsComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["SmartAccessGraphicsComboBoxItemStyle"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = menuList,
                AutomationPropertyName = nameof(this.SmartAccessGraphicsComboBox),
                MenuSelectedIndex = menuSelectedIndex
            };
            return comboBoxMenuItem;
        }
        public void ComboBoxChange(ComboBoxMenuItem obj)
        {
            // Only index 1 disables mux control; any other index, such as 0 or -1 with nothing
            // selected, enables it.
            if (obj.MenuSelectedIndex == 1)
            {
                SAGHelper.SetSmartAccessGraphicsMode(ADLSmartMuxEnableState.ADL_MUXCONTROL_DISABLED);
            }
            else
            {
                SAGHelper.SetSmartAccessGraphicsMode(ADLSmartMuxEnableState.ADL_MUXCONTROL_ENABLED);
            }
        }
    }
}
