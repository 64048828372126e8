/*
 * Lets the user pick an LCD effect mode, then creates a new effect under a fresh GUID and opens
 * its editor. OnNavigatedTo reads the required boolean "PowerOn" parameter and builds the combo
 * box from LCDEffectUtility's mode list for that case. NextButtonClicked branches on the list
 * size. Exactly two items open LCDPowerOnCustomControl with a power-on effect, and any other count
 * opens LCDCustomControl with a regular effect. Both navigate within LCDDisplayRegion.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.LCDDisplayModule.Models;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
namespace IXVEVO.Omen.LCDDisplayModule.ViewModels
{
    public class LCDSelectModeControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LCDSelectModeControlViewModel"/> class.
        /// </summary>
        public LCDSelectModeControlViewModel(ILCDDisplayControlModel model, IRegionManager regionManager)
        {
            // The model argument is accepted but not stored.
            _regionManager = regionManager;
        }
        protected IRegionManager _regionManager;
        private ComboBoxMenuItem _lcdSelectModeComboBox;
        public ComboBoxMenuItem LCDSelectModeComboBox { get { return _lcdSelectModeComboBox; } set { SetProperty(ref _lcdSelectModeComboBox, value); } }

        private DelegateCommand<ComboBoxMenuItem> _lcdSelectModeComboBoxSelectedChangeCommand;
        /// <summary>
        /// The command is created on first read and then reused, so every combo box built here
        /// shares one command instance.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> LCDSelectModeComboBoxSelectedChangeCommand => _lcdSelectModeComboBoxSelectedChangeCommand ?? (_lcdSelectModeComboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(LCDSelectModeComboBoxChange));

        private DelegateCommand<object> _nextNewButtonClickedCommand;
        public DelegateCommand<object> NextButtonClickedCommand => _nextNewButtonClickedCommand ?? (_nextNewButtonClickedCommand = new DelegateCommand<object>(NextButtonClicked));

        public ComboBoxMenuItem GetLCDSelectModeComboBox(bool isPowerOn)
        {
            ObservableCollection<IMenuItem> menuItems = new ObservableCollection<IMenuItem>();

            menuItems = LCDEffectUtility.GetLCDEffectModeCollection(isPowerOn);

            // Styles are looked up by key and cast with "as", so a missing key leaves the style
            // null rather than throwing. Index 0 preselects the first mode.
            return new ComboBoxMenuItem()
            {
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = LCDSelectModeComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = menuItems,
                AutomationPropertyName = "LCDSelectModeComboBox",
                MenuSelectedIndex = 0
            };
        }

        public void LCDSelectModeComboBoxChange(ComboBoxMenuItem obj)
        {
            // Menus built here set MenuVisibility to false, and the true branch is empty, so
            // selection changes have no effect.
            if (obj.MenuVisibility)
            {

            }
        }
        private void NextButtonClicked(object obj)
        {
            // Any exception, such as a null combo box or no selected item, is logged and the
            // navigation is skipped.
            try
            {
                OMENEventSource.Log.Info("LCDSelectModeControlViewModel NextButtonClicked");
                var navigationPara = new NavigationParameters();
                // Exactly two items are taken as the power-on list; for example, a list of three
                // goes to the regular effect editor.
                if (LCDSelectModeComboBox.MenuItemsSource.Count == 2)
                {
                    // A new GUID on each click, so every Next press creates a separate effect. The
                    // editor receives it under the key "GUID".
                    string guid = Guid.NewGuid().ToString();
                    // The selected item's MenuData names the effect to create.
                    string LCDPowerOnEffect = LCDSelectModeComboBox.MenuSelectedItem.MenuData;
                    LCDEffectUtility.CreateLCDPowerOnEffectByGUID(guid, LCDPowerOnEffect);

                    navigationPara.Add("GUID", guid);
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDPowerOnCustomControl", navigationPara);
                }
                else
                {
                    string guid = Guid.NewGuid().ToString();
                    string LCDEffect = LCDSelectModeComboBox.MenuSelectedItem.MenuData;
                    LCDEffectUtility.CreateLCDEffectByGUID(guid, LCDEffect);

                    navigationPara.Add("GUID", guid);
                    _regionManager?.RequestNavigate("LCDDisplayRegion", "LCDCustomControl", navigationPara);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDSelectModeControlViewModel NextButtonClicked ex: " + ex.ToString());
            }
        }
        private bool _isActive;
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
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Closing is never blocked by this view.
        /// </summary>
        public bool IsBlockWindowClose(Core.Common.Structs.OmenWindowCloseArgs args) => false;

        public void WindowStateChange(WindowState state)
        {
            // Every branch is empty, so window state changes are ignored.
            switch (state)
            {
                case WindowState.Normal:

                    break;
                case WindowState.Minimized:

                    break;
                case WindowState.Maximized:

                    break;
                default:
                    break;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // "PowerOn" must be present and boolean; a missing key or a value of another type
            // throws here.
            var arg = (bool)navigationContext.Parameters["PowerOn"];
            LCDSelectModeComboBox = GetLCDSelectModeComboBox(arg);
            LCDSelectModeComboBox.MenuSelectedIndex = 0;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance and OnNavigatedTo rebuilds the combo box
            // on each visit.
            return true;

        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

    }
}
