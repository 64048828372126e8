/*
 * Declares the model contract the optimizer views use: a readiness check for the background
 * helper, per-category reading and writing of game-booster and system-cleaner item lists, on/off
 * switches, and the auto-clean schedule. In SystemOptimizerModel, which implements it, most
 * setters store the value first and then notify the helper process over a pipe in the background.
 * SystemOptimizerResourceHelper separately supplies one lazily loaded style dictionary.
 */
using SystemCleanerLib;
using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizer;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public partial interface ISystemOptimizerModel
    {
        /// <summary>
        /// Signature of the readiness callback; SystemOptimizerModel invokes it from a thread-pool
        /// thread, not the UI thread, once the helper is found installed.
        /// </summary>
        delegate void GetBgReadyHandle(bool isReady);

        /// <summary>
        /// Starts true; once it is false, GetBgReady returns true at once without asking
        /// OptimizerReadyHelper again.
        /// </summary>
        bool NeedWaitForReady { get; set; }
        IAppInstallUtilities OptimizerReadyHelper { get; }
        GetBgReadyHandle GetBgReadyCallback { get; set; }
        void LaunchSystemOptimizerHelper();
        /// <summary>
        /// Returns true when ready; otherwise it queues a non-null callback to be called later and
        /// starts polling, at most once per model instance.
        /// </summary>
        bool GetBgReady(GetBgReadyHandle callback);

        List<string> GetDefaultGameBoosterData(GameBoosterCategory category);
        /// <summary>
        /// On the first save for a category the list also becomes the profile items; later saves
        /// update only the defaults.
        /// </summary>
        void SaveDefaultGameBoosterData(GameBoosterCategory category, List<string> dataNameList);
        List<string> GetProfileData(GameBoosterCategory category);
        void AddBoostItem(GameBoosterCategory category, string item);
        void RemoveBoostItem(GameBoosterCategory category, string item);
        bool GetAutoBoostValue();
        void SetAutoBoostValue(bool isOn);
        bool GetBoostingNotificationOnOff();
        void SetBoostingNotificationOnOff(bool isOn);
        bool GetAutoSwitchProfileOnOff();
        void SetAutoSwitchProfileOnOff(bool isOn);

        List<string> GetDefaultSystemCleanerData(SystemCleanerCategory category);
        /// <summary>
        /// Returns true only when the defaults were written because none existed yet; an existing
        /// set is left untouched.
        /// </summary>
        bool SaveDefaultSystemCleanerData(SystemCleanerCategory category, List<string> dataNameList);
        List<string> GetProfileData(SystemCleanerCategory category);
        void AddCleanItem(SystemCleanerCategory category, string item);
        void RemoveCleanItem(SystemCleanerCategory category, string item);
        bool GetSchedulerOnOff();
        void SetSchedulerOnOff(bool isOn);
        bool GetAutoCleanOnOff();
        void SetAutoCleanOnOff(bool isOn);
        /// <summary>
        /// Takes a 12-hour clock value; the implementation stores it as 24-hour, e.g. 12 AM as 0
        /// and 7 PM as 19.
        /// </summary>
        void SetAutoCleanTime(int hour, int minute, AMPM ampm);
        void SetLastCleanTime();
        DateTime? GetLastCleanTime();
        DateTime GetAutoCleanTime();
        bool GetNotificationOnOff();
        void SetNotificationOnOff(bool isOn);
        bool GetSchedulerTipsVisible();
        void SetSchedulerTipsVisible(bool isVisible);

        void SetWeeklyMonthlyConfig(TriggerConfigure trigger);
        TriggerConfigure GetWeeklyMonthlyConfig();
        void SetWeeklyDayOnOff(WeekDayEnum day, bool isOn);
        bool GetWeeklyDayOnOff(WeekDayEnum day);
        void SetWeeklyRecurValue(int recurWeek);
        int GetWeeklyRecurValue();
        void SetMonthlyValue(int month, int nthDay);
        int[] GetMonthlyValue();

        // SendPipeToBG / SendPipeToOptimizerHelper (both return at once; failures and timeouts are only
        // logged, never reported to the caller): declared once, in ISystemOptimizerModel.EnumsAndPipe.cs, in the form callers use.

        DateTime? GetNextCleanTime();
    }

    /// <summary>
    /// Holds one ResourceDictionary per process, loaded on first read from the module's
    /// SystemOptimizerStyle.xaml.
    /// </summary>
    public static class SystemOptimizerResourceHelper
    {
        private static ResourceDictionary _resourceDictionary = null;
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    // Setting Source loads the relative pack resource from the module assembly
                    // right away, so any load error surfaces from this getter.
                    _resourceDictionary.Source = new System.Uri("/IXVEVO.Omen.SystemOptimizerModule;component/Styles/SystemOptimizerStyle.xaml", System.UriKind.Relative);
                }
                return _resourceDictionary;
            }
        }
    }
}
