/*
 * View model behind a device's dot menu: title, device-type combo box, rotate tooltip and delete
 * button. The constructor derives these from the LightingDeviceType: legacy fans get the legacy
 * title and a disabled combo box, and they get a delete button only during device setup. Commands
 * are created lazily on first access. User actions go out through plain C# events (type change,
 * LED rotation, identify, dot click, delete), which the owner must subscribe to.
 */
namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using IXVEVO.Omen.ArticunoLightingModule.Enums;
    using IXVEVO.Omen.ArticunoLightingModule.Properties;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using Prism.Commands;
    using Prism.Mvvm;

    /// <summary>
    /// Dot Menu Data Context
    /// </summary>
    public class DotMenuDataContext : BindableBase
    {
        public delegate void DotMenuDataChange<T>(T obj);

        public delegate void DotMenuAction();

        /// <summary>
        /// Lets DeviceTypeSelectionChanged skip its first call, so only later selections raise
        /// DeviceTypeChangedEvent.
        /// </summary>
        private bool _initialized;
        private bool _dotMenuOpen;
        private string _dotMenuTitle = Resources.Text_ArgbGen2;
        private bool _rotateTooltipOpen;
        private bool _showDeleteButton;
        private DelegateCommand _dotButtonClickCommand;
        private DelegateCommand _dismissDotMenuCommand;
        private DelegateCommand _mouseInCommand;
        private DelegateCommand _rotateLeftClickCommand;
        private DelegateCommand _rotateRightClickCommand;
        private DelegateCommand _rotateTooltipCommand;
        private DelegateCommand _identifyDeviceCommand;
        private DelegateCommand<ComboBoxMenuItem> _deviceTypeSelectionChangedCommand;
        private DelegateCommand _deleteButtonClickCommand;
        private ComboBoxMenuItem _deviceTypeComboBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="DotMenuDataContext"/> class.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="isDeviceSetup">if set to <c>true</c> [is device setup].</param>
        public DotMenuDataContext(LightingDeviceType deviceType, bool isDeviceSetup = false)
        {
            DeviceTypeComboBox = GetDeviceTypeComboBox(deviceType);
            DotMenuTitle = deviceType == LightingDeviceType.Legacy_Fan ? Resources.Text_Legacy : Resources.Text_ArgbGen2;
            ShowDeleteButton = isDeviceSetup && deviceType == LightingDeviceType.Legacy_Fan;
        }

        public string DotMenuTitle
        {
            get => _dotMenuTitle;
            set => SetProperty(ref _dotMenuTitle, value);
        }

        public bool DotMenuOpen
        {
            get => _dotMenuOpen;
            set => SetProperty(ref _dotMenuOpen, value);
        }
        public bool RotateTooltipOpen
        {
            get => _rotateTooltipOpen;
            set => SetProperty(ref _rotateTooltipOpen, value);
        }

        public bool ShowDeleteButton
        {
            get => _showDeleteButton;
            set => SetProperty(ref _showDeleteButton, value);
        }

        public DelegateCommand DotButtonClickCommand => _dotButtonClickCommand ?? (_dotButtonClickCommand = new DelegateCommand(DotButtonClick));

        /// <summary>
        /// Dismiss and mouse-in only toggle IsMouseIn, which is not a notifying property; callers
        /// read it directly.
        /// </summary>
        public DelegateCommand DismissDotMenuCommand => _dismissDotMenuCommand ?? (_dismissDotMenuCommand = new DelegateCommand(() => { IsMouseIn = false; }));

        public DelegateCommand MouseInCommand => _mouseInCommand ?? (_mouseInCommand = new DelegateCommand(() => { IsMouseIn = true; }));

        public DelegateCommand RotateLeftClickCommand => _rotateLeftClickCommand ?? (_rotateLeftClickCommand = new DelegateCommand(RotateLeftClick));

        public DelegateCommand RotateRightClickCommand => _rotateRightClickCommand ?? (_rotateRightClickCommand = new DelegateCommand(RotateRightClick));

        public DelegateCommand RotateTooltipCommand => _rotateTooltipCommand ?? (_rotateTooltipCommand = new DelegateCommand(RotateTooltipClick));


        public DelegateCommand IdentifyDeviceCommand => _identifyDeviceCommand ?? (_identifyDeviceCommand = new DelegateCommand(IdentifyDeviceClick));

        public DelegateCommand<ComboBoxMenuItem> DeviceTypeSelectionChangedCommand => _deviceTypeSelectionChangedCommand ?? (_deviceTypeSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(DeviceTypeSelectionChanged));

        public DelegateCommand DeleteButtonClickCommand => _deleteButtonClickCommand ?? (_deleteButtonClickCommand = new DelegateCommand(DeleteButtonClick));


        public event DotMenuDataChange<int> DeviceTypeChangedEvent;

        public event DotMenuDataChange<int> LedRotateEvent;

        public event DotMenuAction IdentifyDeviceEvent;

        public event DotMenuAction DotButtonClickedEvent;

        public event DotMenuAction DeleteButtonClickedEvent;

        public ComboBoxMenuItem DeviceTypeComboBox
        {
            get => _deviceTypeComboBox;
            set => SetProperty(ref _deviceTypeComboBox, value);
        }

        public bool IsMouseIn { get; set; }

        /// <summary>
        /// The combo box holds two fixed entries, Fan at index 0 and CPU cap at index 1. Its
        /// selection-changed command is wired here, so building it during construction touches the
        /// lazily created command.
        /// </summary>
        private ComboBoxMenuItem GetDeviceTypeComboBox(LightingDeviceType deviceType)
        {

            var item = new ComboBoxMenuItem();
            // Looks up the style from application-wide resources, so Application.Current must
            // exist and have loaded "ComboBoxItemStyle1"; otherwise the cast yields null.
            item.MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style;
            item.MenuSelectionChangedCommand = DeviceTypeSelectionChangedCommand;
            item.MenuItemsSource = new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_Fan,
                    MenuData = LightingDeviceType.Fan.ToString()
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_CpuCap,
                    MenuData = LightingDeviceType.LCS_Cap.ToString()
                },
            };
            // LCS_Cap selects index 1. Every other type, Legacy_Fan included, selects index 0
            // (Fan).
            item.MenuSelectedIndex = deviceType == LightingDeviceType.LCS_Cap ? 1 : 0;
            // Legacy fans cannot switch type, so the menu is disabled for them.
            item.MenuEnabled = deviceType == LightingDeviceType.Legacy_Fan ? false : true;
            return item;
        }

        private void IdentifyDeviceClick()
        {
            // Invoked without a null check, so a handler must be attached before this command
            // runs. The same holds for the delete, rotate and type-change events.
            IdentifyDeviceEvent.Invoke();
        }

        private void DeleteButtonClick()
        {
            DeleteButtonClickedEvent.Invoke();
        }

        private void DotButtonClick()
        {
            // The dot click is announced before the open state flips, so handlers see DotMenuOpen
            // as it was before the click.
            DotButtonClickedEvent?.Invoke();
            DotMenuOpen = !DotMenuOpen;
        }

        private void RotateLeftClick()
        {
            // Sends -1 for one step left; RotateRightClick sends +1 for one step right.
            LedRotateEvent.Invoke(-1);
        }

        private void RotateRightClick()
        {
            LedRotateEvent.Invoke(1);
        }

        private void RotateTooltipClick()
        {
            RotateTooltipOpen = !RotateTooltipOpen;
        }

        private void DeviceTypeSelectionChanged(ComboBoxMenuItem item)
        {
            if (_initialized)
            {
                // Maps the zero-based index to a one-based value: Fan (index 0) sends 1 and CPU
                // cap (index 1) sends 2.
                DeviceTypeChangedEvent.Invoke(item.MenuSelectedIndex + 1);
            }
            _initialized = true;
        }
    }
}
