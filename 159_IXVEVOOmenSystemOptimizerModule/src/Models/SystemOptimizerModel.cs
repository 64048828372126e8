/*
 * Backs the optimizer views with persisted settings and with the link to two other processes over
 * named pipes. Reads and writes go straight to the GameBooster and SystemCleaner storage
 * singletons; many setters then start a background task that sends the helper either a full
 * settings snapshot (GetCurrentBoosterSetting, GetCurrentCleanerSetting) or a bare auto-clean
 * update notice. The pipe client, the pipe server that republishes incoming messages as a
 * SystemOptimizerEvent, and both storage helpers are static, so every instance in the process
 * shares them. GetBgReady and CheckBgInstalling together poll until the helper is installed and
 * then run the queued callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GameBoosterLib;
using System.ComponentModel;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using System.Diagnostics;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizer;
using SystemCleanerLib;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class SystemOptimizerModel : ISystemOptimizerModel
    {
        /// <summary>
        /// Static, so all instances read and write the same storage; the static snapshot builders
        /// at the end rely on these fields too.
        /// </summary>
        private static GameBoosterStorageDataHelper _gameboosterHelper = GameBoosterStorageDataHelper.Instance;
        private static SystemCleanerStorageDataHelper _systemcleanHelper = SystemCleanerStorageDataHelper.Instance;

        /// <summary>
        /// Created by the first constructor call and reused by every later instance.
        /// </summary>
        private static PipeServer _pipeServer = null;
        private static PipeClient _pipeClient = null;
        private IAppInstallUtilities _optimizerReadyHelper;
        /// <summary>
        /// Multicast delegate: each non-null callback passed to GetBgReady is added, and all of
        /// them run together when polling succeeds.
        /// </summary>
        private ISystemOptimizerModel.GetBgReadyHandle _getBgReadyCallback;
        /// <summary>
        /// Created once; after that, GetBgReady only adds callbacks and never starts the poll
        /// again.
        /// </summary>
        private BackgroundWorker _checkReadyWorker;
        private ServiceOperator _boosterStatus;

        public bool NeedWaitForReady { get; set; } = true;

        /// <summary>
        /// Opens the pipes here, so the model must be constructed before it can send or receive
        /// messages.
        /// </summary>
        public SystemOptimizerModel()
        {
            InitializePipe();
        }

        /// <summary>
        /// Built on first use by OptimizerAppInstallUtilities.Create and cached for this instance.
        /// </summary>
        public IAppInstallUtilities OptimizerReadyHelper
        {
            get
            {
                if (_optimizerReadyHelper == null)
                {
                    _optimizerReadyHelper = OptimizerAppInstallUtilities.Create();
                }
                return _optimizerReadyHelper;
            }
        }


        public ISystemOptimizerModel.GetBgReadyHandle GetBgReadyCallback
        {
            get { return _getBgReadyCallback; }
            set { _getBgReadyCallback = value; }
        }

        /// <summary>
        /// [Performance Improvement] cold start module in the thread parallelly
        /// </summary>
        public void LaunchSystemOptimizerHelper()
        {
           // The task is discarded and the call returns at once; the outcome shows up only in
           // SendPipeToBGAsync's log lines.
           _ = Task.Run(async () =>
            {
                await SendPipeToBGAsync(ServiceOperator.LaunchBgParallelly);
            });
        }

        /// <summary>
        /// Flow: if an earlier check cleared the flag, return true. Otherwise ask
        /// IsForceUpdateNeeded again; false means ready now. True means not ready: start the poll
        /// worker if none exists, queue the callback, and return false. The callback then fires
        /// later with true.
        /// </summary>
        public bool GetBgReady(ISystemOptimizerModel.GetBgReadyHandle callback)
        {
            if (!NeedWaitForReady)
            {
                return true;
            }

            // The answer replaces the flag, so a false result makes every later call return true
            // without asking again.
            NeedWaitForReady = OptimizerReadyHelper.IsForceUpdateNeeded();
            if (NeedWaitForReady)
            {
                if (_checkReadyWorker == null)
                {
                    _checkReadyWorker = new BackgroundWorker();
                    _checkReadyWorker.DoWork += new DoWorkEventHandler(CheckBgInstalling);
                    _checkReadyWorker.RunWorkerAsync();
                }

                if (callback != null)
                {
                    // Delegate addition does not skip duplicates, so passing the same callback on
                    // several calls makes it run once for each call.
                    GetBgReadyCallback += callback;
                }
            }

            return !NeedWaitForReady;
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread and blocks it with Wait until polling ends; the loop
        /// has no attempt limit and ends only when IsHelperInProgramFiles returns true.
        /// </summary>
        void CheckBgInstalling(object sender, DoWorkEventArgs e)
        {
            bool isReady = false;
            Task.Run(async () =>
            {
                while (!isReady)
                {
                    isReady = OptimizerReadyHelper.IsHelperInProgramFiles();
                    // The delay follows every check, the successful one included, and the callback
                    // waits another 1500 ms: if the helper is found on the first check, the
                    // callback fires about 3 s later, on a thread-pool thread.
                    await Task.Delay(1500).ConfigureAwait(false);
                }
                if (GetBgReadyCallback != null)
                {
                    await Task.Delay(1500).ConfigureAwait(false);
                    // isReady is true here in every case, because the loop exits only when it
                    // becomes true.
                    GetBgReadyCallback(isReady);
                }
            }).Wait();
            // Set only after the callbacks have run; until then GetBgReady keeps asking
            // IsForceUpdateNeeded on each call.
            NeedWaitForReady = false;
        }


        #region GameBooster

        public ServiceOperator GetBoosterStatus()
        {
            return _boosterStatus;
        }

        public List<string> GetDefaultGameBoosterData(GameBoosterCategory category)
        {
            return _gameboosterHelper.GetDefaultSettings(category);
        }

        public void SaveDefaultGameBoosterData(GameBoosterCategory category, List<string> dataNameList)
        {
            // First save for a category: store the defaults and copy every name into the profile
            // through AddBoostItem. Later saves change only the defaults and leave the profile as
            // it is. Unlike AddBoostItem on this class, nothing is sent to the helper here.
            if (!_gameboosterHelper.CheckDefaultSettingsExist(category))
            {
                _gameboosterHelper.SaveDefaultSettings(category, dataNameList);
                foreach (string name in dataNameList)
                    _gameboosterHelper.AddBoostItem(category, name);
            }
            else
                _gameboosterHelper.UpdateDefaultSettings(category, dataNameList);
        }

        public List<string> GetProfileData(GameBoosterCategory category)
        {
            return _gameboosterHelper.GetProfileSettings(category);
        }

        public void AddBoostItem(GameBoosterCategory category, string item)
        {
            _gameboosterHelper.AddBoostItem(category, item);

            // sync changes to optimizerhelper
            _ = Task.Run(async () =>
            {
                // GetCurrentBoosterSetting runs inside the task, after the storage write above, so
                // the snapshot already holds the new item; the whole four-category set is sent,
                // not just the change.
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateBoosterSetting, GetCurrentBoosterSetting());
            });
        }

        public void RemoveBoostItem(GameBoosterCategory category, string item)
        {
            _gameboosterHelper.RemoveBoostItem(category, item);

            // sync changes to optimizerhelper
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateBoosterSetting, GetCurrentBoosterSetting());
            });
        }

        public bool GetAutoBoostValue()
        {
            return _gameboosterHelper.GetAutoBoostValue();
        }

        public void SetAutoBoostValue(bool isOn)
        {
            // Storage only; unlike SetBoostingNotificationOnOff, no update is sent to the helper.
            _gameboosterHelper.SetAutoBoostValue(isOn);
        }

        public bool GetBoostingNotificationOnOff()
        {
            return _gameboosterHelper.GetBoostingNotificationValue();
        }

        public void SetBoostingNotificationOnOff(bool isOn)
        {
            _gameboosterHelper.SetBoostingNotificationValue(isOn);

            // sync changes to optimizerhelper
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateBoosterSetting, GetCurrentBoosterSetting());
            });
        }

        public bool GetAutoSwitchProfileOnOff()
        {
            return _gameboosterHelper.GetAutoSwitchProfileValue();
        }

        public void SetAutoSwitchProfileOnOff(bool isOn)
        {
            _gameboosterHelper.SetAutoSwitchProfileValue(isOn);
        }

        #endregion

        #region System Cleaner

        public List<string> GetDefaultSystemCleanerData(SystemCleanerCategory category)
        {
            return _systemcleanHelper.GetDefaultSettings(category);
        }

        public bool SaveDefaultSystemCleanerData(SystemCleanerCategory category, List<string> dataNameList)
        {
            bool flag = false;
            // Returns true only on the first save for a category; later calls neither update the
            // defaults nor touch the profile, unlike SaveDefaultGameBoosterData.
            if (!_systemcleanHelper.CheckDefaultSettingsExist(category))
            {                
                flag = true;
                _systemcleanHelper.SaveDefaultSettings(category, dataNameList);
            }

            return flag;
        }

        public List<string> GetProfileData(SystemCleanerCategory category)
        {
            return _systemcleanHelper.GetProfileSettings(category);
        }

        public void AddCleanItem(SystemCleanerCategory category, string item)
        {
            _systemcleanHelper.AddCleanItem(category, item);

            // sync changes to optimizerhelper
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateCleanerSetting, GetCurrentCleanerSetting());
            });
        }

        public void RemoveCleanItem(SystemCleanerCategory category, string item)
        {
            _systemcleanHelper.RemoveCleanItem(category, item);

            // sync changes to optimizerhelper
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateCleanerSetting, GetCurrentCleanerSetting());
            });
        }

        public bool GetSchedulerOnOff()
        {
            return _systemcleanHelper.GetSchedulerOnOf();
        }

        public void SetSchedulerOnOff(bool isOn)
        {
            _systemcleanHelper.SetSchedulerOnOf(isOn);
            // After the write, sends UpdateAutoCleanSetting with no settings payload through
            // SendPipeUpdateAutoClean; the other scheduler setters below do the same.
            SendPipeUpdateAutoClean();
        }

        public bool GetAutoCleanOnOff()
        {
            return _systemcleanHelper.GetAutoCleanOnOf();
        }

        public void SetAutoCleanOnOff(bool isOn)
        {
            _systemcleanHelper.SetAutoCleanOnOf(isOn);
            SendPipeUpdateAutoClean();
        }

        /// <summary>
        /// Maps 12-hour input to 24-hour: 12 AM gives 0, 5 AM gives 5, 12 PM gives 24 and then 12,
        /// and 7 PM gives 19. Any AMPM value other than AM is handled as PM, and the hour is not
        /// range-checked.
        /// </summary>
        public void SetAutoCleanTime(int hour, int minute, AMPM ampm)
        {
            //normalize to 24 hour
            if (ampm == AMPM.AM)
            {
                if (hour == 12)
                {
                    hour = 0;
                }
            }
            else
            {
                hour = hour + 12;
                if (hour == 24)
                {
                    hour = 12;
                }
            }

            _systemcleanHelper.SetAutoCleanValue(hour, minute);
            SendPipeUpdateAutoClean();
        }

        public DateTime GetAutoCleanTime()
        {
            // DateTime.Parse uses the current culture and throws FormatException if the stored
            // string cannot be parsed; a string that holds only a time is given today's date.
            return DateTime.Parse(_systemcleanHelper.GetAutoCleanTimeString());
        }

        public void SetLastCleanTime()
        {
            _systemcleanHelper.SetLastCleanTime();
        }

        public DateTime? GetLastCleanTime()
        {
            return _systemcleanHelper.GetLastCleanTime();
        }

        public bool GetNotificationOnOff()
        {
            return _systemcleanHelper.GetNotificationOnOff();
        }

        public void SetNotificationOnOff(bool isOn)
        {
            _systemcleanHelper.SetNotificationOnOff(isOn);
            SendPipeUpdateAutoClean();
        }

        public bool GetSchedulerTipsVisible()
        {
            return _systemcleanHelper.GetShowSchedulerTips();
        }

        public void SetSchedulerTipsVisible(bool isVisible)
        {
            _systemcleanHelper.SetShowSchedulerTips(isVisible);
        }

        public void SetWeeklyMonthlyConfig(TriggerConfigure trigger)
        {
            // Stored as the enum's integer value; GetWeeklyMonthlyConfig casts it back without
            // checking that it is a defined member.
            _systemcleanHelper.SetWeeklyMonthlyConfig((int)trigger);
            SendPipeUpdateAutoClean();
        }

        public TriggerConfigure GetWeeklyMonthlyConfig()
        {
            return (TriggerConfigure)_systemcleanHelper.GetWeeklyMonthlyConfig();
        }

        public void SetWeeklyDayOnOff(WeekDayEnum day, bool isOn)
        {
            _systemcleanHelper.SetWeeklyDayOnOff(day, isOn);
            SendPipeUpdateAutoClean();
        }

        public bool GetWeeklyDayOnOff(WeekDayEnum day)
        {
            return _systemcleanHelper.GetWeeklyDayOnOff(day);
        }

        public void SetWeeklyRecurValue(int recurWeek)
        {
            _systemcleanHelper.SetWeeklyRecurValue(recurWeek);
            SendPipeUpdateAutoClean();
        }

        public int GetWeeklyRecurValue()
        {
            return _systemcleanHelper.GetWeeklyRecurValue();
        }

        public void SetMonthlyValue(int month, int nthDay)
        {
            _systemcleanHelper.SetMonthlyValue(month, nthDay);
            SendPipeUpdateAutoClean();
        }

        public int[] GetMonthlyValue()
        {
            return _systemcleanHelper.GetMonthlyValue();
        }

        #endregion

        private void InitializePipe()
        {
            if (_pipeClient == null)
            {
                // Pipe names end in the current Windows session id, so each session gets its own
                // names; this client targets the DesktopApp pipe and is shared by every
                // SendPipeToOptimizerHelperAsync call.
                _pipeClient = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.DesktopApp" + Process.GetCurrentProcess().SessionId);
            }

            if (_pipeServer == null)
            {
                // Server for messages coming back to the UI; each message received is passed to
                // ReceiveMsg.
                _pipeServer = new PipeServerV3("IXVEVO.Omen.SystemOptimizer.UI" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
                _pipeServer.StartServer();
            }
        }

        /// <summary>
        /// Polls IsServerExist up to 30 times, 1 s apart. For example, a server first seen on the
        /// 3rd check logs count = 3 and the send happens after about 2 s. If the server never
        /// appears, the 30th failed check also waits, so the method gives up after about 30 s and
        /// the message is dropped.
        /// </summary>
        private async Task SendPipeToOptimizerHelperAsync(ServiceOperator command, object obj = null)
        {
            int retry = 30;
            int delay = 1000;
            int count = 0;

            while (count++ < retry)
            {
                if (!_pipeClient.IsServerExist())
                {
                    await Task.Delay(delay);
                }
                else
                {
                    this.LogInfo($"SystemOptimizer Model SendPipeToBGAsync Connected: count = {count}");
                    break;
                }
                if (count == retry)
                {
                    this.LogError($"SystemOptimizer Model SendPipeToBGAsync _pipeClient server not exist");
                    return;
                }
            }

            // A null payload is sent as an empty string, so SendParameter is never null.
            var Msg = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty
            };
            await _pipeClient.SendMsgAsync(Msg);
            this.LogInfo($"SystemOptimizer Model SendPipeToBGAsync _pipeClient sendMsg {command}");

        }

        private async Task SendPipeToBGAsync(ServiceOperator command, object obj = null)
        {
            int retry = 30;
            int delay = 1000;
            int count = 0;

            // Creates a new client to the BG pipe on each call, unlike the shared _pipeClient used
            // for the helper; the retry loop below works the same way.
            var pipeClient = new PipeClientV3("IXVEVO.Omen.SystemOptimizer.BG" + Process.GetCurrentProcess().SessionId);

            while (count++ < retry)
            {
                if (!pipeClient.IsServerExist())
                {
                    await Task.Delay(delay);
                }
                else
                {
                    this.LogInfo($"SystemOptimizer Model SendPipeToBGAsync Connected: count = {count}");
                    break;
                }
                if (count == retry)
                {
                    this.LogError($"SystemOptimizer Model SendPipeToBGAsync _pipeClient server not exist");
                    return;
                }
            }

            var Msg = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty
            };
            await pipeClient.SendMsgAsync(Msg);
            this.LogInfo($"SystemOptimizer Model SendPipeToBGAsync _pipeClient sendMsg {command}");

        }

        private void ReceiveMsg(object obj)
        {
            // The cast throws InvalidCastException for anything that is not a PerseusRevMsg.
            SystemOptimizerEvent<PerseusRevMsg>.Instance.Publish((PerseusRevMsg)obj);
        }

        /// <summary>
        /// Explicit interface implementation, so this method can be called only through an
        /// ISystemOptimizerModel reference.
        /// </summary>
        void ISystemOptimizerModel.SendPipeToBG(ServiceOperator command, object obj)
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToBGAsync(command, obj);
            });
        }

        void ISystemOptimizerModel.SendPipeToOptimizerHelper(ServiceOperator command, object obj)
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(command, obj);
            });
        }

        public DateTime? GetNextCleanTime()
        {
            return _systemcleanHelper.GetNextAutoCleanTime();
        }

        /// <summary>
        /// The message carries no settings, only the command and an empty-string parameter.
        /// </summary>
        private void SendPipeUpdateAutoClean()
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.UpdateAutoCleanSetting);
            });
        }

        private void SentPipeToQueryBoosterStatus()
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToOptimizerHelperAsync(ServiceOperator.QueryBoosterStatus);
            });
        }

        /// <summary>
        /// Builds a snapshot read from storage at call time: the notification flag plus the profile
        /// lists of the four booster categories. It is static, so it depends only on the shared
        /// storage and not on any instance.
        /// </summary>
        public static BoosterSettings GetCurrentBoosterSetting()
        {
            var currentBoosterSetting = new BoosterSettings
            {
                IsNotificationOn = _gameboosterHelper.GetBoostingNotificationValue(),
                BoosterItems = new Dictionary<GameBoosterCategory, List<string>>()
                {
                    {GameBoosterCategory.SYSTEM, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.SYSTEM)},
                    {GameBoosterCategory.PROCESSES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.PROCESSES)},
                    {GameBoosterCategory.BASIC_WINDOWS_SERVICES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.BASIC_WINDOWS_SERVICES)},
                    {GameBoosterCategory.ADVANCED_SERVICES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.ADVANCED_SERVICES)}
                },
            };

            return currentBoosterSetting;
        }

        public static CleanerSettings GetCurrentCleanerSetting()
        {
            // Follows the same pattern for the cleaner: on/off flags, the last and next clean
            // times, the next scan time and the profile lists of the three cleaner categories, all
            // read at call time.
            var currentCleanerSetting = new CleanerSettings
            {
                IsCleanScheduleOn = _systemcleanHelper.GetSchedulerOnOf(),
                IsAutoCleanOn = _systemcleanHelper.GetAutoCleanOnOf(),
                IsNotificationOn = _systemcleanHelper.GetNotificationOnOff(),
                LastCleanTime = _systemcleanHelper.GetLastCleanTime(),
                NextCleanTime = _systemcleanHelper.GetNextAutoCleanTime(),
                NextAutoScanTime = _systemcleanHelper.GetNextAutoScanTime(),
                IsAutoScanFlowOn = _systemcleanHelper.GetAutoScanFlowOnOff(),
                CleanerItems = new Dictionary<SystemCleanerCategory, List<string>>()
                {
                    {SystemCleanerCategory.SYSTEM_CLEAN_UP, _systemcleanHelper.GetProfileSettings(SystemCleanerCategory.SYSTEM_CLEAN_UP)},
                    {SystemCleanerCategory.SYSTEM_TWEAKS, _systemcleanHelper.GetProfileSettings(SystemCleanerCategory.SYSTEM_TWEAKS)},
                    {SystemCleanerCategory.DISK_DEFRAGMENT, _systemcleanHelper.GetProfileSettings(SystemCleanerCategory.DISK_DEFRAGMENT)}
                },
            };

            return currentCleanerSetting;
        }
    }
}
