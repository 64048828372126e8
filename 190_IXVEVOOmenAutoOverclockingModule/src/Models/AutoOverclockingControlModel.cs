/*
 * Manages CPU overclocking presets, benchmark history and hardware tuning, keeping its state in
 * the current user's registry and handing hardware access to an overclocking helper obtained
 * through IsIntelOCSupport. The constructor sets the order: it resolves the GUI view, obtains the
 * helper (stopping there if that call reports a value above zero), wires the benchmark worker,
 * loads defaults, saved presets and the current profile, and then re-applies or reconciles that
 * profile with hardware. Presets live in a queue of at most five that mirrors registry slots
 * P0..P4, and slot P-1 holds a profile kept outside the queue. Benchmark scores form a rolling
 * list of five that mirrors the Result{n} values. Most async helper calls are blocked on
 * synchronously, and the analytics methods at the end mostly report only when overclocking is
 * supported.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;

using Microsoft.Win32;

using Prism.Events;

using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

#endregion Imports

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    /// <summary>
    /// The main model for the auto overclocking control.
    /// </summary>
    public class AutoOverclockingControlModel : IAutoOverclockingControlModel
    {
        #region Members

        /// <summary>
        /// Backing store for LineChartItems, created on first access. The add paths trim it to
        /// maxProfileCapacity entries.
        /// </summary>
        private ObservableCollection<BenchmarkResult> lstBenchmark;
        /// <summary>
        /// First byte of the WMI memory data, captured the first time GetMemoryServiceFromWMI finds
        /// support. It stays 0 until then.
        /// </summary>
        private int _currentWmiXmpProfileIndex;
        /// <summary>
        /// Core ratio, cache ratio and voltage offset controls. The constructor's placeholders are
        /// replaced by service values in InitialDefaultDatas. GetDefaultProfile reads their
        /// DefaultValue and the constructor reads their ActiveValue.
        /// </summary>
        private Dictionary<CONTROL_ID, IntelOCControl> _defauleFiles;
        /// <summary>
        /// Maps the eighteen per-active-core ratio controls to labels. GetActiveCores indexes its
        /// key list by position, and GetOCActiveCores caps the last core group at its count.
        /// </summary>
        private Dictionary<CONTROL_ID, string> ActiveCoreDictionary;
        /// <summary>
        /// Active-core slider groups, built in the constructor only when overclocking is supported.
        /// SetProfileToHardware walks them to add one ratio entry per active-core control.
        /// </summary>
        private List<ActiveCoreSliderGroup> ocActiveCoreDefData;
        /// <summary>
        /// Readonly and assigned only after the constructor passes its early return, so it stays
        /// false when the helper check fails. SetProfileToHardware and most analytics methods test
        /// it first.
        /// </summary>
        private readonly bool IsOverclockSupported;
        /// <summary>
        /// Device types for which SetUndervoltingToHW reads the current voltage offset and pauses
        /// before a BIOS undervolt write.
        /// </summary>
        private readonly List<DeviceType> _biosUVS4IssuePlatforms;
        /// <summary>
        /// Runs the benchmark off the calling thread. It is created in every case, but its handlers
        /// are attached only past the constructor's early return.
        /// </summary>
        private readonly BackgroundWorker bkWork;

        /// <summary>
        /// Null until TutorialVisited is first read or set. After that the cached value is used
        /// instead of the registry.
        /// </summary>
        private bool? _tutorialVisited;

        /// <summary>
        /// Capacity shared by the preset queue (slots P0..P4) and the benchmark history
        /// (Result0..Result4).
        /// </summary>
        internal const int maxProfileCapacity = 5;
        /// <summary>
        /// Registry subkey under the module key that holds one subkey per preset slot.
        /// </summary>
        internal const string AutoOverclockingProfilePath = @"Profiles";
        /// <summary>
        /// Prefix of each slot subkey name. The slot index is appended, giving P0 to P4, and P-1
        /// for the profile kept outside the queue.
        /// </summary>
        internal const string keyProfile = "P";
        /// <summary>
        /// Value names inside a slot subkey. Numeric fields are stored as strings and parsed back
        /// with the module's math culture in ReadProfileFromRegistry.
        /// </summary>
        internal const string keyName = "ProfileName";
        internal const string keyCoreMultiplier = "CoreMultiplier";
        internal const string keyCacheRatio = "CacheRatio";
        internal const string keyCoreVoltage = "CoreVoltage";
        internal const string keyCoreVoltageOffset = "CoreVoltageOffset";
        /// <summary>
        /// Category holds the preset type as a DWord. Activated holds 1 or 0 for whether the slot
        /// is the current profile.
        /// </summary>
        internal const string keyCategory = "Category";
        internal const string keyActivated = "Activated";
        internal const string keyDate = "Date";

        /// <summary>
        /// Extra slot values written only for presets that carry per-core groups. They are deleted
        /// again when a slot is written with a preset type below 2.
        /// </summary>
        private const string REG_KEY_XTUSCORE = "XTUScore";
        private const string REG_KEY_BIGCORES = "BigCores";
        private const string REG_KEY_SMALLCORES = "SmallCores";
        private const string keyLastPowerPerCent = "LastPowerPerCent";

        /// <summary>
        /// Preset queue in slot order: the item at position n is stored in registry slot Pn. Every
        /// method that changes the queue therefore rewrites the affected slots.
        /// </summary>
        private Queue<AutoOverclockingPreset> _profileQueue;
        /// <summary>
        /// Lock object held while InitialPresetProfileOperation rebuilds the queue.
        /// </summary>
        internal object _profileQueneOpLock;
        /// <summary>
        /// Profile treated as active. GetCurrentProfile hands out this same reference, and the
        /// apply paths replace it.
        /// </summary>
        private AutoOverclockingPreset _currentProfile;
        /// <summary>
        /// Profile kept outside the queue in slot P-1, such as an intelligent result or a profile
        /// applied without saving. Its Activated flag is cleared when a queued or default profile
        /// takes over.
        /// </summary>
        private AutoOverclockingPreset _cacheProfile;
        /// <summary>
        /// Registry value name for the last optimized date, assigned in the constructor.
        /// </summary>
        private string KeyLastOptimizedDate;
        private AnalyticsHelper _anaHelper;
        /// <summary>
        /// XMP speed list read on the first successful WMI memory check. It is null until then.
        /// </summary>
        private List<int> xmpSpeeds;
        /// <summary>
        /// Assigned through the out parameter of IsIntelOCSupport. Every helper call in this class
        /// depends on that call having run first.
        /// </summary>
        private IIntelOCHelper _intelOCHelper;
        /// <summary>
        /// Cached result of GetOCUVGUIView. It is recomputed only while it equals NONE.
        /// </summary>
        private OCUVGUIView _ocuvGUI;

        #endregion Members

        #region Properties

        /// <summary>
        /// The collection of Intelligent benchmark(s)
        /// </summary>
        public ObservableCollection<BenchmarkResult> LineChartItems
        {
            get
            {
                // Lazily creates the collection so bindings and the benchmark code get an empty
                // list rather than null.
                if (lstBenchmark == null)
                {
                    lstBenchmark = new ObservableCollection<BenchmarkResult>();
                }
                return lstBenchmark;
            }
        }
        /// <summary>
        /// The default control values of core/cache ratio multiplier(s) 
        /// </summary>
        public Dictionary<CONTROL_ID, IntelOCControl> DefauleFiles
        {
            get
            {
                return _defauleFiles;
            }
        }

        /// <summary>
        /// True only when InitialCurrentProfile consumed an intelligent result file during
        /// construction. GetNewAutoOCData returns nothing otherwise.
        /// </summary>
        public bool IntelligentResult { get; set; }

        #endregion Properties

        #region Constructor&Destructor
        /// <summary>
        /// The constructor of <see cref="AutoOverclockingControlModel" />.
        /// </summary>
        public AutoOverclockingControlModel()
        {
            // Placeholder controls, so lookups by these three ids do not fail before
            // InitialDefaultDatas replaces them with service values.
            this._defauleFiles = new Dictionary<CONTROL_ID, IntelOCControl>()
            {
                {CONTROL_ID.PROCESSOR_CORE_RATIO, new IntelOCControl()},
                {CONTROL_ID.PROCESSOR_CACHE_RATIO, new IntelOCControl()},
                {CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET, new IntelOCControl()}
            };

            this.ActiveCoreDictionary = new Dictionary<CONTROL_ID, string>
            {
                { CONTROL_ID.CORE_RATIO_01 , "1 Active Cores"},
                { CONTROL_ID.CORE_RATIO_02 , "2 Active Cores"},
                { CONTROL_ID.CORE_RATIO_03 , "3 Active Cores"},
                { CONTROL_ID.CORE_RATIO_04 , "4 Active Cores"},
                { CONTROL_ID.CORE_RATIO_05 , "5 Active Cores"},
                { CONTROL_ID.CORE_RATIO_06 , "6 Active Cores"},
                { CONTROL_ID.CORE_RATIO_07 , "7 Active Cores"},
                { CONTROL_ID.CORE_RATIO_08 , "8 Active Cores"},
                { CONTROL_ID.CORE_RATIO_09 , "9 Active Cores"},
                { CONTROL_ID.CORE_RATIO_10 , "10 Active Cores"},
                { CONTROL_ID.CORE_RATIO_11 , "11 Active Cores"},
                { CONTROL_ID.CORE_RATIO_12 , "12 Active Cores"},
                { CONTROL_ID.CORE_RATIO_13 , "13 Active Cores"},
                { CONTROL_ID.CORE_RATIO_14 , "14 Active Cores"},
                { CONTROL_ID.CORE_RATIO_15 , "15 Active Cores"},
                { CONTROL_ID.CORE_RATIO_16 , "16 Active Cores"},
                { CONTROL_ID.CORE_RATIO_17 , "17 Active Cores"},
                { CONTROL_ID.CORE_RATIO_18 , "18 Active Cores"}
            };

            _biosUVS4IssuePlatforms = new List<DeviceType> { DeviceType._4BE1,
                DeviceType._4BD7, DeviceType._4BDC, DeviceType._8C2E};

            this.bkWork = new System.ComponentModel.BackgroundWorker();
            this._profileQueneOpLock = new object();
            this.KeyLastOptimizedDate = "LastOptimizedDate";
            this._anaHelper = new AnalyticsHelper();
            // The view is resolved before the helper check because IsIntelOCSupport takes it as
            // input and also assigns _intelOCHelper.
            var ocEngine = this.GetOCUVGUIView();
            // A result above zero ends construction here. Handlers, defaults, presets and the
            // current profile stay unset, and IsOverclockSupported remains false.
            if (this.IsIntelOCSupport(ocEngine) > 0)
            {
                return;
            }

            this.bkWork.WorkerReportsProgress = true;
            this.bkWork.WorkerSupportsCancellation = true;

            this.bkWork.DoWork += this.BkWork_DoWork;
            this.bkWork.ProgressChanged += this.BkWork_ProgressChanged;
            this.bkWork.RunWorkerCompleted += this.BkWork_RunWorkerCompleted;

            this.IsOverclockSupported = DeviceModel.ThisCPUSupportedOC;

            // First-launch cleanup runs, then the defaults are read from the service. The defaults
            // must exist before InitialCurrentProfile, whose starting profile comes from
            // GetDefaultProfile reading DefauleFiles.
            this.InitialFirstLaunch();
            this.InitialDefaultDatas();

            // The queue is loaded before the current profile is chosen, because
            // InitialCurrentProfile scans it for an item flagged current.
            this.InitialPresetProfileOperation();
            this.IntelligentResult = this.InitialCurrentProfile();

            if (this.IsOverclockSupported)
            {
                // This list is built only here, so SetProfileToHardware, which iterates it, can
                // reach it only when IsOverclockSupported is true.
                this.ocActiveCoreDefData = GetOCActiveCores();
                var tmpcurrP = this.GetCurrentProfile();
                // Reconciles the restored profile with hardware. A custom profile takes its values
                // from the live controls, while the other types listed below are pushed to
                // hardware.
                switch (tmpcurrP.PresetType)
                {
                    case AutoOverclockingPresetType.Custom:
                        // ActiveValue is the value now in effect. The voltage offset is divided by
                        // 1000, the reverse of the ×1000 in SetProfileToHardware, so an active -50
                        // becomes -0.05.
                        var coreRatioVal = this.DefauleFiles[CONTROL_ID.PROCESSOR_CORE_RATIO].ActiveValue;
                        var cacheRatioVal = this.DefauleFiles[CONTROL_ID.PROCESSOR_CACHE_RATIO].ActiveValue;
                        var uvValue = (decimal)this.DefauleFiles[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].ActiveValue / 1000;
                        // Only the CPU overclock view overwrites the profile fields. Under the
                        // BIOS views the stored custom values are kept.
                        if (ocEngine == OCUVGUIView.CPUOC)
                        {
                            if (tmpcurrP.CoreMultiplier != (double)coreRatioVal)
                            {
                                tmpcurrP.CoreMultiplier = (double)coreRatioVal;
                            }

                            if (tmpcurrP.CacheRatio != (double)cacheRatioVal)
                            {
                                tmpcurrP.CacheRatio = (double)cacheRatioVal;
                            }

                            if (tmpcurrP.CoreVoltage != (double)uvValue)
                            {
                                tmpcurrP.CoreVoltage = (double)uvValue;
                            }
                        }

                        break;
                    default:
                        // Only preset types numbered 2 to 4 are re-applied to hardware here. Other
                        // non-custom types are left alone.
                        if ((int)tmpcurrP.PresetType >= 2 && (int)tmpcurrP.PresetType <= 4)
                        {
                            this.SetProfileToHardware(tmpcurrP);
                        }
                        break;
                }

                // Types above 2 are reported as 2, so a type 4 preset is recorded as mode 2
                // together with its multiplier and voltage.
                var modeNum = (int)tmpcurrP.PresetType;
                if (modeNum > 2)
                {
                    modeNum = 2;
                }
                SystemInfoHelper.SetAdvSystemVitalInfo("AutoOverclocking", modeNum,
                    tmpcurrP.CoreMultiplier, tmpcurrP.CoreVoltage);
            }
        }

        #endregion Constructor&Destructor

        #region Methods
        #region Override
        #endregion Override
        #region Public

        /// <summary>
        /// Handles the RunWorkerCompleted event of the BkWork control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void BkWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled is true when DoWork set e.Cancel after seeing a pending cancellation. The
            // helper's benchmark run is then stopped and nothing is recorded.
            if (e.Cancelled)
            {
                Task.Run(async () =>
                {
                    await _intelOCHelper.IntelStopBenchmarkRun();
                }).Wait();
            }
            else
            {
                // Blocks the completion handler until the helper returns the final score and
                // timestamp.
                var t0 = Task.Run(async () => { return await _intelOCHelper.IntelRetrieveBenchmarkData(); });
                t0.Wait();
                var tmp = new BenchmarkResult((double)t0.Result.BenchmarkScore, t0.Result.Timestamp);
                // A zero or negative score is dropped before publishing, so subscribers and the
                // stored history receive only positive results.
                if (tmp.BenchmarkScore <= 0)
                {
                    this.LogTrace("BkWork_RunWorkerCompleted: benchmark score incorrect value zero! Don't save it!", nameof(BkWork_RunWorkerCompleted));
                    return;
                }

                // Subscribers receive the BenchmarkResult itself as the event data.
                OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Publish(
                            new OCEvtStruct() { ocEvtEnum = BenchmarkEnum.BenchmarkComplete, ocEvtData = tmp });
                // Rolling window: with five results held, the oldest is removed before the new one
                // is appended. All entries are then rewritten to the registry.
                if (this.LineChartItems.Count == maxProfileCapacity)
                {
                    this.LineChartItems.RemoveAt(0);
                }
                this.LineChartItems.Add(tmp);
                this.WriteBenchmarkResultToRegistry();
            }
        }

        #region Benchmark Background Worker
        private void BkWork_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards each percentage passed to ReportProgress in DoWork as a progress event.
            OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Publish(
                    new OCEvtStruct() { ocEvtEnum = BenchmarkEnum.BenchmarkProgressChange, ocEvtData = e.ProgressPercentage });
        }

        private void BkWork_DoWork(object sender, DoWorkEventArgs e)
        {
            // Starts the helper's benchmark, then polls its completion percentage once a second
            // until it reaches 100, checking for cancellation before each poll.
            BackgroundWorker worker = sender as BackgroundWorker;
            Task.Run(async () =>
            {
                await _intelOCHelper.IntelStartBenchmarkRun();
            }).Wait();

            // The reported progress never drops below 2: a poll of 1.5 still reports 2, while 37.8
            // is truncated to 37.
            int computeProgresstoUI = 2;
            Task<decimal> t0;

            do
            {
                Thread.Sleep(1000);
                // Cancellation is seen only at one-second ticks. Returning with e.Cancel set makes
                // RunWorkerCompleted stop the run instead of reading results.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                t0 = Task.Run(async () => { return await _intelOCHelper.IntelPollingBenchmarkPercentage(); });
                t0.Wait();
                if (t0.Result > 2)
                {
                    computeProgresstoUI = (int)t0.Result;
                }
                worker.ReportProgress(computeProgresstoUI);
            } while (t0.Result < 100);
        }

        public bool StartBenchmarkBackgroundWorker()
        {
            // Returns false without starting anything when a run is already in progress.
            var isRun = false;
            if (this.bkWork != null)
            {
                if (!this.bkWork.IsBusy)
                {
                    this.bkWork.RunWorkerAsync();
                    isRun = true;
                }
            }
            return isRun;
        }

        public void CancelBenchmarkBackgroundWorker()
        {
            if (bkWork != null)
            {
                // Only requests cancellation. DoWork notices it on its next tick, and
                // RunWorkerCompleted then stops the helper's run.
                this.bkWork.CancelAsync();
                this.LogInfo("AutoOC: Cancel benchmark background worker", nameof(this.CancelBenchmarkBackgroundWorker));
            }
        }
        #endregion
        internal object ProcOCRegistryValues(string regKey, object setValue = null, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            // Dual-purpose accessor on the module key, which is created when missing. With a
            // non-null setValue it writes that value with valueKind and returns it; with null it
            // reads regKey and returns the stored value or null.
            RegistryKey writeData = Registry.CurrentUser.OpenSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true);
            if (writeData == null)
            {
                // Key doesn't exist; create it.
                writeData = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true);
            }

            object setReturn = setValue;
            if (setReturn != null)
            {
                writeData.SetValue(regKey, setValue, valueKind);
            }
            else
            {
                setReturn = writeData.GetValue(regKey);
            }
            // The key is closed before the value is returned, so each call opens the key afresh.
            writeData.Close();
            writeData.Dispose();
            return setReturn;
        }

        public void ReadBenchmarkResultFromRegistry()
        {
            // Appends rather than replaces, so callers clear LineChartItems first when they want a
            // fresh copy. A slot is loaded only when both its score and its timestamp exist.
            for (int iLabel = 0; iLabel < maxProfileCapacity; iLabel++)
            {
                object tmpScore = this.ProcOCRegistryValues(string.Format("{0}{1}{2}", "Result", iLabel, "_Score"));
                object tmpTimeStamp = this.ProcOCRegistryValues(string.Format("{0}{1}{2}", "Result", iLabel, "_TimeStamp"));
                if (tmpScore != null && tmpTimeStamp != null)
                {
                    BenchmarkResult cacheRet = new BenchmarkResult(Convert.ToDouble(tmpScore), Convert.ToInt64(tmpTimeStamp));
                    this.LineChartItems.Add(cacheRet);
                }
            }
        }
        /// <summary>
        /// Writes the benchmark result to registry.
        /// </summary>
        private void WriteBenchmarkResultToRegistry()
        {
            // Clears all five Result slots before rewriting. The stored entries therefore stay
            // packed from Result0 and match the list order.
            var writeReg = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock");

            for (int iLabel = 0; iLabel < maxProfileCapacity; iLabel++)
            {
                // "Result" + index + "_Score"
                if (writeReg.GetValue(string.Format("{0}{1}{2}", "Result", iLabel, "_Score")) != null)
                {
                    // The timestamp is deleted together with its score, since the two are written
                    // as a pair.
                    writeReg.DeleteValue(string.Format("{0}{1}{2}", "Result", iLabel, "_Score"));
                    writeReg.DeleteValue(string.Format("{0}{1}{2}", "Result", iLabel, "_TimeStamp"));
                }
            }
            writeReg.Close();
            writeReg.Dispose();

            // Each score is written as a DWord, so the double is stored as an integer and read
            // back as that whole number.
            for (int iLabel = 0; iLabel < this.LineChartItems.Count; iLabel++)
            {
                this.ProcOCRegistryValues(string.Format("{0}{1}{2}", "Result", iLabel, "_Score"), this.LineChartItems[iLabel].BenchmarkScore, RegistryValueKind.DWord);
                this.ProcOCRegistryValues(string.Format("{0}{1}{2}", "Result", iLabel, "_TimeStamp"), this.LineChartItems[iLabel].TimeStamp, RegistryValueKind.QWord);
            }
        }

        /// <summary>
        /// Gets the control value from the OMEN Cap Service.
        /// </summary>
        /// <param name="crlID">The control ID.</param>
        /// <returns>the control data</returns>
        public IntelOCControl GetControlValueFromOmenCapService(CONTROL_ID crlID)
        {
            // Captures the exception message inside the task so the mismatch log below can include
            // it.
            var errMsg = string.Empty;
            var t0 = Task.Run(async () =>
            {
                try
                {
                    var tmpList = await _intelOCHelper.GetOCControlValue(crlID);
                    // A null list maps to Id 9999 and an exception maps to its HResult. Callers
                    // detect failure by the returned Id differing from the requested control id.
                    if (tmpList == null)
                    {
                        return new IntelOCControl { Id = 9999 };
                    }

                    // Takes the first control. An empty list throws here and is turned into the
                    // HResult placeholder by the catch.
                    return tmpList.First();
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"GetControlValueFromOmenCapService: failed to get XTUGetControl - {e.Message}");
                    return new IntelOCControl { Id = (uint)e.HResult };
                }
            });
            t0.Wait();
            // Failures are logged and reported, but the placeholder control is still returned.
            // GetMemoryServiceFromXTU, for one, checks its Id.
            if ((uint)crlID != t0.Result.Id)
            {
                var payload = $"{crlID}:{t0.Result.Id.ToString()}:{errMsg}";
                // Auto Overclocking Module Result Error
                this.LogError(String.Format("Auto Overclocking Module {0} {1}", "GetControlValueFromOmenCapService Error", payload), nameof(this.GetControlValueFromOmenCapService));
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"GetControlValueFromOmenCapService Error: {payload}");
            }

            return t0.Result;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [tutorial visited].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tutorial visited]; otherwise, <c>false</c>.
        /// </value>
        public bool TutorialVisited
        {
            get
            {
                // Reads the registry at most once per instance. A missing value casts to null and
                // counts as not visited, and a read error is logged and treated as false.
                if (!_tutorialVisited.HasValue)
                {
                    try
                    {
                        using(var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                        {
                            _tutorialVisited = (int?)regKey.GetValue(nameof(TutorialVisited)) == 1;
                        }
                    }
                    catch
                    {
                        this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(TutorialVisited)} => failed to get {nameof(TutorialVisited)}", nameof(TutorialVisited));
                        _tutorialVisited = false;
                    }
                }

                return _tutorialVisited.Value;
            }
            set
            {
                // The cache is updated before the write, so a failed registry write still changes
                // the value seen for the rest of the session.
                _tutorialVisited = value;
                try
                {
                    using (var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                    {
                        // The bool is stored as a DWord of 1 or 0, matching the == 1 test in the
                        // getter.
                        regKey.SetValue(nameof(TutorialVisited), _tutorialVisited, RegistryValueKind.DWord);
                    }
                }
                catch
                {
                    this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(TutorialVisited)} => failed to set {nameof(TutorialVisited)}", nameof(TutorialVisited));
                }
            }
        }

        /// <summary>
        /// Adds the profile.
        /// </summary>
        /// <param name="addProfile">The add profile.</param>
        /// <returns></returns>
        public bool AddProfile(AutoOverclockingPreset addProfile)
        {
            // A full queue drops its oldest preset. For example, with five saved presets the one
            // in P0 goes and the rest shift down a slot.
            if (this._profileQueue.Count() == maxProfileCapacity)
            {
                this._profileQueue.Dequeue();
            }

            // A fresh id replaces any id the caller set. The id is how later delete, rename and
            // apply calls find this preset.
            addProfile.UniqueId = Guid.NewGuid();
            this._profileQueue.Enqueue(addProfile);
            // Every slot is rewritten from position 0, so registry slot numbers follow the shifted
            // queue order.
            int cnt = 0;
            foreach (var item in this._profileQueue)
            {
                this.WriteProfileToRegistry(item, cnt++);
            }

            // The saved preset supersedes the out-of-queue profile, so only the Activated flag in
            // P-1 is cleared.
            if (this._cacheProfile != null)
            {
                this._cacheProfile.IsCurrent = false;
                this.WriteProfileToRegistry(this._cacheProfile, -1, true);
            }

            // Returns true in every case. Slot write failures are only logged inside
            // WriteProfileToRegistry.
            return true;
        }

        /// <summary>
        /// Deletes the profile.
        /// </summary>
        /// <param name="deleteProfile">The delete profile.</param>
        /// <returns></returns>
        public bool DeleteProfile(AutoOverclockingPreset deleteProfile)
        {
            // Rebuilds the queue from a copy, skipping the matching id and rewriting the survivors
            // to consecutive slots. Deleting the second of three presets rewrites P0 and P1 and
            // then removes P2 to P4.
            var queueBackup = this._profileQueue.ToArray();
            this._profileQueue.Clear();

            bool bHit = false;
            int cnt = 0;

            foreach (var item in queueBackup)
            {
                if (deleteProfile.UniqueId == item.UniqueId)
                {
                    bHit = true;
                    // If the deleted preset was active, it is written in full to P-1, so the
                    // settings still in effect stay stored as the out-of-queue profile.
                    if (deleteProfile.IsCurrent)
                    {
                        WriteProfileToRegistry(deleteProfile, -1);
                        this.LogInfo(string.Format("Save Deleted data {0}", deleteProfile.CoreMultiplier), nameof(this.DeleteProfile));
                    }
                    continue;
                }

                this._profileQueue.Enqueue(item);
                this.WriteProfileToRegistry(item, cnt++);
            }

            this.DeleteNonUsingProfilesInRegistry();
            // False when no queued preset had the given id. The remaining slots are rewritten
            // either way.
            return bHit;
        }

        /// <summary>
        /// Applies the profile.
        /// </summary>
        /// <param name="applyProfile">The apply profile.</param>
        /// <returns></returns>
        public bool ApplyProfile(AutoOverclockingPreset applyProfile)
        {
            int cnt = 0;

            // Auto overclocking is started for intelligent presets and stopped otherwise.
            // ManageAutoOC is async void, so this method does not wait for the helper process.
            var isAutoOn = applyProfile.PresetType == AutoOverclockingPresetType.Intelligent;
            ManageAutoOC(isAutoOn);

            try
            {
                // Marks the matching preset current and the previously current one not, writing
                // only Activated for those slots. cnt tracks each item's slot number.
                foreach (var item in this._profileQueue)
                {
                    // No match is taken when the argument is already flagged current. In that case
                    // _currentProfile is not replaced here.
                    if (item.UniqueId == applyProfile.UniqueId && !applyProfile.IsCurrent)
                    {
                        item.IsCurrent = true;
                        WriteProfileToRegistry(item, cnt, true);
                        this._currentProfile = item;
                    }
                    else if (item.IsCurrent)
                    {
                        item.IsCurrent = false;
                        WriteProfileToRegistry(item, cnt, true);
                    }
                    cnt++;
                }

                if (this._cacheProfile != null)
                {
                    this._cacheProfile.IsCurrent = false;
                    this.WriteProfileToRegistry(this._cacheProfile, -1, true);
                }

                // Applies _currentProfile, so when no queued item was selected above, the existing
                // current profile is written to hardware.
                return this.SetProfileToHardware(this._currentProfile);
            }
            catch
            {
                // Any exception, including one from the hardware write, is logged and reported as
                // false.
                this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(RenameProfile)} => no data in {keyProfile}{cnt}", nameof(this.ApplyProfile));
                return false;
            }
        }

        public bool ApplyProfile_WithoutSaveToPreset(AutoOverclockingPreset applyProfile)
        {
            // Applies a profile without queuing it. The profile becomes both the current and the
            // P-1 profile, every queued slot is marked inactive, and P-1 is written in full before
            // the hardware write.
            int cnt = 0;

            var isAutoOn = applyProfile.PresetType == AutoOverclockingPresetType.Intelligent;
            ManageAutoOC(isAutoOn);

            this._currentProfile = applyProfile;
            this._cacheProfile = applyProfile;

            foreach (var item in this._profileQueue)
            {
                item.IsCurrent = false;
                WriteProfileToRegistry(item, cnt, true);
                cnt++;
            }

            this.WriteProfileToRegistry(this._currentProfile, -1);

            return this.SetProfileToHardware(this._currentProfile);
        }

        /// <summary>
        /// Applies the default profile.
        /// </summary>
        /// <returns></returns>
        public bool ApplyDefaultProfile()
        {
            // Stopping auto overclocking also triggers SetDefaultPL1 once the stop command has
            // been launched.
            this.ManageAutoOC(false);

            try
            {
                // Built from the DefaultValue fields of DefauleFiles.
                this._currentProfile = GetDefaultProfile();
                if (this._currentProfile != null)
                {
                    bool isSuccess = this.SetProfileToHardware(this._currentProfile, true);
                    // If a P-1 profile exists, its Activated flag is cleared. Otherwise P-1's
                    // Activated flag is written from the new default profile's IsCurrent.
                    if (this._cacheProfile != null)
                    {
                        this._cacheProfile.IsCurrent = false;
                        this.WriteProfileToRegistry(this._cacheProfile, -1, true);
                    }
                    else
                    {
                        this.WriteProfileToRegistry(this._currentProfile, -1, true);
                    }
                    return isSuccess;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, including the hardware write, is logged and returns false.
                this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(ApplyDefaultProfile)} fail. error={ex.Message.ToString()}", nameof(ApplyDefaultProfile));
                return false;
            }
        }

        /// <summary>
        /// Renames the profile.
        /// </summary>
        /// <param name="renameProfile">The rename profile.</param>
        /// <returns></returns>
        public bool RenameProfile(AutoOverclockingPreset renameProfile)
        {
            int cnt = 0;
            try
            {
                // The queue position equals the registry slot, so the first match updates both the
                // in-memory name and ProfileName in that slot. Returns false when no preset has
                // the id.
                foreach (var item in this._profileQueue)
                {
                    if (item.UniqueId == renameProfile.UniqueId)
                    {
                        item.Name = renameProfile.Name;
                        return this.RenameProfileInRegistry(item.Name, cnt);
                    }
                    cnt++;
                }
                return false;
            }
            catch
            {
                this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(RenameProfile)} => no data in {keyProfile}{cnt}", nameof(this.RenameProfile));
                return false;
            }
        }

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <returns></returns>
        public AutoOverclockingPreset[] GetProfiles()
        {
            // Loads the queue on demand if it was never built, as happens when the constructor
            // returned early.
            if (this._profileQueue == null)
            {
                this.InitialPresetProfileOperation();
            }

            return this._profileQueue.ToArray();
        }

        /// <summary>
        /// Sets the current profile.
        /// </summary>
        /// <param name="currentProfile">The current profile.</param>
        /// <returns></returns>
        public bool SetCurrentProfile(AutoOverclockingPreset currentProfile)
        {
            int cnt = 0;
            try
            {
                // Rewrites Activated for every queued slot: 1 for the matching id and 0 for the
                // rest.
                foreach (var item in this._profileQueue)
                {
                    if (item.UniqueId == currentProfile.UniqueId)
                    {
                        item.IsCurrent = true;
                        this.SetCurrentProfileInRegistry(item.IsCurrent, cnt);
                    }
                    else
                    {
                        item.IsCurrent = false;
                        this.SetCurrentProfileInRegistry(item.IsCurrent, cnt);
                    }
                    cnt++;
                }

                // The argument becomes _currentProfile even when no queued preset matched it.
                this._currentProfile = currentProfile;
                return true;
            }
            catch
            {
                this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(SetCurrentProfile)} => no data in {keyProfile}{cnt}", nameof(this.SetCurrentProfile));
                return false;
            }
        }

        /// <summary>
        /// Gets the current profile.
        /// </summary>
        /// <returns></returns>
        public AutoOverclockingPreset GetCurrentProfile()
        {
            // Returns the shared instance, so changes a caller makes show up in this model.
            // SetNewAutoOCProfile also edits it in place.
            return this._currentProfile;
        }


        #endregion Public

        #region Private
        private void InitialDefaultDatas()
        {
            // The cache and core ratio controls come from the service. When the default settings
            // from OcUtility are available, they replace the service's DefaultValue for both.
            var xtuSetting = OcUtility.GetXTUDefaultSetting();
            IntelOCControl tmpCrlRing = this.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_CACHE_RATIO);
            IntelOCControl tmpCrlRatio = this.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_CORE_RATIO);
            if (xtuSetting != null)
            {
                tmpCrlRing.DefaultValue = (decimal)xtuSetting.CacheRatio;
                tmpCrlRatio.DefaultValue = (decimal)xtuSetting.CoreRatio;
            }

            this.LogInfo("InitialDefaultDatas(), cacheControl.DefaultValue = " + tmpCrlRing.DefaultValue.ToString()
                + ", coreControl.DefaultValue = " + tmpCrlRatio.DefaultValue.ToString(), nameof(InitialDefaultDatas));
            // The core ratio control takes its min and max from the one-active-core control, so
            // consumers of DefauleFiles see the per-core slider range for the core ratio.
            var tmpCrl = this.GetControlValueFromOmenCapService(CONTROL_ID.CORE_RATIO_01);
            this.LogInfo("InitialDefaultDatas(), coreControl.MinPossibleValue = " + tmpCrlRatio.MinPossibleValue.ToString()
                + ", coreControl.MaxPossibleValue = " + tmpCrlRatio.MaxPossibleValue.ToString(), nameof(InitialDefaultDatas));
            this.LogInfo("InitialDefaultDatas(), activeCoreControl.MinPossibleValue = " + tmpCrl.MinPossibleValue.ToString()
                + ", activeCoreControl.MaxPossibleValue = " + tmpCrl.MaxPossibleValue.ToString(), nameof(InitialDefaultDatas));
            tmpCrlRatio.MinPossibleValue = tmpCrl.MinPossibleValue;
            tmpCrlRatio.MaxPossibleValue = tmpCrl.MaxPossibleValue;
            this._defauleFiles[CONTROL_ID.PROCESSOR_CACHE_RATIO] = tmpCrlRing;
            this._defauleFiles[CONTROL_ID.PROCESSOR_CORE_RATIO] = tmpCrlRatio;
            // The voltage offset control is stored as the service returned it, with no default
            // override.
            this._defauleFiles[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET] = this.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);

        }

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <returns></returns>
        public AutoOverclockingPreset GetDefaultProfile()
        {
            // Never returns null. If a DefauleFiles lookup or cast throws, the failure is logged
            // and the profile keeps whatever fields were set before it.
            var tmpProfile = new AutoOverclockingPreset();
            tmpProfile.PresetType = AutoOverclockingPresetType.Default;
            try
            {
                tmpProfile.CoreVoltage = (double)DefauleFiles[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET].DefaultValue;
                tmpProfile.CoreMultiplier = (double)DefauleFiles[CONTROL_ID.PROCESSOR_CORE_RATIO].DefaultValue;
                tmpProfile.CacheRatio = (double)DefauleFiles[CONTROL_ID.PROCESSOR_CACHE_RATIO].DefaultValue;
            }
            catch
            {
                this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(GetDefaultProfile)} => failed to get default profile", nameof(GetDefaultProfile));
            }
            return tmpProfile;
        }

        /// <summary>
        /// Sets the profile to hardware.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns></returns>
        public bool SetProfileToHardware(AutoOverclockingPreset profile, bool isDefault = false)
        {
            // Returns false without touching hardware when overclocking is unsupported. This guard
            // also keeps the loop below from reading ocActiveCoreDefData before it is built.
            if (!IsOverclockSupported)
            {
                return false;
            }
            // Volts are converted back to the control's units. CoreMultiplier 45, CacheRatio 40
            // and CoreVoltage -0.05 become core ratio 45, cache ratio 40 and offset -50.
            Dictionary<CONTROL_ID, decimal> setDicValue = new Dictionary<CONTROL_ID, decimal>() {
                { CONTROL_ID.PROCESSOR_CACHE_RATIO , (decimal)profile.CacheRatio},
                { CONTROL_ID.PROCESSOR_CORE_RATIO , (decimal)profile.CoreMultiplier},
                { CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET , (decimal)profile.CoreVoltage * 1000}};
            // Each per-active-core control also receives the core multiplier. With 14 cores the
            // dictionary holds 3 + 14 = 17 entries.
            foreach (var item in this.ocActiveCoreDefData)
            {
                foreach (var subItem in item.OCActiveCoreCollection)
                {
                    setDicValue.Add(subItem.ActiveCoreID, (decimal)profile.CoreMultiplier);
                }
            }

            this.LogInfo($"SetProfileToHardware(): S Apply Base Value [{setDicValue.Count}]", nameof(this.SetProfileToHardware));
            // Blocks on the helper's write and returns its success flag.
            return Task.Run(async () =>
            {
                var isDefBase = await _intelOCHelper.SetOCControlValue(setDicValue);
                this.LogInfo($"SetProfileToHardware(): A Apply Base Value [{isDefBase}]", nameof(this.SetProfileToHardware));
                return isDefBase;
            }
            ).Result;
        }

        public bool GetMemoryServiceFromXTU(out IntelOCControl xmpControl)
        {
            // Succeeds only when the service returned the memory multiplier control itself rather
            // than an error placeholder.
            xmpControl = GetControlValueFromOmenCapService(CONTROL_ID.MEM_MULTIPLIER);
            return xmpControl.Id == (uint)CONTROL_ID.MEM_MULTIPLIER;
        }

        public bool GetMemoryServiceFromWMI()
        {
            byte[] wmiData;
            var _isSupportWMIMemory = DeviceLibSingletonModel.Instance.CheckMemoryOCByWMI(out wmiData);
            // The speed list and profile index are captured on the first supported call only.
            // Later calls just report support.
            if (_isSupportWMIMemory)
            {
                if (this.xmpSpeeds == null)
                {
                    this.xmpSpeeds = DeviceLibSingletonModel.Instance.GetXMPMemorySpeedData(wmiData);
                    this._currentWmiXmpProfileIndex = wmiData[0];
                }
            }
            return _isSupportWMIMemory;
        }

        public bool SetMemoryToWmi(XMPMode mode)
        {
            bool isSuccess = false;
            byte[] setWMIData = new byte[] { 0, 0, 0, 0 };
            // Turbo selects the {1,0,0,0} buffer and any other mode keeps {0,0,0,0}.
            if (mode == XMPMode.Turbo)
            {
                setWMIData = new byte[] { 1, 0, 0, 0 };
            }

            var tmpWmiRet = Task.Run(async () => await UtilitySingleton.Instance.ExcuteWMICommand(131080, 25, 4, setWMIData, 128, true));
            // Blocks on the WMI task's result. A return code of 0 reboots the system before true
            // is returned.
            if (tmpWmiRet.Result.ReturnCode == 0)
            {
                // success and then reboot
                isSuccess = true;
                UtilitySingleton.Instance.RebootSystem();
            }
            return isSuccess;
        }

        /// <summary>
        /// Get index of current active profile
        /// </summary>
        /// <returns></returns>
        public int GetCurrentWmiXmpProfileIndex()
        {
            return this._currentWmiXmpProfileIndex;
        }

        /// <summary>
        /// use XTU to tune the value
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public async void Tune(UInt32 id, decimal value)
        {
            // Async void, so callers such as SetDefaultPL1 cannot await it or see its result. The
            // id is cast to CONTROL_ID and sent as a single-entry tune request.
            await _intelOCHelper.SetOCControlValueByTune(new Dictionary<CONTROL_ID, decimal>() { { (CONTROL_ID)id, (decimal)value } });
        }

        #endregion

        #region IO

        /// <summary>
        /// Initials the first launch.
        /// </summary>
        private void InitialFirstLaunch()
        {
            using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
            {
                // FirstLaunch defaults to 1 when missing. The first run deletes any leftover toast
                // flag file and then stores 0, so this happens once.
                if (Convert.ToBoolean((int)child.GetValue("FirstLaunch", 1)))
                {
                    var toastFilePath = Path.Combine(CommonConsts.SystemSaveDir, "Toast.flg");
                    if (File.Exists(toastFilePath))
                    {
                        File.Delete(toastFilePath);
                    }
                    child.SetValue("FirstLaunch", false, RegistryValueKind.DWord);
                }
            }
        }
        /// <summary>
        /// Initials the current profile.
        /// </summary>
        private bool InitialCurrentProfile()
        {
            var result = false;
            // Starts from the default profile, so _currentProfile is set even when nothing is
            // flagged current.
            this._currentProfile = GetDefaultProfile();
            var tmpIntelligentData = this.TryGetIntelligentData();
            // A pending intelligent result wins: it becomes the P-1 profile, queued presets are
            // unflagged in memory, the optimized date is recorded and P-1 is written in full. Only
            // this path makes the method return true.
            if (tmpIntelligentData != null)
            {
                this._cacheProfile = tmpIntelligentData;
                if (this._profileQueue != null)
                {
                    foreach (var item in this._profileQueue)
                    {
                        item.IsCurrent = false;
                    }
                }
                this.RecordLastOptimizedDate();
                this.WriteProfileToRegistry(this._cacheProfile, -1);
                this.LogInfo($"{nameof(AutoOverclockingControlModel)}::{nameof(InitialCurrentProfile)} get intelligent data", nameof(InitialCurrentProfile));
                result = true;
            }
            else
            {
                var tmp = GetOCUVGUIView();
                // Under BIOS undervolting the P-1 profile is not loaded, matching the empty queue
                // that InitialPresetProfileOperation leaves in that view.
                if (tmp != OCUVGUIView.BIOSUndervolting)
                {
                    var contP1 = this.ReadProfileFromRegistry(-1);
                    if (contP1 != null)
                    {
                        this._cacheProfile = contP1;
                    }
                    this.LogInfo($"{nameof(AutoOverclockingControlModel)}::{nameof(InitialCurrentProfile)} get -1 data", nameof(InitialCurrentProfile));
                }
            }

            if (this._profileQueue != null)
            {
                // A current queued preset wins, and a copy is used so later edits to
                // _currentProfile do not alter the queued item. After the intelligent branch
                // nothing in the queue is flagged, so this loop finds no match.
                foreach (var item in this._profileQueue)
                {
                    if (item.IsCurrent)
                    {
                        this._currentProfile = new AutoOverclockingPreset()
                        {
                            ActiveNewOCPreset = item.ActiveNewOCPreset,
                            IsAutoOC = item.IsAutoOC,
                            CacheRatio = item.CacheRatio,
                            CoreMultiplier = item.CoreMultiplier,
                            CoreVoltage = item.CoreVoltage,
                            Date = item.Date,
                            IsCurrent = item.IsCurrent,
                            PresetType = item.PresetType,
                            Name = item.Name,
                            UniqueId = item.UniqueId
                        };
                        this.LogInfo($"{nameof(AutoOverclockingControlModel)}::{nameof(InitialCurrentProfile)} get preset data", nameof(InitialCurrentProfile));
                        return result;
                    }
                }
            }

            // Otherwise a current P-1 profile is used directly, and Activated is cleared in all
            // five slots so the registry flags no queued preset as current. Slot keys that did not
            // exist are created empty.
            if (this._cacheProfile != null && this._cacheProfile.IsCurrent)
            {
                this._currentProfile = this._cacheProfile;
                for (int cnt = 0; cnt < maxProfileCapacity; cnt++)
                {
                    using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                    {
                        using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                        {
                            using (var profile = sub.CreateSubKey(String.Format("{0}{1}", AutoOverclockingControlModel.keyProfile, cnt), true))
                            {
                                profile.SetValue(AutoOverclockingControlModel.keyActivated, false, RegistryValueKind.DWord);
                                profile.Close();
                            }
                        }
                    }
                }
                return result;
            }

            // Falls through with the default profile as current.
            this.LogWarn($"{nameof(AutoOverclockingControlModel)}::{nameof(GetCurrentProfile)} => no activated profile", nameof(InitialCurrentProfile));

            return result;
        }

        private AutoOverclockingPreset TryGetIntelligentData()
        {
            AutoOverclockingPreset retP = null;
            if (Directory.Exists(CommonConsts.SystemSaveDir))
            {
                var saveFile = Path.Combine(CommonConsts.SystemSaveDir, "Intelligent.result");
                if (File.Exists(saveFile))
                {
                    try
                    {
                        // read data 
                        var tmpDataObj = Utility.ReadFromBinaryFile<OcObject>(saveFile);
                        // Builds an intelligent preset flagged current, with a new id, the current
                        // timestamp and the untitled name.
                        retP = new AutoOverclockingPreset();
                        retP.IsCurrent = true;
                        retP.PresetType = AutoOverclockingPresetType.Intelligent;
                        // The cache ratio from the file is divided by 1000 only when overclocking
                        // is unsupported. The voltage offset is always divided by 1000, so -80
                        // becomes -0.08.
                        if (!this.IsOverclockSupported)
                        {
                            retP.CacheRatio = (double)tmpDataObj.CacheCoreRatio / 1000;
                        }
                        else
                        {
                            retP.CacheRatio = (double)tmpDataObj.CacheCoreRatio;
                        }
                        retP.CoreMultiplier = (double)tmpDataObj.CpuAcoresRatio;
                        retP.CoreVoltage = (double)tmpDataObj.CoreVoltageOffset / 1000;
                        retP.UniqueId = Guid.NewGuid();
                        retP.Date = GenerateTimestamp();
                        retP.Name = Resources.Text_Untitled_Preset;

                        this.LogInfo($"{nameof(AutoOverclockingControlModel)}::ReadIntelligent Value Success", nameof(TryGetIntelligentData));
                        this.LogInfo($"                              CoreMultiplier : {retP.CoreMultiplier.ToString()}", nameof(TryGetIntelligentData));
                        this.LogInfo($"                              CoreRatio : {retP.CacheRatio.ToString()}", nameof(TryGetIntelligentData));
                        this.LogInfo($"                              CoreVoltage : {retP.CoreVoltage.ToString()}", nameof(TryGetIntelligentData));
                        this.LogInfo($"                              BenchmarkScore : {tmpDataObj.BenchmarkScore.ToString()}", nameof(TryGetIntelligentData));
                        // The file is deleted after a successful read so the result is consumed
                        // once. A read failure leaves it in place and returns null.
                        File.Delete(saveFile);
                        // With the chipset available, a zero score discards the result entirely,
                        // and any other score is added to the stored benchmark history.
                        if (DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel))
                        {
                            if (tmpDataObj.BenchmarkScore == 0)
                            {
                                retP = null;
                            }
                            else
                            {
                                AddBenchmarkScore(tmpDataObj.BenchmarkScore);
                            }
                        }
                    }
                    catch (Exception fileEx)
                    {
                        this.LogError($"{nameof(TryGetIntelligentData)}(), error: {fileEx.Message}", nameof(this.TryGetIntelligentData));
                        retP = null;
                    }
                }
            }
            return retP;
        }
        /// <summary>
        /// Initials the i/o profile operation.
        /// </summary>
        private void InitialPresetProfileOperation()
        {
            // Rebuilds the queue from scratch under the lock. Under BIOS undervolting it stays
            // empty.
            lock (this._profileQueneOpLock)
            {
                bool unified = DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.Intel);
                this._profileQueue = new Queue<AutoOverclockingPreset>(maxProfileCapacity);
                // bios overclocking does NOT hold the preset for future use
                var u = this.GetOCUVGUIView();
                if (u == OCUVGUIView.BIOSUndervolting)
                {
                    return;
                }
                for (int cnt = 0; cnt < maxProfileCapacity; cnt++)
                {
                    // Missing or unreadable slots return null and are skipped, so a gap at P1
                    // moves the P2 preset to queue position 1. The next full rewrite stores it in
                    // P1.
                    var retruned = this.ReadProfileFromRegistry(cnt);
                    if (retruned != null)
                    {
                        // IsAutoOC is overwritten from chipset availability rather than read from
                        // the registry.
                        retruned.IsAutoOC = unified;
                        this._profileQueue.Enqueue(retruned);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the profile from registry.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public AutoOverclockingPreset ReadProfileFromRegistry(int index)
        {
            try
            {
                // CreateSubKey opens or creates each level, so reading an absent slot leaves an
                // empty subkey behind. The missing values then make the parsing below throw, and
                // the method returns null.
                using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                {
                    using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                    {
                        using (var profile = sub.CreateSubKey(keyProfile + index.ToString(), true))
                        {
                            AutoOverclockingPreset returned = new AutoOverclockingPreset();
                            // The id is not stored, so each read gives the preset a new id and ids
                            // do not survive a reload.
                            returned.UniqueId = Guid.NewGuid();
                            returned.Name = (string)profile.GetValue(AutoOverclockingControlModel.keyName);
                            returned.CoreMultiplier = double.Parse((string)profile.GetValue(AutoOverclockingControlModel.keyCoreMultiplier), AutoOverclockingConsts.MathCultureInfo);
                            returned.CacheRatio = double.Parse((string)profile.GetValue(AutoOverclockingControlModel.keyCacheRatio), AutoOverclockingConsts.MathCultureInfo);
                            if (profile.GetValueNames().Contains(AutoOverclockingControlModel.keyCoreVoltageOffset))
                            {
                                // A comma is turned into a dot before parsing with the module's
                                // math culture, so a value written as "-0,05" reads back as -0.05.
                                string value = profile.GetValue(AutoOverclockingControlModel.keyCoreVoltageOffset).ToString();
                                if (value.Contains(','))
                                {
                                    value = value.Replace(',', '.');
                                }
                                returned.CoreVoltage = double.Parse(value, AutoOverclockingConsts.MathCultureInfo);
                            }
                            // Category is cast directly to int, so a missing value throws and
                            // yields null.
                            returned.PresetType = (AutoOverclockingPresetType)(int)profile.GetValue(AutoOverclockingControlModel.keyCategory);
                            // Only types above 2 load per-core groups: BigCores first, then
                            // SmallCores. Each is a comma-separated list such as "45,45,44",
                            // parsed into decimals.
                            if ((int)returned.PresetType > 2)
                            {
                                returned.NewAutoOCProfiles = new ObservableCollection<ActiveCoreModel>();
                                ActiveCoreModel bigCOreModel = null;
                                var bigCores = profile.GetValue(REG_KEY_BIGCORES);
                                if(bigCores != null)
                                {
                                    var listActiveCore = bigCores.ToString().Split(',').Select(n => Convert.ToDecimal(n)).ToList();
                                    bigCOreModel = AutoOverclockingSingletonModel.
                                        Instance.GetActiveCoreViewModel(Resources.Text_Big_Core_Ratio_Multiplier, listActiveCore);
                                    returned.NewAutoOCProfiles.Add(bigCOreModel);
                                }

                                var smallCores = profile.GetValue(REG_KEY_SMALLCORES);
                                if (smallCores != null)
                                {
                                    var listActiveCore = smallCores.ToString().Split(',').Select(n => Convert.ToDecimal(n)).ToList();
                                    bigCOreModel = AutoOverclockingSingletonModel.
                                        Instance.GetActiveCoreViewModel(Resources.Text_Small_Core_Ratio_Multiplier, listActiveCore);
                                    returned.NewAutoOCProfiles.Add(bigCOreModel);
                                }

                                var xtuScore = profile.GetValue(REG_KEY_XTUSCORE);
                                if (xtuScore != null)
                                {
                                    returned.XTUBenchmark = xtuScore.ToString();
                                }

                                // ActiveNewOCPreset is set only when at least one group was found.
                                if(returned.NewAutoOCProfiles.Count > 0)
                                {
                                    returned.ActiveNewOCPreset = true;
                                }
                            }
                            // Activated must be present. A value of 1 means current and any other
                            // number means not.
                            returned.IsCurrent = (int)profile.GetValue(AutoOverclockingControlModel.keyActivated) == 1;
                            returned.Date = (string)profile.GetValue(AutoOverclockingControlModel.keyDate);
                            profile.Close();
                            return returned;
                        }
                    }
                }
            }
            catch (Exception)
            {
                this.LogWarn(String.Format("{0}::{1} => no data in {2}{3}",
                    nameof(AutoOverclockingControlModel), nameof(InitialPresetProfileOperation), keyProfile, index.ToString()), nameof(this.ReadProfileFromRegistry));
                return null;
            }
        }

        /// <summary>
        /// Writes the profile to registry.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public bool WriteProfileToRegistry(AutoOverclockingPreset profile, int index, bool writeActivatedOnly = false)
        {
            // index selects slot Pn, with -1 for the out-of-queue profile. Any failure is logged
            // and returns false.
            try
            {
                using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                {
                    using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                    {
                        using (var profileNote = sub.CreateSubKey(keyProfile + index.ToString(), true))
                        {
                            // write only activated information to the 5 slots in the profile page
                            if (!writeActivatedOnly)
                            {
                                // overwrite the whole profile
                                profileNote.SetValue(AutoOverclockingControlModel.keyName, profile.Name, RegistryValueKind.String);
                                // Numbers use the current culture's ToString.
                                // ReadProfileFromRegistry parses them with its own culture and
                                // accepts a comma only in the voltage.
                                profileNote.SetValue(AutoOverclockingControlModel.keyCoreMultiplier, profile.CoreMultiplier.ToString(), RegistryValueKind.String);
                                profileNote.SetValue(AutoOverclockingControlModel.keyCacheRatio, profile.CacheRatio.ToString(), RegistryValueKind.String);
                                profileNote.SetValue(AutoOverclockingControlModel.keyCoreVoltageOffset, profile.CoreVoltage.ToString(), RegistryValueKind.String);
                                // The enum is stored as a DWord and read back with an int cast.
                                profileNote.SetValue(AutoOverclockingControlModel.keyCategory, profile.PresetType, RegistryValueKind.DWord);
                                profileNote.SetValue(AutoOverclockingControlModel.keyDate, profile.Date, RegistryValueKind.String);
                                if(profile.NewAutoOCProfiles != null)
                                {
                                    profileNote.SetValue(REG_KEY_XTUSCORE, profile.XTUBenchmark, RegistryValueKind.String);
                                    StringBuilder replaceString = new StringBuilder();
                                    var strRatio = string.Empty;
                                    var strKey = REG_KEY_BIGCORES;
                                    // Group 0 is written to BigCores and every later group to
                                    // SmallCores. Each value joins the group's PostFixText entries
                                    // with commas, so "45" and "44" become "45,44" once the
                                    // trailing comma is trimmed.
                                    for (int i = 0; i < profile.NewAutoOCProfiles.Count; i++)
                                    {
                                        replaceString.Clear();
                                        strRatio = string.Empty;
                                        if(i == 1) { strKey = REG_KEY_SMALLCORES; }
                                        foreach (var item in profile.NewAutoOCProfiles[i].ActiveCoreRatios)
                                        {
                                            replaceString.Append(item.PostFixText + ",");
                                        }
                                        strRatio = replaceString.ToString().TrimEnd(',');
                                        profileNote.SetValue(strKey, strRatio, RegistryValueKind.String);
                                    }
                                }
                            }

                            // Types below 2 lose any per-core values left by an earlier preset in
                            // the same slot, even on Activated-only writes. Type 2 neither has
                            // them removed here nor loaded back.
                            if((int)profile.PresetType < 2)
                            {
                                if(profileNote.GetValue(REG_KEY_XTUSCORE) != null)
                                {
                                    profileNote.DeleteValue(REG_KEY_XTUSCORE);
                                }
                                if(profileNote.GetValue(REG_KEY_BIGCORES) != null)
                                {
                                    profileNote.DeleteValue(REG_KEY_BIGCORES);
                                }
                                if (profileNote.GetValue(REG_KEY_SMALLCORES) != null)
                                {
                                    profileNote.DeleteValue(REG_KEY_SMALLCORES);
                                }
                            }
                            // Activated is written on every call, as 1 or 0 from IsCurrent.
                            profileNote.SetValue(AutoOverclockingControlModel.keyActivated, profile.IsCurrent, RegistryValueKind.DWord);

                            profileNote.Close();
                            return true;
                        }
                    }
                }
            }
            catch
            {
                this.LogWarn(String.Format("{0}::{1} => failed to write to {2}{3}",
                    nameof(AutoOverclockingControlModel), nameof(WriteProfileToRegistry), keyProfile, index.ToString()), nameof(this.WriteProfileToRegistry));
                return false;
            }
        }

        /// <summary>
        /// Renames the profile in registry.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private bool RenameProfileInRegistry(string newName, int index)
        {
            try
            {
                using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                {
                    using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                    {
                        using (var profile = sub.CreateSubKey(keyProfile + index.ToString(), true))
                        {
                            // Overwrites only ProfileName in slot Pn, creating the slot if it is
                            // absent.
                            profile.SetValue(AutoOverclockingControlModel.keyName, newName, RegistryValueKind.String);
                            profile.Close();
                            return true;
                        }
                    }
                }
            }
            catch
            {
                this.LogWarn(String.Format("{0}::{1} => failed to write to {2}{3}",
                    nameof(AutoOverclockingControlModel), nameof(RenameProfileInRegistry), keyProfile, index.ToString()), nameof(this.RenameProfileInRegistry));
                return false;
            }
        }

        /// <summary>
        /// Tries the set current profile in registry.
        /// </summary>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private bool SetCurrentProfileInRegistry(bool newValue, int index)
        {
            try
            {
                using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
                {
                    using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                    {
                        using (var profile = sub.CreateSubKey(keyProfile + index.ToString(), true))
                        {
                            // Writes just the Activated flag of slot Pn, as 1 or 0.
                            profile.SetValue(AutoOverclockingControlModel.keyActivated, newValue, RegistryValueKind.DWord);
                            profile.Close();
                            return true;
                        }
                    }
                }
            }
            catch
            {
                this.LogWarn(String.Format("{0}::{1} => failed to write to {2}{3}",
                    nameof(AutoOverclockingControlModel), nameof(SetCurrentProfileInRegistry), keyProfile, index.ToString()), nameof(this.SetCurrentProfileInRegistry));
                return false;
            }
        }

        /// <summary>
        /// Deletes the non using profiles in registry.
        /// </summary>
        private void DeleteNonUsingProfilesInRegistry()
        {
            using (var child = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
            {
                using (var sub = child.CreateSubKey(AutoOverclockingProfilePath, true))
                {
                    // Removes slot subkeys from the queue's count up to 4. Three presets keep
                    // P0..P2 and delete P3 and P4; a slot that does not exist throws and is only
                    // logged.
                    for (int i = this._profileQueue.Count(); i < maxProfileCapacity; i++)
                    {
                        try
                        {
                            sub.DeleteSubKeyTree(keyProfile + i.ToString());
                        }
                        catch
                        {
                            this.LogInfo($"{nameof(AutoOverclockingControlModel)}::{nameof(DeleteNonUsingProfilesInRegistry)} => failed to delete to {keyProfile}{i.ToString()}"
                                , nameof(DeleteNonUsingProfilesInRegistry));
                        }
                    }
                    sub.Close();
                }
            }
        }

        private async void ManageAutoOC(bool enable)
        {
            // The helper executable sits in an Auto-OC folder beside this assembly and is launched
            // elevated with -start or -stop.
            var exec = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Auto-OC"), "OmenAutoOcHelper.exe");
            var args = enable ? "-start" : "-stop";

            await Utility.LaunchWithAdmin(exec ?? "", args ?? "", true/*showWindow*/);
            // The stop case follows up with SetDefaultPL1 after the launch call completes. Callers
            // have already moved on, since this method is async void.
            if (!enable)
            {
                this.SetDefaultPL1();
            }
        }

        private void SetDefaultPL1()
        {
            var tmpDeviceType = DeviceModel.Instance.GetDeviceByWmi();
            decimal valuePL1 = 0;
            // Only the two listed device types get a value, 155 or 170. All others keep 0 and no
            // tune is sent.
            switch (tmpDeviceType)
            {
                case DeviceType._8BCB:
                    valuePL1 = 155; break;
                case DeviceType._8C77:
                    valuePL1 = 170; break;
            }
            if (valuePL1 > 0)
            {
                // Sent through Tune as control id 48, without waiting for the result.
                this.Tune(48, valuePL1);
            }
        }

        private void AddBenchmarkScore(decimal score)
        {
            // Timestamped with the current Unix time in seconds.
            long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var tmp = new BenchmarkResult((double)score, unixTimestamp);
            // Loads the stored history into LineChartItems, appends with the five-entry cap,
            // writes the list back and then empties it. The reload appends to whatever the list
            // already holds.
            this.ReadBenchmarkResultFromRegistry();
            if (this.LineChartItems.Count == maxProfileCapacity)
            {
                this.LineChartItems.RemoveAt(0);
            }
            this.LineChartItems.Add(tmp);
            this.WriteBenchmarkResultToRegistry();
            this.LineChartItems.Clear();
        }

        private List<ActiveCoreSliderGroup> GetOCActiveCores()
        {
            UInt32 tmpOCMaxCoresVal = 0;
            var retVal = new List<ActiveCoreSliderGroup>();
            // A failed core-count query is logged and becomes 0. That yields an empty group list
            // and so no per-core entries in SetProfileToHardware.
            var t0 = Task.Run(async () =>
            {
                uint count = 0;
                try
                {
                    return await _intelOCHelper.IntelGetPhysicalCpuCoreCount();
                }
                catch (Exception e)
                {
                    this.LogError(String.Format("Auto Overclocking Module {0} {1}", "XTUGetPhysicalCpuCoreCount Error", e.Message), nameof(this.GetOCActiveCores));
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"GetOCActiveCores: {e.Message}");
                    return count;
                }
            });
            t0.Wait();
            tmpOCMaxCoresVal = t0.Result;
            if (tmpOCMaxCoresVal == 0)
            {
                return retVal;
            }

            // Cores are split into groups of eight. For example, 14 cores give [0,8) and [8,14),
            // and 20 give [0,8), [8,16) and [16,18), as only 18 active-core controls exist.
            if (tmpOCMaxCoresVal <= 8)
            {
                // Eight or fewer cores form one group shown in single-group mode. Larger counts
                // use multi-group mode.
                retVal.Add(GetActiveCoreGroups(0, (int)tmpOCMaxCoresVal, ActiveCoreUIEnum.OneGroupMode, true));
            }
            else if (tmpOCMaxCoresVal <= 16)
            {
                retVal.Add(GetActiveCoreGroups(0, 8, ActiveCoreUIEnum.MultiGroupMode, true));
                retVal.Add(GetActiveCoreGroups(8, (int)tmpOCMaxCoresVal, ActiveCoreUIEnum.MultiGroupMode, true));
            }
            else
            {
                retVal.Add(GetActiveCoreGroups(0, 8, ActiveCoreUIEnum.MultiGroupMode, true));
                retVal.Add(GetActiveCoreGroups(8, 16, ActiveCoreUIEnum.MultiGroupMode, true));
                retVal.Add(GetActiveCoreGroups(16, Math.Min((int)tmpOCMaxCoresVal, this.ActiveCoreDictionary.Count), ActiveCoreUIEnum.MultiGroupMode, true));
            }

            return retVal;
        }

        private ActiveCoreSliderGroup GetActiveCoreGroups(int startPoint, int endPoint,
            ActiveCoreUIEnum actModeEnum = ActiveCoreUIEnum.OneGroupMode, bool isDefault = false)
        {
            // Wraps the sliders for cores in [startPoint, endPoint) with the given display mode.
            return new ActiveCoreSliderGroup()
            {
                ActMode = actModeEnum,
                OCActiveCoreCollection = GetActiveCores(startPoint, endPoint, isDefault)
            };
        }

        private ObservableCollection<ActiveCoreSlider> GetActiveCores(int startPoint, int endPoint, bool isDefault = false)
        {
            var retVal = new ObservableCollection<ActiveCoreSlider>();
            ActiveCoreSlider tmpData;
            IntelOCControl tmpCrl;
            var tmpCrlVal = string.Empty;
            // Slider i uses the i-th key of ActiveCoreDictionary, so index 0 maps to
            // CORE_RATIO_01. endPoint must not exceed its 18 entries.
            var tmpLsCrlId = new List<CONTROL_ID>(this.ActiveCoreDictionary.Keys);
            var tmpDefVal = OcUtility.GetXTUDefaultSetting();
            for (int i = startPoint; i < endPoint; i++)
            {
                // One blocking service call is made per core.
                tmpCrl = this.GetControlValueFromOmenCapService(tmpLsCrlId[i]);
                tmpCrlVal = tmpCrl.ActiveValue.ToString();

                // With isDefault, the slider shows the default value. It comes from the default
                // settings' ActiveCores[i] when that list is long enough, and from the service
                // otherwise. Without isDefault the active value is shown.
                if (isDefault)
                {
                    if (tmpDefVal != null && tmpDefVal.ActiveCores != null && i < tmpDefVal.ActiveCores.Count)
                    {
                        tmpCrl.DefaultValue = (decimal)tmpDefVal.ActiveCores[i];
                    }
                    tmpCrlVal = tmpCrl.DefaultValue.ToString();
                }

                this.LogInfo("GetActiveCores(), isDefault=" + isDefault.ToString() + ", tmpCrl.DefaultValue=" + tmpCrl.DefaultValue.ToString(), nameof(this.GetActiveCores));
                tmpData = new ActiveCoreSlider()
                {
                    ActiveCoreID = tmpLsCrlId[i],
                    ActiveSliderMax = (double)tmpCrl.MaxPossibleValue,
                    ActiveSliderMin = (double)tmpCrl.MinPossibleValue,
                    ActiveSliderValue = new MenuItem() { MenuName = tmpCrlVal }
                };
                retVal.Add(tmpData);
            }

            return retVal;
        }
        public void RecordLastOptimizedDate()
        {
            // Stores GenerateTimestamp's text under the last optimized date value, which
            // GetLastOptimizedDate reads back.
            RegistryKey writeData = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true);
            string value = GenerateTimestamp();
            writeData.SetValue(this.KeyLastOptimizedDate, value, RegistryValueKind.String);
            writeData.Close();
            writeData.Dispose();
        }

        public string GenerateTimestamp()
        {
            // Joins the current culture's month-day pattern for local time, a comma and space, and
            // the four-digit year.
            DateTime now = DateTime.Now;
            var formattedDayMonth = now.ToString("M");
            var formattedYear = now.Year.ToString();
            return formattedDayMonth + ", " + formattedYear;
        }

        public string GetLastOptimizedDate()
        {
            // Returns an empty string when no date has been recorded yet.
            var strLastOptimizedDate = String.Empty;
            using (var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\Auto Over Clock", true))
            {
                var tmpValue = regKey.GetValue(this.KeyLastOptimizedDate);
                if (tmpValue != null)
                {
                    strLastOptimizedDate = tmpValue.ToString();
                }
            }

            return strLastOptimizedDate;
        }

        #endregion

        #region GA UI
        /// <summary>
        /// Preset type used as the label for several analytics events. Callers set it; this class
        /// does not.
        /// </summary>
        public AutoOverclockingPresetType CurrentOcMode { get; set; }
        public void HPA_NavigateToSubModule(TopNavMenu navTarget)
        {
            // Like most analytics methods here, nothing is reported when overclocking is
            // unsupported.
            if (!IsOverclockSupported)
            {
                return;
            }
            // Each view hit gets a fresh GUID used as both the analytics dimension and the track
            // id. The same view is also sent to the telemetry logger.
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper.navTargetToScreenName, navTarget));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper.navTargetToScreenName, navTarget)}");
        }

        public void HPA_GetStartClicked()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.ScreenSwitchEvent(AnalyticsHelper.Category.Intelligent_OC_Tutorial, AnalyticsHelper.GaAction.GetStartedClicked, AnalyticsHelper.Screen.Intelligent_oc_valueprop);
        }

        public void HPA_TutorialViewLater(int currentStep)
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            // The tutorial step number is mapped to a screen through the lookup helper.
            _anaHelper.ScreenSwitchEvent(AnalyticsHelper.Category.Intelligent_OC_Tutorial, AnalyticsHelper.GaAction.ViewLater, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._tutorialStepMap, currentStep));
        }

        public void HPA_TutorialNext(int currentStep)
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.ScreenSwitchEvent(AnalyticsHelper.Category.Intelligent_OC_Tutorial, AnalyticsHelper.GaAction.Next, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._tutorialStepMap, currentStep));
        }

        public void HPA_TutorialFinish()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.ScreenSwitchEvent(AnalyticsHelper.Category.Intelligent_OC_Tutorial, AnalyticsHelper.GaAction.Finish, AnalyticsHelper.Screen.Intelligent_oc_tutorial_3);
        }

        public void HPA_SelectAMode()
        {
        }

        public void HPA_RunBenchmark()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.RunBenchmark, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_StartTutorialManually()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.ScreenSwitchEvent(AnalyticsHelper.Category.Intelligent_OC_Tutorial, AnalyticsHelper.GaAction.ClicklLink, AnalyticsHelper.Screen.Intelligent_oc_cpu);
        }
        public void HPA_CancelBenchmark()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.CancelBenchmark, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_FirstRunBenchMark()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.RunBenchmark, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_CloseFirstRunBenchMark()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.Close, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_SwitchToAnyMode(TrinityButtonEnum btnSelected)
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            // Maps the selected button to its switch action and label. Both maps are rebuilt on
            // each call.
            Dictionary<TrinityButtonEnum, AnalyticsHelper.GaAction> _switchModelMap = new Dictionary<TrinityButtonEnum, AnalyticsHelper.GaAction>
            {
                {TrinityButtonEnum.TrinityCustom, AnalyticsHelper.GaAction.SwitchToCmode }
                ,{TrinityButtonEnum.TrinityDefault, AnalyticsHelper.GaAction.SwitchToDmode }
                ,{TrinityButtonEnum.TrinityIntellgent, AnalyticsHelper.GaAction.SwitchToImode }
            };
            Dictionary<TrinityButtonEnum, AnalyticsHelper.Label> _labelMap = new Dictionary<TrinityButtonEnum, AnalyticsHelper.Label>
            {
                {TrinityButtonEnum.TrinityCustom, AnalyticsHelper.Label.Custom }
                ,{TrinityButtonEnum.TrinityDefault, AnalyticsHelper.Label.Default }
                ,{TrinityButtonEnum.TrinityIntellgent, AnalyticsHelper.Label.Intelligent }
            };
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.CheckKeyExistToReturnValue(_switchModelMap, btnSelected), AnalyticsHelper.CheckKeyExistToReturnValue(_labelMap, btnSelected));
        }

        public void HPA_ConfirmOCViewHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_imode_confirm_1));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_imode_confirm_1)}");
        }

        public void HPA_Proceed()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.Proceed, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }
        public void HPA_Cancel()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.Cancel, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_RunningOCViewHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_imode_confirm_2));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_imode_confirm_2)}");
        }

        public void HPA_CreatePresetViewHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            // This view hit is tracked in analytics but not sent to the telemetry logger.
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_imode_confirm_3));
        }

        public void HPA_SavePreset()
        {
            // Unsupported systems report an undervolting event instead. The voltage magnitude is
            // sent in millivolts, so CoreVoltage -0.075 gives 75.
            if (!IsOverclockSupported)
            {
                var trackID = Guid.NewGuid().ToString();
                var coreVoltage = Math.Abs(this._currentProfile.CoreVoltage * 1000);
                HPA_SetNewGAUIEvent(trackID, "Undervolting", "SavePreset", "Millivolts", (long)coreVoltage);
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.SavePreset, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_DiscardPreset()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.DiscardPreset, AnalyticsHelper.CheckKeyExistToReturnValue(AnalyticsHelper._presetTypeToLabelMap, CurrentOcMode));
        }

        public void HPA_CancelCustom()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.CancelApply, AnalyticsHelper.Label.Custom);
        }

        public void HPA_ApplyCustom()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.Apply, AnalyticsHelper.Label.Custom);
        }

        public void HPA_ApplyAPreset()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.ApplyPreset, AnalyticsHelper.Label.ApplyPreset);
        }
        public void HPA_DeleteAPreset()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.DeletePreset, AnalyticsHelper.Label.DeletePreset);
        }

        public void HPA_ApplyPresetDialogHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_applypreset_confirm));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_applypreset_confirm)}");
        }
        public void HPA_PresetApplyDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.ApplyDone, AnalyticsHelper.Label.ApplyPreset);
        }
        public void HPA_PresetCloseDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.CloseDone, AnalyticsHelper.Label.ApplyPreset);
        }

        public void HPA_DeleteDialogHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_deletepreset_confirm));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_deletepreset_confirm)}");
        }
        public void HPA_DeleteDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.DeleteDone, AnalyticsHelper.Label.DeletePreset);
        }
        public void HPA_DeleteCancelDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.CancelDone, AnalyticsHelper.Label.DeletePreset);
        }

        public void HPA_SwitchModeHit()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            var trackID = Guid.NewGuid().ToString();
            _anaHelper.SetDimension(trackID);
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_switchmode_confirm));
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={AnalyticsHelper.ScreenToString(AnalyticsHelper.Screen.Intelligent_oc_switchmode_confirm)}");
        }
        public void HPA_SwitchAllowDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.AllowDone, AnalyticsHelper.Label.SwitchMode);
        }
        public void HPA_SwitchCancelDone()
        {
            if (!IsOverclockSupported)
            {
                return;
            }
            _anaHelper.LabelTriggerEvent(AnalyticsHelper.Category.Intelligent_OC, AnalyticsHelper.GaAction.CancelDone, AnalyticsHelper.Label.SwitchMode);
        }
        #endregion

        #region GA UI for 1.0.1.0
        public string GetRunningTimeForAutoOC()
        {
            // Null when no helper has been assigned, which keeps the default "15".
            var cpuFamily = _intelOCHelper?.GetOverClockingInfo().CPUFamily;
            var retValue = "15";

            // The family check ignores case. Only non-kabylake families look at the device type,
            // and the 8C77 and 878A types split on whether the CPU model starts with "I9".
            if (!string.IsNullOrEmpty(cpuFamily) && !cpuFamily.ToLower().Equals("kabylake"))
            {
                var type = DeviceModel.Instance.GetDevice();
                switch (type)
                {
                    case DeviceType._8BCB:
                        retValue = "40";
                        break;
                    case DeviceType._8BAD:
                        retValue = "60";
                        break;
                    case DeviceType._8C77:
                    case DeviceType._878A:
                        if (HardwareInfo.CpuModel.StartsWith("I9"))
                        {
                            retValue = "30";
                        }
                        else
                        {
                            retValue = "50";
                        }
                        break;
                    default:
                        break;
                }
            }

            return retValue;
        }

        public List<int> GetXMPSpeeds()
        {
            // Null until GetMemoryServiceFromWMI has found WMI memory support.
            return xmpSpeeds;
        }

        public void HPA_SetNewGAUIEvent(string trackID, string _eventCategory, string _eventAction, string _eventLabel, long _eventValue = 0)
        {
            // Sends the event to analytics and the same fields to the telemetry logger. Unlike
            // most analytics methods here, it does not check overclocking support.
            Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, _eventCategory, _eventAction, _eventLabel, _eventValue);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, Category={_eventCategory}, Action={_eventAction}, Label={_eventLabel}, Value={_eventValue}");
        }

        public string GetBIOSDownloadLink(Dictionary<DeviceType, List<PlatformInfo>> platformDict, DeviceType deviceType, string thisSystemID
        )
        {
            return AutoOverclockingSingletonModel.Instance.GetBIOSDownloadPageLink(platformDict, deviceType, thisSystemID);
        }

        public double GetStringToDouble(string doubleStr)
        {
            return AutoOverclockingSingletonModel.Instance.GetStringToDoubleWithEN(doubleStr);
        }

        public ObservableCollection<OcProfile> GetNewAutoOCData(out bool isSuccess)
        {
            isSuccess = false;
            ObservableCollection<OcProfile> retProfileList = null;
            // Only available after an intelligent result was consumed during construction. Success
            // needs at least two profiles; a list of one is returned with isSuccess false.
            if (this.IntelligentResult)
            {
                retProfileList = AutoOverclockingSingletonModel.Instance.GetNewAutoOCData();
                if (retProfileList != null && retProfileList.Count > 1)
                {
                    isSuccess = true;
                }
            }
            return retProfileList;
        }

        public void SetNewAutoOCProfile(bool isSavePreset, string presetName, AutoOverclockingPresetType pType, OcProfile selectData)
        {
            // Edits _currentProfile in place, giving it a new id, name and date plus the selected
            // ratios and voltage. With isSavePreset, the same object also gains per-core groups
            // and the score, and is queued through AddProfile, which assigns yet another id.
            RecordLastOptimizedDate();
            this._currentProfile.UniqueId = Guid.NewGuid();
            this._currentProfile.Name = presetName;
            this._currentProfile.Date = GenerateTimestamp();
            this._currentProfile.IsCurrent = true;
            this._currentProfile.IsAutoOC = true;
            this._currentProfile.CoreMultiplier = (double)selectData.CpuRatio;
            this._currentProfile.CacheRatio = (double)selectData.CacheRatio;
            this._currentProfile.CoreVoltage = (double)selectData.CoreVoltageOffset;
            this._currentProfile.PresetType = pType;
            if (isSavePreset)
            {

                this._currentProfile.ActiveNewOCPreset = true;
                this._currentProfile.XTUBenchmark = selectData.XtuScore.ToString("0");
                _currentProfile.NewAutoOCProfiles = new ObservableCollection<ActiveCoreModel>();
                GetNewAutoOCProfiles(_currentProfile.NewAutoOCProfiles, selectData);
                AddProfile(this._currentProfile);
            }
            // Applies the profile to hardware and then marks it current across the queued slots.
            SetProfileToHardware(this._currentProfile);
            SetCurrentProfile(this._currentProfile);
            // Reloads the history from the registry and replaces its newest entry with the
            // selected score, so [a, b, c] becomes [a, b, score]. An empty history is left
            // unchanged.
            if (LineChartItems.Count > 0)
            {
                LineChartItems.Clear();
            }

            this.ReadBenchmarkResultFromRegistry();
            if (LineChartItems.Count == 0)
            {
                return;
            }
            LineChartItems.Remove(LineChartItems.Last());

            LineChartItems.Add(new BenchmarkResult((double)selectData.XtuScore, DateTimeOffset.UtcNow.ToUnixTimeSeconds()));

            this.WriteBenchmarkResultToRegistry();
        }

        public void GetNewAutoOCProfiles(ObservableCollection<ActiveCoreModel> newAutoOCProfiles, OcProfile ocProfile)
        {
            // The big-core group is always added. The small-core group is added only when that
            // list is non-empty.
            newAutoOCProfiles.Clear();
            var bigCoreModel = AutoOverclockingSingletonModel.Instance.GetActiveCoreViewModel(
                Resources.Text_Big_Core_Ratio_Multiplier, ocProfile.ActiveCoreRatio);
            newAutoOCProfiles.Add(bigCoreModel);
            if (ocProfile.SmallCoreRatio != null && ocProfile.SmallCoreRatio.Count > 0)
            {
                var smallCoreModel = AutoOverclockingSingletonModel.Instance.GetActiveCoreViewModel(Resources.Text_Small_Core_Ratio_Multiplier, ocProfile.SmallCoreRatio);
                newAutoOCProfiles.Add(smallCoreModel);
            }
        }

        public bool CheckIsSupportIntelOCCPU(string thisSystemID, string[] processorNameParts)
        {
            return DeviceModel.ThisCPUSupportedOC;
        }

        public XTUPlatformSupport IsIntelOCSupport(OCUVGUIView ocUVGUI = OCUVGUIView.CPUOC)
        {
            // Besides returning the support level, this assigns _intelOCHelper through its out
            // parameter. The constructor calls it before any other helper use.
            return IntelOCUtility.Instance.IsIntelOCSupport(ocUVGUI, DeviceModel.IsHP, out _intelOCHelper);
        }

        public Task<bool> SetUndervoltingToHW(decimal voltValue)
        {
            return Task.Run(async () =>
            {
                // Runs on a thread-pool task. The same single voltage-offset entry is sent in both
                // views.
                bool isBiosUV = this.GetOCUVGUIView() == OCUVGUIView.BIOSUndervolting;
                var setDicValue = new Dictionary<CONTROL_ID, decimal>() {
                    { CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET , voltValue}
                };

                if (!isBiosUV)
                {
                    setDicValue[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET] = voltValue;
                }
                else
                {
                    // update for BIOS UV
                    if (this._biosUVS4IssuePlatforms.Contains(DeviceModel.DeviceType))
                    {
                        // On the listed BIOS-undervolting platforms, the current offset is read
                        // and logged, then a 100 ms pause comes before the write.
                        var tmpCrl = this.GetControlValueFromOmenCapService(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);
                        this.LogInfo($"Get UV Value [{tmpCrl.ActiveValue}]", nameof(this.SetUndervoltingToHW));
                        await Task.Delay(100);
                    }
                }

                this.LogInfo("S Apply UV Value", nameof(this.SetUndervoltingToHW));
                var isDefUV = await _intelOCHelper.SetOCControlValue(setDicValue);
                this.LogInfo($"A Apply UV Value [{isDefUV}]", nameof(this.SetUndervoltingToHW));
                // A successful BIOS undervolt write reboots the system before the task returns.
                if (isDefUV && isBiosUV)
                {
                    // reboot system
                    UtilitySingleton.Instance.RebootSystem();
                }
                return isDefUV;
            }
            );
        }

        public void StartIntelOCMonitors()
        {
            // Does nothing when the helper has not been assigned.
            _intelOCHelper?.StartIntelOCMonitors();
        }

        public Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID)
        {
            return _intelOCHelper.IntelOCIsMonitorAvailable(xtuMonitorID);
        }

        public Task<List<decimal>> IntelOCGetValue(uint xtuMonitorID)
        {
            return _intelOCHelper.IntelOCGetMonitorValue(xtuMonitorID);
        }

        public OCUVGUIView GetOCUVGUIView()
        {
            //need calc once only, dynamic calc affect the app stablility
            if (_ocuvGUI != OCUVGUIView.NONE)
                return _ocuvGUI;

            // Starts at CPUOC. The BIOS overclocking feature on the product entry or the platform
            // switches to BIOSOC, or to BIOSUndervolting when VBS or the IsIntelTGLI5 flag is set.
            _ocuvGUI = OCUVGUIView.CPUOC;
            var tmpOCInfo = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));
            if ((tmpOCInfo.PlugAbleFeatures != null && tmpOCInfo.PlugAbleFeatures.Contains(DeviceFeature.OverclockingBIOS.ToString())) ||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.OverclockingBIOS.ToString()))
            {
                _ocuvGUI = OCUVGUIView.BIOSOC;
                // fall back to BIOS when VBS is enabled or on TGL i5
                if(UtilitySingleton.Instance.IsVBSEnable || AutoOverclockingSingletonModel.Instance.IsIntelTGLI5)
                {
                    _ocuvGUI = OCUVGUIView.BIOSUndervolting;
                }
            }
            // DeviceFeature.UndervoltingBIOS
            if ((tmpOCInfo.PlugAbleFeatures != null && tmpOCInfo.PlugAbleFeatures.Contains(DeviceFeature.BIOSUndervolting.ToString())) ||
                DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.BIOSUndervolting.ToString()))
            {
                // The BIOS undervolting feature overrides any earlier choice.
                _ocuvGUI = OCUVGUIView.BIOSUndervolting;
            }

            // CPUOC with VBS enabled becomes NONE. NONE is not cached, so the next call
            // recomputes.
            if(_ocuvGUI == OCUVGUIView.CPUOC && UtilitySingleton.Instance.IsVBSEnable)
            {
                _ocuvGUI = OCUVGUIView.NONE;
            }

            return _ocuvGUI;
        }

        public Task<uint> GetCPUPCoreCount()
        {
            // Requires the helper assigned by IsIntelOCSupport.
            return _intelOCHelper.IntelGetPhysicalCpuCoreCount();
        }
        #endregion
    }
    #endregion Methods
}
