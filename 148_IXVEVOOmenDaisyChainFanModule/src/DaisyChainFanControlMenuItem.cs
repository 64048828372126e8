/*
 * Holds the bindable state of one fan row (identity, group, speed text, curve info and the edit
 * and popup flags) together with command slots the view binds to. Every property setter goes
 * through SetProperty, so bound controls are notified when a value changes. The owner fills in
 * these commands after construction. The copy constructor carries over only identity, group and
 * menu data, the combo box and five of the commands.
 */
using System;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.DaisyChainFanModule
{
    /// <summary>
    /// Serializable applies to the whole item, including the command and combo box references it
    /// holds.
    /// </summary>
    [Serializable]
    public class DaisyChainFanControlMenuItem : MenuItem
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, so a freshly built item binds
        /// to blank text.
        /// </summary>
        private string _fanId = string.Empty;
        private string _fanName = string.Empty;
        private string _fanGroupId = string.Empty;
        private string _fanGroupName = string.Empty;
        private string _fanSpeed = string.Empty;
        private bool _isDynamicFanCurve=false;
        private string _fanCurveInfo = string.Empty;
        private bool _isDotButtonPopup = false;
        private bool _isEditable=false;

        /// <summary>
        /// Stays null until the owner assigns a combo box, and it is shared by reference with any
        /// copy made from this item.
        /// </summary>
        private ComboBoxMenuItem _fanGroupsComboBox;
        /// <summary>
        /// Each command slot is null until assigned, and a bound control has no action until then.
        /// </summary>
        private DelegateCommand<object> _fanRadioButtonClickCommand;

        private DelegateCommand<object> _editButtonClickCommand;
        private DelegateCommand<object> _textboxEnterKeyCommand;
        private DelegateCommand<object> _textboxLostFocusCommand;
        private DelegateCommand<object> _identifyDeviceCommand;
        private DelegateCommand<object> _dotButtonClickCommand;
        private DelegateCommand<object> _popupContentClickCommand;

        public string FanId
        {
            get => _fanId;
            set => SetProperty(ref _fanId, value);
        }

        public string FanName
        {
            get => _fanName;
            set => SetProperty(ref _fanName, value);
        }

        public string FanGroupId
        {
            get => _fanGroupId;
            set => SetProperty(ref _fanGroupId, value);
        }

        public string FanGroupName
        {
            get => _fanGroupName;
            set => SetProperty(ref _fanGroupName, value);
        }

        public string FanSpeed
        {
            get => _fanSpeed;
            set => SetProperty(ref _fanSpeed, value);
        }

        public bool IsDynamicFanCurve
        {
            get => _isDynamicFanCurve;
            set => SetProperty(ref _isDynamicFanCurve, value);
        }
        public string FanCurveInfo
        {
            get => _fanCurveInfo;
            set => SetProperty(ref _fanCurveInfo, value);
        }

        public bool IsDotButtonPopup
        {
            get => _isDotButtonPopup;
            set => SetProperty(ref _isDotButtonPopup, value);
        }
        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public ComboBoxMenuItem FanGroupsComboBox
        {
            get => _fanGroupsComboBox;
            set => SetProperty(ref _fanGroupsComboBox, value);
        }

        public DelegateCommand<object> FanRadioButtonClickCommand
        {
            get => _fanRadioButtonClickCommand;
            set => SetProperty(ref _fanRadioButtonClickCommand, value);
        }

        public DelegateCommand<object> EditButtonClickCommand
        {
            get => _editButtonClickCommand;
            set => SetProperty(ref _editButtonClickCommand, value);
        }

        public DelegateCommand<object> TextboxEnterKeyCommand
        {
            get => _textboxEnterKeyCommand;
            set => SetProperty(ref _textboxEnterKeyCommand, value);
        }

        public DelegateCommand<object> TextboxLostFocusCommand
        {
            get => _textboxLostFocusCommand;
            set => SetProperty(ref _textboxLostFocusCommand, value);
        }

        public DelegateCommand<object> IdentifyDeviceCommand
        {
            get => _identifyDeviceCommand;
            set => SetProperty(ref _identifyDeviceCommand, value);
        }

        public DelegateCommand<object> DotButtonClickCommand
        {
            get => _dotButtonClickCommand;
            set => SetProperty(ref _dotButtonClickCommand, value);
        }

        public DelegateCommand<object> PopupContentClickCommand
        {
            get => _popupContentClickCommand;
            set => SetProperty(ref _popupContentClickCommand, value);
        }

        /// <summary>
        /// Leaves every field at its default: empty strings, false flags and null commands.
        /// </summary>
        public DaisyChainFanControlMenuItem() : base()
        { }
        /// <summary>
        /// Builds a new item from an existing one; a null cloneItem throws a NullReferenceException
        /// at the first property read. FanSpeed, IsDynamicFanCurve, FanCurveInfo, IsDotButtonPopup,
        /// IsEditable, FanRadioButtonClickCommand and IdentifyDeviceCommand are not copied and keep
        /// their defaults.
        /// </summary>
        public DaisyChainFanControlMenuItem(DaisyChainFanControlMenuItem cloneItem) : base()
        {
            FanId = cloneItem.FanId;
            FanName = cloneItem.FanName;
            FanGroupId = cloneItem.FanGroupId;
            FanGroupName =cloneItem.FanGroupName;
            // MenuObjCommand and MenuGroupName are inherited from MenuItem and are copied along
            // with the fan fields.
            MenuObjCommand = cloneItem.MenuObjCommand;
            MenuGroupName = cloneItem.MenuGroupName;

            // The combo box and the commands below are plain reference assignments, so the copy
            // and the source share the same objects.
            FanGroupsComboBox = cloneItem.FanGroupsComboBox;
            DotButtonClickCommand = cloneItem.DotButtonClickCommand;
            EditButtonClickCommand = cloneItem.EditButtonClickCommand;
            TextboxEnterKeyCommand = cloneItem.TextboxEnterKeyCommand;
            TextboxLostFocusCommand = cloneItem.TextboxLostFocusCommand;
            PopupContentClickCommand = cloneItem.PopupContentClickCommand;
        }
    }
}
