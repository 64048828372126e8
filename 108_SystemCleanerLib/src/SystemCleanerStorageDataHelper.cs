/*
 * Core of the storage helper: names of the storage keys, lazily opened registry storages, a lazily
 * created shared instance, and on/off flags. The flag getters write their default back when no
 * value is stored. Profile and global storage open the same SystemCleaner registry path, and
 * default settings sit under its DEFAULT subkey. The scheduler-tips flag goes through a separate
 * settings provider instead.
 */
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;

namespace SystemCleanerLib
{
    public partial class SystemCleanerStorageDataHelper
    {
        #region properity

        #region Constant

        /// <summary>
        /// One day = 24(h) * 60(m) * 60(s) * 1000(ms) * 1000(us) * 10(ticks) = 864,000,000,000
        /// </summary>
        private const long tick_minunte = 600000000;
        private const long tick_hour = 36000000000;
        private const long tick_day = 864000000000;
        /// <summary>
        /// A week is 7 days of 864,000,000,000 ticks; an hour is 36,000,000,000.
        /// </summary>
        private const long tick_week = 6048000000000;

        /// <summary>
        /// Number of days added to the next auto scan time, both on its first read and after a scan
        /// that is not busy.
        /// </summary>
        private const int DEFINED_AUTO_SCAN_PERIOD = 7;

        /// <summary>
        /// Path opened by both the profile and global storages; the DEFAULT storage opens its
        /// subkey.
        /// </summary>
        private const string SystemCleanerRootGlobalFullPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\SystemCleaner";

        #endregion

        #region Constant
        private const string SystemCleanerRoot = "SystemCleaner";
        private const string Scheduler = "Scheduler";
        private const string AutoClean = "AutoClean";
        private const string AutoCleanTime = "AutoCleanTime";
        private const string LastScanTimeTick = "LastScanTimeTick";
        private const string LastCleanTimeTick = "LastCleanTimeTick";
        private const string NextAutoScanTimeTick = "NextAutoScanTimeTick";
        private const string AutoScanFlowOnOff = "AutoScanFlowOnOff";
        private const string ShowSchedulerTips = "ShowSchedulerTips";

        private const string DefaultTimeStr = "00:00";
        /// <summary>
        /// The stored value is 0 for weekly and 1 for monthly.
        /// </summary>
        private const string WeeklyMonthlyConfig = "Weekly_0__Monthly_1";
        private const string ShowNotification = "ShowNotification";
        private const string WeeklyRecurValue = "WeeklyRecurValue";
        private const string WeeklyRecurStartTimeTick = "WeeklyRecurStartTimeTick";
        private const string MonthlyRecurStartTimeTick = "MonthlyRecurStartTimeTick";
        private const string MonthlyValue_Month = "MonthlyValue_Month";
        private const string MonthlyValue_nthDay = "MonthlyValue_nthDay";
        /// <summary>
        /// Created for each instance and used only by the scheduler-tips flag.
        /// </summary>
        private IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());
        #endregion

        #region Storage

        /// <summary>
        /// This field is static, so every instance shares one profile storage. The global and
        /// default storages are per instance.
        /// </summary>
        private static IStorage _profileStorage;
        private IStorage ProfileStorage
        {
            get
            {
                if (null == _profileStorage)
                {
                    _profileStorage = new RegistryStorage(SystemCleanerRootGlobalFullPath);
                }
                return _profileStorage;
            }
        }
        
        private IStorage _globalStorage;
        private IStorage GlobalStorage
        {
            get
            {
                if (null == _globalStorage)
                {
                    _globalStorage = new RegistryStorage(SystemCleanerRootGlobalFullPath);
                }
                return _globalStorage;
            }
        }


        private IStorage _defaultSettingStorage;
        private IStorage DefaultSettingStorage
        {
            get
            {
                if (_defaultSettingStorage == null)
                {
                    // The DEFAULT subkey is created through global storage before it is opened, so
                    // it exists when the new storage uses it.
                    GlobalStorage.CreateSubKey("DEFAULT");
                    _defaultSettingStorage = new RegistryStorage(@"SOFTWARE\IXVEVO\OMEN Ally\SystemCleaner\DEFAULT");
                }
                return _defaultSettingStorage;
            }
        }
        #endregion
        #endregion

        #region Singleton 
        /// <summary>
        /// The constructor is public, so instances can be made beside Instance. Such instances
        /// share only the static profile storage.
        /// </summary>
        public SystemCleanerStorageDataHelper()
        {

        }
        private static SystemCleanerStorageDataHelper _instance;
        public static SystemCleanerStorageDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SystemCleanerStorageDataHelper();
                }
                return _instance;
            }
        }
        #endregion
        #region For page : cleaner
        public void SetSchedulerOnOf(bool isOn)
        {
            GlobalStorage.SetValue(Scheduler, isOn);
        }
        public bool GetSchedulerOnOf()
        {

            object _value = GlobalStorage.GetValue(Scheduler);
            // Defaults written back on first read: the scheduler and auto clean are off, while
            // notifications and the auto scan flow are on.
            if (_value == null)
            {
                SetSchedulerOnOf(false);
                return false;
            }
            // bool.Parse accepts the "True"/"False" text of a stored bool.
            return bool.Parse(_value.ToString());
        }
        public void SetAutoCleanOnOf(bool isOn)
        {
            GlobalStorage.SetValue(AutoClean, isOn);
        }
        public bool GetAutoCleanOnOf()
        {

            object _value = GlobalStorage.GetValue(AutoClean);
            if (_value == null)
            {
                SetAutoCleanOnOf(false);
                return false;
            }
            return bool.Parse(_value.ToString());
        }
        public void SetNotificationOnOff(bool isOn)
        {
            GlobalStorage.SetValue(ShowNotification, isOn);
        }
        public bool GetNotificationOnOff()
        {

            object _value = GlobalStorage.GetValue(ShowNotification);
            if (_value == null)
            {
                SetNotificationOnOff(true);
                return true;
            }
            return bool.Parse(_value.ToString());
        }
        #endregion
        #region Auto scan
        public void SetAutoScanFlowOnOff(bool isOn)
        {
            GlobalStorage.SetValue(AutoScanFlowOnOff, isOn);
        }
        public bool GetAutoScanFlowOnOff()
        {

            object _value = GlobalStorage.GetValue(AutoScanFlowOnOff);
            if (_value == null)
            {
                GlobalStorage.SetValue(AutoScanFlowOnOff, true);
                return true;
            }
            return bool.Parse(_value.ToString());
        }
        #endregion
        #region show tips
        public void SetShowSchedulerTips(bool show)
        {
            _omenCommandCenterRegistry.SetBooleanValue(ShowSchedulerTips, show);
        }

        public bool GetShowSchedulerTips()
        {
            // The provider's value, false when unset, goes through ToString and bool.Parse before
            // it is returned.
            return bool.Parse(_omenCommandCenterRegistry.GetBooleanValue(ShowSchedulerTips, false).ToString());
        }

        #endregion
    }
}
