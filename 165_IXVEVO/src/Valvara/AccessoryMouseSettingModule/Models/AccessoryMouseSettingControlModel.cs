/*
 * Exposes the mouse settings to the view by passing each read and write straight through to the
 * static MelrodexInfoHelper, so every instance shares one cached device state. Getters read that
 * cache; the set methods write one setting to the hardware and return the helper's success flag;
 * RestoreToDefault and ReloadMouseSetting refresh the cache from the device. The two private drag
 * handlers publish a DPIDragEventArg on the module's event singleton when dragging of the DPI
 * control starts or ends.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Models
{
    public partial class AccessoryMouseSettingControlModel : ResourceDictionary, IAccessoryMouseSettingControlModel
    {
        /// <summary>
        /// Read-only views over the static state in MelrodexInfoHelper; they only change after a
        /// reload or a set call, so bindings see new values only when they are re-read.
        /// </summary>
        public SensitivityDPI Sentivity => MelrodexInfoHelper.SensitivitySetting;

        public PollingRate PollingRate => MelrodexInfoHelper.PollingRateSetting;

        public LiftoffDistance LiftoffDistance => MelrodexInfoHelper.LiftoffDistanceSetting;

        public DpiIndicator DpiIndicator => MelrodexInfoHelper.DpiIndicatorSetting;

        public Dictionary<int, string> DPIColorTable => MelrodexInfoHelper.DPIColorTable;


        /// <summary>
        /// MelrodexInfoHelper.Initialize has an empty body, so constructing this class does not touch
        /// the device; values stay at their defaults until ReloadMouseSetting runs.
        /// </summary>
        public AccessoryMouseSettingControlModel()
        { 
            MelrodexInfoHelper.Initialize();
        }

        /// <summary>
        /// Blocks until the write finishes; of the four setters only this one triggers the helper's
        /// MouseDataChange callbacks.
        /// </summary>
        public bool SetSensitivityToHW(SensitivityDPI sensitivity)
        {
            return MelrodexInfoHelper.SetDeviceInfo_DPILv(sensitivity);

        }

        public bool SetPollingRateToHW(PollingRate rate)
        {
            return MelrodexInfoHelper.SetDeviceInfo_ReportRate(rate);

        }
        public bool SetLiftoffDistanceToHW(LiftoffDistance distance)
        {
            return MelrodexInfoHelper.SetDeviceInfo_LiftCut(distance);

        }

        public bool SetDpiIndicatorToHW(DpiIndicator indicator)
        {
            return MelrodexInfoHelper.SetDPIIndicator(indicator);
        }

        /// <summary>
        /// Reloads only after the device accepts the reset, so a failed reset returns false with
        /// the cache untouched and no callbacks fired; a successful reset still returns false if
        /// the re-read fails.
        /// </summary>
        public bool RestoreToDefault()
        {
            var _result = false;
            if (MelrodexInfoHelper.RestoreToDefaultSetting())
            {
                _result = MelrodexInfoHelper.ReLoadHwCurrentSettings();
            }

            return _result;
        }

        public bool ReloadMouseSetting()
        {
            return MelrodexInfoHelper.ReLoadHwCurrentSettings();
        }

        /// <summary>
        /// Both handlers send the cached level, not the thumb's current position, so the value
        /// published on completion is the last one read from or written to the device.
        /// </summary>
        private void DPILvDragComplete(object sender, DragCompletedEventArgs e)
        {
            AccessoryMouseSettingsEvents.Instance.Publish(new DPIDragEventArg
            {
                DragDPIlv = MelrodexInfoHelper.SensitivitySetting,
                IsDragging = false
            });
        }

        private void DPILvDragStart(object sender, DragStartedEventArgs e)
        {
            AccessoryMouseSettingsEvents.Instance.Publish(new DPIDragEventArg
            {
                DragDPIlv = MelrodexInfoHelper.SensitivitySetting,
                IsDragging = true
            });
        }
    }

    /// <summary>
    /// Typed pub-sub event carrying DPIDragEventArg, used here through its Instance property.
    /// </summary>
    internal class AccessoryMouseSettingsEvents : OmenPubSubEventBase<AccessoryMouseSettingsEvents, DPIDragEventArg>
    {
    }
}
