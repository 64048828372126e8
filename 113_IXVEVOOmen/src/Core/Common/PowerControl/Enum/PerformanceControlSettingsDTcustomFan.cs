using System;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Desktop custom-fan settings: thermal control mode and the settings of each fan.
    /// Before the move to the per-fan list (V4) each fan kind kept its name and reference
    /// temperature in its own field; the lighting board fans have a list of their own.
    /// </summary>
    public class PerformanceControlSettingsDTcustomFan
    {
        public ThermalControl ThermalControl { get; set; }

        public ObservableCollection<FanSettingsDT> FanList { get; set; } = new ObservableCollection<FanSettingsDT>();

        public ObservableCollection<FanSettingsDT> LightingBoardFanList { get; set; }

        /// <summary>
        /// True once the settings are held per fan in FanList (V4); older settings use the
        /// per-kind name and reference temperature fields below.
        /// </summary>
        public bool HasMigratedToV4 { get; set; }

        public string CpuFanName { get; set; }
        public string GpuFanName { get; set; }
        public string IntakeFanName { get; set; }
        public string ExhaustFanName { get; set; }

        public ReferenceTemp CpuFanReferenceTemp { get; set; }
        public ReferenceTemp GpuFanReferenceTemp { get; set; }
        public ReferenceTemp IntakeFanReferenceTemp { get; set; }
        public ReferenceTemp ExhaustFanReferenceTemp { get; set; }

        public bool DontShowOverheatPopupAgain { get; set; }
        public bool DontShowExtremeModePopupAgain { get; set; }

        /// <summary>
        /// Raised with the storage name of the changed list and its JSON text, so the listener
        /// can save it under that name.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Called after an entry of FanList (or LightingBoardFanList when isLightingBoard) was
        /// changed in place; raises ValueChanged with the whole list as JSON.
        /// </summary>
        public void OnFanListChanged(bool isLightingBoard)
        {
            string name = isLightingBoard ? nameof(LightingBoardFanList) : nameof(FanList);
            var list = isLightingBoard ? LightingBoardFanList : FanList;
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(name, JsonConvert.SerializeObject(list), RegistryValueKind.String));
        }
    }
}
