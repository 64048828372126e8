/*
 * Drives a lighting color picker that adds a system vitals theme showing live CPU and GPU
 * utilization and temperature labels. The constructor builds one label template per vital and four
 * menu items whose MenuData holds the vital's enum name, and each label refresh parses that name
 * back to find the template and the reading. Setting SystemVitalsModeVisible to true registers
 * ReceiveMsg_PerformanceMonitor with the system vitals utility, and setting it to false dismisses
 * it. Incoming messages update static GPU or CPU snapshots shared by all instances, then every
 * label is rewritten from the latest snapshots.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    public class ArticunoAnimationColorPickerViewModel : AnimationColorPickerViewModel
    {
        /// <summary>
        /// Maps each vital to its localized label followed by ': {0}', the format that each label
        /// refresh fills with the reading.
        /// </summary>
        private Dictionary<SystemVitals, string> _systemVitalsString = new Dictionary<SystemVitals, string>();
        private ObservableCollection<IMenuItem> _systemVitalsDisplayCollection;

        /// <summary>
        /// Static, so the latest GPU and CPU readings are shared by every instance of this view
        /// model, and a message received by one instance updates them for all.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data;
        private static PerformanceMonitorData_Simple _cpu_Perf_Data;
        public ObservableCollection<IMenuItem> SystemVitalsDisplayCollection
        {
            get => _systemVitalsDisplayCollection;
            set => SetProperty(ref _systemVitalsDisplayCollection, value);
        }
        public override bool SystemVitalsModeVisible
        {
            get
            {
                return _systemVitalsModeVisible;
            }
            set
            {
                // The field is stored before the callback call so the visible state and the
                // monitoring registration change together: true subscribes, false unsubscribes.
                SetProperty(ref _systemVitalsModeVisible, value);
                //invoke callback
                this.RegisterSystemVitalsCallback(value);
            }
        }
        public override ObservableCollection<MenuItem> ThemeButtonCollection
        {
            get
            {
                // Built on first read with the Static, Breathing, ColorCycle and SystemVitals
                // themes, styled by the module's WrapThemeButtonStyle resource.
                if (this._themeButtonCollection == null)
                {
                    this.CreateThemeItems(new List<CommonAnimationTheme>() { CommonAnimationTheme.Static, CommonAnimationTheme.Breathing, CommonAnimationTheme.ColorCycle, CommonAnimationTheme.SystemVitals }, ArticunoLightingHelper.ResourceDictionary["WrapThemeButtonStyle"] as Style);
                }
                return _themeButtonCollection;
            }
            set
            {
                SetProperty(ref _themeButtonCollection, value);
            }
        }

        public ArticunoAnimationColorPickerViewModel(string _groupNamePrefix, Orientation orientation = Orientation.Vertical) : base(_groupNamePrefix, orientation)
        {
            // Each template becomes '<label>: {0}', so a CPU temperature of 45 later renders as
            // '<label>: 45℃'.
            var addformat = ": {0}";
            _systemVitalsString.Add(SystemVitals.CpuUtilization    , Resources.Text_CPU_Utilization    + addformat);
            _systemVitalsString.Add(SystemVitals.CpuTemperature    , Resources.Text_CPU_Temperature    + addformat);
            _systemVitalsString.Add(SystemVitals.GpuUtilization    , Resources.Text_GPU_Utilization    + addformat);
            _systemVitalsString.Add(SystemVitals.GpuTemperature    , Resources.Text_GPU_Temperature    + addformat);
            SystemVitalsDisplayCollection = GetSystemVitalsDisplayCollection();
        }


        private ObservableCollection<IMenuItem> GetSystemVitalsDisplayCollection()
        {
            var systemVitalsDisplayCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    // MenuData holds the enum name as text; the refresh code parses it back with
                    // Enum.Parse, so it must stay an exact SystemVitals name.
                    MenuData = SystemVitals.CpuUtilization.ToString()
                },
                new MenuItem()
                {
                    MenuData = SystemVitals.CpuTemperature.ToString()
                },
                new MenuItem()
                {
                    MenuData = SystemVitals.GpuUtilization.ToString()
                },
                new MenuItem()
                {
                    MenuData = SystemVitals.GpuTemperature.ToString()
                }
            };
            return systemVitalsDisplayCollection;
        }

        public void RegisterSystemVitalsCallback(bool needMonitoring)
        {
            if (needMonitoring)
            {
                SystemVitalsInfoUtility.Instance.AddPerformanceMonitorCallback(this, ReceiveMsg_PerformanceMonitor);
            }
            else
            {
                SystemVitalsInfoUtility.Instance.DismissPerformanceMonitorCallback(this);
            }
        }

        /// <summary>
        /// Formats labels from readings keyed by vital, where -1 shows 'N/A', temperatures get '℃'
        /// and utilizations get '%'. Every vital in the collection needs an entry in the
        /// dictionary, or the indexer throws.
        /// </summary>
        private void UpdateSystemVitalsInfo(Dictionary<SystemVitals, double> systemDatas)
        {
            foreach (var item in SystemVitalsDisplayCollection)
            {
                SystemVitals data = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), item.MenuData.ToString());
                string tempdata = systemDatas[data].ToString();
                string tempstr = systemDatas[data] != -1 ? string.Empty : "N/A";
                if (tempstr == string.Empty)
                {
                    if (data == SystemVitals.CpuTemperature || data == SystemVitals.GpuTemperature)
                    {
                        tempstr = tempdata + "℃";
                    }
                    else
                    {
                        tempstr = tempdata + "%";
                    }
                }
                item.MenuName = string.Format(_systemVitalsString[data], tempstr);
            }
        }

        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            // FuncType 0 carries a GPU snapshot and 1 a CPU snapshot, both as JSON in
            // SendParameter, and the copy into the static field runs on the UI thread through the
            // dispatcher. Other FuncType values copy nothing, but the labels below are still
            // refreshed from the stored snapshots.
            if (message.FuncType == 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple newData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, newData);
                });
            }
            else if (message.FuncType == 1)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple newData = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, newData);
                });
            }

            // Rewrites all four labels from the stored snapshots, not only the ones that changed,
            // so a CPU message also re-renders the GPU labels with their previous values.
            foreach (var item in SystemVitalsDisplayCollection)
            {
                SystemVitals data = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), item.MenuData.ToString());

                int target = 0;
                switch (data)
                {
                    case SystemVitals.CpuUtilization:
                        target = _cpu_Perf_Data.UsageInt;
                        break;
                    case SystemVitals.GpuUtilization:
                        target = _gpu_Perf_Data.UsageInt;
                        break;
                    case SystemVitals.CpuTemperature:
                        target = _cpu_Perf_Data.TemperatureInt;
                        break;
                    case SystemVitals.GpuTemperature:
                        target = _gpu_Perf_Data.TemperatureInt;
                        break;
                }

                string sss = target.ToString();
                // -1 marks a reading as unavailable and renders 'N/A' with no unit. For example,
                // GPU utilization 37 renders '<label>: 37%' and -1 renders '<label>: N/A'.
                string tempstr = target != -1 ? string.Empty : "N/A";
                if (tempstr == string.Empty)
                {
                    if (data == SystemVitals.CpuTemperature || data == SystemVitals.GpuTemperature)
                    {
                        tempstr = sss + "℃";
                    }
                    else
                    {
                        tempstr = sss + "%";
                    }
                }
                item.MenuName = string.Format(_systemVitalsString[data], tempstr);
            }
        }
    }
}
