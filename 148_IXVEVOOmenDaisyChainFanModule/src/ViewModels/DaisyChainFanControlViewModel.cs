/*
 * Backs a page for daisy-chained fans. It loads fan and group records from profile storage, builds
 * bindable menu collections for ungrouped fans, group tiles and group tabs, and tracks the
 * selected fan or group through IsGroup, CurrentFanItem and CurrentGroupItem. Edits to name, RPM,
 * dynamic curve, reference temperature, curve points or group membership are written into
 * AllDaisyChainFanList or AllDaisyChainFanGroupList, then saved as JSON through the static storage
 * helper. RPM changes are also sent to a background process. A one-second timer refreshes the
 * displayed fan speeds and the temperatures that a named-pipe server collects.
 */
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.DaisyChainFanModule.Models;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.DaisyChain.Structs;
using IXVEVO.Omen.Core.Common.DaisyChain.Utilities;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.Common.DialogAware.DaisyChain;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.DaisyChainFanModule.ViewModels
{
    /// <summary>
    /// Every handler branches on IsGroup. A fan edit touches only that fan's record. A group edit
    /// updates the group record and then copies the same value into every fan whose FanGroupId
    /// equals the group id, so stored member settings stay in step with their group.
    /// </summary>
    public class DaisyChainFanControlViewModel : BindableBase, INavigationAware, IOmenWindowEventAware, IActiveAware
    {
        /// <summary>
        /// Each command backing field is filled on first read of its property through ??=. Every
        /// later read of that property returns the same command instance, which is why ComboBox
        /// items and menu items can hold a reference to it.
        /// </summary>
        private DelegateCommand<object> _addNewGroupButtonClickCommand;
        private DelegateCommand<object> _fanGroupButtonClickCommand;
        private DelegateCommand<object> _delGroupButtonClickCommand;
        private DelegateCommand<ComboBoxMenuItem> _fanGroupsComboBoxSelectedChangeCommand;
        private DelegateCommand<object> _currentFanInfoTextboxEnterKeyCommand;
        private DelegateCommand<object> _currentFanInfoTextboxLostFocusCommand;
        private DelegateCommand<object> _currentFanInfoEditButtonClickCommand;
        private DelegateCommand<object> _currentFanInfoDelButtonClickCommand;
        private DelegateCommand<object> _onDragStartedCommand;
        private DelegateCommand<object> _onDragCompletedCommand;
        private DelegateCommand<object> _onValueChangedCommand;
        private DelegateCommand<object> _dynamicFanCurveButtonCheckedCommand;
        private DelegateCommand<ComboBoxMenuItem> _fanCurveComboBoxSelectedChangeCommand;
        private DelegateCommand<object> _resetButtonCommand;
        private DelegateCommand<object> _temperatureToggleButtonCheckedCommand;

        public DelegateCommand<object> AddNewGroupButtonClickCommand
        {
            get => _addNewGroupButtonClickCommand ??= new DelegateCommand<object>(AddNewGroupButtonClick);
        }

        public DelegateCommand<object> FanGroupButtonClickCommand
        {
            get => _fanGroupButtonClickCommand ??= new DelegateCommand<object>(FanGroupButtonClick);
        }

        public DelegateCommand<object> DelGroupButtonClickCommand
        {
            get => _delGroupButtonClickCommand ??= new DelegateCommand<object>(DelGroupButtonClick);
        }

        public DelegateCommand<ComboBoxMenuItem> FanGroupsComboBoxSelectedChangeCommand
        {
            get => _fanGroupsComboBoxSelectedChangeCommand ??= new DelegateCommand<ComboBoxMenuItem>(FanGroupsComboBoxSelectedChange);
        }

        /// <summary>
        /// Set by FanItemClick when a single fan is selected. Set to null whenever a group is
        /// selected, so handlers test it for null before use.
        /// </summary>
        private DaisyChainFanControlMenuItem _currentFanItem;

        public DaisyChainFanControlMenuItem CurrentFanItem
        {
            get => _currentFanItem;
            set => SetProperty(ref _currentFanItem, value);
        }

        /// <summary>
        /// Set by GroupItemClick when a group tile is selected. Its MenuData carries the group id
        /// that is matched against GroupId and FanGroupId.
        /// </summary>
        private DaisyChainGroupMenuItem _currentGroupItem;

        public DaisyChainGroupMenuItem CurrentGroupItem
        {
            get => _currentGroupItem;
            set => SetProperty(ref _currentGroupItem, value);
        }

        /// <summary>
        /// Shows the name of the selected fan or group. TextboxLostFocus and GroupTextboxLostFocus
        /// update it after a rename only when the renamed item is the checked one.
        /// </summary>
        private string _currentFanInfoName = string.Empty;

        public string CurrentFanInfoName
        {
            get => _currentFanInfoName;
            set => SetProperty(ref _currentFanInfoName, value);
        }

        /// <summary>
        /// Holds "--" until OnFanInfoTimedEvent writes either the selected fan's live speed or the
        /// rounded average over a group's members.
        /// </summary>
        private string _currentFanInfoSpeed = "--";

        public string CurrentFanInfoSpeed
        {
            get => _currentFanInfoSpeed;
            set => SetProperty(ref _currentFanInfoSpeed, value);
        }

        /// <summary>
        /// Bound to the RPM slider. OnDragCompleted reads it back and stores it on the fan, or on
        /// the group and all of its members.
        /// </summary>
        private int _currentFanInfoRPM;

        public int CurrentFanInfoRPM
        {
            get => _currentFanInfoRPM;
            set => SetProperty(ref _currentFanInfoRPM, value);
        }

        private bool _isEditableCurrentFanInfoName;

        public bool IsEditableCurrentFanInfoName
        {
            get => _isEditableCurrentFanInfoName;
            set => SetProperty(ref _isEditableCurrentFanInfoName, value);
        }

        /// <summary>
        /// When true, the details pane describes CurrentGroupItem. When false, it describes
        /// CurrentFanItem. FanItemClick and GroupItemClick are the only places that flip it.
        /// </summary>
        private bool _isGroup;

        public bool IsGroup
        {
            get => _isGroup;
            set => SetProperty(ref _isGroup, value);
        }


        /// <summary>
        /// Pressing Enter and losing focus run the same handler, so both commit the typed name and
        /// leave edit mode.
        /// </summary>
        public DelegateCommand<object> CurrentFanInfoTextboxEnterKeyCommand
        {
            get => _currentFanInfoTextboxEnterKeyCommand ??= new DelegateCommand<object>(CurrentFanInfoTextboxLostFocus);
        }

        public DelegateCommand<object> CurrentFanInfoTextboxLostFocusCommand
        {
            get => _currentFanInfoTextboxLostFocusCommand ??= new DelegateCommand<object>(CurrentFanInfoTextboxLostFocus);
        }

        public DelegateCommand<object> CurrentFanInfoEditButtonClickCommand
        {
            get => _currentFanInfoEditButtonClickCommand ??= new DelegateCommand<object>(CurrentFanInfoEditButtonClick);
        }

        public DelegateCommand<object> CurrentFanInfoDelButtonClickCommand
        {
            get => _currentFanInfoDelButtonClickCommand ??= new DelegateCommand<object>(CurrentFanInfoDelButtonClick);
        }

        /// <summary>
        /// Set between slider drag start and drag completion. OnValueChanged checks it so a drag
        /// commits and sends once, at completion, instead of on every intermediate value.
        /// </summary>
        protected bool IsDragStarted { get; set; } = false;

        public DelegateCommand<object> OnDragStartedCommand
        {
            get => _onDragStartedCommand ??= new DelegateCommand<object>(OnDragStarted);
        }

        public DelegateCommand<object> OnDragCompletedCommand
        {
            get => _onDragCompletedCommand ??= new DelegateCommand<object>(OnDragCompleted);
        }

        public DelegateCommand<object> OnValueChangedCommand
        {
            get => _onValueChangedCommand ??= new DelegateCommand<object>(OnValueChanged);
        }

        /// <summary>
        /// Commits the details-pane rename. obj is cast to StackPanel and searched for its first
        /// TextBox. Edit mode is switched off and keyboard focus cleared first. If a TextBox is
        /// found, its text is written to the selected fan or group in every collection that shows
        /// it, and then the matching list is saved.
        /// </summary>
        private void CurrentFanInfoTextboxLostFocus(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel CurrentFanInfoTextboxLostFocus");
            StackPanel stackPanel = obj as StackPanel;
            IsEditableCurrentFanInfoName = false;
            Keyboard.ClearFocus();
            FocusManager.SetFocusedElement(stackPanel, null);

            TextBox textBox = stackPanel.FindVisualChildren<TextBox>().FirstOrDefault();
            if (textBox != null)
            {
                if (IsGroup == false)
                {
                    var fanItem = CurrentFanItem;
                    if (fanItem != null)
                    {
                        CurrentFanItem.FanName = textBox.Text;
                        string fanId = fanItem.FanId;
                        // The same name goes to the bindable entry in AllDaisyChainFanCollection
                        // and to the stored record in AllDaisyChainFanList, each found by FanId,
                        // before the fan list is serialized.
                        AllDaisyChainFanCollection.FirstOrDefault(x => x.FanId == fanId).FanName = textBox.Text;
                        AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId).FanName = textBox.Text;
                        SaveAllDaisyChainFanList();
                    }                    
                }
                else
                {
                    var groupItem = CurrentGroupItem;
                    if (groupItem != null)
                    {
                        CurrentGroupItem.MenuName = textBox.Text;
                        string groupId = groupItem.MenuData;
                        // A group name appears in three places: the tab button, the tile, and the
                        // stored group record. All three are renamed by matching the group id
                        // before the group list is saved.
                        DaisyChainGroupsVM.DaisyChainGroupsCollection.FirstOrDefault(x => x.MenuData == groupId).MenuName = textBox.Text;
                        DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuData == groupId).MenuName = textBox.Text;
                        AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId).GroupName = textBox.Text;
                        SaveAllDaisyChainFanGroupList();
                    }
                }
            }
        }

        /// <summary>
        /// Turns on edit mode for the details-pane name. It then moves the caret to the end of the
        /// existing text and gives the TextBox both logical focus within the StackPanel and
        /// keyboard focus. Exceptions are logged and swallowed.
        /// </summary>
        private void CurrentFanInfoEditButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel CurrentFanInfoEditButtonClick");
            try
            {
                StackPanel stackPanel = obj as StackPanel;
                IsEditableCurrentFanInfoName = true;
                TextBox textBox = stackPanel.FindVisualChildren<TextBox>().FirstOrDefault();
                if (textBox != null)
                {
                    textBox.CaretIndex = textBox.Text.Length;
                    FocusManager.SetFocusedElement(stackPanel, textBox);
                    textBox.Focus();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel CurrentFanInfoEditButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Deletes a group. When obj is a RadioButton, the group id comes from the tile bound to
        /// it. Otherwise the group id comes from CurrentGroupItem. The tab is removed, the group
        /// record is removed, and member fans are moved to "Ungrouped". Both lists are saved and
        /// the menus are rebuilt.
        /// </summary>
        private void CurrentFanInfoDelButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel CurrentFanInfoDelButtonClick");
            try
            {
                string groupId = string.Empty;
                if (obj.GetType() == typeof(RadioButton))
                {
                    var selectedItem = (obj as RadioButton).DataContext as DaisyChainGroupMenuItem;
                    if (selectedItem != null)
                    {
                        groupId = selectedItem.MenuData;
                    }
                }
                else
                {
                    groupId = CurrentGroupItem.MenuData;
                }
                var daisyChainGroupsButtonItem = DaisyChainGroupsVM.DaisyChainGroupsCollection.FirstOrDefault(x => x.MenuData == groupId);
                if (daisyChainGroupsButtonItem != null)
                {
                    DaisyChainGroupsVM.DaisyChainGroupsCollection.Remove(daisyChainGroupsButtonItem);
                }
                // RemoveAll drops every stored group with this id. An id that matches nothing
                // leaves the list unchanged, but the rest of the steps still run.
                AllDaisyChainFanGroupList.RemoveAll(x => x.GroupId == groupId);
                SaveAllDaisyChainFanGroupList();
                foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                {
                    if (fan.FanGroupId == groupId)
                    {
                        // "Ungrouped" is the sentinel group id used throughout this class for fans
                        // that belong to no group.
                        fan.FanGroupId = "Ungrouped";
                    }
                }
                SaveAllDaisyChainFanList();
                // Rebuilding the menus makes the deleted group's tile disappear and lists its
                // former members under the ungrouped fans.
                InitializeFanItem();
                // If a specific group tab was open, control returns to the "All" tab. Index 0 is
                // that tab because InitDaisyChainGroupsVM adds it first. Executing its command
                // with "AllGroup" goes through FanGroupButtonClick.
                if (IsAllGroupButtonChecked == false)
                {
                    DaisyChainGroupsVM.DaisyChainGroupsCollection[0].MenuChecked = true;
                    DaisyChainGroupsVM.DaisyChainGroupsCollection[0].MenuObjCommand.Execute("AllGroup");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel CurrentFanInfoDelButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Value changes that do not come from a drag, such as clicks on the track or keyboard
        /// steps, are committed at once through the same path as a completed drag.
        /// </summary>
        private void OnValueChanged(object obj)
        {
            if (IsDragStarted) return;
            OnDragCompleted(obj);
        }

        private void OnDragStarted(object obj)
        {
            IsDragStarted = true;
        }

        /// <summary>
        /// Clears the drag flag and commits CurrentFanInfoRPM. For a fan, the value is stored on
        /// that fan and sent as a Fan command keyed by FanId. For a group, it is stored on the
        /// group and every member, both lists are saved, and one Group command keyed by GroupId is
        /// sent.
        /// </summary>
        private void OnDragCompleted(object obj)
        {
            IsDragStarted = false;
            if (IsGroup == false)
            {
                var fanItem = CurrentFanItem;
                if (fanItem != null)
                {
                    string fanId = fanItem.FanId;
                    foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                    {
                        if (fan.FanId == fanId)
                        {
                            fan.FanRPM = CurrentFanInfoRPM;
                            // Only the first record with this FanId is updated.
                            break;
                        }
                    }
                    SaveAllDaisyChainFanList();
                    var fanSend = new DaisyChainFanSendParameter
                    {
                        FanId = fanId,
                        FanRPM = CurrentFanInfoRPM
                    };
                    DaisyChainFanUtility.SendDaisyChainFanCommandToBg(DaisyChainFanCommand.Fan, fanSend);
                }
            }
            else
            {
                var groupItem = CurrentGroupItem;
                if (groupItem != null)
                {
                    string groupId = groupItem.MenuData;
                    foreach (DaisyChainGroupItem group in AllDaisyChainFanGroupList)
                    {
                        if (group.GroupId == groupId)
                        {
                            group.FanRPM = CurrentFanInfoRPM;
                            break;
                        }
                    }
                    SaveAllDaisyChainFanGroupList();
                    // Each member fan receives the group's RPM, so its stored value matches the
                    // group after the group command is sent.
                    foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                    {
                        if (fan.FanGroupId == groupId)
                        {
                            fan.FanRPM = CurrentFanInfoRPM;
                        }
                    }
                    SaveAllDaisyChainFanList();
                    var groupSend = new DaisyChainFanSendParameter 
                    { 
                        GroupId = groupId, 
                        FanRPM = CurrentFanInfoRPM 
                    };
                    DaisyChainFanUtility.SendDaisyChainFanCommandToBg(DaisyChainFanCommand.Group, groupSend);                    
                }
            }
        }

        /// <summary>
        /// Wraps the table the graph currently shows. FanItemClick and GroupItemClick assign the
        /// stored record's FanCurveInfo object itself, not a copy. As a result, in-place edits in
        /// FanCurveUpdate also reach that record until a clone replaces it.
        /// </summary>
        private DtCustomFanCurve _currentFanCurve = new DtCustomFanCurve();
        public DtCustomFanCurve CurrentFanCurve
        {
            get => _currentFanCurve;
            set => SetProperty(ref _currentFanCurve, value);
        }

        /// <summary>
        /// Pixel size of the graph area. UpdateDaisyChainFanCurveLineData uses it to map fan speed
        /// to Y and to place the trailing point.
        /// </summary>
        public double LineGraphWidth { get => 261.0; }

        public double LineGraphHeight { get => 260.0; }

        /// <summary>
        /// One item per curve point, each carrying its temperature tag, speed, bounds and its own
        /// drag-completed command. It is replaced as a whole on every redraw.
        /// </summary>
        private ObservableCollection<DaisyChainFanCurveLineData> _fanCurveLineDataCollection = new ObservableCollection<DaisyChainFanCurveLineData>();
        public ObservableCollection<DaisyChainFanCurveLineData> FanCurveLineDataCollection
        {
            get => _fanCurveLineDataCollection;
            set => SetProperty(ref _fanCurveLineDataCollection, value);
        }

        /// <summary>
        /// Polyline for the graph. It holds one point per curve entry plus a leading point at X = 0
        /// and a trailing point at X = LineGraphWidth.
        /// </summary>
        private PointCollection _lineDataPoints = new PointCollection();
        public PointCollection LineDataPoints
        {
            get => _lineDataPoints;
            set => SetProperty(ref _lineDataPoints, value);
        }

        /// <summary>
        /// Bound to the dynamic-curve toggle. DynamicFanCurveButtonChecked reads it after the
        /// toggle changes.
        /// </summary>
        private bool _isFanCurveEnable;
        public bool IsFanCurveEnable
        {
            get => _isFanCurveEnable;
            set => SetProperty(ref _isFanCurveEnable, value);
        }

        /// <summary>
        /// Rebuilt by GetFanCurveTypeComboBox every time a fan or group is selected, so its
        /// MenuData always carries the current id.
        /// </summary>
        private ComboBoxMenuItem _referenceTempComboBox;

        public ComboBoxMenuItem ReferenceTempComboBox
        {
            get => _referenceTempComboBox;
            set => SetProperty(ref _referenceTempComboBox, value);
        }

        
        public DelegateCommand<object> DynamicFanCurveButtonCheckedCommand
        {
            get => _dynamicFanCurveButtonCheckedCommand ??= new DelegateCommand<object>(DynamicFanCurveButtonChecked);
        }

        public DelegateCommand<ComboBoxMenuItem> FanCurveComboBoxSelectedChangeCommand
        {
            get => _fanCurveComboBoxSelectedChangeCommand ??= new DelegateCommand<ComboBoxMenuItem>(FanCurveComboBoxSelectedChange);
        }

        public DelegateCommand<object> ResetButtonCommand
        {
            get => _resetButtonCommand ??= new DelegateCommand<object>(ResetButtonClick);
        }

        /// <summary>
        /// Stores the toggle state as IsDynamicFanCurve on the selected fan, or on the selected
        /// group and all its members, then saves. Nothing is sent to the background process here.
        /// </summary>
        private void DynamicFanCurveButtonChecked(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel DynamicFanCurveButtonChecked");
            try
            {
                if (IsGroup == false)
                {
                    var fanItem = CurrentFanItem;
                    if (fanItem != null)
                    {
                        string fanId = fanItem.FanId;
                        foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                        {
                            if (fan.FanId == fanId)
                            {
                                fan.IsDynamicFanCurve = IsFanCurveEnable;
                                break;
                            }
                        }
                        SaveAllDaisyChainFanList();
                    }
                }
                else
                {
                    var groupItem = CurrentGroupItem;
                    if (groupItem != null)
                    {
                        string groupId = groupItem.MenuData;
                        foreach (DaisyChainGroupItem group in AllDaisyChainFanGroupList)
                        {
                            if (group.GroupId == groupId)
                            {
                                group.IsDynamicFanCurve = IsFanCurveEnable;
                                break;
                            }
                        }
                        SaveAllDaisyChainFanGroupList();
                        foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                        {
                            if (fan.FanGroupId == groupId)
                            {
                                fan.IsDynamicFanCurve = IsFanCurveEnable;
                            }
                        }
                        SaveAllDaisyChainFanList();
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel DynamicFanCurveButtonChecked ex: {ex.ToString()}");
            }

        }

        /// <summary>
        /// Replaces the curve with DaisyChainFanUtility.GetDefaultFanCurve(), redraws it and stores
        /// it. For a single fan, the stored record receives the same table object that
        /// CurrentFanCurve holds. For a group, the group and each member receive independent
        /// clones.
        /// </summary>
        private void ResetButtonClick(object obj)
        {
            CurrentFanCurve = new DtCustomFanCurve 
            { 
                DtCustomTable = DaisyChainFanUtility.GetDefaultFanCurve() 
            };
            var currentFanCurve = CurrentFanCurve;
            UpdateDaisyChainFanCurveLineData(currentFanCurve);
            if (IsGroup == false)
            {
                if (CurrentFanItem != null)
                {
                    DaisyChainFanControlItem fanInList = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == CurrentFanItem.FanId);
                    if (fanInList != null)
                    {
                        fanInList.FanCurveInfo = currentFanCurve.DtCustomTable;                        
                    }
                    SaveAllDaisyChainFanList();
                }
            }
            else
            {
                if (CurrentGroupItem != null)
                {
                    DaisyChainGroupItem groupInList = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == CurrentGroupItem.MenuData);
                    if (groupInList != null)
                    {
                        // Clones keep the group and each member fan from sharing lists, so a later
                        // edit to one table does not change the others.
                        groupInList.FanCurveInfo = CloneDtCustomTable(currentFanCurve.DtCustomTable);
                    }      
                    foreach (DaisyChainFanControlItem fanInList in AllDaisyChainFanList)
                    {
                        if (fanInList.FanGroupId == CurrentGroupItem.MenuData)
                        {
                            fanInList.FanCurveInfo = CloneDtCustomTable(currentFanCurve.DtCustomTable);
                        }
                    }
                    SaveAllDaisyChainFanList();
                    SaveAllDaisyChainFanGroupList();
                }
            }
        }

        /// <summary>
        /// Target of each slider's drag-completed command. obj must be the
        /// DaisyChainFanCurveLineData for that slider. Its LineTag is the temperature and its
        /// LineData is the new speed. The return value reports whether FanCurveUpdate found the
        /// temperature.
        /// </summary>
        private bool LineDataDragCompleted(object obj)
        {
            var setting = ((DaisyChainFanCurveLineData)obj);
            OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel LineDataDragCompleted, temperature = {setting.LineTag}, RPM(%) = {setting.LineData}");
            return FanCurveUpdate(setting);
        }

        /// <summary>
        /// Applies one dragged point to the current curve. The point is clamped to its bounds, then
        /// the curve is kept non-decreasing around it. Example: fans [20,30,40,50,60] with
        /// lowerBound 25 at index 2. Dragging index 2 to 10 clamps it to 25, then lowers earlier
        /// points above 25, giving [20,25,25,50,60]. Dragging it to 55 instead raises later points,
        /// giving [20,30,55,55,60].
        /// </summary>
        private bool FanCurveUpdate(DaisyChainFanCurveLineData daisyChainFanCurveLineData)
        {
            OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel FanCurveUpdate");
            int newTemp = daisyChainFanCurveLineData.LineTag;
            int newFanSpeed = daisyChainFanCurveLineData.LineData;
            DtCustomFanCurve selectedDaisyChainFanCurve = CurrentFanCurve;

            List<int> tempTable = selectedDaisyChainFanCurve.DtCustomTable.TemperatureTable;
            List<int> fanTable = selectedDaisyChainFanCurve.DtCustomTable.FanTable;
            List<int> upperBound = selectedDaisyChainFanCurve.DtCustomTable.UpperBound;
            List<int> lowerBound = selectedDaisyChainFanCurve.DtCustomTable.LowerBound;

            // The point is located by temperature value, not by position. An unknown temperature
            // returns false before any table is touched or saved.
            int tableIndex = tempTable.FindIndex(x => x == newTemp);
            if (tableIndex == -1)
            {
                OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel FanCurveUpdate: Can't find the temperature({newTemp}) in the table");
                return false;
            }

            // adjust the changed fansped
            fanTable[tableIndex] = newFanSpeed;
            // Clamps the dragged value into [lowerBound, upperBound] for that index. Only this
            // point is clamped, and the loop below compares against the clamped value.
            if (fanTable[tableIndex] < lowerBound[tableIndex]) fanTable[tableIndex] = lowerBound[tableIndex];
            else if (fanTable[tableIndex] > upperBound[tableIndex]) fanTable[tableIndex] = upperBound[tableIndex];

            // compare canged fansped with other fanspeed
            int checkedFanSpeed = fanTable[tableIndex];
            // Earlier points are capped at the new value and later points are raised to it, so
            // speed never falls as temperature rises along the table.
            for (int i = 0; i < fanTable.Count; i++)
            {
                if (i < tableIndex)
                {
                    if (fanTable[i] > checkedFanSpeed)
                    {
                        fanTable[i] = checkedFanSpeed;
                    }
                }
                else if (i > tableIndex)
                {
                    if (fanTable[i] < checkedFanSpeed)
                    {
                        fanTable[i] = checkedFanSpeed;
                    }
                }
            }

            // The graph is redrawn from the edited table before the result is copied into storage.
            UpdateDaisyChainFanCurveLineData(selectedDaisyChainFanCurve);

            if (IsGroup == false)
            {
                if (CurrentFanItem != null)
                {
                    DaisyChainFanControlItem fanInList = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == CurrentFanItem.FanId);
                    if (fanInList != null)
                    {
                        // The record receives a copy. After this, CurrentFanCurve still points at
                        // the previous table object, so the drawn curve and the stored record no
                        // longer share lists.
                        fanInList.FanCurveInfo = CloneDtCustomTable(selectedDaisyChainFanCurve.DtCustomTable);
                    }
                    SaveAllDaisyChainFanList();
                }
            }
            else
            {
                if (CurrentGroupItem != null)
                {
                    DaisyChainGroupItem groupInList = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == CurrentGroupItem.MenuData);
                    if (groupInList != null)
                    {
                        groupInList.FanCurveInfo = CloneDtCustomTable(selectedDaisyChainFanCurve.DtCustomTable);
                    }
                    foreach (DaisyChainFanControlItem fanInList in AllDaisyChainFanList)
                    {
                        if (fanInList.FanGroupId == CurrentGroupItem.MenuData)
                        {
                            fanInList.FanCurveInfo = CloneDtCustomTable(selectedDaisyChainFanCurve.DtCustomTable);
                        }
                    }
                    SaveAllDaisyChainFanList();
                    SaveAllDaisyChainFanGroupList();
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the slider items and polyline from a curve. Each point maps to Y = 260 − (fan /
        /// upperBound) × 260 and X = 27 + 26·i. Example: fan 50 with upperBound 100 gives fraction
        /// 0.5 and Y = 130. With i = 0 this gives points (0,130) and (27,130). Y is relative to
        /// each point's own upper bound.
        /// </summary>
        private void UpdateDaisyChainFanCurveLineData(DtCustomFanCurve currentFanCurve)
        {
            OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel UpdateDaisyChainFanCurveLineData");
            // set default header data list: temperature table, fan speed(%) table, lower bound table, upper bound table
            var fanTable = currentFanCurve.DtCustomTable.FanTable;
            var tempTable = currentFanCurve.DtCustomTable.TemperatureTable;
            var upperBound = currentFanCurve.DtCustomTable.UpperBound;
            var lowerBound = currentFanCurve.DtCustomTable.LowerBound;
            var count = tempTable.Count;
            var tempFanCurveLineDataCollection = new ObservableCollection<DaisyChainFanCurveLineData>();
            var tempLineDataPoints = new PointCollection();
            // All four lists are indexed up to the temperature table's count. The log line records
            // each list's count so a length mismatch can be traced.
            OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel UpdateDaisyChainFanCurveLineData: count={count},{tempTable.Count},{fanTable.Count},{lowerBound.Count},{upperBound.Count}");
            for (int i = 0; i < count; i++)
            {
                var temp = tempTable[i];
                var fanSpeed = fanTable[i];
                var lowerBoundItem = lowerBound[i];
                var upperBoundItem = upperBound[i];

                DaisyChainFanCurveLineData lineData = new DaisyChainFanCurveLineData();
                lineData.LineTag = temp;
                lineData.LineData = fanSpeed;
                lineData.LowerBound = lowerBoundItem;
                lineData.UpperBound =upperBoundItem;
                // Each slider gets an automation id suffixed with its index.
                lineData.MenuAutomationId = string.Format("CustomFanCurveSlider{0}", i);
                // Every slider routes its drag completion back to LineDataDragCompleted. Point
                // edits therefore enter FanCurveUpdate only through this command.
                lineData.LineDataDragCompletedCommand = new DelegateCommand<object>(x => LineDataDragCompleted(x));
                tempFanCurveLineDataCollection.Add(lineData);

                // Update and Add the point to the graph

                double FanPercent = ((double)fanSpeed / (double)upperBoundItem);
                double PosY = LineGraphHeight - (FanPercent * LineGraphHeight);

                double PosX;

                // The first curve point is drawn twice: once at X = 0 and once at its own X. The
                // line therefore starts flat at the left edge.
                if (i == 0)
                {
                    PosX = 0.0;
                    tempLineDataPoints.Add(new Point(PosX, PosY));
                }

                PosX = (27.0 + i * 26.0);

                tempLineDataPoints.Add(new Point(PosX, PosY));

                // The last point is repeated at X = LineGraphWidth, so the line runs flat to the
                // right edge at the final speed.
                if (i == count - 1)
                {
                    PosX = LineGraphWidth;
                    tempLineDataPoints.Add(new Point(PosX, PosY));
                }
            }
            // The old collections are cleared before the new ones are assigned. SetProperty then
            // raises the change notification for the new instances.
            FanCurveLineDataCollection.Clear();
            FanCurveLineDataCollection = tempFanCurveLineDataCollection;

            LineDataPoints.Clear();
            LineDataPoints = tempLineDataPoints;
        } 

        /// <summary>
        /// Returns a table with new lists built by ToList plus the two scalar lamda values. The
        /// lists of the copy and the source can then be changed independently.
        /// </summary>
        private DtSwFanControlCustom CloneDtCustomTable(DtSwFanControlCustom dt)
        {
            return new DtSwFanControlCustom
            {
                FanTable = dt.FanTable.ToList(),
                TemperatureTable = dt.TemperatureTable.ToList(),
                UpperBound = dt.UpperBound.ToList(),
                LowerBound = dt.LowerBound.ToList(),
                Lamda_Increase = dt.Lamda_Increase,
                Lamda_Decrease = dt.Lamda_Decrease,
            };
        }

        /// <summary>
        /// Builds the reference-temperature ComboBox. It has one item per DaisyChainFanCurveType
        /// value, with the enum name as both text and data. The selected index is the stored
        /// FanCurveType cast to int, defaulting to CPU. This matches list position when the enum
        /// values run 0, 1, 2… in declaration order. MenuData holds the fan or group id for the
        /// change handler.
        /// </summary>
        private ComboBoxMenuItem GetFanCurveTypeComboBox(string fanId)
        {
            var fanCurveTypeComboBoxSource = new ObservableCollection<IMenuItem>();
            foreach (var fanCurveType in (DaisyChainFanCurveType[])Enum.GetValues(typeof(DaisyChainFanCurveType)))
            {
                fanCurveTypeComboBoxSource.Add(new MenuItem
                {
                    MenuName = fanCurveType.ToString(),
                    MenuData = fanCurveType.ToString()
                });
            }

            int selectedIndex = (int)DaisyChainFanCurveType.CPU; // set default DaisyChainFanCurveType is CPU
            if (IsGroup == false)
            {
                var fan = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId);
                if (fan != null)
                {
                    selectedIndex = (int)fan.FanCurveType;
                }
            }
            else
            {
                var group = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == fanId);
                if (group != null)
                {
                    selectedIndex = (int)group.FanCurveType;
                }
            }
            return new ComboBoxMenuItem
            {
                MenuData = fanId,
                MenuStyle = (Application.Current.Resources["ComboBoxStyle4"] as Style),
                MenuItemContainerStyle = (Application.Current.Resources["ComboBoxItemStyle4"] as Style),
                MenuSelectionChangedCommand = this.FanCurveComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = fanCurveTypeComboBoxSource,
                AutomationPropertyName = "FanCurveComboBox",
                MenuSelectedIndex = selectedIndex,
            };
        }

        /// <summary>
        /// Stores the chosen reference temperature. obj.MenuData is the fan or group id. The
        /// selected item's MenuData is parsed as a DaisyChainFanCurveType, and an unparsable name
        /// falls back to CPU. In group mode, the group's resulting type is copied to every member
        /// fan.
        /// </summary>
        public void FanCurveComboBoxSelectedChange(ComboBoxMenuItem obj)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel FanCurveComboBoxSelectedChange");
            try
            {
                if (obj.MenuVisibility == false) return;
                string fanId = obj.MenuData;
                string fanCurveType = obj.MenuSelectedItem.MenuData;
                if (IsGroup == false)
                {
                    var fanInList = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId);
                    if (Enum.TryParse(fanCurveType, out DaisyChainFanCurveType result))
                    {
                        fanInList.FanCurveType = result;
                    }
                    else
                    {
                        fanInList.FanCurveType = DaisyChainFanCurveType.CPU;
                    }
                    SaveAllDaisyChainFanList();
                }
                else
                {
                    var groupInList = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == fanId);
                    if (Enum.TryParse(fanCurveType, out DaisyChainFanCurveType result))
                    {
                        groupInList.FanCurveType = result;
                    }
                    else
                    {
                        groupInList.FanCurveType = DaisyChainFanCurveType.CPU;
                    }
                    foreach (DaisyChainFanControlItem fanInList in AllDaisyChainFanList)
                    {
                        if (fanInList.FanGroupId == fanId)
                        {
                            fanInList.FanCurveType = groupInList.FanCurveType;
                        }
                    }
                    SaveAllDaisyChainFanList();
                    SaveAllDaisyChainFanGroupList();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel FanCurveComboBoxSelectedChange ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Temperature strings start as "--". OnFanInfoTimedEvent rewrites them with a °C or °F
        /// suffix.
        /// </summary>
        private string _currentCPUTemp = "--";

        public string CurrentCPUTemp
        {
            get => _currentCPUTemp;
            set => SetProperty(ref _currentCPUTemp, value);
        }

        private string _currentGPUTemp = "--";

        public string CurrentGPUTemp
        {
            get => _currentGPUTemp;
            set => SetProperty(ref _currentGPUTemp, value);
        }

        private string _currentAmbientTemp = "--";

        public string CurrentAmbientTemp
        {
            get => _currentAmbientTemp;
            set => SetProperty(ref _currentAmbientTemp, value);
        }

        public DelegateCommand<object> TemperatureToggleButtonCheckedCommand
        {
            get => _temperatureToggleButtonCheckedCommand ??= new DelegateCommand<object>(TemperatureToggleButtonChecked);
        }

        /// <summary>
        /// Saves the Celsius/Fahrenheit choice to storage and refreshes the readings at once
        /// instead of waiting for the next timer tick.
        /// </summary>
        private void TemperatureToggleButtonChecked(object obj)
        {
            DaisyChainFanStorageHelper.IsTemperatureC = IsCheckedTemperatureToggleButton;
            OnFanInfoTimedEvent();
        }

        /// <summary>
        /// Holds the group tab buttons. Index 0 is always the "All" tab built by
        /// InitDaisyChainGroupsVM. AddNewGroupButtonClick appends to it and
        /// CurrentFanInfoDelButtonClick removes from it.
        /// </summary>
        private DaisyChainGroupsControlViewModel _daisyChainGroupsVM;

        public DaisyChainGroupsControlViewModel DaisyChainGroupsVM
        {
            get => _daisyChainGroupsVM;
            set => SetProperty(ref _daisyChainGroupsVM, value);
        }

        /// <summary>
        /// The items of AllDaisyChainFanCollection whose FanGroupId is "Ungrouped". They are the
        /// same objects, not copies, so a rename on one shows in both.
        /// </summary>
        private ObservableCollection<DaisyChainFanControlMenuItem> _daisyChainUngroupedFanCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();

        public ObservableCollection<DaisyChainFanControlMenuItem> DaisyChainUngroupedFanCollection
        {
            get => _daisyChainUngroupedFanCollection;
            set => SetProperty(ref _daisyChainUngroupedFanCollection, value);
        }

        /// <summary>
        /// One tile per stored group, excluding "All". Each tile's DaisyChainGroupCollection holds
        /// its own copies of the member fan items.
        /// </summary>
        private ObservableCollection<DaisyChainGroupMenuItem> _daisyChainAllGroupsCollection = new ObservableCollection<DaisyChainGroupMenuItem>();

        public ObservableCollection<DaisyChainGroupMenuItem> DaisyChainAllGroupsCollection
        {
            get => _daisyChainAllGroupsCollection;
            set => SetProperty(ref _daisyChainAllGroupsCollection, value);
        }

        /// <summary>
        /// Fans shown when a specific group tab is open. GetDaisyChainCurrentGroupCollection builds
        /// them as copies. It is empty for the "All" tab because no fan has that id as its group.
        /// </summary>
        private ObservableCollection<DaisyChainFanControlMenuItem> _daisyChainCurrentGroupCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();

        public ObservableCollection<DaisyChainFanControlMenuItem> DaisyChainCurrentGroupCollection
        {
            get => _daisyChainCurrentGroupCollection;
            set => SetProperty(ref _daisyChainCurrentGroupCollection, value);
        }

        /// <summary>
        /// Menu items only for stored fans whose id appears in DaisyChainFanUtility.GetFanIdList().
        /// A stored fan missing from that list stays in AllDaisyChainFanList but is not shown.
        /// </summary>
        private ObservableCollection<DaisyChainFanControlMenuItem> _allDaisyChainFanCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();

        public ObservableCollection<DaisyChainFanControlMenuItem> AllDaisyChainFanCollection
        {
            get => _allDaisyChainFanCollection;
            set => SetProperty(ref _allDaisyChainFanCollection, value);
        }

        /// <summary>
        /// Stored fan records. Every edit changes them in place and then calls
        /// SaveAllDaisyChainFanList. FanChange and OnNavigatedTo replace the whole list from
        /// storage.
        /// </summary>
        public List<DaisyChainFanControlItem> AllDaisyChainFanList { get; set; } = new List<DaisyChainFanControlItem>();

        public List<DaisyChainGroupItem> AllDaisyChainFanGroupList { get; set; } = new List<DaisyChainGroupItem>();

        /// <summary>
        /// The most recent reload started by FanChange. OnNavigatedTo waits on it when called off
        /// the UI thread.
        /// </summary>
        private Task _fanChangeTask;

        /// <summary>
        /// True while the "All" tab is active. OnFanInfoTimedEvent uses it to choose which
        /// collections to refresh and how to compute CurrentFanInfoSpeed.
        /// </summary>
        private bool _isAllGroupButtonChecked = true;

        public bool IsAllGroupButtonChecked
        {
            get => _isAllGroupButtonChecked;
            set => SetProperty(ref _isAllGroupButtonChecked, value);
        }

        private string _ungroupedCount = "0";

        public string UngroupedCount
        {
            get => _ungroupedCount;
            set => SetProperty(ref _ungroupedCount, value);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so OnFanInfoTimedEvent also
        /// runs off the UI thread when the timer calls it.
        /// </summary>
        private System.Timers.Timer RefreshFanInfoTimer { get; set; } = new System.Timers.Timer();

        /// <summary>
        /// True means Celsius. OnNavigatedTo loads it from storage, and
        /// TemperatureToggleButtonChecked writes it back.
        /// </summary>
        private bool _isCheckedTemperatureToggleButton = true;

        public bool IsCheckedTemperatureToggleButton
        {
            get => _isCheckedTemperatureToggleButton;
            set => SetProperty(ref _isCheckedTemperatureToggleButton, value);
        }

        private TooltipControlViewModel _tooltipIdentifyButton;

        public TooltipControlViewModel TooltipIdentifyButton
        {
            get => _tooltipIdentifyButton;
            set => SetProperty(ref _tooltipIdentifyButton, value);
        }

        private TooltipControlViewModel _tooltipDynamicFanCurve;

        public TooltipControlViewModel TooltipDynamicFanCurve
        {
            get => _tooltipDynamicFanCurve;
            set => SetProperty(ref _tooltipDynamicFanCurve, value);
        }

        private TooltipControlViewModel _tooltipReferenceTemp;

        public TooltipControlViewModel TooltipReferenceTemp
        {
            get => _tooltipReferenceTemp;
            set => SetProperty(ref _tooltipReferenceTemp, value);
        }

        #region Pipe Setting
        /// <summary>
        /// Static client whose pipe name ends in the current process's session id, so each Windows
        /// session uses its own pipe name.
        /// </summary>
        public static PipeClientV3 _pipeClient = new PipeClientV3($"IXVEVO.Omen.Background.DaisyChainFanBgStr{Process.GetCurrentProcess().SessionId.ToString()}");

        #region PerformanceMonitor

        /// <summary>
        /// Static, so one server is shared by every instance. InitialPerformanceMonitorPipe creates
        /// it only once.
        /// </summary>
        public static PipeServer _pipeServer_PerformanceMonitor = null;

        /// <summary>
        /// Last received readings, static and shared. ReceiveMsg_PerformanceMonitor overwrites them
        /// and OnFanInfoTimedEvent reads TemperatureInt from them, where -1 is shown as "--".
        /// </summary>
        public static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple();
        public static PerformanceMonitorData_Simple _cpu_Perf_Data = new PerformanceMonitorData_Simple();
        public static PerformanceMonitorData_Simple _ambient_Perf_Data = new PerformanceMonitorData_Simple();

        /// <summary>
        /// On a background task, starts the receiving pipe server if none exists yet. It then
        /// registers three monitoring types (GPU, CPU and ambient temperature) against that pipe
        /// name with a 1000.0 interval argument. Registration runs on every call, including every
        /// navigation to the page.
        /// </summary>
        public static void InitialPerformanceMonitorPipe()
        {
            OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel InitialPerformanceMonitorPipe");

            Task.Factory.StartNew(() =>
            {
                if (_pipeServer_PerformanceMonitor == null)
                {
                    _pipeServer_PerformanceMonitor = new PipeServerV3("IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor", 
                        ReceiveMsg_PerformanceMonitor, false, null, 3);
                    _pipeServer_PerformanceMonitor.StartServer();
                    OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel InitialPerformanceMonitorPipe start with string IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor{Process.GetCurrentProcess().SessionId.ToString()}");
                }

                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    true,
                    "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                    PerformanceMonitorRegisterType.SendorGenericAPI_GetGPUTemperatureOnIndex_1,
                    1000.0);

                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    true,
                    "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                    PerformanceMonitorRegisterType.SendorGenericAPI_GetCpuTemperature,
                    1000.0);

                PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                    true,
                    "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                    PerformanceMonitorRegisterType.Sensor_AccessoryDaisyChainFanAmbientNTC,
                    1000.0);
            });
        }

        /// <summary>
        /// Unregisters the same three monitoring types with the same pipe name by passing false.
        /// The pipe server object is left running and kept for reuse.
        /// </summary>
        public static void ClosePerformanceMonitorPipe()
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                false,
                "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                PerformanceMonitorRegisterType.SendorGenericAPI_GetGPUTemperatureOnIndex_1,
                1000.0);

            PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                false,
                "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                PerformanceMonitorRegisterType.SendorGenericAPI_GetCpuTemperature,
                1000.0);

            PerformanceMonitorHelper.RegisterPerformanceMonitoring(
                false,
                "IXVEVO.Omen.DaisyChainFanStr.PerformanceMonitor",
                PerformanceMonitorRegisterType.Sensor_AccessoryDaisyChainFanAmbientNTC,
                1000.0);

        }
        /// <summary>
        /// Pipe callback. FuncType selects which snapshot to update. The JSON string in
        /// SendParameter is deserialized and copied into the matching static snapshot on the UI
        /// thread through a synchronous Dispatcher.Invoke. Other FuncType values are ignored.
        /// </summary>
        public static void ReceiveMsg_PerformanceMonitor(object obj)
        {
            var message = (PerseusRevMsg)obj;
            if (message.FuncType ==
                (int)PerformanceMonitorRegisterType.SendorGenericAPI_GetGPUTemperatureOnIndex_1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {

                    PerformanceMonitorData_Simple currgpuFan = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, currgpuFan);

                }
                    );
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.SendorGenericAPI_GetCpuTemperature)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple currFan = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, currFan);
                   
                }
                    );
            }
            else if (message.FuncType == (int)PerformanceMonitorRegisterType.Sensor_AccessoryDaisyChainFanAmbientNTC)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple currFan = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);

                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _ambient_Perf_Data, currFan);
                   
                }
                    );
            }

        }
        #endregion
        #endregion

        /// <summary>
        /// Static, so every instance reads and writes the same "DaisyChain" profile storage. The
        /// Save methods assign JSON to its properties and the Get methods read records back.
        /// </summary>
        public static DaisyChainFanUtility DaisyChainFanStorageHelper { get; set; }
            = new DaisyChainFanUtility(ProfileFactory.CreateProfileStorage("DaisyChain"));

        #region IActiveAware
        private bool _isActive;

        /// <summary>
        /// IsActiveChanged is raised only when the value actually changes, so repeated sets of the
        /// same value cause no resubscription.
        /// </summary>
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
        /// Subscribes to profile changes while the view is active and unsubscribes when it is not,
        /// so only the visible page rebuilds on a profile switch.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            else
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
        }

        /// <summary>
        /// Does nothing without the daisy-chain accessory. Otherwise it queues a full teardown and
        /// rebuild on the UI thread by calling OnNavigatedFrom and then OnNavigatedTo with null,
        /// which both accept because neither reads its context.
        /// </summary>
        protected void OnProfileChanged()
        {
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Fan_DaisyChain) == false) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnNavigatedFrom(null);
                OnNavigatedTo(null);
            }));
        }
        #endregion
        /// <summary>
        /// Stops the monitoring registrations when the window closes. It returns false, so this
        /// view model never blocks the close.
        /// </summary>
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            ClosePerformanceMonitorPipe();
            return false;
        }

        /// <summary>
        /// Every WindowState value leaves the view model unchanged.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            switch (state)
            {
                case WindowState.Normal:
                    break;
            }
        }

        private IDaisyChainFanControlModel _model;
        protected IRegionManager _regionManager;
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// Hooks IsActiveChanged before the accessory check, so profile subscription still follows
        /// activation. Without the accessory, it stops there and DaisyChainGroupsVM stays null.
        /// Otherwise it loads groups, builds tabs and tiles, and registers FanChange for fan-change
        /// notifications. The fan list itself is loaded later in OnNavigatedTo, so counts built
        /// here come from an empty fan collection.
        /// </summary>
        public DaisyChainFanControlViewModel(IDaisyChainFanControlModel model, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _model = model;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            IsActiveChanged += OnActiveChanged;
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Fan_DaisyChain) == false) return;
            AllDaisyChainFanGroupList = DaisyChainFanStorageHelper.GetAllDaisyChainFanGroups();
            DaisyChainGroupsVM = InitDaisyChainGroupsVM();
            InitDaisyChainGroupsItem();

            //add FanChange Handler
            SqDaisyChainControl.RegisterFanChange(FanChange);
            SqDaisyChainControl.IsAttached = true;

            // InitializeFanItem will be called in OnNavigatedTo function

            //Tooltip          
            TooltipIdentifyButton = new TooltipControlViewModel("Click Identify Device to physically identify the fan(s) that is currently being configured.", PopMsgType.Normal);
            TooltipDynamicFanCurve = new TooltipControlViewModel("Allows users to adjust fan speed based on temperature. Users can set the reference temperature to CPU or GPU, optimizing cooling performance and noise levels.", PopMsgType.Normal);
            TooltipReferenceTemp = new TooltipControlViewModel("Adjust fan curves against a chosen reference temperature.\r\n\r\nNote: the system preserves absolute temperature limits and higher fan speeds may still take precedence over manual settings when necessary.", PopMsgType.Normal);
        }

        /// <summary>
        /// Builds the tab bar. "All" (data "AllGroup", checked) comes first, then one unchecked
        /// button per stored group with the group id as data. All buttons share one MenuGroupName
        /// and FanGroupButtonClickCommand. If building fails, the returned VM may lack the
        /// collection.
        /// </summary>
        private DaisyChainGroupsControlViewModel InitDaisyChainGroupsVM()
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel InitDaisyChainGroupsVM");
            DaisyChainGroupsControlViewModel tempDaisyChainGroupsVM = new DaisyChainGroupsControlViewModel();
            try
            {
                tempDaisyChainGroupsVM.AddNewGroupClickCommand = AddNewGroupButtonClickCommand;
                ObservableCollection<DaisyChainGroupsButtonMenuItem> daisyChainGroupsCollection = new ObservableCollection<DaisyChainGroupsButtonMenuItem>();
                var groupName = "DaisyChainGroupsFan";
                DaisyChainGroupsButtonMenuItem daisyChainGroupsButtonMenuItem = new DaisyChainGroupsButtonMenuItem
                {
                    MenuName = "All",
                    MenuData = "AllGroup",
                    MenuGroupName = groupName,
                    MenuGroupCount = "0",
                    MenuChecked = true,
                    MenuObjCommand = FanGroupButtonClickCommand
                };
                daisyChainGroupsCollection.Add(daisyChainGroupsButtonMenuItem);
                foreach (DaisyChainGroupItem group in AllDaisyChainFanGroupList)
                {
                    daisyChainGroupsButtonMenuItem = new DaisyChainGroupsButtonMenuItem
                    {
                        MenuName = group.GroupName,
                        MenuData = group.GroupId,
                        MenuGroupName = groupName,
                        MenuGroupCount = "0",
                        MenuChecked = false,
                        MenuObjCommand = FanGroupButtonClickCommand
                    };
                    daisyChainGroupsCollection.Add(daisyChainGroupsButtonMenuItem);
                }
                tempDaisyChainGroupsVM.DaisyChainGroupsCollection = daisyChainGroupsCollection;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel InitDaisyChainGroupsVM ex: {ex.ToString()}");
            }
            return tempDaisyChainGroupsVM;
        }

        
        /// <summary>
        /// Builds one tile per non-"All" tab and sets each tab's count. The "All" count is
        /// AllDaisyChainFanCollection.Count, so it includes ungrouped fans. A group tab counts the
        /// fans whose FanGroupId equals its id. Each tile keeps the MenuVisibility of the previous
        /// tile with the same id.
        /// </summary>
        private void InitDaisyChainGroupsItem()
        {
            ObservableCollection<DaisyChainGroupMenuItem> tempDaisyChainAllGroupsCollection = new ObservableCollection<DaisyChainGroupMenuItem>();
            foreach (DaisyChainGroupsButtonMenuItem group in DaisyChainGroupsVM.DaisyChainGroupsCollection)
            {
                if (group.MenuData == "AllGroup")
                {
                    group.MenuGroupCount = AllDaisyChainFanCollection.Count().ToString();
                }
                else
                {
                    var fanCollection = AllDaisyChainFanCollection.ToList().FindAll(x => x.FanGroupId == group.MenuData);
                    group.MenuGroupCount = fanCollection.Count().ToString();
                    DaisyChainGroupMenuItem groupItem = new DaisyChainGroupMenuItem 
                    { 
                        MenuName = group.MenuName,
                        MenuData = group.MenuData,
                        MenuGroupCount = group.MenuGroupCount,
                        MenuObjCommand = new DelegateCommand<object>(GroupItemClick),
                        MenuGroupName = "DaisyChainFan",
                        MenuVisibility = true,
                        DaisyChainGroupCollection = GetDaisyChainCurrentGroupCollection(group.MenuData),
                        EditButtonClickCommand = new DelegateCommand<object>(GroupEditButtonClick),
                        TextboxEnterKeyCommand = new DelegateCommand<object>(GroupTextboxLostFocus),
                        TextboxLostFocusCommand = new DelegateCommand<object>(GroupTextboxLostFocus),
                        DelButtonCommand = CurrentFanInfoDelButtonClickCommand
                    };

                    var groupToShow = DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuData == groupItem.MenuData);
                    if (groupToShow != null)
                    {
                        groupItem.MenuVisibility = groupToShow.MenuVisibility;
                    }

                    tempDaisyChainAllGroupsCollection.Add(groupItem);
                    // A checked tab is reselected through FanGroupButtonClick. That call runs
                    // before the new collection is assigned below, so it searches the previous
                    // DaisyChainAllGroupsCollection.
                    if (group.MenuChecked)
                    {
                        FanGroupButtonClick(group.MenuData);
                    }
                }
            }
            DaisyChainAllGroupsCollection = tempDaisyChainAllGroupsCollection;
        }

        /// <summary>
        /// Rebuilds the fan menus from AllDaisyChainFanList while keeping the current selection.
        /// The checked id is captured first. Items are rebuilt only for fans the utility reports,
        /// and the ungrouped subset and its count are derived. Tiles are rebuilt, then the id is
        /// rechecked. If the id is gone, SetDefaultFanCheckStatus picks a new selection.
        /// </summary>
        private void InitializeFanItem()
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel InitializeFanItem");
            try
            {
                var currfanId = GetFanCheckStatus();
                AllDaisyChainFanCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();
                DaisyChainFanControlMenuItem daisyChainFanControlMenuItem = new DaisyChainFanControlMenuItem();
                var idList = DaisyChainFanUtility.GetFanIdList();
                foreach (DaisyChainFanControlItem fan in AllDaisyChainFanList)
                {
                    if (idList.Contains(fan.FanId))
                    {
                        var fanGroupName = GetFanGroupName(fan.FanGroupId);
                        // When the stored group id matches no stored group, GetFanGroupName
                        // returns "Ungrouped". The menu item then gets "Ungrouped" as its group
                        // id, while the stored record keeps its old id.
                        var fanGroupId = fanGroupName == "Ungrouped" ? "Ungrouped" : fan.FanGroupId;

                        daisyChainFanControlMenuItem = new DaisyChainFanControlMenuItem
                        {
                            FanId = fan.FanId,
                            FanName = fan.FanName,
                            FanGroupId = fanGroupId,
                            FanGroupName = fanGroupName,
                            MenuObjCommand = new DelegateCommand<object>(FanItemClick),
                            MenuGroupName = "DaisyChainFan",
                            FanSpeed = GetFanSpeed(fan.FanId),
                            FanGroupsComboBox = GetFanGroupsComboBox(fan.FanId),
                            DotButtonClickCommand = new DelegateCommand<object>(DotButtonClick),
                            EditButtonClickCommand = new DelegateCommand<object>(EditButtonClick),
                            TextboxEnterKeyCommand = new DelegateCommand<object>(TextboxLostFocus),
                            TextboxLostFocusCommand = new DelegateCommand<object>(TextboxLostFocus),
                            PopupContentClickCommand = new DelegateCommand<object>(PopupContentClick)
                        };
                        AllDaisyChainFanCollection.Add(daisyChainFanControlMenuItem);
                    }
                }
                var daisyChainUngroupedFanCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();
                foreach (var fanItem in AllDaisyChainFanCollection)
                {
                    if (fanItem.FanGroupId == "Ungrouped")
                    {
                        daisyChainUngroupedFanCollection.Add(fanItem);
                    }
                }
                DaisyChainUngroupedFanCollection = daisyChainUngroupedFanCollection;
                UngroupedCount = DaisyChainUngroupedFanCollection.Count().ToString();

                InitDaisyChainGroupsItem();

                UpdateFanCheckStatus(currfanId);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel InitializeFanItem ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Callback registered with SqDaisyChainControl. It starts a task that synchronously
        /// reloads fans from storage and rebuilds the menus on the UI thread. The task is kept so
        /// OnNavigatedTo can wait for it.
        /// </summary>
        private void FanChange()
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel FanChange");
            try
            {
                _fanChangeTask = Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke( () =>
                    {
                        AllDaisyChainFanList = DaisyChainFanStorageHelper.GetAllDaisyChainFans();
                        InitializeFanItem();
                    });
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel FanChange ex: {ex.ToString()}");
            }

        }

        /// <summary>
        /// Looks up the live speed in SqDaisyChainControl.FanSpeedInfo. Any exception from the
        /// lookup is logged and the result is "--".
        /// </summary>
        private string GetFanSpeed(string fanId)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel GetFanSpeed");
            string fanSpeed = "--";
            try
            {
                fanSpeed = SqDaisyChainControl.FanSpeedInfo[fanId].ToString();
            }
            catch (Exception ex)
            {
                fanSpeed = "--";
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel GetFanSpeed ex: {ex.ToString()}");
            }
            
            return fanSpeed;
        }

        /// <summary>
        /// Returns the stored group's name, or "Ungrouped" when no stored group has this id. The
        /// sentinel id "Ungrouped" itself matches no group.
        /// </summary>
        private string GetFanGroupName(string groupId)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel GetFanGroupName");
            string fanGroupName = "Ungrouped";
            try
            {
                var group = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId);
                if (group != null)
                {
                    fanGroupName = group.GroupName;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel GetFanGroupName ex: {ex.ToString()}");
            }
            return fanGroupName;
        }

        /// <summary>
        /// Creates a group with a new GUID as its id, the name "New" and the default fan curve. Its
        /// tab is appended and the record is added to the group list. After saving,
        /// InitializeFanItem rebuilds the tiles so the new group appears.
        /// </summary>
        private void AddNewGroupButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel AddNewGroupButtonClick");
            try
            {
                var groupName = "DaisyChainGroupsFan";
                DaisyChainGroupsButtonMenuItem daisyChainGroupsButtonMenuItem = new DaisyChainGroupsButtonMenuItem
                {
                    MenuName = "New",
                    MenuData = Guid.NewGuid().ToString(),
                    MenuGroupName = groupName,
                    MenuGroupCount = "0",
                    MenuChecked = false,
                    MenuObjCommand = FanGroupButtonClickCommand
                };
                DaisyChainGroupsVM.DaisyChainGroupsCollection.Add(daisyChainGroupsButtonMenuItem);
                DaisyChainGroupItem daisyChainGroupItem = new DaisyChainGroupItem
                {
                    GroupId = daisyChainGroupsButtonMenuItem.MenuData,
                    GroupName = "New",
                    FanCurveInfo = DaisyChainFanUtility.GetDefaultFanCurve()
                };
                AllDaisyChainFanGroupList.Add(daisyChainGroupItem);
                SaveAllDaisyChainFanGroupList();
                InitializeFanItem();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel AddNewGroupButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// obj is a group id string from a tab, or "AllGroup". For "All", it re-runs the click of
        /// whatever fan or tile is currently checked to refresh the details pane. For a specific
        /// group, it marks the "All" tab as inactive and selects that group's tile. In both cases
        /// it then rebuilds DaisyChainCurrentGroupCollection for the id.
        /// </summary>
        private void FanGroupButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel FanGroupButtonClick");
            try
            {
                string groupId = obj as string;
                if (groupId == "AllGroup")
                {
                    IsAllGroupButtonChecked = true;
                    bool? fanCheckState = null;
                    string fanId = GetFanCheckStatus();
                    var fan = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId);
                    var group = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == fanId);
                    if (fan != null || group != null)
                    {
                        // true when the checked id matches only a fan, false when it matches only
                        // a group, and null when it matches both or neither. Null leaves the
                        // selection untouched.
                        fanCheckState = fan != null && group == null ? true : fan == null && group != null ? false : (bool?)null;
                    }
                    if (fanCheckState != null)
                    {
                        if ((bool)fanCheckState)
                        {
                            // A fan can be checked only in the ungrouped list, so the fan is
                            // looked up there before its click command is executed.
                            var fanItem = DaisyChainUngroupedFanCollection.FirstOrDefault(x => x.FanId == fan.FanId);
                            if (fanItem != null)
                            {
                                fanItem.MenuObjCommand.Execute(fanItem);
                            }
                        }
                        else
                        {
                            var menuItem = DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuData == group.GroupId);
                            if (menuItem != null)
                            {
                                menuItem.MenuObjCommand.Execute(menuItem);
                            }
                        }
                    }
                }
                else
                {
                    IsAllGroupButtonChecked = false;
                    var menuItem = DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuData == groupId);
                    if (menuItem != null)
                    {
                        menuItem.MenuObjCommand.Execute(menuItem);
                    }
                }
                DaisyChainCurrentGroupCollection = GetDaisyChainCurrentGroupCollection(groupId);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"DaisyChainGroupsControlViewModel FanGroupButtonClick ex: {ex.ToString()}");
            }
        }

        private void DelGroupButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel DelGroupButtonClick");
            try
            {

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel DelGroupButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Returns copies of the fan items in this group, built through the copy constructor with a
        /// fresh speed lookup. These copies are separate from AllDaisyChainFanCollection, so each
        /// copy's FanSpeed is refreshed on its own.
        /// </summary>
        private ObservableCollection<DaisyChainFanControlMenuItem> GetDaisyChainCurrentGroupCollection(string groupId)
        {
            ObservableCollection<DaisyChainFanControlMenuItem> daisyChainCurrentGroupCollection = new ObservableCollection<DaisyChainFanControlMenuItem>();
            foreach (DaisyChainFanControlMenuItem fanItem in AllDaisyChainFanCollection)
            {
                if (fanItem.FanGroupId == groupId)
                {
                    DaisyChainFanControlMenuItem tempFanItem = new DaisyChainFanControlMenuItem(fanItem);
                    tempFanItem.FanSpeed = GetFanSpeed(tempFanItem.FanId);
                    daisyChainCurrentGroupCollection.Add(tempFanItem);
                }
            }
            return daisyChainCurrentGroupCollection;
        }

        /// <summary>
        /// Builds the group picker for a fan. It mirrors the tab list, with "All" shown as
        /// "Ungrouped" at position 0 and each group's id as data. Position k ≥ 1 is the k-th group
        /// tab. It starts hidden so its initial selection is not saved.
        /// </summary>
        private ComboBoxMenuItem GetFanGroupsComboBox(string fanId)
        {
            var fanGroupComboBoxSource = new ObservableCollection<IMenuItem>();
            foreach (var group in DaisyChainGroupsVM.DaisyChainGroupsCollection)
            {
                if (group.MenuData == "AllGroup")
                {
                    fanGroupComboBoxSource.Add(new MenuItem
                    {
                        MenuName = "Ungrouped",
                        MenuData = "Ungrouped"
                    });
                }
                else
                {
                    fanGroupComboBoxSource.Add(new MenuItem
                    {
                        MenuName = group.MenuName,
                        MenuData = group.MenuData
                    });
                }
            }
            return new ComboBoxMenuItem
            {
                MenuData = fanId,
                MenuStyle = (Application.Current.Resources["ComboBoxStyle5"] as Style),
                MenuItemContainerStyle = (Application.Current.Resources["ComboBoxItemStyle5"] as Style),
                MenuSelectionChangedCommand = this.FanGroupsComboBoxSelectedChangeCommand,
                MenuVisibility = false,
                MenuItemsSource = fanGroupComboBoxSource,
                AutomationPropertyName = "FanGroupsComboBox",
                MenuSelectedIndex = 0
            };
        }

        /// <summary>
        /// Moves a fan to the chosen group id. When the target is a real group, the fan takes the
        /// group's RPM, dynamic flag, a cloned curve and the reference type. After saving and
        /// rebuilding, the new RPM is sent for that fan. Moving to "Ungrouped" keeps the fan's
        /// previous settings and sends nothing.
        /// </summary>
        public void FanGroupsComboBoxSelectedChange(ComboBoxMenuItem obj)
        {
            OMENEventSource.Log.Info("DaisyChainGroupsControlViewModel FanGroupsComboBoxSelectedChange");
            try
            {
                if (obj.MenuVisibility == false) return;
                string fanId = obj.MenuData;
                var fanItem = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId);
                if (fanItem != null)
                {
                    fanItem.FanGroupId = obj.MenuSelectedItem.MenuData;
                }                
                if (fanItem.FanGroupId != "Ungrouped")
                {
                    DaisyChainGroupItem groupInList = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == fanItem.FanGroupId);
                    fanItem.FanRPM = groupInList.FanRPM;
                    fanItem.IsDynamicFanCurve = groupInList.IsDynamicFanCurve;
                    fanItem.FanCurveInfo = CloneDtCustomTable(groupInList.FanCurveInfo);
                    fanItem.FanCurveType = groupInList.FanCurveType;
                }
                SaveAllDaisyChainFanList();
                InitializeFanItem();
                if (fanItem.FanGroupId != "Ungrouped")
                {
                    var fanSend = new DaisyChainFanSendParameter
                    {
                        FanId = fanItem.FanId,
                        FanRPM = fanItem.FanRPM
                    };
                    DaisyChainFanUtility.SendDaisyChainFanCommandToBg(DaisyChainFanCommand.Fan, fanSend);
                }                
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel FanGroupsComboBoxSelectedChange ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// obj is either a ScrollViewer whose DataContext is the fan item or the item itself. Both
        /// current selections are cleared first, so the details pane never shows a fan and a group
        /// at once. The pane is then filled from the stored record.
        /// </summary>
        private void FanItemClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel FanItemClick");
            try
            {
                IsGroup = false;
                CurrentFanItem = null;
                CurrentGroupItem = null;

                DaisyChainFanControlMenuItem fanItem = null;
                if (obj.GetType() == typeof(ScrollViewer))
                {
                    fanItem = (obj as ScrollViewer).DataContext as DaisyChainFanControlMenuItem;
                }
                else
                {
                    fanItem = obj as DaisyChainFanControlMenuItem;
                }

                if (fanItem != null)
                {
                    CurrentFanItem = fanItem;
                    string fanId = CurrentFanItem.FanId;
                    CurrentFanInfoName = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId).FanName;
                    CurrentFanInfoRPM = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId).FanRPM;
                    // Refreshes speed and temperature text at once instead of waiting up to a
                    // second for the timer.
                    OnFanInfoTimedEvent();
                    IsFanCurveEnable = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId).IsDynamicFanCurve;
                    ReferenceTempComboBox = GetFanCurveTypeComboBox(fanId);
                    CurrentFanCurve = new DtCustomFanCurve
                    {
                        DtCustomTable = AllDaisyChainFanList.FirstOrDefault(x => x.FanId == fanId).FanCurveInfo
                    };
                    UpdateDaisyChainFanCurveLineData(CurrentFanCurve);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel FanItemClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Opens a fan's option popup with its group picker preselected. The index is the group's
        /// position in AllDaisyChainFanGroupList plus one. Example: group at position 1 selects
        /// item 2. An unknown or "Ungrouped" id gives −1 + 1 = 0, which is the "Ungrouped" item.
        /// This matches tab order only while tabs follow the stored group order.
        /// </summary>
        private void DotButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel DotButtonClick");
            try
            {
                ContentControl contentControl = obj as ContentControl;
                DaisyChainFanControlMenuItem content = contentControl.DataContext as DaisyChainFanControlMenuItem;
                content.FanGroupsComboBox = GetFanGroupsComboBox(content.FanId);
                var temp = AllDaisyChainFanGroupList.FindIndex(x => x.GroupId == content.FanGroupId);
                content.FanGroupsComboBox.MenuSelectedIndex = temp + 1;
                content.IsDotButtonPopup = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel DotButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Puts a fan tile's name into edit mode. The TextBox is found inside the popup named
        /// "TilePopup". Focus is set through Dispatcher.Invoke at Render priority, so pending
        /// higher-priority work such as bindings that react to IsEditable runs first.
        /// </summary>
        private void EditButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel EditButtonClick");
            try
            {
                ContentControl contentControl = obj as ContentControl;
                DaisyChainFanControlMenuItem daisyChainFanControlMenuItem = contentControl.DataContext as DaisyChainFanControlMenuItem;
                daisyChainFanControlMenuItem.IsEditable = true;
                Popup popup = contentControl.FindName("TilePopup") as Popup;
                TextBox fanName = popup.Child.FindVisualChildren<TextBox>().FirstOrDefault();
                if (fanName != null)
                {
                    fanName.CaretIndex = fanName.Text.Length;
                    popup.Child?.Dispatcher.Invoke(() =>
                    {
                        FocusManager.SetFocusedElement(popup.Child, fanName);
                        fanName.Focus();
                    }, System.Windows.Threading.DispatcherPriority.Render);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel EditButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Commits a tile rename from the TextBox in "TilePopup" to the item, the collection entry
        /// and the stored record, then saves. The details-pane name follows only when this tile is
        /// the checked one.
        /// </summary>
        private void TextboxLostFocus(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel TextboxLostFocus");
            ContentControl contentControl = obj as ContentControl;
            DaisyChainFanControlMenuItem daisyChainFanControlMenuItem = contentControl.DataContext as DaisyChainFanControlMenuItem;
            daisyChainFanControlMenuItem.IsEditable = false;
            Keyboard.ClearFocus();
            Popup popup = contentControl.FindName("TilePopup") as Popup;

            TextBox textBox = popup.Child.FindVisualChildren<TextBox>().FirstOrDefault();
            if (textBox != null)
            {
                daisyChainFanControlMenuItem.FanName = textBox.Text;
                AllDaisyChainFanCollection.FirstOrDefault(x => x.FanId == daisyChainFanControlMenuItem.FanId).FanName = textBox.Text;
                AllDaisyChainFanList.FirstOrDefault(x => x.FanId == daisyChainFanControlMenuItem.FanId).FanName = textBox.Text;
                SaveAllDaisyChainFanList();
            }
            if (daisyChainFanControlMenuItem.MenuChecked == true)
            {
                CurrentFanInfoName = daisyChainFanControlMenuItem.FanName;
            }
        }

        /// <summary>
        /// Sets IsDotButtonPopup to true for the fan item bound to the clicked content.
        /// </summary>
        private void PopupContentClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel PopupContentClick");
            try
            {
                ContentControl contentControl = obj as ContentControl;
                DaisyChainFanControlMenuItem content = contentControl.DataContext as DaisyChainFanControlMenuItem;
                content.IsDotButtonPopup = true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel PopupContentClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Group counterpart of FanItemClick. obj is a ContentControl whose DataContext is the
        /// tile, or the tile itself. The details pane is filled from the stored group record, and
        /// the group's FanCurveInfo object is shared with CurrentFanCurve.
        /// </summary>
        private void GroupItemClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel GroupItemClick");
            try
            {
                IsGroup = true;
                CurrentFanItem = null;
                CurrentGroupItem = null;
                DaisyChainGroupMenuItem groupItem = null;
                if (obj.GetType() == typeof(ContentControl))
                {
                    groupItem = (obj as ContentControl).DataContext as DaisyChainGroupMenuItem;
                }
                else
                {
                    groupItem = obj as DaisyChainGroupMenuItem;
                }
                if (groupItem != null)
                {
                    CurrentGroupItem = groupItem;
                    string groupId = CurrentGroupItem.MenuData;
                    CurrentFanInfoName = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId).GroupName;
                    CurrentFanInfoRPM = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId).FanRPM;
                    OnFanInfoTimedEvent();
                    IsFanCurveEnable = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId).IsDynamicFanCurve;
                    ReferenceTempComboBox = GetFanCurveTypeComboBox(groupId);
                    CurrentFanCurve = new DtCustomFanCurve
                    {                        
                        DtCustomTable = AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == groupId).FanCurveInfo                       
                    };
                    UpdateDaisyChainFanCurveLineData(CurrentFanCurve);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel GroupItemClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Puts a group tile's name into edit mode, with the caret after the text and focus on the
        /// first TextBox in the tile.
        /// </summary>
        private void GroupEditButtonClick(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel GroupEditButtonClick");
            try
            {
                ContentControl contentControl = obj as ContentControl;
                DaisyChainGroupMenuItem daisyChainGroupMenuItem = contentControl.DataContext as DaisyChainGroupMenuItem;
                daisyChainGroupMenuItem.IsEditable = true;
                TextBox groupName = contentControl.FindVisualChildren<TextBox>().FirstOrDefault();
                if (groupName != null)
                {
                    groupName.CaretIndex = groupName.Text.Length;
                    FocusManager.SetFocusedElement(contentControl, groupName);
                    groupName.Focus();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel GroupEditButtonClick ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Commits a group tile rename to the tab, the tile collection and the stored record, then
        /// saves. The details-pane name follows only when this tile is checked.
        /// </summary>
        private void GroupTextboxLostFocus(object obj)
        {
            OMENEventSource.Log.Info("DaisyChainFanControlViewModel GroupTextboxLostFocus");
            ContentControl contentControl = obj as ContentControl;
            DaisyChainGroupMenuItem daisyChainGroupMenuItem = contentControl.DataContext as DaisyChainGroupMenuItem;
            daisyChainGroupMenuItem.IsEditable = false;
            Keyboard.ClearFocus();
            FocusManager.SetFocusedElement(contentControl, null);
            TextBox textBox = contentControl.FindVisualChildren<TextBox>().FirstOrDefault();
            if (textBox != null)
            {
                daisyChainGroupMenuItem.MenuName = textBox.Text;
                DaisyChainGroupsVM.DaisyChainGroupsCollection.FirstOrDefault(x => x.MenuData == daisyChainGroupMenuItem.MenuData).MenuName = textBox.Text;
                DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuData == daisyChainGroupMenuItem.MenuData).MenuName = textBox.Text;
                AllDaisyChainFanGroupList.FirstOrDefault(x => x.GroupId == daisyChainGroupMenuItem.MenuData).GroupName = textBox.Text;
                SaveAllDaisyChainFanGroupList();
            }
            if (daisyChainGroupMenuItem.MenuChecked == true)
            {
                CurrentFanInfoName = daisyChainGroupMenuItem.MenuName;
            }
        }

        /// <summary>
        /// Serializes the whole fan list as indented JSON with TypeNameHandling.All, so type names
        /// are written into the output. Storing it is a property assignment on the shared storage
        /// helper.
        /// </summary>
        private void SaveAllDaisyChainFanList()
        {
            var json = JsonConvert.SerializeObject(AllDaisyChainFanList,
                new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    Formatting = Formatting.Indented
                });
            DaisyChainFanStorageHelper.DaisyChainFans = json;
        }

        /// <summary>
        /// Same serialization for the group list, written to the storage helper's group property.
        /// </summary>
        private void SaveAllDaisyChainFanGroupList()
        {
            var json = JsonConvert.SerializeObject(AllDaisyChainFanGroupList,
                new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    Formatting = Formatting.Indented
                });
            DaisyChainFanStorageHelper.DaisyChainFanGroups = json;
        }

        #region Timer for fan info   
        /// <summary>
        /// Replaces the refresh timer. Any existing timer is disabled and disposed, then a new one
        /// fires every interval milliseconds and repeats because AutoReset is true.
        /// </summary>
        private void CreateFanInfoTimer(int interval)
        {
            if (RefreshFanInfoTimer != null)
            {
                DisposeTimer();
            }
            RefreshFanInfoTimer = new System.Timers.Timer(interval);
            RefreshFanInfoTimer.Elapsed += (sender, e) => OnFanInfoTimedEvent();
            RefreshFanInfoTimer.AutoReset = true;
            RefreshFanInfoTimer.Enabled = true;
        }

        /// <summary>
        /// Disables and disposes the timer but keeps the reference. CreateFanInfoTimer therefore
        /// disposes it again before creating a new one.
        /// </summary>
        private void DisposeTimer()
        {
            RefreshFanInfoTimer.Enabled = false;
            RefreshFanInfoTimer.Dispose();
        }

        /// <summary>
        /// Refreshes the fan speed labels and the temperature text. On the "All" tab, it updates
        /// ungrouped fans and every tile's member copies. The centre value is the checked ungrouped
        /// fan's speed or the average of the checked tile's members. On a group tab, it updates the
        /// current group list and averages it. Missing ids show "--" and are left out of averages.
        /// </summary>
        private void OnFanInfoTimedEvent()
        {
            int sum = 0;
            int count = 0;
            double avg = 0.0;
            if (IsAllGroupButtonChecked)
            {
                foreach (var fan in DaisyChainUngroupedFanCollection)
                {
                    if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(fan.FanId))
                        fan.FanSpeed = SqDaisyChainControl.FanSpeedInfo[fan.FanId].ToString();
                    else
                        fan.FanSpeed = "--";
                }
                foreach (var group in DaisyChainAllGroupsCollection)
                {
                    foreach (var fan in group.DaisyChainGroupCollection)
                    {
                        if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(fan.FanId))
                            fan.FanSpeed = SqDaisyChainControl.FanSpeedInfo[fan.FanId].ToString();
                        else
                            fan.FanSpeed = "--";
                    }
                }
                sum = 0;
                count = 0;
                if (IsGroup == false)
                {                    
                    var selectedFan = DaisyChainUngroupedFanCollection.FirstOrDefault(x => x.MenuChecked == true);
                    if (selectedFan != null)
                    {
                        // For a single fan with no reading, CurrentFanInfoSpeed keeps its previous
                        // text.
                        if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(selectedFan.FanId))
                            CurrentFanInfoSpeed = SqDaisyChainControl.FanSpeedInfo[selectedFan.FanId].ToString();
                    }
                }
                else
                {
                    var selectedGroup = DaisyChainAllGroupsCollection.FirstOrDefault(x => x.MenuChecked == true);
                    if (selectedGroup != null)
                    {
                        foreach (var fan in selectedGroup.DaisyChainGroupCollection)
                        {
                            if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(fan.FanId))
                            {
                                sum += SqDaisyChainControl.FanSpeedInfo[fan.FanId];
                                count++;
                            }                            
                        }
                        // Average of fans that have readings, rounded with Math.Round. Example:
                        // 1200 and 1250 give 1225. With no readings, count is 0 and the result is
                        // "0".
                        avg = Math.Round((count > 0 ? (double)sum / (double)count : 0.0));
                        CurrentFanInfoSpeed = ((int)avg).ToString();
                    }
                }
            }
            else
            {
                foreach (var fan in DaisyChainCurrentGroupCollection)
                {
                    if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(fan.FanId))
                        fan.FanSpeed = SqDaisyChainControl.FanSpeedInfo[fan.FanId].ToString();
                    else
                        fan.FanSpeed = "--";
                }
                sum = 0;
                count = 0;
                foreach (var fan in DaisyChainCurrentGroupCollection)
                {
                    if (SqDaisyChainControl.FanSpeedInfo.ContainsKey(fan.FanId))
                    {
                        sum += SqDaisyChainControl.FanSpeedInfo[fan.FanId];
                        count++;
                    }
                }
                avg = Math.Round((count > 0 ? (double)sum / (double)count : 0.0));
                CurrentFanInfoSpeed = ((int)avg).ToString();
            }
            // update temperature

            //for Celsius
            if (IsCheckedTemperatureToggleButton == true)
            {
                // -1 from a snapshot means no reading and is shown as "--". Otherwise the integer
                // is shown with °C.
                CurrentCPUTemp = ((_cpu_Perf_Data.TemperatureInt.ToString() == "-1") ? 
                    "--" : _cpu_Perf_Data.TemperatureInt.ToString()) 
                    + "°C";

                CurrentGPUTemp = ((_gpu_Perf_Data.TemperatureInt.ToString() == "-1") ?
                    "--" : _gpu_Perf_Data.TemperatureInt.ToString()) 
                    + "°C";

                CurrentAmbientTemp = ((_ambient_Perf_Data.TemperatureInt.ToString() == "-1") ? 
                    "--" : _ambient_Perf_Data.TemperatureInt.ToString()) 
                    + "°C";
                return;
            }

            //for Fahrenheit
            double convertCpu = Math.Round((_cpu_Perf_Data.TemperatureInt * 9.0) / 5.0 + 32.0);
            double convertGpu = Math.Round((_gpu_Perf_Data.TemperatureInt * 9.0) / 5.0 + 32.0);
            double convertAmbient = Math.Round((_ambient_Perf_Data.TemperatureInt * 9.0) / 5.0 + 32.0);

            CurrentCPUTemp = (_cpu_Perf_Data.TemperatureInt.ToString() == "-1" ? 
                "--" : convertCpu.ToString()) 
                + "°F";

            CurrentGPUTemp = (_gpu_Perf_Data.TemperatureInt.ToString() == "-1" ? 
                "--" : convertGpu.ToString())
                + "°F";

            CurrentAmbientTemp = (_ambient_Perf_Data.TemperatureInt.ToString() == "-1" ? 
                "--" : convertAmbient.ToString()) 
                + "°F";
        }
        #endregion

        /// <summary>
        /// Returns the id of the checked ungrouped fan, else the id of the checked group tile, else
        /// an empty string. A fan takes precedence if both are checked.
        /// </summary>
        private string GetFanCheckStatus()
        {
            string ret = string.Empty;
            foreach (var fan in DaisyChainUngroupedFanCollection)
            {
                if (fan.MenuChecked == true)
                {
                    return fan.FanId;
                }
            }
            foreach (var group in DaisyChainAllGroupsCollection)
            {
                if (group.MenuChecked == true)
                {
                    return group.MenuData;
                }
            }
            return ret;
        }

        /// <summary>
        /// Re-checks the fan or tile whose id matches, searching ungrouped fans first. If nothing
        /// matches, including the empty id, or the search throws, it falls back to
        /// SetDefaultFanCheckStatus.
        /// </summary>
        private void UpdateFanCheckStatus(string fanId)
        {
            try
            {
                foreach (var fan in DaisyChainUngroupedFanCollection)
                {
                    if (fan.FanId == fanId)
                    {
                        fan.MenuChecked = true;
                        return;
                    }
                }

                foreach (var group in DaisyChainAllGroupsCollection)
                {
                    if (group.MenuData == fanId)
                    {
                        group.MenuChecked = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DaisyChainGroupsControlViewModel UpdateFanCheckStatus ex: {ex.ToString()}");
            }
            
            SetDefaultFanCheckStatus();
        }

        /// <summary>
        /// Unchecks every fan and tile and switches to the "All" tab. It then checks and clicks the
        /// first ungrouped fan, or if there is none, the first group tile. With no fans or groups
        /// at all, nothing is selected.
        /// </summary>
        private void SetDefaultFanCheckStatus()
        {
            foreach (var fan in DaisyChainUngroupedFanCollection)
            {
                fan.MenuChecked = false;
            }
            foreach (var group in DaisyChainAllGroupsCollection)
            {
                group.MenuChecked = false;
            }
            IsAllGroupButtonChecked = true;
            if (DaisyChainUngroupedFanCollection.Count > 0)
            {
                DaisyChainUngroupedFanCollection[0].MenuChecked = true;
                DaisyChainUngroupedFanCollection[0].MenuObjCommand.Execute(DaisyChainUngroupedFanCollection[0]);
            }
            else
            {
                if (DaisyChainAllGroupsCollection.Count > 0)
                {
                    DaisyChainAllGroupsCollection[0].MenuChecked = true;
                    DaisyChainAllGroupsCollection[0].MenuObjCommand.Execute(DaisyChainAllGroupsCollection[0]);
                }
            }
        }

        /// <summary>
        /// Full rebuild on entry, skipped without the accessory. Monitoring is registered, and any
        /// pending reload is awaited off the UI thread. Groups, tabs and tiles are loaded, then
        /// fans, which rebuilds the tiles again with real counts. SetDefaultFanCheckStatus then
        /// overrides the restored selection, so entry selects the first ungrouped fan or group.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Fan_DaisyChain) == false) return;
            InitialPerformanceMonitorPipe();

            // Off the UI thread, waits for a pending FanChange reload so it cannot replace the lists
            // while they are being read here. On the UI thread the reload runs on this same thread,
            // so it cannot overlap.
            if (_fanChangeTask != null && !Application.Current.Dispatcher.CheckAccess())
            {
                _fanChangeTask.Wait();
            }
            AllDaisyChainFanGroupList = DaisyChainFanStorageHelper.GetAllDaisyChainFanGroups();
            DaisyChainGroupsVM = InitDaisyChainGroupsVM();
            InitDaisyChainGroupsItem();
            AllDaisyChainFanList = DaisyChainFanStorageHelper.GetAllDaisyChainFans();
            InitializeFanItem();
            SetDefaultFanCheckStatus();
            // init info timer            
            CreateFanInfoTimer(1000);
            var isCPhase = DaisyChainFanStorageHelper.IsTemperatureC;
            // Assigning the property does not run the toggle command, so the stored unit is only
            // read here, not written back.
            IsCheckedTemperatureToggleButton = isCPhase == false ? false : true;
        }
        /// <summary>
        /// Returns true for every context, so navigation reuses this instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Unregisters temperature monitoring and stops the refresh timer. The pipe server and the
        /// FanChange registration stay in place for the next OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ClosePerformanceMonitorPipe();
            DisposeTimer();
        }
    }
}
