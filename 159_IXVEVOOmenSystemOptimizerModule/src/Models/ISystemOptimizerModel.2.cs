using System;
using System.Collections.Generic;
using static IXVEVO.Omen.SystemOptimizerModule.Models.ISystemOptimizerModel;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using SystemCleanerLib;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    /// <summary>
    /// How often the automatic clean repeats.
    /// </summary>
    public enum TriggerConfigure
    {
        WEEKLY,
        MONTHLY
    }

    /// <summary>
    /// Pairs with a 12-hour hour value in SetAutoCleanTime.
    /// </summary>
    public enum AMPM
    {
        AM,
        PM
    }

    /// <summary>
    /// Column sort orders for the list header: by name or by memory size, each ascending or
    /// descending.
    /// </summary>
    public enum HEAD_SORT
    {
        NAME_INCREASE,
        NAME_DECREASE,
        MEM_SIZE_INCREASE,
        MEM_SIZE_DECREASE
    }

    /// <summary>
    /// Settings and control surface for the optimizer: game boost lists, cleaner lists, scheduling
    /// and pipe messages to background processes.
    /// </summary>
    public interface ISystemOptimizerModel
    {
        public bool NeedWaitForReady { get; set; }
        GetBgReadyHandle GetBgReadyCallback { get; set; }
        IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper.IAppInstallUtilities OptimizerReadyHelper { get; }
        /// <summary>
        /// The callback receives whether the background side is ready.
        /// </summary>
        bool GetBgReady(GetBgReadyHandle callback);
        void LaunchSystemOptimizerHelper();
        bool GetAutoBoostValue();
        void SetAutoBoostValue(bool isOn);
        ServiceOperator GetBoosterStatus();
        void SaveDefaultGameBoosterData(GameBoosterCategory category, List<string> dataNameList);
        List<string> GetDefaultGameBoosterData(GameBoosterCategory category);
        List<string> GetProfileData(GameBoosterCategory category);
        void AddBoostItem(GameBoosterCategory category, string item);
        void RemoveBoostItem(GameBoosterCategory category, string item);
        bool GetBoostingNotificationOnOff();
        void SetBoostingNotificationOnOff(bool isOn);
        bool GetAutoSwitchProfileOnOff();
        void SetAutoSwitchProfileOnOff(bool isOn);
        //--------------------SysupClean--------------------

        List<string> GetDefaultSystemCleanerData(SystemCleanerCategory category);
        bool SaveDefaultSystemCleanerData(SystemCleanerCategory category, List<string> dataNameList);
        List<string> GetProfileData(SystemCleanerCategory category);
        void AddCleanItem(SystemCleanerCategory category, string item);
        void RemoveCleanItem(SystemCleanerCategory category, string item);
        bool GetSchedulerOnOff();
        void SetSchedulerOnOff(bool isOn);
        bool GetAutoCleanOnOff();
        void SetAutoCleanOnOff(bool isOn);
        bool GetNotificationOnOff();
        void SetNotificationOnOff(bool isOn);
        bool GetSchedulerTipsVisible();
        void SetSchedulerTipsVisible(bool isVisible);
        /// <summary>
        /// The hour is given in 12-hour form and is paired with ampm.
        /// </summary>
        void SetAutoCleanTime(int hour, int minute, AMPM ampm);
        DateTime GetAutoCleanTime();
        void SetLastCleanTime();
        DateTime? GetLastCleanTime();
        void SetWeeklyMonthlyConfig(TriggerConfigure trigger);
        TriggerConfigure GetWeeklyMonthlyConfig();
        void SetWeeklyDayOnOff(WeekDayEnum day, bool isOn);
        bool GetWeeklyDayOnOff(WeekDayEnum day);
        void SetWeeklyRecurValue(int recurWeek);
        int GetWeeklyRecurValue();
        /// <summary>
        /// The values set here are read back as an array by GetMonthlyValue.
        /// </summary>
        void SetMonthlyValue(int month, int nthDay);
        int[] GetMonthlyValue();
        DateTime? GetNextCleanTime();
        /// <summary>
        /// Sends a command with an optional payload over a pipe to the background process.
        /// </summary>
        void SendPipeToBG(ServiceOperator command, object obj = null);
        void SendPipeToOptimizerHelper(ServiceOperator command, object obj = null);

        public delegate void GetBgReadyHandle(bool isReady);
    }
}
