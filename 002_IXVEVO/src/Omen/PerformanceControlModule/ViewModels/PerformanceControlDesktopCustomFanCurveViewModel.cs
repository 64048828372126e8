using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.PerformanceControlModule.Models;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace IXVEVO.Omen.PerformanceControlModule.ViewModels
{
    /// <summary>
    /// Desktop screen with one slider per fan header: each fan has a fixed speed or its own custom
    /// fan curve. This is the settings form before the per-fan list (V4): names and reference
    /// temperatures are kept per fan kind, speeds and curves in FanList by fan kind.
    /// </summary>
    public class PerformanceControlDesktopCustomFanCurveViewModel : PerformanceControlViewModel
    {
        /// <summary>
        /// Local copy of the settings; the field initializer runs before the base constructor,
        /// which already applies the settings.
        /// </summary>
        protected PerformanceControlSettingsDTcustomFan _currentSettings = new PerformanceControlSettingsDTcustomFan();

        /// <summary>
        /// Set while settings from the backend are pushed into the sliders.
        /// </summary>
        protected bool _updateSettingsByProgram;

        private DispatcherTimer _fanInfoTimer;

        /// <summary>
        /// Height and width of the curve graph; fan values (percent) are drawn against the height.
        /// </summary>
        protected const double LineGraphHeight = 260;
        protected const double LineGraphWidth = 287;

        /// <summary>
        /// Fan kind on each header, by header index.
        /// </summary>
        protected List<FanType> FanTypeList => PerformanceControlHelper.FanTypeList;

        /// <summary>
        /// Order in which the fan kinds are listed.
        /// </summary>
        protected List<FanType> FanOrderList { get; } = new List<FanType>()
        {
            FanType.Cpu, FanType.Pump, FanType.Gpu, FanType.Intake, FanType.Exhaust, FanType.PCH, FanType.AUX, FanType.OTHER
        };

        public ThermalControlSlider SelectedSlider
        {
            get => _selectedSlider;
            set => SetProperty(ref _selectedSlider, value);
        }
        private ThermalControlSlider _selectedSlider;

        public ObservableCollection<ThermalControlSlider> ThermalControlSliderCollection
        {
            get => _thermalControlSliderCollection;
            set => SetProperty(ref _thermalControlSliderCollection, value);
        }
        private ObservableCollection<ThermalControlSlider> _thermalControlSliderCollection;

        public ObservableCollection<PinHeader> PinHeaderCollection
        {
            get => _pinHeaderCollection;
            set => SetProperty(ref _pinHeaderCollection, value);
        }
        private ObservableCollection<PinHeader> _pinHeaderCollection;

        public bool IsDragStarted
        {
            get => _isDragStarted;
            set => SetProperty(ref _isDragStarted, value);
        }
        private bool _isDragStarted;

        public DelegateCommand<object> FanSliderClickCommand => _fanSliderClickCommand ??= new DelegateCommand<object>(OnFanSliderClick);
        private DelegateCommand<object> _fanSliderClickCommand;

        public DelegateCommand<object> DragStartedCommand => _dragStartedCommand ??= new DelegateCommand<object>(_ => IsDragStarted = true);
        private DelegateCommand<object> _dragStartedCommand;

        public DelegateCommand<object> DragCompletedCommand => _dragCompletedCommand ??= new DelegateCommand<object>(OnDragCompleted);
        private DelegateCommand<object> _dragCompletedCommand;

        public DelegateCommand<object> ResetButtonCommand => _resetButtonCommand ??= new DelegateCommand<object>(ResetButtonHandler);
        private DelegateCommand<object> _resetButtonCommand;

        public DelegateCommand<object> OnCustomFanCurveEnableChangeCommand => _onCustomFanCurveEnableChangeCommand ??= new DelegateCommand<object>(OnCustomFanCurveEnableChange);
        private DelegateCommand<object> _onCustomFanCurveEnableChangeCommand;

        public DelegateCommand<CustomFanCurveLineData> CustomFanCurveValueChangedCommand => _customFanCurveValueChangedCommand ??= new DelegateCommand<CustomFanCurveLineData>(OnCustomFanCurveValueChanged);
        private DelegateCommand<CustomFanCurveLineData> _customFanCurveValueChangedCommand;

        public PerformanceControlDesktopCustomFanCurveViewModel(IFanControlModel fanControlModel) : base(fanControlModel)
        {
            // Every change of a fan list is saved under the list's name.
            _currentSettings.ValueChanged += (sender, data) => _fanControlModel.SaveSettings(data.Name, data.Value);

            ThermalControlSliderCollection = GetThermalControlSliderCollection();
            PinHeaderCollection = GetPinHeaderCollection();
            SelectedSlider = ThermalControlSliderCollection.FirstOrDefault(x => x.MenuChecked);
            UpdatePinHeaders();
            UpdateSelectedCustomFanCurve(SelectedSlider);

            _fanInfoTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };
            _fanInfoTimer.Tick += FanInfoUpdater;
        }

        public PerformanceControlDesktopCustomFanCurveViewModel()
        {
        }

        #region Settings

        protected override void RegisterEvent()
        {
            FanControlEvents<PerformanceControlSettingsDTcustomFan>.Instance.Subscribe(OnSettingsPublished);
        }

        protected override void ApplySettings()
        {
            _fanControlModel?.ApplySettingsDTcustomFan();
        }

        /// <summary>
        /// The settings form and thermal mode are taken over first, since UpdateSettings chooses
        /// its path by HasMigratedToV4.
        /// </summary>
        private void OnSettingsPublished(PerformanceControlSettingsDTcustomFan settings)
        {
            if (settings == null)
            {
                return;
            }
            _currentSettings.HasMigratedToV4 = settings.HasMigratedToV4;
            _currentSettings.ThermalControl = settings.ThermalControl;
            UpdateSettings(settings);
        }

        protected virtual void UpdateSettings(PerformanceControlSettingsDTcustomFan settings)
        {
            try
            {
                _updateSettingsByProgram = true;
                _currentSettings.FanList = Utility.JsonClone(settings.FanList);
                _currentSettings.LightingBoardFanList = Utility.JsonClone(settings.LightingBoardFanList);
                _currentSettings.CpuFanName = settings.CpuFanName;
                _currentSettings.GpuFanName = settings.GpuFanName;
                _currentSettings.IntakeFanName = settings.IntakeFanName;
                _currentSettings.ExhaustFanName = settings.ExhaustFanName;
                _currentSettings.CpuFanReferenceTemp = settings.CpuFanReferenceTemp;
                _currentSettings.GpuFanReferenceTemp = settings.GpuFanReferenceTemp;
                _currentSettings.IntakeFanReferenceTemp = settings.IntakeFanReferenceTemp;
                _currentSettings.ExhaustFanReferenceTemp = settings.ExhaustFanReferenceTemp;
                _currentSettings.DontShowExtremeModePopupAgain = settings.DontShowExtremeModePopupAgain;

                if (ThermalControlSliderCollection != null)
                {
                    foreach (ThermalControlSlider slider in ThermalControlSliderCollection)
                    {
                        slider.Name = GetFanName(slider.Type);
                        slider.ReferenceTemp = GetFanReferenceTemp(slider.Type);
                        FanSettingsDT fan = GetFanSettings(slider);
                        if (fan != null)
                        {
                            slider.FanSpeed = fan.FanSpeed;
                            slider.IsCustomFanCurveEnable = fan.CustomFanCurve?.IsEanble ?? false;
                        }
                        if (slider.MenuChecked)
                        {
                            UpdateSelectedCustomFanCurve(slider);
                        }
                    }
                }

                UpdateSettingsPostAction(settings);
            }
            catch (Exception ex)
            {
                this.LogError($"{ex}");
            }
            finally
            {
                _updateSettingsByProgram = false;
            }
        }

        protected virtual void UpdateSettingsPostAction(PerformanceControlSettingsDTcustomFan settings)
        {
            UpdatePinHeaders();
        }

        private string GetFanName(FanType type)
        {
            string name = type switch
            {
                FanType.Cpu => _currentSettings.CpuFanName,
                FanType.Gpu => _currentSettings.GpuFanName,
                FanType.Intake => _currentSettings.IntakeFanName,
                FanType.Exhaust => _currentSettings.ExhaustFanName,
                _ => null
            };
            return string.IsNullOrEmpty(name) ? type.ToString() : name;
        }

        private ReferenceTemp GetFanReferenceTemp(FanType type)
        {
            ReferenceTemp referenceTemp = type switch
            {
                FanType.Cpu => _currentSettings.CpuFanReferenceTemp,
                FanType.Gpu => _currentSettings.GpuFanReferenceTemp,
                FanType.Intake => _currentSettings.IntakeFanReferenceTemp,
                FanType.Exhaust => _currentSettings.ExhaustFanReferenceTemp,
                _ => ReferenceTemp.NONE
            };
            return referenceTemp == ReferenceTemp.NONE ? PerformanceControlHelper.GetDefaultReferenceTempDT(type) : referenceTemp;
        }

        /// <summary>
        /// Before V4 the fan list holds one entry per fan kind.
        /// </summary>
        private FanSettingsDT GetFanSettings(ThermalControlSlider slider)
        {
            return slider == null ? null : _currentSettings.FanList?.FirstOrDefault(x => x.FanType == slider.Type);
        }

        protected virtual DtCustomFanCurve GetCustomFanCurve(ThermalControlSlider slider)
        {
            return GetFanSettings(slider)?.CustomFanCurve;
        }

        protected virtual void SaveFanSpeedValue(ThermalControlSlider slider)
        {
            FanSettingsDT fan = GetFanSettings(slider);
            if (fan != null)
            {
                fan.FanSpeed = slider.FanSpeed;
                _currentSettings.OnFanListChanged(false);
            }
        }

        protected virtual void SaveCustomFanCurve(ThermalControlSlider slider, DtCustomFanCurve customFanCurve)
        {
            FanSettingsDT fan = GetFanSettings(slider);
            if (fan != null)
            {
                fan.CustomFanCurve = customFanCurve;
                _currentSettings.OnFanListChanged(false);
            }
        }

        #endregion

        #region Sliders and pin headers

        /// <summary>
        /// One slider per header, grouped by FanOrderList; Index is the header index.
        /// </summary>
        protected virtual ObservableCollection<ThermalControlSlider> GetThermalControlSliderCollection()
        {
            var fanSliderCollection = new ObservableCollection<ThermalControlSlider>();
            foreach (FanType fanType in FanOrderList)
            {
                for (int index = 0; index < FanTypeList.Count; ++index)
                {
                    if (FanTypeList[index] != fanType)
                    {
                        continue;
                    }
                    fanSliderCollection.Add(new ThermalControlSlider()
                    {
                        Name = GetFanName(fanType),
                        ReferenceTemp = GetFanReferenceTemp(fanType),
                        Type = fanType,
                        Index = index,
                        FanSpeed = 50,
                        MenuEnabled = true,
                        FanClick = FanSliderClickCommand,
                        LineDataPoints = new PointCollection(),
                        CustomFanCurveLineDataCollection = new ObservableCollection<CustomFanCurveLineData>(),
                        ResetButtonClick = ResetButtonCommand,
                        OnCustomFanCurveEnableChange = OnCustomFanCurveEnableChangeCommand
                    });
                }
            }

            for (int i = 0; i < fanSliderCollection.Count; ++i)
            {
                fanSliderCollection[i].MenuAutomationId = $"ThermalFanBar{i + 1}Button";
                fanSliderCollection[i].MenuAutomationId2 = $"ThermalFanSpeed{i + 1}Rpm";
            }

            UpdateConnectedState(fanSliderCollection);

            var firstEnabled = fanSliderCollection.FirstOrDefault(x => x.MenuEnabled);
            foreach (var slider in fanSliderCollection)
            {
                slider.MenuChecked = slider == firstEnabled;
            }
            return fanSliderCollection;
        }

        /// <summary>
        /// A slider is usable only when its fan kind has settings in the fan list.
        /// </summary>
        protected virtual void UpdateConnectedState(ObservableCollection<ThermalControlSlider> collection)
        {
            foreach (ThermalControlSlider slider in collection)
            {
                slider.MenuEnabled = GetFanSettings(slider) != null;
            }
        }

        protected virtual ObservableCollection<PinHeader> GetPinHeaderCollection()
        {
            var pinHeaders = new ObservableCollection<PinHeader>();
            foreach (FanType fanType in FanTypeList)
            {
                pinHeaders.Add(new PinHeader() { Type = fanType, Name = fanType.ToString(), IsVisible = fanType != FanType.Unsupported });
            }
            return pinHeaders;
        }

        /// <summary>
        /// Highlights the headers of the checked slider's fan kind.
        /// </summary>
        protected virtual void UpdatePinHeaders()
        {
            if (ThermalControlSliderCollection == null || PinHeaderCollection == null)
            {
                return;
            }
            ThermalControlSlider checkedSlider = ThermalControlSliderCollection.FirstOrDefault(x => x.MenuChecked);
            foreach (PinHeader pinHeader in PinHeaderCollection)
            {
                pinHeader.IsSelected = checkedSlider != null && pinHeader.Type == checkedSlider.Type;
            }
        }

        protected virtual void OnFanSliderClick(object obj)
        {
            if (obj is ThermalControlSlider slider)
            {
                foreach (ThermalControlSlider item in ThermalControlSliderCollection)
                {
                    item.MenuChecked = item == slider;
                }
                UpdatePinHeaders();
                UpdateSelectedCustomFanCurve(slider);
            }
        }

        protected virtual void OnDragCompleted(object obj)
        {
            if (obj is ThermalControlSlider slider)
            {
                SaveFanSpeedValue(slider);
                _fanControlModel.SendReloadSettings(true, false);
            }
            IsDragStarted = false;
        }

        /// <summary>
        /// Puts the default balanced curve back, keeping whether the curve is enabled.
        /// </summary>
        protected virtual void ResetButtonHandler(object obj)
        {
            if (obj is ThermalControlSlider slider)
            {
                var customFanCurve = new DtCustomFanCurve { IsEanble = slider.IsCustomFanCurveEnable };
                PerformanceControlHelper.LoadDefaultDTBalancedTable(customFanCurve);
                SaveCustomFanCurve(slider, customFanCurve);
                UpdateSelectedCustomFanCurve(slider);
                _fanControlModel.SendReloadSettings(true, false);
            }
        }

        protected virtual void OnCustomFanCurveEnableChange(object obj)
        {
            ThermalControlSlider slider = obj as ThermalControlSlider ?? SelectedSlider;
            if (slider == null || _updateSettingsByProgram)
            {
                return;
            }
            DtCustomFanCurve customFanCurve = GetCustomFanCurve(slider);
            if (customFanCurve == null)
            {
                customFanCurve = new DtCustomFanCurve();
                PerformanceControlHelper.LoadDefaultDTBalancedTable(customFanCurve);
            }
            customFanCurve.IsEanble = slider.IsCustomFanCurveEnable;
            SaveCustomFanCurve(slider, customFanCurve);
            _fanControlModel.SendReloadSettings(true, false);
        }

        /// <summary>
        /// A dragged curve point is written back to the selected fan's table at the point's index.
        /// </summary>
        protected virtual void OnCustomFanCurveValueChanged(CustomFanCurveLineData lineData)
        {
            DtCustomFanCurve customFanCurve = GetCustomFanCurve(SelectedSlider);
            var fanTable = customFanCurve?.DtCustomTable?.FanTable;
            if (lineData == null || fanTable == null || lineData.LineTag >= fanTable.Count)
            {
                return;
            }
            fanTable[lineData.LineTag] = lineData.LineData;
            SaveCustomFanCurve(SelectedSlider, customFanCurve);
            UpdateSelectedCustomFanCurve(SelectedSlider);
            _fanControlModel.SendReloadSettings(true, false);
        }

        /// <summary>
        /// Makes the slider the selected one and rebuilds its curve points from its fan table.
        /// </summary>
        protected virtual void UpdateSelectedCustomFanCurve(ThermalControlSlider slider)
        {
            SelectedSlider = slider;
            DtSwFanControlCustom table = GetCustomFanCurve(slider)?.DtCustomTable;
            if (slider == null || table == null || table.FanTable == null)
            {
                return;
            }

            var lineDataCollection = new ObservableCollection<CustomFanCurveLineData>();
            var lineDataPoints = new PointCollection();
            int count = table.FanTable.Count;
            for (int i = 0; i < count; i++)
            {
                var lineData = new CustomFanCurveLineData
                {
                    LineTag = i,
                    LineData = table.FanTable[i],
                    LowerBound = i < table.LowerBound.Count ? table.LowerBound[i] : 0,
                    UpperBound = i < table.UpperBound.Count ? table.UpperBound[i] : 100,
                };
                lineDataCollection.Add(lineData);

                double yAxis = LineGraphHeight - (lineData.LineData / 100.0 * LineGraphHeight);
                if (i == 0)
                {
                    lineDataPoints.Add(new Point(0, yAxis));
                }
                lineDataPoints.Add(new Point(27 + (i * 26), yAxis));
                if (i == count - 1)
                {
                    lineDataPoints.Add(new Point(LineGraphWidth, yAxis));
                }
            }
            slider.CustomFanCurveLineDataCollection = lineDataCollection;
            slider.LineDataPoints = lineDataPoints;
            if (table.TemperatureTable != null && table.TemperatureTable.Count > 0)
            {
                slider.TemperatureLowest = table.TemperatureTable.First().ToString();
                slider.TemperatureHighest = table.TemperatureTable.Last().ToString();
            }
        }

        #endregion

        #region Fan info

        /// <summary>
        /// Reads the fan levels and temperatures off the UI thread once a second.
        /// </summary>
        protected virtual void FanInfoUpdater(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    List<int> fanLevels = await _fanControlModel.DtGetFanLevel();
                    foreach (ThermalControlSlider slider in ThermalControlSliderCollection)
                    {
                        if (fanLevels != null && slider.Index < fanLevels.Count && fanLevels[slider.Index] > 0)
                        {
                            slider.FanRPM = $"{fanLevels[slider.Index]}00 {Properties.Resources.Text_RPM}";
                        }
                        else
                        {
                            slider.FanRPM = Core.UI.Common.Properties.Resources.Text_Inactive;
                        }
                    }
                    FanInfoUpdaterTemperature();
                }
                catch (Exception ex)
                {
                    this.LogError("FanInfoUpdater: Exception " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Shows on each slider the temperature it follows.
        /// </summary>
        protected void FanInfoUpdaterTemperature()
        {
            string ambientTemp = null;
            foreach (ThermalControlSlider slider in ThermalControlSliderCollection)
            {
                switch (slider.ReferenceTemp)
                {
                    case ReferenceTemp.CPU:
                        slider.Temperature = _cpu_Perf_Data.TemperatureString;
                        break;
                    case ReferenceTemp.GPU:
                        slider.Temperature = _gpu_Perf_Data.TemperatureString;
                        break;
                    case ReferenceTemp.Ambient:
                        ambientTemp ??= _fanControlModel.DtGetTemperature().ToString();
                        slider.Temperature = ambientTemp;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Desktop offers Balanced and Performance.
        /// </summary>
        public override ObservableCollection<FanModeButton<PerformanceMode>> GetFanModeCollection()
        {
            var modeDescriptions = PerformanceControlHelper.SupportModeDescriptions;
            var defaultMenu = CreateFanModeButton(PerformanceMode.Default, true,
                Core.Common.Properties.Resources.Text_Balanced,
                modeDescriptions[PerformanceModeOnUI.Default],
                Application.Current.FindResource("DefaultModeIcon_unselected").ToString(),
                Application.Current.FindResource("DefaultModeIcon_selected").ToString(),
                Application.Current.FindResource("DefaultModeIcon_disabled").ToString(),
                "", "FanModeBtn", automationId: "BalanceModeButton");
            var coreMenu = CreateFanModeButton(PerformanceMode.Core, false,
                Core.Common.Properties.Resources.Text_Performance,
                modeDescriptions[PerformanceModeOnUI.Core],
                Application.Current.FindResource("PerformanceModeIcon_unselected").ToString(),
                Application.Current.FindResource("PerformanceModeIcon_selected").ToString(),
                Application.Current.FindResource("PerformanceModeIcon_disabled").ToString(),
                "", "FanModeBtn", automationId: "PerformanceModeButton");

            return new ObservableCollection<FanModeButton<PerformanceMode>>() { defaultMenu, coreMenu };
        }

        #region Navigation

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            _fanInfoTimer?.Start();
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            _fanInfoTimer?.Stop();
        }

        #endregion
    }
}
