/*
 * Drives a WPF list of audio EQ presets split into factory and user groups, with All, Factory and
 * User toggle buttons choosing which groups are shown. Each toggle in the top collection owns a
 * ModeDataList, and OMENDataCollection is only a view rebuilt from those lists after every mode
 * switch, delete or duplicate: user presets first, then factory presets in All mode. Items are
 * built by GetOMENDataItem, whose hover buttons carry the preset's data key as their command
 * parameter. Selection survives rebuilds by remembering the previous item and restoring
 * OMENSelectedIndex. Building items needs the resource dictionary passed to the second
 * constructor.
 */
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    public class OMENDataListControlViewModel : BindableBase, IOMENDataListControlViewModel
    {
        /// <summary>
        /// Selection remembered across mode switches so it can be restored once the list is
        /// rebuilt; DeleteOMENData falls back to it when nothing is selected.
        /// </summary>
        private IOMENDataControlModel _previousSelectedData;
        /// <summary>
        /// Backing field for the bound selected index, set through SetProperty so the view is
        /// notified; -1 means no row in the current list.
        /// </summary>
        private int _omenSelectedIndex;
        /// <summary>
        /// Supplies the styles looked up by key when items, indicators and buttons are built.
        /// </summary>
        private ResourceDictionary _localResourceDictionary;

        public int OMENSelectedIndex { get => _omenSelectedIndex; set => SetProperty(ref _omenSelectedIndex, value); }
        /// <summary>
        /// Plain auto-property without change notification; this class assigns it directly only
        /// when the item to select is not in the displayed list.
        /// </summary>
        public IOMENDataControlModel OMENSelectedItem { get; set; }
        /// <summary>
        /// Three mode toggles in fixed order All, Factory, User; some methods find them by name and
        /// others by index 0, 1, 2, so the order must not change.
        /// </summary>
        public ObservableCollection<IMenuItem> DataListTopButtonCollection { get; set; }
        public ObservableCollection<IMenuItem> DataListBottomButtonCollection { get; set; }
        /// <summary>
        /// Display list only: the presets themselves live in each toggle's ModeDataList, and this
        /// collection is cleared and refilled from them.
        /// </summary>
        public ObservableCollection<IOMENDataControlModel> OMENDataCollection { get; set; }
        /// <summary>
        /// These command properties are copied into each item when it is built, so they must be
        /// assigned before items or the bottom button are created.
        /// </summary>
        public DelegateCommand<SelectionChangedEventArgs> OnListItemSelectionChangedEvent { get; set; }
        public DelegateCommand<MouseButtonEventArgs> OnPreviewMouseLeftButtonDownEvent { get; set; }
        public DelegateCommand<TextCompositionEventArgs> OnPreViewTextInputEvent { get; set; }
        public DelegateCommand<KeyEventArgs> OnDataItemKeyUpEvent { get; set; }
        public DelegateCommand<RoutedEventArgs> OnDataItemLostFocusEvent { get; set; }
        public DelegateCommand<string> OnOMENDataEditClickEvent { get; set; }
        public DelegateCommand<string> OnOMENDataDeleteClickEvent { get; set; }
        public DelegateCommand<string> OnOMENDataDuplicClickEvent { get; set; }
        public DelegateCommand<string> OnOMENDataConfigButtonClickEvent { get; set; }
        private DelegateCommand<string> _onOMENDataModeClickEvent;
        #region Constructors
        /// <summary>
        /// Leaves the dictionary and all collections null; only the other constructor prepares the
        /// view model for use.
        /// </summary>
        public OMENDataListControlViewModel()
        {
        }
        public OMENDataListControlViewModel(ResourceDictionary _nativeDictionary)
        {
            _localResourceDictionary = _nativeDictionary;
            // Creating the toggles reads OnOMENDataModeClickEvent, which creates the mode-switch
            // command at this point.
            DataListTopButtonCollection = GetTopButtonCollection();
            OMENDataCollection = new ObservableCollection<IOMENDataControlModel>();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Finds the item whose edit button (first hover entry) carries the key and sets its name's
        /// enabled flag to the given value; throws if no item has that key.
        /// </summary>
        public virtual void EditOMENData(string obj, bool disableEdit)
        {
            OMENDataCollection.FirstOrDefault(x => x.DataHoverCollection[0].MenuData.Equals(obj)).DataName.MenuEnabled = disableEdit;
        }
        /// <summary>
        /// Removes a user preset by data key and returns the key of the preset to select
        /// afterwards, or "Default" when the only displayed item is removed.
        /// </summary>
        public virtual string DeleteOMENData(string obj)
        {
            string dataName = string.Empty;
            var factoryMode = (DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("Factory")) as OMENModeDataItem);
            // The checked toggle gives the current mode.
            string currentSelectedMode = (DataListTopButtonCollection.FirstOrDefault(x => x.MenuChecked) as OMENModeDataItem).MenuName;
            var currentUserMode = (DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("User")) as OMENModeDataItem);
            var currentUserModeDataList = currentUserMode.ModeDataList;
            IOMENDataControlModel _previousSelectedData;

            // The local shadows the field: it takes the live selection, or the remembered one when
            // nothing is selected.
            _previousSelectedData = OMENSelectedItem ?? this._previousSelectedData;

            IOMENDataControlModel _currentDeleteData = OMENDataCollection.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(obj));
            int currentDeleteIndex = OMENDataCollection.IndexOf(_currentDeleteData);
            // A selection, live or remembered, is required here.
            dataName = (_previousSelectedData.DataObject as AudioEQModel).EQDataKey;

            // Only when the deleted preset is the selected one does a new selection have to be
            // chosen.
            if (obj.Equals(dataName))
            {
                // Deleting the only displayed item falls back to the factory preset named Default.
                if (OMENDataCollection.Count - 1 == 0)
                {
                    dataName = "Default";
                    _previousSelectedData = factoryMode.ModeDataList.FirstOrDefault(x => x.DataName.MenuName.Equals("Default")) as OMENDataControlModel;
                }
                else
                {
                    // Prefers the next item and takes the previous one only when the last is
                    // deleted: with three items, deleting index 2 or index 0 both pick index 1.
                    // The chosen item's position is found again after the rebuild below.
                    if (OMENDataCollection.Count - 1 > currentDeleteIndex)
                    {
                        currentDeleteIndex++;
                    }
                    else
                    {
                        currentDeleteIndex--;
                    }
                    _previousSelectedData = OMENDataCollection[currentDeleteIndex];
                    dataName = (_previousSelectedData.DataObject as AudioEQModel).EQDataKey;
                }
            }
            // Only the User list changes; the display is rebuilt from it, with factory presets
            // added back when All is the mode.
            currentUserModeDataList.Remove(_currentDeleteData);
            OMENDataCollection.Clear();
            OMENDataCollection.AddRange(currentUserModeDataList);
            if (currentSelectedMode.Equals("All"))
            {
                OMENDataCollection.AddRange(factoryMode.ModeDataList);
            }
            if (_previousSelectedData != null)
            {
                OMENSelectedIndex = OMENDataCollection.IndexOf(_previousSelectedData);
                // The kept item is not in the rebuilt list, for example the factory Default while
                // only User presets are shown, so it is made the selected item directly.
                if (-1 == OMENSelectedIndex)
                {
                    OMENSelectedItem = _previousSelectedData;
                }
            }
            return dataName;
        }

        /// <summary>
        /// Copies a preset found by key into a new user preset, searching user presets before
        /// factory ones. It can rename the copy and replace its values, then selects the copy and
        /// returns it.
        /// </summary>
        public virtual IOMENDataControlModel DuplicateOMENData(string selectedDataKey, List<int> newSubData = null, string newDataName = "")
        {
            IOMENDataControlModel currentSelectedData = null;
            AudioEQModel _omenEQData = null;
            // Index 0 is the All toggle, 1 Factory, 2 User.
            var topButtonCollection = DataListTopButtonCollection[0] as OMENModeDataItem;
            var factoryButtonData = (DataListTopButtonCollection[1] as OMENModeDataItem);
            var userButtonData = (DataListTopButtonCollection[2] as OMENModeDataItem);
            // Hover entry 1 is the duplicate button, whose data is the preset's key.
            currentSelectedData = userButtonData.ModeDataList.FirstOrDefault(x => x.DataHoverCollection[1].MenuData.Equals(selectedDataKey));

            if (currentSelectedData == null)
            {
                currentSelectedData = factoryButtonData.ModeDataList.FirstOrDefault(x => x.DataHoverCollection[1].MenuData.Equals(selectedDataKey));
            }
            // Works on a clone so the source preset's EQ data stays unchanged; throws if no preset
            // has the key.
            _omenEQData = (currentSelectedData.DataObject as AudioEQModel).Clone() as AudioEQModel;
            string currentSelectedMode = (DataListTopButtonCollection.FirstOrDefault(x => x.MenuChecked) as OMENModeDataItem).MenuName;
            // Passing isFactory false gives the copy a new time-based key and the generated name,
            // overwriting the clone's name and key.
            IOMENDataControlModel duplicateData = GetOMENDataItem(GetNewOMENDataName(userButtonData.ModeDataList, currentSelectedData), _omenEQData, false);
            if (!string.IsNullOrEmpty(newDataName))
            {
                duplicateData.DataName.MenuName = newDataName;
                (duplicateData.DataObject as AudioEQModel).EQName = newDataName;
            }
            if (newSubData != null)
            {
                (duplicateData.DataObject as AudioEQModel).EQValues = newSubData;
            }
            userButtonData.ModeDataList.Add(duplicateData);
            // A copy always goes into User, so from the Factory view the toggles switch to User
            // and the new item stays visible; in All mode both groups remain shown.
            if (currentSelectedMode.Equals("Factory"))
            {
                topButtonCollection.MenuChecked = factoryButtonData.MenuChecked = false;
                userButtonData.MenuChecked = true;
            }
            OMENDataCollection.Clear();
            OMENDataCollection.AddRange(userButtonData.ModeDataList);
            if (currentSelectedMode.Equals("All"))
            {
                OMENDataCollection.AddRange(factoryButtonData.ModeDataList);
            }
            OMENSelectedIndex = OMENDataCollection.IndexOf(duplicateData);
            return duplicateData;
        }

        /// <summary>
        /// Looks up by EQ name, user presets first, so a user preset hides a factory one with the
        /// same name; returns null when neither has it.
        /// </summary>
        public IOMENDataControlModel GetOMENDataModelByName(string modelName)
        {
            IOMENDataControlModel model = (DataListTopButtonCollection[2] as OMENModeDataItem).ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQName.Equals(modelName));
            if (model == null)
            {
                model = (DataListTopButtonCollection[1] as OMENModeDataItem).ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQName.Equals(modelName));
            }
            return model;
        }

        /// <summary>
        /// Checks the named toggle and fills the list for that mode; throws if no toggle has that
        /// name.
        /// </summary>
        public void SetInitialieMode(string modeName)
        {
            DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(modeName)).MenuChecked = true;
            OnOMENDataModeClick(modeName);
        }

        /// <summary>
        /// Builds a list item around dataObj and writes the name and key into it. Factory items use
        /// their name as key, while others get a key from the current time, formatted down to
        /// milliseconds.
        /// </summary>
        public IOMENDataControlModel GetOMENDataItem(string dataName, object dataObj, bool isFactory)
        {
            string dataKey = dataName;
            if (!isFactory)
            {
                dataKey = DateTime.Now.ToString("yyyyMMddhhmmssfff") ?? "";
            }
            (dataObj as AudioEQModel).EQName = dataName;
            (dataObj as AudioEQModel).EQDataKey = dataKey;
            OMENDataControlModel model = new OMENDataControlModel()
            {
                DataName = new OMENDataNameModel()
                {
                    MenuName = dataName,
                    MenuStyle = _localResourceDictionary["OMENDataEditTextStyle"] as Style,
                    MenuEnabled = true,
                    OnDataItemKeyUp = this.OnDataItemKeyUpEvent,
                    OnDataItemLostFocus = this.OnDataItemLostFocusEvent
                },
                DataHoverCollection = GetDataHoverCollection(dataKey, isFactory),
                DataIndicatorCollection = GetDataIndicatorCollection(isFactory),
                DataObject = dataObj
            };
            return model;
        }

        /// <summary>
        /// Wraps an EQ model that already has a name and key, always as a user item, without
        /// changing the model.
        /// </summary>
        public IOMENDataControlModel GetOMENDataItem(AudioEQModel dataObj)
        {
            OMENDataControlModel model = new OMENDataControlModel()
            {
                DataName = new OMENDataNameModel()
                {
                    MenuName = dataObj.EQName,
                    MenuStyle = _localResourceDictionary["OMENDataEditTextStyle"] as Style,
                    MenuEnabled = true,
                    OnDataItemKeyUp = this.OnDataItemKeyUpEvent,
                    OnDataItemLostFocus = this.OnDataItemLostFocusEvent
                },
                DataHoverCollection = GetDataHoverCollection(dataObj.EQDataKey, false),
                DataIndicatorCollection = GetDataIndicatorCollection(false),
                DataObject = dataObj
            };
            return model;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Created on first access and then reused, so every toggle shares one command instance.
        /// </summary>
        public DelegateCommand<string> OnOMENDataModeClickEvent => _onOMENDataModeClickEvent ?? (_onOMENDataModeClickEvent = new DelegateCommand<string>(OnOMENDataModeClick));

        /// <summary>
        /// Rebuilds the display list for the named mode and checks only its toggle; a name other
        /// than All, Factory or User leaves the list empty and nothing checked.
        /// </summary>
        protected virtual void OnOMENDataModeClick(string obj)
        {
            // Remembers the selection before the list is cleared, so it can be restored below.
            if (OMENSelectedItem != null)
            {
                _previousSelectedData = OMENSelectedItem;
            }
            OMENDataCollection.Clear();
            var factoryButtonData = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("Factory")) as OMENModeDataItem;
            var userButtonData = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("User")) as OMENModeDataItem;
            var allButtonData = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("All")) as OMENModeDataItem;
            factoryButtonData.MenuChecked = userButtonData.MenuChecked = allButtonData.MenuChecked = false;

            if (obj.Equals("All"))
            {
                // User presets come first, the same order used after delete and duplicate.
                OMENDataCollection.AddRange(userButtonData.ModeDataList);
                OMENDataCollection.AddRange(factoryButtonData.ModeDataList);
                allButtonData.MenuChecked = true;
            }
            else if (obj.Equals("Factory"))
            {
                OMENDataCollection.AddRange(factoryButtonData.ModeDataList);
                factoryButtonData.MenuChecked = true;
            }
            else if (obj.Equals("User"))
            {
                OMENDataCollection.AddRange(userButtonData.ModeDataList);
                userButtonData.MenuChecked = true;
            }
            // If the remembered item is not in the new list, the selected index keeps its old
            // value.
            if (OMENDataCollection.Contains(_previousSelectedData))
            {
                OMENSelectedIndex = OMENDataCollection.IndexOf(_previousSelectedData);
            }
        }

        /// <summary>
        /// Single Add button whose command parameter is "ADD"; it is built on each call and reads
        /// OnOMENDataConfigButtonClickEvent at that time, and the constructor does not call it.
        /// </summary>
        public ObservableCollection<IMenuItem> GetBottomButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuStyle = _localResourceDictionary["SliderBottomButtonStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/button_add.png",
                    MenuVisibility=true,
                    MenuCommand=OnOMENDataConfigButtonClickEvent,
                    MenuData="ADD",
                }

            };
        }
        /// <summary>
        /// Each toggle starts unchecked with an empty preset list in the shared group Audio_Preset;
        /// its display text comes from resources, while MenuName is the fixed key used in lookups.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetTopButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new OMENModeDataItem()
                {
                    MenuName="All",MenuCommand=OnOMENDataModeClickEvent,MenuData= Properties.Resources.Text_All,MenuStyle=Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,MenuVisibility=true,MenuChecked=false,MenuGroupName="Audio_Preset",ModeDataList=new List<IOMENDataControlModel>()
                },
                new OMENModeDataItem()
                {
                    MenuName="Factory",MenuCommand=OnOMENDataModeClickEvent,MenuData= Properties.Resources.Text_Factory,MenuStyle=Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,MenuVisibility= true ,MenuChecked=false,MenuGroupName="Audio_Preset",ModeDataList=new List<IOMENDataControlModel>()
                },
                new OMENModeDataItem()
                {
                    MenuName="User",MenuCommand=OnOMENDataModeClickEvent,MenuData= Properties.Resources.Text_User,MenuStyle=Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,MenuVisibility=true,MenuChecked=false,MenuGroupName="Audio_Preset",ModeDataList=new List<IOMENDataControlModel>()
                }
            };
        }

        /// <summary>
        /// Sets the name field of every displayed item back to enabled.
        /// </summary>
        public void SetEditNameDisable()
        {
            foreach (var item in OMENDataCollection)
            {
                item.DataName.MenuEnabled = true;
            }
        }

        /// <summary>
        /// One indicator whose image shows whether the item is a factory or a user preset.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetDataIndicatorCollection(bool isFactory)
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuStyle =  _localResourceDictionary["IndicatorStyle"] as Style,
                    MenuVisibility=true,
                    MenuImage = isFactory?"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/factory.png":"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/user.png"
                }
            };
        }

        /// <summary>
        /// Edit, duplicate and delete buttons in that fixed order, each carrying the data key as
        /// parameter; edit and delete are hidden for factory items, leaving only duplicate.
        /// </summary>
        private ObservableCollection<IMenuItem> GetDataHoverCollection(string dataKey, bool isFactory)
        {
            return new ObservableCollection<IMenuItem>
           {
               new MenuItem()
                {
                    MenuStyle =  _localResourceDictionary["HoverIndicatorStyle"] as Style,
                    MenuCommand=OnOMENDataEditClickEvent,
                    MenuData=dataKey,
                    MenuVisibility=!isFactory,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit@3x.png"
                },
                new MenuItem()
                {
                    MenuStyle =  _localResourceDictionary["HoverIndicatorStyle"] as Style,
                    MenuCommand=OnOMENDataDuplicClickEvent,
                    MenuData=dataKey,
                    MenuVisibility=true,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate@3x.png"
                },
                new MenuItem()
                {
                    MenuStyle =  _localResourceDictionary["HoverIndicatorStyle"] as Style,
                    MenuCommand=OnOMENDataDeleteClickEvent,
                    MenuData=dataKey,
                    MenuVisibility=!isFactory,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete_hover@3x.png"
                }
           };
        }

        /// <summary>
        /// Takes the source's display name, with "Default" becoming "Custom", and appends the
        /// lowest number from 1 not already used. With "Custom 1" and "Custom 2" present,
        /// duplicating Default gives "Custom 3"; duplicating "Custom 1" gives "Custom 1 1".
        /// </summary>
        private string GetNewOMENDataName(List<IOMENDataControlModel> userData, IOMENDataControlModel omenData)
        {
            string newDataName = string.Empty;
            // With no source the base name stays empty, giving names such as " 1".
            if (omenData != null)
            {
                newDataName = omenData.DataName.MenuName;
            }
            if (newDataName.Equals("Default"))
            {
                newDataName = "Custom";
            }
            int dataIndex = 1;
            while (true)
            {
                // Compares only against display names of user presets, so a factory preset with
                // the same name does not count.
                var newData = userData.FirstOrDefault(x => x.DataName.MenuName.Equals(string.Format("{0} {1}", newDataName, dataIndex)));

                if (newData == null)
                {
                    newDataName = string.Format("{0} {1}", newDataName, dataIndex);
                    break;
                }
                dataIndex++;
            }
            return newDataName;
        }

        #endregion
    }
}
