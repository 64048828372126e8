/*
 * Decides whether CPU overclocking or undervolting can be offered on this machine for a given
 * view, chooses the helper object that will drive it, and answers related CPU queries from
 * register readings, the XTU service file version and processor name parts. IsIntelOCSupport and
 * IsMSROCSupport share one cached result, and each of them writes Support there only at the end of
 * a fully successful check. Once that cached value passes the comparison, a later call for any
 * view returns it right away. It still sets the helper first, but skips the service,
 * initialization and chipset tests. Callers get a helper through the out parameter on every path,
 * failures included. The two dictionaries map control ids to display labels for per-core ratio
 * controls.
 */
namespace IXVEVO.Omen.Core.Common.IntelSDK
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Newtonsoft.Json.Linq;
    using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK;

    using IXVEVO.Omen.Core.Common.Enums;
    using IXVEVO.Omen.Core.Common.IntelSDK.Models;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Common.Extensions;
    /// <summary>
    /// IntelOCUtility
    /// </summary>
    public class IntelOCUtility
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards, so the cached support state
        /// below lives as long as this one object.
        /// </summary>
        private static IntelOCUtility _instance;

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static IntelOCUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IntelOCUtility();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Starts as SupportWithError and is only ever assigned Support, after a fully successful
        /// pass through either support method; nothing here resets it.
        /// </summary>
        private XTUPlatformSupport _isIntelOCSupport = XTUPlatformSupport.SupportWithError;

        /// <summary>
        /// is Intel OC support
        /// </summary>
        /// <returns></returns>
        public XTUPlatformSupport IsIntelOCSupport(OCUVGUIView ocUVGUI,bool isHP, out IIntelOCHelper ocHelper)
        {
            // Default failure result returned by most early exits below; the other exits return
            // the cache or OutOfSupport instead.
            var ocSupport = XTUPlatformSupport.SupportWithError;
            if (isHP)
            {
                this.LogInfo($"View [{ocUVGUI}]");
                bool isVBSEnable = UtilitySingleton.Instance.IsVBSEnable;

                // Each case assigns ocHelper before its gates, because the out parameter must be
                // set before any return. Because the shared cache is checked after that, a success
                // cached from another view returns without initializing this view's helper.
                switch (ocUVGUI)
                {
                    case OCUVGUIView.CPUMSROC:
                        ocHelper = HPIntelOCHelperMSR.Instance;

                        // Checked after the helper assignment so the caller still receives the MSR
                        // helper when the cached result is returned.
                        if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
                        {
                            return this._isIntelOCSupport;
                        }

                        // If either XTU service is running, this view fails with SupportWithError,
                        // and the cache is left untouched.
                        if (Utility.GetServiceStatus("XTU3SERVICE") == ServiceStatus.Running
                                || Utility.GetServiceStatus("XTUSERVICE") == ServiceStatus.Running)
                        {
                            this.LogError($"Initialize MSR OC fail. (XTU service is runing)");
                            return ocSupport;
                        }

                        // A false initialization fails the view without writing the cache, so the
                        // next call runs the gates again.
                        if (!ocHelper.InitializeIntelOC())
                        {
                            this.LogError($"Initialize MSR OC fail.");
                            return ocSupport;
                        }
                        break;

                    case OCUVGUIView.CPUOC:
                        ocHelper = HPIntelOCHelper.Instance;

                        if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
                        {
                            return this._isIntelOCSupport;
                        }

                        if (!IsBenchmarkFileExist())
                        {
                            this.LogError($"Benchmark Folder not exist.");
                            return ocSupport;
                        }

                        if (!ocHelper.InitializeIntelOC())
                        {
                            this.LogError($"Initialize XTU OC fail.");
                            return ocSupport;
                        }

                        break;

                    case OCUVGUIView.BIOSOC:
                        // When this reports true, the BIOS view is refused and the general helper
                        // is handed back instead of the BIOS helper.
                        if (OmenHsaClient.IsAutoOCSupported())
                        {
                            ocHelper = HPIntelOCHelper.Instance;
                            this.LogError($"VBS ON [{ocUVGUI}] not support.");
                            return ocSupport;
                        }

                        ocHelper = HPIntelOCHelperBIOS.Instance;

                        if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
                        {
                            return this._isIntelOCSupport;
                        }

                        if (!ocHelper.InitializeIntelOC())
                        {
                            this.LogError($"Initialize BIOS OC fail.");
                            return ocSupport;
                        }

                        break;

                    case OCUVGUIView.Undervolting:
                        ocHelper = HPIntelOCHelper.Instance;

                        // Undervolting is the only view that consults the VBS flag, and it does so
                        // before the cache check, so an enabled flag denies it even after an
                        // earlier success.
                        if (isVBSEnable)
                        {
                            return ocSupport;
                        }

                        if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
                        {
                            return this._isIntelOCSupport;
                        }

                        if (!IsBenchmarkFileExist())
                        {
                            this.LogError($"Benchmark Folder not exist.");
                            return ocSupport;
                        }

                        // Undervolting starts the SDK service through InitializeIntelSDKForUV
                        // rather than calling the helper's own InitializeIntelOC.
                        if (!InitializeIntelSDKForUV())
                        {
                            this.LogError($"Initialize UV fail.");
                            return ocSupport;
                        }

                        break;

                    case OCUVGUIView.BIOSUndervolting:
                        ocHelper = HPIntelOCHelperBIOS.Instance;

                        if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
                        {
                            return this._isIntelOCSupport;
                        }

                        if (!ocHelper.InitializeIntelOC())
                        {
                            this.LogError($"Initialize BIOS OC fail.");
                            return ocSupport;
                        }

                        break;

                    // Any other view gets the general helper and a failure result.
                    default:
                        ocHelper = HPIntelOCHelper.Instance;
                        return ocSupport;
                }

                // Only the two XTU-based views re-check the processor family after their
                // initialization succeeded.
                if (ocUVGUI == OCUVGUIView.CPUOC || ocUVGUI == OCUVGUIView.Undervolting)
                {
                    try
                    {
                        // StartNew with an async lambda yields a task wrapping a task. The first
                        // Result waits for the outer task and the second waits for the family
                        // lookup itself, blocking the caller. An exception from the lookup
                        // surfaces here as an AggregateException and lands in the catch.
                        ocSupport = Task.Factory.StartNew(async () =>
                        {
                            string familyCode = (await HardwareProb.XTUGetProcessorFamily().ConfigureAwait(false));
                            this.LogInfo("Intel XTU Chipset [" + familyCode + "]");


                            // An empty family or "none" in any letter case means OutOfSupport. Any
                            // other family yields SupportWithError, which only lets execution
                            // continue to the final assignment of Support.
                            if (string.IsNullOrEmpty(familyCode) || familyCode.ToLower().Equals("none"))
                            {
                                this.LogError("Intel ChipSet is [" + familyCode + "] out of support");

                                return XTUPlatformSupport.OutOfSupport;
                            }
                            return XTUPlatformSupport.SupportWithError;
                        }).Result.Result;
                        if (ocSupport == XTUPlatformSupport.OutOfSupport)
                        {
                            return ocSupport;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception during the lookup is reported as OutOfSupport rather than
                        // the generic failure.
                        this.LogError("Get Intel Chipset Exception [" + ex.Message + "]");
                        return XTUPlatformSupport.OutOfSupport;
                    }
                }
            }
            else
            {
                // Non-IXVEVO systems get the placeholder helper and a failure result, and the
                // cache is neither read nor written.
                ocHelper = NoneHPIntelOCHelper.Instance;
                return ocSupport;
            }

            // Reached only when the selected view passed every gate; this single write is what
            // later calls to both support methods return from the cache.
            this._isIntelOCSupport = XTUPlatformSupport.Support;
            return this._isIntelOCSupport;
        }

        /// <summary>
        /// Is MSR OC Support
        /// </summary>
        /// <returns></returns>
        public XTUPlatformSupport IsMSROCSupport(bool isHP, out IIntelOCHelper ocHelper)
        {
            // Follows the same gates as the MSR view of IsIntelOCSupport and shares its cache, but
            // initializes through InitializeMSROC on the helper cast to its concrete type.
            var ocSupport = XTUPlatformSupport.SupportWithError;
            if (!isHP)
            {
                ocHelper = NoneHPIntelOCHelper.Instance;
                return ocSupport;
            }

            ocHelper = HPIntelOCHelperMSR.Instance;

            if (this._isIntelOCSupport <= XTUPlatformSupport.Support)
            {
                return this._isIntelOCSupport;
            }

            if (Utility.GetServiceStatus("XTU3SERVICE") == ServiceStatus.Running
                    || Utility.GetServiceStatus("XTUSERVICE") == ServiceStatus.Running)
            {
                this.LogError($"Initialize MSR OC fail. (XTU service is runing)");
                return ocSupport;
            }

            // The cast succeeds because ocHelper was just set to the MSR helper instance.
            if (!(ocHelper as HPIntelOCHelperMSR).InitializeMSROC())
            {
                this.LogError($"Initialize MSR OC fail.");
                return ocSupport;
            }

            this._isIntelOCSupport = XTUPlatformSupport.Support;
            return this._isIntelOCSupport;
        }

        private bool IsBenchmarkFileExist()
        {
            // Returns true unconditionally, so the benchmark checks in the CPUOC and Undervolting
            // views never fail.
            return true;
        }

        private bool InitializeIntelSDKForUV()
        {
            try
            {
                // Any exception while starting the SDK service is logged with its stack trace and
                // reported as false, which sends the Undervolting view down its "Initialize UV
                // fail." path.
                return OmenHsaClient.InitializeIntelSDKService();
            }
            catch (System.Exception e)
            {
                this.LogError($"IntelOCUtility::InitializeIntelSDKForUV Initialize XTU failed " + e.StackTrace);
                return false;
            }
        }
        
        public bool IsIntelMicroCodeUpdate()
        {
            var result = false;
            var status = new Utilities.SystemAdvPerformanceHelper.CPU.Status();
            // Uses only the first reading set from Update, which is called here with just its
            // fourth flag set.
            var MSRValues = status.Update(false, false, false, true).FirstOrDefault();
            if (MSRValues.ContainsKey("CPU_ARCH_CAPABILITY"))
            {
                // True only when the CPU_ARCH_CAPABILITY entry equals exactly 1; a missing key or
                // any other value, such as 0 or 3, leaves the result false.
                if (MSRValues.FirstOrDefault(x => x.Key.Equals("CPU_ARCH_CAPABILITY")).Value == 1)
                {
                    result = true;
                }
            }

            this.LogInfo($"MSR 0x10A is [{result}]");
            return result;
        }
        
        public double GetIntelBoostPeriod()
        {
            // -1 marks a reading that is absent, so callers get -1 back when CPU_PL1_BOOST_PERIOD
            // is not in the readings.
            double pl1 = -1;
            double pl2 = -1;
            var status = new Utilities.SystemAdvPerformanceHelper.CPU.Status();
            var MSRValues = status.Update(false, false, true, false).FirstOrDefault();
            if (MSRValues.ContainsKey("CPU_PL1_BOOST_PERIOD"))
            {
                var pl1Value = MSRValues.FirstOrDefault(x => x.Key.Equals("CPU_PL1_BOOST_PERIOD"));
                pl1 = pl1Value.Value;
            }
            // PL2 is read only for the log line; the method returns PL1 alone.
            if (MSRValues.ContainsKey("CPU_PL2_BOOST_PERIOD"))
            {
                pl2 = MSRValues.FirstOrDefault(x => x.Key.Equals("CPU_PL2_BOOST_PERIOD")).Value;
            }

            this.LogInfo($"MSR 0x610 is PL1 [{pl1}] PL2 [{pl2}]");
            return pl1;
        }

        public bool HasOsBiosMicrocode()
        {
            // The && short-circuits, so the register reading in IsIntelMicroCodeUpdate happens
            // only when the OS check passes.
            var result = UtilitySingleton.Instance.IsWin11SV2WithSecureUpdate() && this.IsIntelMicroCodeUpdate();
            this.LogInfo($"result={result}");

            return result;
        }

        public XTUSDKVer GetXTUSDKVersionEnum()
        {
            XTUSDKVer result = XTUSDKVer.Other;
            var xtuVerInfo = UtilitySingleton.Instance.GetFileVersion("C:\\Windows\\SysWOW64\\XtuService.exe");
            // Joins the first two version parts as text before parsing. For example, "7" and "12"
            // give 712 and map to V712, and "7" and "15" give 715 and map to V713. "6" and "0"
            // give 60, which matches nothing and leaves Other, and a parse failure also leaves
            // Other.
            if (int.TryParse(xtuVerInfo[0] + xtuVerInfo[1], out int xtuVer))
            {
                if (xtuVer == 711)
                    result = XTUSDKVer.V711;
                else if (xtuVer == 712)
                    result = XTUSDKVer.V712;
                else if (xtuVer > 712)
                    result = XTUSDKVer.V713;
            }
            this.LogInfo($" is {result}");
            return result;
        }

        public bool IsNBCPUSupportOC()
        {
            bool result = false;
            var processorNames = HardwareInfo.ProcessorNameParts;
            // Stops at the first processor name part for which Contains("HX") holds; with no
            // parts, or none matching, the result stays false.
            foreach (var processorParts in processorNames)
            {
                if (processorParts.Contains("HX"))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Active Core Ratio数值
        /// </summary>
        public readonly Dictionary<CONTROL_ID, string> ActiveCoreDictionary = new Dictionary<CONTROL_ID, string>()
        {
            { CONTROL_ID.CORE_RATIO_01, "1 Active Cores" },
            { CONTROL_ID.CORE_RATIO_02, "2 Active Cores" },
            { CONTROL_ID.CORE_RATIO_03, "3 Active Cores" },
            { CONTROL_ID.CORE_RATIO_04, "4 Active Cores" },
            { CONTROL_ID.CORE_RATIO_05, "5 Active Cores" },
            { CONTROL_ID.CORE_RATIO_06, "6 Active Cores" },
            { CONTROL_ID.CORE_RATIO_07, "7 Active Cores" },
            { CONTROL_ID.CORE_RATIO_08, "8 Active Cores" },
            { CONTROL_ID.CORE_RATIO_09, "9 Active Cores" },
            { CONTROL_ID.CORE_RATIO_10, "10 Active Cores" },
            { CONTROL_ID.CORE_RATIO_11, "11 Active Cores" },
            { CONTROL_ID.CORE_RATIO_12, "12 Active Cores" },
            { CONTROL_ID.CORE_RATIO_13, "13 Active Cores" },
            { CONTROL_ID.CORE_RATIO_14, "14 Active Cores" },
            { CONTROL_ID.CORE_RATIO_15, "15 Active Cores" },
            { CONTROL_ID.CORE_RATIO_16, "16 Active Cores" },
            { CONTROL_ID.CORE_RATIO_17, "17 Active Cores" },
            { CONTROL_ID.CORE_RATIO_18, "18 Active Cores" },
        };

        /// <summary>
        /// Efficient Core Ratio数值
        /// </summary>
        public readonly Dictionary<CONTROL_ID, string> EfficientCoreDictionary = new Dictionary<CONTROL_ID, string>()
        {
            { CONTROL_ID.EFFICIENT_CORE_RATIO_01, "1 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_02, "2 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_03, "3 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_04, "4 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_05, "5 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_06, "6 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_07, "7 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_08, "8 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_09, "9 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_10, "10 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_11, "11 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_12, "12 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_13, "13 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_14, "14 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_15, "15 Efficient Cores" },
            { CONTROL_ID.EFFICIENT_CORE_RATIO_16, "16 Efficient Cores" },
        };
    }
}
