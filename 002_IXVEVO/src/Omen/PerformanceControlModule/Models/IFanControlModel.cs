using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
    /// <summary>
    /// Contract for fan and power control; implementations apply settings, report fan and
    /// temperature readings, and send messages to the background service.
    /// </summary>
    public interface IFanControlModel
    {
        /// <summary>
        ///     Get performance TPP value by default mode.
        /// </summary>
        int TppMinValue { get; }

        /// <summary>
        ///     Get performance TPP value by performance mode.
        /// </summary>
        int TppMaxValue { get; }

        /// <summary>
        ///     Support performance mode on battery.
        /// </summary>
        bool AlwaysSupportPerformanceMode { get; }

        /// <summary>
        ///     Save fan mode, Get CPU/GPU TPP value by mode and save.
        /// </summary>
        /// <param name="mode">Fan Mode</param>
        void SaveFanMode(PerformanceMode mode);

        /// <summary>
        ///     Save maximum fan mode.
        /// </summary>
        /// <param name="mode">Max Fan</param>
        void SaveMaxFan(MaxFanMode mode);

        /// <summary>
        ///     Apply current settings.
        /// </summary>
        void ApplySettings();

        /// <summary>
        /// Separate apply variants beside ApplySettings; each takes no arguments and returns
        /// nothing.
        /// </summary>
        void ApplySettingsV1();
        void ApplySettingsDT();
        /// <summary>
        /// Returns a bool, unlike the other apply methods; syncVM defaults to true, so callers that
        /// pass nothing request the sync.
        /// </summary>
        bool ApplySettingsDTcustomFan(bool syncVM = true);

        /// <summary>
        ///     Save setting.
        /// </summary>
        /// <param name="key">Setting key</param>
        /// <param name="value">Setting value</param>
        void SaveSettings(string key, object value);

        /// <summary>
        ///     Get number of fan
        /// </summary>
        /// <returns>Is there more than 1 fan</returns>
        bool GetNumOfFan();

        /// <summary>
        /// Send message to service
        /// </summary>
        Task<bool> SendPipeMessage(PerseusRevMsg message);

        /// <summary>
        /// Send ReloadSettings message to main system
        /// </summary>
        void SendReloadSettings(bool showProfileTooltip = true, bool resetPL1 = false);

        /// <summary>
        /// Send ManualCleanCreek message to main system
        /// </summary>
        void SendManualCleanCreek();

        /// <summary>
        /// Takes no arguments and returns nothing; callers get no result to check.
        /// </summary>
        void DTBiosControlOverriddenBySw();

        /// <summary>
        /// Send hotkey message to system
        /// </summary>
        void SendHotkey();

        /// <summary>
        /// Returns one entry per fan level reading, so the list length can differ between machines
        /// with one fan and with more.
        /// </summary>
        Task<List<int>> DtGetFanLevel();
        int DtGetTemperature();

        SwFanControlTable GetSwFanControlTable();
    }
}
