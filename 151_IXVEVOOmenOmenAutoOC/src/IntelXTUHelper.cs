/*
 * Brings the local XTU3SERVICE Windows service to Running, brings up the SDK libraries, and then
 * supports an auto-overclocking run: it names tuning setting ids, averages per-core temperatures
 * and restarts the machine through the tuning library. StartSDKService starts the service and
 * records the SDK version. Init then polls the SDK and its libraries until each reports ready, and
 * publishes them through the static properties that the later methods call. The temperature
 * methods share running sums in _cpu_temp_avg and a sample count in _samplingCount, and
 * ResetParameters zeroes both between runs. All members are static, so each caller in the process
 * sees the same state.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        #region Members
        /// <summary>
        /// Milliseconds to wait after each Start call before refreshing the service status.
        /// </summary>
        private const int DelayShort = 500;
        /// <summary>
        /// Milliseconds to wait after a failed Start call, and before a restart request is sent.
        /// </summary>
        private const int DelayRestart = 3000;
        /// <summary>
        /// Milliseconds Restart blocks after the restart request, so the caller does not go on at
        /// once.
        /// </summary>
        private const int WaitforRestart = 30000;

        private const string DefaultProfileName = "auto_oc_default";
        /// <summary>
        /// Filled at the end of StartSDKService once the service reaches Running.
        /// </summary>
        private static XTUSDKVer _xtuSDKVer;
        #endregion Members

        #region Properties

        public static AlgorithmVersion AlgoVer { get; set; }
        /// <summary>
        /// ResetParameters clears the per-profile accumulators only when this list is non-null.
        /// </summary>
        public static List<OcProfile> OcProfiles { get; set; }
        /// <summary>
        /// Assigned by Init. Being dynamic, each member call on it is bound at run time, so a
        /// missing member fails only when it is called.
        /// </summary>
        public static dynamic OcSdk { get; private set; }
        /// <summary>
        /// Like TuningLib, MonitorLib and BenchLib, this stays null until Init has run. A dynamic
        /// call on null throws RuntimeBinderException.
        /// </summary>
        public static dynamic ProfileLib { get; private set; }
        public static dynamic TuningLib { get; private set; }
        public static dynamic MonitorLib { get; private set; }
        public static dynamic BenchLib { get; private set; }
        /// <summary>
        /// Set as the last step of Init from the wrapper's report.
        /// </summary>
        public static Boolean IsOverclockSupported { get; private set; }
        #endregion

        #region methods
        /// <summary>
        /// Gives up to five Start attempts while the service reports Stopped, then waits up to 30
        /// seconds for Running. If the service is in any other state, such as StartPending, the
        /// loop is skipped and only the wait applies.
        /// </summary>
        public static void StartSDKService()
        {
            var retryCount = 5;
            // Binds to the named service on the local machine.
            var sc = new ServiceController("XTU3SERVICE", Environment.MachineName);
            OMENEventSource.Log.Info($"sc.Status = {sc.Status}");

            // The post-decrement lets the test pass for 5 down to 1, which gives five attempts, so
            // the log shows 4 down to 0. Because && short-circuits, the count is used only while
            // the status is Stopped.
            while (sc.Status == ServiceControllerStatus.Stopped && (retryCount--) > 0)
            {
                OMENEventSource.Log.Info($"waiting for XTU3Service to start : {sc.Status}, retryCount = {retryCount}");
                try
                {
                    sc.Start();
                    Thread.Sleep(DelayShort);
                    // Status is cached by ServiceController, so Refresh is needed for the loop
                    // test to see the new state.
                    sc.Refresh();
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("XTU server error: " + ex.Message);
                    Thread.Sleep(DelayRestart);
                }
            }

            // Throws System.ServiceProcess.TimeoutException if Running is not reached within 30
            // seconds, and the version below is then not read.
            sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
            OMENEventSource.Log.Info("XTU server started .... ");

            // Read only after the service is Running.
            _xtuSDKVer = IntelOCUtility.Instance.GetXTUSDKVersionEnum();
            OMENEventSource.Log.Info($"GetXTUSDKVersionEnum [{_xtuSDKVer}] "); ;
        }
        /// <summary>
        /// Polls the SDK, SystemInfoLib and the client version, about one second per failed try.
        /// All three loops share one budget in count, which caps total retries at about 180 rather
        /// than 180 per loop. For example, if the SDK needs 50 tries, the two later loops together
        /// have 130 left. When the budget runs out, execution moves on to the next step without
        /// throwing.
        /// </summary>
        public static void Init()
        {
            int count = 0;
            OcSdk = IntelXtuSdkWrapper.OcSdk;
            OMENEventSource.Log.Info("checking OC SDK initialization  ....");

            // A do-while, so the body runs at least once even when no budget remains.
            do
            {
                // Initialize is called again on each pass, not only the first.
                OcSdk.Initialize();

                // On success it breaks before count++, so a success on the first try spends no
                // budget.
                if (OcSdk.InitializeCheck())
                {
                    break;
                }
                count++;

                // Initialize DLL's
                IntelXtuSdkWrapper.SystemInfoLib_Initialize();

                Thread.Sleep(1000);
            } while(count < 180);

            // The library handles are taken from the SDK object only after the wait loop. BenchLib
            // comes from the wrapper instead of from OcSdk.
            ProfileLib = OcSdk.ProfileLib;
            TuningLib = OcSdk.TuningLib;
            MonitorLib = OcSdk.MonitoringLib;
            BenchLib = IntelXtuSdkWrapper.BenchLib;

            // Uses the count left by the first loop. If it is already 180, one failed pass raises
            // it to 181 and the loop ends.
            do
            {
                if (IntelXtuSdkWrapper.SystemInfoLib_InitializeCheck())
                {
                    break;
                }
                else
                {
                    // Initialize DLL's
                    IntelXtuSdkWrapper.SystemInfoLib_Initialize();
                    Thread.Sleep(1000);
                    count++;
                    OMENEventSource.Log.Error("SystemInfoLib is not initialized");
                }
            } while (count < 180);

            // The per-library initializers run in this fixed order, after SystemInfoLib has been
            // polled.
            IntelXtuSdkWrapper.ProfileLib_Initialize();
            IntelXtuSdkWrapper.TuningLib_Initialize();
            IntelXtuSdkWrapper.MonitorLib_Initialize();
            BenchLib.Initialize();

            // Waits until the client reports a non-null version string, again drawing on the
            // shared count.
            do
            {
                string xtuVer = IntelXtuSdkWrapper.GetOverclockingClientVersion();
                if (xtuVer != null)
                {
                    OMENEventSource.Log.Info("XTU service version = " + xtuVer);
                    break;
                }
                else
                {
                    OMENEventSource.Log.Error("version is null");
                    count++;
                    Thread.Sleep(1000);
                }
            } while (count < 180);

            // Read after every library has been initialized.
            IsOverclockSupported = IntelXtuSdkWrapper.IsOverclockSupported();
        }
        /// <summary>
        /// Fills _idDictionary, which maps numeric tuning setting ids to display names, grouped by
        /// component. Some names end in a trailing space, and any match on the name text has to
        /// include it.
        /// </summary>
        static void OnMapCreate()
        {
            //CPU
            _idDictionary.Add(0u, "Max Non-Turbo Processor Multiplier");
            _idDictionary.Add(2u, "Processor Voltage Override Target");
            _idDictionary.Add(26u, "Turbo mode enabled");
            // The active-core ratio limits for 1 to 18 cores use non-contiguous ids: 29–32, 42–43,
            // 96–97, 107–108 and 218–225.
            _idDictionary.Add(29u, "1-Active Core Ratio Limit");
            _idDictionary.Add(30u, "2-Active Core Ratio Limit");
            _idDictionary.Add(31u, "3-Active Core Ratio Limit");
            _idDictionary.Add(32u, "4-Active Core Ratio Limit");
            _idDictionary.Add(42u, "5-Active Core Ratio Limit");
            _idDictionary.Add(43u, "6-Active Core Ratio Limit");
            _idDictionary.Add(96u, "7-Active Core Ratio Limit");
            _idDictionary.Add(97u, "8-Active Core Ratio Limit");
            _idDictionary.Add(107u, "9-Active Core Ratio Limit");
            _idDictionary.Add(108u, "10-Active Core Ratio Limit");
            _idDictionary.Add(218u, "11-Active Core Ratio Limit");
            _idDictionary.Add(219u, "12-Active Core Ratio Limit");
            _idDictionary.Add(220u, "13-Active Core Ratio Limit");
            _idDictionary.Add(221u, "14-Active Core Ratio Limit");
            _idDictionary.Add(222u, "15-Active Core Ratio Limit");
            _idDictionary.Add(223u, "16-Active Core Ratio Limit");
            _idDictionary.Add(224u, "17-Active Core Ratio Limit");
            _idDictionary.Add(225u, "18-Active Core Ratio Limit");
            _idDictionary.Add(34u, "Processor Voltage offset");
            _idDictionary.Add(41u, "Intel SpeedStep Technology enabled");
            _idDictionary.Add(47u, "Short Windows Package Total Design Power Limit");
            _idDictionary.Add(48u, "Extended Windows Package Total Design Power Limit");
            _idDictionary.Add(67u, "Short Window Time");
            _idDictionary.Add(66u, "Extended Window time");
            _idDictionary.Add(49u, "Short Window Package Total Design Power Enable");
            _idDictionary.Add(50u, "Package Total Design Power Lock Enable");
            _idDictionary.Add(51u, "Processor Core Total Design Power Limit");
            _idDictionary.Add(52u, "Processor Core Total Design Power Enable");
            _idDictionary.Add(53u, "Processor Core Total Design Power Lock Enable");
            _idDictionary.Add(57u, "Processor Core Current Maximum");
            _idDictionary.Add(71u, "Runtime Turbo Override Enable");
            _idDictionary.Add(80u, "Overclocking Enable");
            _idDictionary.Add(84u, "Package Current Limit");
            _idDictionary.Add(88u, "Processor Core Voltage Mode");
            _idDictionary.Add(102u, "Process Core Current Limit Maximum ");
            _idDictionary.Add(114u, "AVX2 (AVX256) Core Ratio Negative Offset");
            _idDictionary.Add(115u, "AVX3 (AVX512) Core Ratio Negative Offset");
            // The per-core ratio limits use ids 116 through 139 for cores 0 to 23 in order.
            _idDictionary.Add(116u, "Processor Core0 RatioLimit");
            _idDictionary.Add(117u, "Processor Core1 RatioLimit");
            _idDictionary.Add(118u, "Processor Core2 RatioLimit");
            _idDictionary.Add(119u, "Processor Core3 RatioLimit");
            _idDictionary.Add(120u, "Processor Core4 RatioLimit");
            _idDictionary.Add(121u, "Processor Core5 RatioLimit");
            _idDictionary.Add(122u, "Processor Core6 RatioLimit");
            _idDictionary.Add(123u, "Processor Core7 RatioLimit");
            _idDictionary.Add(124u, "Processor Core8 RatioLimit");
            _idDictionary.Add(125u, "Processor Core9 RatioLimit");
            _idDictionary.Add(126u, "Processor Core10 RatioLimit");
            _idDictionary.Add(127u, "Processor Core11 RatioLimit");
            _idDictionary.Add(128u, "Processor Core12 RatioLimit");
            _idDictionary.Add(129u, "Processor Core13 RatioLimit");
            _idDictionary.Add(130u, "Processor Core14 RatioLimit");
            _idDictionary.Add(131u, "Processor Core15 RatioLimit");
            _idDictionary.Add(132u, "Processor Core16 RatioLimit");
            _idDictionary.Add(133u, "Processor Core17 RatioLimit");
            _idDictionary.Add(134u, "Processor Core18 RatioLimit");
            _idDictionary.Add(135u, "Processor Core19 RatioLimit");
            _idDictionary.Add(136u, "Processor Core20 RatioLimit");
            _idDictionary.Add(137u, "Processor Core21 RatioLimit");
            _idDictionary.Add(138u, "Processor Core22 RatioLimit");
            _idDictionary.Add(139u, "Processor Core23 RatioLimit");
            // The per-core voltage overrides use ids 140 through 163, but cores 8 and 10 are
            // swapped: core 8 is 150, core 9 is 149 and core 10 is 148.
            _idDictionary.Add(140u, "Processor Core0 Voltage Override");
            _idDictionary.Add(141u, "Processor Core1 Voltage Override");
            _idDictionary.Add(142u, "Processor Core2 Voltage Override");
            _idDictionary.Add(143u, "Processor Core3 Voltage Override");
            _idDictionary.Add(144u, "Processor Core4 Voltage Override");
            _idDictionary.Add(145u, "Processor Core5 Voltage Override");
            _idDictionary.Add(146u, "Processor Core6 Voltage Override");
            _idDictionary.Add(147u, "Processor Core7 Voltage Override");
            _idDictionary.Add(150u, "Processor Core8 Voltage Override");
            _idDictionary.Add(149u, "Processor Core9 Voltage Override");
            _idDictionary.Add(148u, "Processor Core10 Voltage Override");
            _idDictionary.Add(151u, "Processor Core11 Voltage Override");
            _idDictionary.Add(152u, "Processor Core12 Voltage Override");
            _idDictionary.Add(153u, "Processor Core13 Voltage Override");
            _idDictionary.Add(154u, "Processor Core14 Voltage Override");
            _idDictionary.Add(155u, "Processor Core15 Voltage Override");
            _idDictionary.Add(156u, "Processor Core16 Voltage Override");
            _idDictionary.Add(157u, "Processor Core17 Voltage Override");
            _idDictionary.Add(158u, "Processor Core18 Voltage Override");
            _idDictionary.Add(159u, "Processor Core19 Voltage Override");
            _idDictionary.Add(160u, "Processor Core20 Voltage Override");
            _idDictionary.Add(161u, "Processor Core21 Voltage Override");
            _idDictionary.Add(162u, "Processor Core22 Voltage Override");
            _idDictionary.Add(163u, "Processor Core23 Voltage Override");
            // The per-core voltage offsets use ids 164 through 187 for cores 0 to 23 in order.
            _idDictionary.Add(164u, "Processor Core0 VoltageOffset");
            _idDictionary.Add(165u, "Processor Core1 VoltageOffset");
            _idDictionary.Add(166u, "Processor Core2 VoltageOffset");
            _idDictionary.Add(167u, "Processor Core3 VoltageOffset");
            _idDictionary.Add(168u, "Processor Core4 VoltageOffset");
            _idDictionary.Add(169u, "Processor Core5 VoltageOffset");
            _idDictionary.Add(170u, "Processor Core6 VoltageOffset");
            _idDictionary.Add(171u, "Processor Core7 VoltageOffset");
            _idDictionary.Add(172u, "Processor Core8 VoltageOffset");
            _idDictionary.Add(173u, "Processor Core9 VoltageOffset");
            _idDictionary.Add(174u, "Processor Core10 VoltageOffset");
            _idDictionary.Add(175u, "Processor Core11 VoltageOffset");
            _idDictionary.Add(176u, "Processor Core12 VoltageOffset");
            _idDictionary.Add(177u, "Processor Core13 VoltageOffset");
            _idDictionary.Add(178u, "Processor Core14 VoltageOffset");
            _idDictionary.Add(179u, "Processor Core15 VoltageOffset");
            _idDictionary.Add(180u, "Processor Core16 VoltageOffset");
            _idDictionary.Add(181u, "Processor Core17 VoltageOffset");
            _idDictionary.Add(182u, "Processor Core18 VoltageOffset");
            _idDictionary.Add(183u, "Processor Core19 VoltageOffset");
            _idDictionary.Add(184u, "Processor Core20 VoltageOffset");
            _idDictionary.Add(185u, "Processor Core21 VoltageOffset");
            _idDictionary.Add(186u, "Processor Core22 VoltageOffset");
            _idDictionary.Add(187u, "Processor Core23 VoltageOffset");

            //SystemAgent
            _idDictionary.Add(37u, "System Agent Voltage Override Target");
            _idDictionary.Add(85u, "System Agent Voltage Offset ");
            _idDictionary.Add(103u, "System Agent Current Limit Maximum ");

            //Ring
            _idDictionary.Add(76u, "Ring Ratio (HSW and later)");
            _idDictionary.Add(78u, "Ring Voltage Mode ");
            _idDictionary.Add(77u, "Ring Voltage Override Target");
            _idDictionary.Add(79u, "Ring Voltage Offset ");
            _idDictionary.Add(106u, "Ring Current Limit Maximum ");

            //Cache
            _idDictionary.Add(1u, "Reference Clock Frequency");
            _idDictionary.Add(69u, "Reference Clock Ratio");
            _idDictionary.Add(74u, "Filter PLL Frequency");
            _idDictionary.Add(90u, "PEG/DMI Ratio");

            //IO
            _idDictionary.Add(5u, "Memory Voltage");
            _idDictionary.Add(61u, "Processor PLL Voltage");
            _idDictionary.Add(62u, "Processor IO Voltage");
            _idDictionary.Add(70u, "Vboot Voltage ");
            _idDictionary.Add(75u, "Dynamic SVID Control ");
            _idDictionary.Add(87u, "FIVR Efficiency Management Enable ");
            _idDictionary.Add(86u, "FIVR Fault Enable ");
            _idDictionary.Add(89u, "SVID Voltage Override ");
            _idDictionary.Add(91u, "I/O Analog Voltage Offset ");
            _idDictionary.Add(92u, "I/O Digital Voltage Offset ");
            _idDictionary.Add(112u, "VccU Voltage Offset");

            //DDR
            _idDictionary.Add(19u, "DDR Multiplier");
            _idDictionary.Add(73u, "Memory Clock Multiplier ");
            _idDictionary.Add(7u, "CAS Latency (tCL)");
            _idDictionary.Add(8u, "Row Address to Column Address Delay (tRCD)");
            _idDictionary.Add(9u, "Row Precharge Time (tRP)");
            _idDictionary.Add(10u, "Row Active Time (tRAS)");
            _idDictionary.Add(11u, "Write Recovery Time (tWR)");
            _idDictionary.Add(21u, "Minimum Refresh Recovery Time (tRFC)");
            _idDictionary.Add(22u, "Row Active to Row Active delay (tRRD)");
            _idDictionary.Add(23u, "Internal Write to Read Command Delay (tWTR)");
            _idDictionary.Add(24u, "System Command Rate Mode");
            _idDictionary.Add(25u, "Read to Precharge delay (tRTP)");
            _idDictionary.Add(39u, "Row Cycle Time (tRC)");
            _idDictionary.Add(40u, "Four Active Window Delay (tFAW)");
            _idDictionary.Add(44u, "Average Periodic Refresh Interval (tREFI)");
            _idDictionary.Add(45u, "Minimum CAS Write Latency Time (tCWL)");
            _idDictionary.Add(64u, "XMP Profile Selection");
            _idDictionary.Add(93u, "All Banks Row Pre-Charge Delay Time (tRPab)");
            _idDictionary.Add(94u, "ED RAM PLL Ratio"); //EDRAM
        }

        /// <summary>
        /// Takes one sample by adding each physical core's current temperature into _cpu_temp_avg.
        /// The entries hold running sums, and AmbientTempretureWarning divides them by
        /// _samplingCount. Cores beyond the length of Cpu_temp or _cpu_temp_avg are not sampled.
        /// </summary>
        public static void UpdateCpuTemperature()
        {
            // The core count is read again on every call.
            var count = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();
            // Incremented even when the loop samples no core, so each call counts as one sample in
            // the later average.
            _samplingCount++;

            for (uint i = 0; i < count && i < OmenAutoOcConsts.Cpu_temp.Length && i < _cpu_temp_avg.Length; i++)
            {
                // The dynamic result is converted to decimal at run time.
                decimal value = MonitorLib.GetValue(OmenAutoOcConsts.Cpu_temp[(int)i]);
                // For example, readings of 80 and then 90 on core 0 leave 170 here, with
                // _samplingCount at 2.
                _cpu_temp_avg[(int)i] += value;
            }
        }
        /// <summary>
        /// Returns true as soon as any core's average temperature is above 97, and false otherwise.
        /// Call it only after at least one UpdateCpuTemperature since the last ResetParameters.
        /// With _samplingCount at 0, the decimal division throws DivideByZeroException once the
        /// loop runs.
        /// </summary>
        public static Boolean AmbientTempretureWarning()
        {
            var count = IntelXtuSdkWrapper.GetPhysicalCpuCoreCount();

            // Bounded by the core count and the sums array only, not by the length of Cpu_temp.
            for (int i = 0; i < count && i < _cpu_temp_avg.Length; i++)
            {
                // For example, 390 over 4 samples gives 97.5, which triggers. 388 over 4 gives
                // exactly 97, which does not.
                decimal result = _cpu_temp_avg[i] / _samplingCount;
                Console.WriteLine("Average temperature of CPU[" + i + "] = " + result);
                if (result > 97m)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Logs the warning and asks the UI to show a thermal toast. It does not check any
        /// temperature itself.
        /// </summary>
        public static void ThermalWarning()
        {
            OMENEventSource.Log.Info("The current ambient temperature might be too high to overclocking your machine, please move the machine to cooler environment with 20 ~ 25'c ambient temperature");
            // The packet carries only the command type. The UI side decides the text shown.
            UIHelper.SendMessage(new PipePacket() { CommandType = PipeCommandType.Toast_Thermal });
        }

        /// <summary>
        /// Zeroes the temperature sums and the sample count so that the next averaging window
        /// starts empty.
        /// </summary>
        public static void ResetParameters()
        {
            Array.Clear(_cpu_temp_avg, 0, _cpu_temp_avg.Length);
            _samplingCount = 0;

            // The profile accumulators are cleared only when a profile list exists. Otherwise they
            // keep their previous values.
            if (OcProfiles != null)
            {
                _tempProfile.XtuScore = 0;
                _tempProfile.AverageMaxFreq = 0;
                _tempProfile.AverageCoreVoltage = 0;
                _tempProfile.AverageTemperature = 0;
                // Resetting this count with the four totals keeps the next profile average
                // consistent.
                _profileSamplingCount = 0;
            }
        }

        /// <summary>
        /// Blocks the calling thread, calling UpdateCurrentState once at once and then once per
        /// IntervalMs until IsBenchmarkComplete is true.
        /// </summary>
        public static void GenOutputMetrics()
        {
            OMENEventSource.Log.Info("enter GenOutputMetrics()");
            do
            {
                UpdateCurrentState();
                // The flag is checked only after each sleep, so finishing can be seen up to one
                // interval late, after one more update.
                Thread.Sleep(IntervalMs);
            } while (!IsBenchmarkComplete);
        }

        /// <summary>
        /// Requires Init to have set TuningLib, because a null dynamic call throws
        /// RuntimeBinderException.
        /// </summary>
        public static void Restart()
        {
            OMENEventSource.Log.Info("Restart the system.");
            Thread.Sleep(DelayRestart);
            // The restart request goes to the tuning library, not to a Windows shutdown call.
            TuningLib.Restart();

            // Blocks for 30 seconds after the request so that the caller does not go on while the
            // restart is under way.
            Thread.Sleep(WaitforRestart);
        }
        #endregion
    }
}
