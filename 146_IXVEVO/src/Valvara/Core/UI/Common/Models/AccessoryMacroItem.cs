/*
 * Holds one accessory macro as a Prism bindable model. It stores the macro's name, identifier, key
 * sequences, mouse, keyboard and media actions, DPI, loop and repeat settings, plus menu state for
 * the UI. Nearly every property writes its private field through SetProperty, so bound views
 * refresh when a value actually changes. Clone passes the whole object to Utility.DeepClone.
 * Several fields take non-default starting values, declared at the end of the class.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    [Serializable]
    public class AccessoryMacroItem : BindableBase
    {
        /// <summary>
        /// Initial value for _numberOfLoops, so a newly created item reports one loop.
        /// </summary>
        private const int DefaultLoopCount = 1;
        private string _name;
        private string _applicationPath;
        private string _guid;
        private string _customText;
        private AccessoryMouseDefineTable _mouseAction;
        private KeyInfo _keyboardAction;
        /// <summary>
        /// The three key collections have no initializer and start as null, unlike _appliedButtons,
        /// so callers must assign them before reading their contents.
        /// </summary>
        private ObservableCollection<AccessoryMacroKey> _multiKey;
        private ObservableCollection<AccessoryMacroKey> _shortcutKey;
        private ObservableCollection<AccessoryMacroKey> _modifierKey;
        private bool _isFavorite;
        private string _presetCategory;
        private int _DPIValue;
        private AccessoryRepeatOptions _repeatOptions;
        private bool _menuSelected;
        private AccessoryMultiKeyType _multiKeyType;
        private AccessoryType _deviceType;

        public string Name
        {
            get => _name;
            // SetProperty compares the new value with the stored one and raises PropertyChanged
            // only when they differ; every field-backed property here follows this pattern.
            set => SetProperty(ref _name, value);
        }

        public string ApplicationPath
        {
            get => _applicationPath;
            set => SetProperty(ref _applicationPath, value);
        }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged for this property, but adding or
        /// removing items in the current collection is reported only through the collection's own
        /// CollectionChanged.
        /// </summary>
        public ObservableCollection<string> AppliedButtons
        {
            get => _appliedButtons;
            set => SetProperty(ref _appliedButtons, value);
        }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        public string PresetCategory
        {
            get => _presetCategory;
            set => SetProperty(ref _presetCategory, value);
        }

        /// <summary>
        /// Computed on each read from _presetCategory: any non-null category, even an empty string,
        /// makes this true.
        /// </summary>
        public bool IsPresetMacro => _presetCategory != null;

        public string Guid
        {
            get => _guid;
            set => SetProperty(ref _guid, value);
        }

        /// <summary>
        /// Plain auto-property: setting it raises no PropertyChanged, unlike its neighbours.
        /// </summary>
        public AccessoryMacroType MacroType { get; set; }

        public ObservableCollection<AccessoryMacroKey> MultiKey
        {
            get => _multiKey;
            set => SetProperty(ref _multiKey, value);
        }

        public ObservableCollection<AccessoryMacroKey> ShortcutKey
        {
            get => _shortcutKey;
            set => SetProperty(ref _shortcutKey, value);
        }

        public ObservableCollection<AccessoryMacroKey> ModifierKey
        {
            get => _modifierKey;
            set => SetProperty(ref _modifierKey, value);
        }

        public AccessoryConsumerDefineTable MediaKey
        {
            get => _mediaKey;
            set => SetProperty(ref _mediaKey, value);
        }

        public int DPIValue
        {
            get => _DPIValue;
            set => SetProperty(ref _DPIValue, value);
        }

        /// <summary>
        /// Starts at DefaultLoopCount, which is 1; the setter accepts any int, including zero or
        /// negative values, without checking.
        /// </summary>
        public int NumberOfLoops
        {
            get => _numberOfLoops;
            set => SetProperty(ref _numberOfLoops, value);
        }

        public string CustomText
        {
            get => _customText;
            set => SetProperty(ref _customText, value);
        }

        public AccessoryMouseDefineTable MouseAction
        {
            get => _mouseAction;
            set => SetProperty(ref _mouseAction, value);
        }

        public KeyInfo KeyboardAction
        {
            get => _keyboardAction;
            set => SetProperty(ref _keyboardAction, value);
        }

        public bool MenuSelected
        {
            get => _menuSelected;
            set => SetProperty(ref _menuSelected, value);
        }

        public bool MenuEnabled
        {
            get => _menuEnabled;
            set => SetProperty(ref _menuEnabled, value);
        }

        public AccessoryRepeatOptions RepeatOptions
        {
            get => _repeatOptions;
            set => SetProperty(ref _repeatOptions, value);
        }

        public AccessoryMultiKeyType MultiKeyType
        {
            get => _multiKeyType;
            set => SetProperty(ref _multiKeyType, value);
        }

        public AccessoryType DeviceType
        {
            get => _deviceType;
            set => SetProperty(ref _deviceType, value);
        }

        /// <summary>
        /// Returns object rather than AccessoryMacroItem, so callers must cast the copy produced by
        /// Utility.DeepClone.
        /// </summary>
        public object Clone()
        {
            return Utility.DeepClone(this);
        }

        /// <summary>
        /// These initializers run at construction, before any constructor body, even though they
        /// are declared after the properties that read them. A new item therefore starts with
        /// PRE_TRACK as media key, an empty AppliedButtons list, one loop and the menu enabled.
        /// </summary>
        private AccessoryConsumerDefineTable _mediaKey = AccessoryConsumerDefineTable.PRE_TRACK;
        private ObservableCollection<string> _appliedButtons = new ObservableCollection<string>();
        private int _numberOfLoops = DefaultLoopCount;
        private bool _menuEnabled = true;
    }
}
