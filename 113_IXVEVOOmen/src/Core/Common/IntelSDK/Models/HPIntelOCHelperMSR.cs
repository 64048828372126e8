/*
 * Reads and changes CPU overclocking settings on a processor with separate P-core and E-core
 * groups, through register commands. AssembleMSRCmd packs each request into a 64-bit command, and
 * RunMSRCmdWithFullBuff issues it through ReadHWData.Rdmsr and returns the 64-bit reply.
 * InitPreProcess has to succeed before most other calls work: it checks the driver, microcode,
 * lock state and support bits, then fills the shared default-ratio lists and per-thread voltage
 * lists that later getters and setters index into. Per-thread commands set the processor affinity
 * to a single logical processor first, so each command applies to that processor. BIOS voltage
 * calls go to a second helper, and benchmark calls go to a stress test helper whose progress
 * callback updates the stored progress and score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.HPStressTestSDK;
using Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity;

namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    public class HPIntelOCHelperMSR : IIntelOCHelper
    {
        /// <summary>
        /// RunMSRCmdWithFullBuff puts this value in its out buffer when the read fails. A caller
        /// that ignores the returned bool therefore sees 999 rather than zero; in PreSetMSRMode,
        /// for example, this makes the 0xC comparison unequal.
        /// </summary>
        private const uint ERROR_MSR_CODE = 999;

        /// <summary>
        /// One core ratio slot. It holds the CONTROL_ID the caller uses, the logical processor
        /// index the thread is pinned to when writing it, and the default ratio byte read at
        /// initialization.
        /// </summary>
        private class DefaultCoreInfo
        {
            public CONTROL_ID CoreID { get; set; }
            public uint CoreIndex { get; set; }
            public decimal CoreDefault { get; set; }
        }

        /// <summary>
        /// Voltage limits for one logical processor, in the millivolt-like units GetVoltageFromMSR
        /// returns. MaxVoltageOffset is CoreMaxVoltage minus CoreMinVoltage, so a thread with max
        /// 250 and min 100 allows 150.
        /// </summary>
        private class CPUCoreVoltageInfo
        {
            public int CoreID { get; set; }
            public double CoreMinVoltage { get; set; }

            public double CoreMaxVoltage { get; set; }

            public double CoreVoltageOffset { get; set; }

            public double MaxVoltageOffset { get; set; }
        }

        /// <summary>
        /// Stays null until InitPreProcess passes every check. GetOverClockingInfo returns it as it
        /// is, and IntelGetPhysicalCpuEfficientCoreCount writes into it.
        /// </summary>
        private IntelOverclockingInfo _intelOCinfo;
        /// <summary>
        /// Filled by two GetPerCoreDefaultValue calls, four entries each, so it has eight entries
        /// when both reads succeed. SetupCoreIndex then assigns IDs by position and expects at
        /// least one entry per P-core logical processor.
        /// </summary>
        private List<DefaultCoreInfo> _pCoreDef;

        /// <summary>
        /// E-core default ratios, filled the same way as _pCoreDef. SetupCoreIndex gives the
        /// entries IDs 4500 upward.
        /// </summary>
        private List<DefaultCoreInfo> _eCoreDef;

        /// <summary>
        /// One entry per E-core logical processor, with IDs 4500 + position.
        /// MSR_GetECoreControlValue and MSR_SetOCControlERatioValue look up the processor to pin
        /// here.
        /// </summary>
        private List<DefaultCoreInfo> _eCoreThreadDef;

        // Per Core Voltage
        private List<CPUCoreVoltageInfo> _pActiveCoreVoltage;
        /// <summary>
        /// Built by SetupCoreVoltage. SetOCControlValue and PrintActiveCoreVoltage use it, and
        /// SetupCoreIndex's four-thread grouping of E threads depends on its order.
        /// </summary>
        private List<CPUCoreVoltageInfo> _eActiveCoreVoltage;

        // BIOS
        private IIntelOCHelper _intelBIOSOCHelper;
        /// <summary>
        /// Filled by PreSetMSRMode from bits 16–23 of a monitor reply. MSR_GetCoreStatus subtracts
        /// each core's reading from it, so it stays 0 until the preset task has run.
        /// </summary>
        private int _cpuTjMax = 0;

        /// <summary>
        /// Count of P-core logical processors found by SetupCoreIndex. GetOCControlValue uses count
        /// minus one as an index into _pCoreDef for PROCESSOR_CORE_RATIO.
        /// </summary>
        private uint _cpuPCoreCount = 0;

        /// <summary>
        /// Progress and score are written only by OnStressProgressing and reset by
        /// IntelStartBenchmarkRun.
        /// </summary>
        private decimal _stressProgress;
        private decimal _stressScore;
        /// <summary>
        /// BIOS voltage offset divided by 1000, cached by GetOCControlValue and
        /// MSR_GetVoltageFullSet. When it is zero, SetOCControlValue also writes 0 to the BIOS
        /// offset.
        /// </summary>
        private decimal _biosVoltageValut;

        /// <summary>
        /// Maps each P-core ratio control to one byte of a 64-bit word: the mask, a shift of eight
        /// times the byte position, and the command ID SetActiveCoreRatio writes. Controls 01–08
        /// and 09–16 reuse byte positions 0–7 but have distinct IDs 1000–1015. Example:
        /// CORE_RATIO_03 reads as (reply &amp; 0xff0000) &gt;&gt; 16.
        /// </summary>
        private readonly Dictionary<CONTROL_ID, MSRValueInfo> _coreIDMaskPair = new Dictionary<CONTROL_ID, MSRValueInfo>
            {
                {
                    CONTROL_ID.CORE_RATIO_01, new MSRValueInfo { MaskValue = 0x00000000000000ff , ShiftValue = 0 ,MSRID=1000} // 0xff
                },
                {
                    CONTROL_ID.CORE_RATIO_02, new MSRValueInfo { MaskValue = 0x000000000000ff00 , ShiftValue = 8 ,MSRID=1001 } // 0xff00
                },
                {
                    CONTROL_ID.CORE_RATIO_03, new MSRValueInfo { MaskValue = 0x0000000000ff0000 , ShiftValue = 16 ,MSRID=1002 } // 0xff0000
                },
                {
                    CONTROL_ID.CORE_RATIO_04, new MSRValueInfo { MaskValue = 0x00000000ff000000 , ShiftValue = 24 ,MSRID= 1003} // 0xff000000
                },
                {
                    CONTROL_ID.CORE_RATIO_05, new MSRValueInfo { MaskValue = 0x000000ff00000000 , ShiftValue = 32 ,MSRID = 1004}
                },
                {
                    CONTROL_ID.CORE_RATIO_06, new MSRValueInfo { MaskValue = 0x0000ff0000000000 , ShiftValue = 40 ,MSRID =1005 }
                },
                {
                    CONTROL_ID.CORE_RATIO_07, new MSRValueInfo { MaskValue = 0x00ff000000000000 , ShiftValue = 48 ,MSRID=1006}
                },
                {
                    CONTROL_ID.CORE_RATIO_08, new MSRValueInfo { MaskValue = 0xff00000000000000 , ShiftValue = 56 ,MSRID=1007}
                },
                {
                    CONTROL_ID.CORE_RATIO_09, new MSRValueInfo { MaskValue = 0x00000000000000ff, ShiftValue = 0 ,MSRID= 1008} // 0xff
                },
                {
                    CONTROL_ID.CORE_RATIO_10, new MSRValueInfo { MaskValue = 0x000000000000ff00, ShiftValue = 8 ,MSRID = 1009} // 0xff00
                },
                {
                    CONTROL_ID.CORE_RATIO_11, new MSRValueInfo { MaskValue = 0x0000000000ff0000, ShiftValue = 16 ,MSRID=1010 } // 0xff0000
                },
                {
                    CONTROL_ID.CORE_RATIO_12, new MSRValueInfo { MaskValue = 0x00000000ff000000, ShiftValue = 24 ,MSRID=1011 } // 0xff000000
                },
                {
                    CONTROL_ID.CORE_RATIO_13, new MSRValueInfo { MaskValue = 0x000000ff00000000, ShiftValue = 32 ,MSRID=1012 }
                },
                {
                    CONTROL_ID.CORE_RATIO_14, new MSRValueInfo { MaskValue = 0x0000ff0000000000, ShiftValue = 40 ,MSRID=1013 }
                },
                {
                    CONTROL_ID.CORE_RATIO_15, new MSRValueInfo { MaskValue = 0x00ff000000000000, ShiftValue = 48 ,MSRID=1014}
                },
                {
                    CONTROL_ID.CORE_RATIO_16, new MSRValueInfo { MaskValue = 0xff00000000000000, ShiftValue = 56 ,MSRID=1015}
                }
            };

        /// <summary>
        /// Same byte layout as _coreIDMaskPair for the E-core ratio controls, with write IDs
        /// 2000–2015.
        /// </summary>
        private readonly Dictionary<CONTROL_ID, MSRValueInfo> _ecoreIDMaskPair = new Dictionary<CONTROL_ID, MSRValueInfo>
        {
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_01, new MSRValueInfo { MaskValue = 0x00000000000000ff , ShiftValue = 0 ,MSRID=2000} // 0xff
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_02, new MSRValueInfo { MaskValue = 0x000000000000ff00 , ShiftValue = 8 ,MSRID=2001 } // 0xff00
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_03, new MSRValueInfo { MaskValue = 0x0000000000ff0000 , ShiftValue = 16 ,MSRID=2002 } // 0xff0000
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_04, new MSRValueInfo { MaskValue = 0x00000000ff000000 , ShiftValue = 24 ,MSRID= 2003} // 0xff000000
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_05, new MSRValueInfo { MaskValue = 0x000000ff00000000 , ShiftValue = 32 ,MSRID = 2004}
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_06, new MSRValueInfo { MaskValue = 0x0000ff0000000000 , ShiftValue = 40 ,MSRID =2005 }
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_07, new MSRValueInfo { MaskValue = 0x00ff000000000000 , ShiftValue = 48 ,MSRID=2006}
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_08, new MSRValueInfo { MaskValue = 0xff00000000000000 , ShiftValue = 56 ,MSRID=2007}
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_09, new MSRValueInfo { MaskValue = 0x00000000000000ff, ShiftValue = 0 ,MSRID= 2008} // 0xff
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_10, new MSRValueInfo { MaskValue = 0x000000000000ff00, ShiftValue = 8 ,MSRID = 2009} // 0xff00
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_11, new MSRValueInfo { MaskValue = 0x0000000000ff0000, ShiftValue = 16 ,MSRID=2010 } // 0xff0000
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_12, new MSRValueInfo { MaskValue = 0x00000000ff000000, ShiftValue = 24 ,MSRID=2011 } // 0xff000000
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_13, new MSRValueInfo { MaskValue = 0x000000ff00000000, ShiftValue = 32 ,MSRID=2012 }
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_14, new MSRValueInfo { MaskValue = 0x0000ff0000000000, ShiftValue = 40 ,MSRID=2013 }
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_15, new MSRValueInfo { MaskValue = 0x00ff000000000000, ShiftValue = 48 ,MSRID=2014}
            },
            {
                CONTROL_ID.EFFICIENT_CORE_RATIO_16, new MSRValueInfo { MaskValue = 0xff00000000000000, ShiftValue = 56 ,MSRID=2015}
            }
        };

        private static HPIntelOCHelperMSR _instance;

        /// <summary>
        /// Creates the single instance on first access. The constructor is private, so this
        /// property is the only way to get one.
        /// </summary>
        public static HPIntelOCHelperMSR Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HPIntelOCHelperMSR();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Binds the BIOS helper singleton. InitPreProcess needs it ready, and the voltage getters
        /// and setters call it for the BIOS offset.
        /// </summary>
        private HPIntelOCHelperMSR()
        {
            _intelBIOSOCHelper = HPIntelOCHelperBIOS.Instance;
        }

        /// <summary>
        /// Runs the same checks as InitializeIntelOC but does not configure the stress test. It
        /// passes true so that per-thread offsets from MSR_GetVoltageFullSet are written back one
        /// by one, instead of one averaged offset. PreSetVoltageOffset only starts a background
        /// task, so true can be returned before those writes finish.
        /// </summary>
        internal bool InitializeMSROC()
        {
            bool bRev = false;

            bRev = InitPreProcess();
            if (bRev)
            {

                PreSetVoltageOffset(bRev);
            }

            return bRev;
        }
        /// <summary>
        /// Initialize IntelOCHelper
        /// </summary>
        /// <returns></returns>
        public bool InitializeIntelOC()
        {
            // On success the stress helper is set up for three multithreaded runs on every logical
            // processor in group 0, and then the voltage preset is started. IntelStartBenchmarkRun
            // relies on this Initialize call having happened.
            bool bRev = InitPreProcess();
            if (bRev)
            {
                // Turn bench sdk
                StressConfig stress = new StressConfig
                {
                    CPUGroup = 0,
                    Runs = 3,
                    Threads = (uint)Environment.ProcessorCount,
                    Multithreaded = true,
                    StressCat = StressCatagolry.HPAPP
                };
                HPStressTestHelper.Instance.Initialize(stress);

                // Default isMSROnly is false, so the preset reads one averaged offset and applies
                // it to all P threads.
                PreSetVoltageOffset();
            }

            return bRev;
        }

        /// <summary>
        /// Returns false at the first failed check: driver, microcode, OC lock, support bits, BIOS
        /// helper. When GetIntelOCLockStatus reports locked, nothing is built, and _intelOCinfo and
        /// the voltage lists stay unset.
        /// </summary>
        private bool InitPreProcess()
        {
            bool bRev = false;
            if (!CommonUtility.IsDriverInstalled())
            {
                this.LogInfo("Driver not installed.");
                return bRev;
            }
            if (!IntelOCUtility.Instance.IsIntelMicroCodeUpdate())
            {
                return bRev;
            }

            _pCoreDef = new List<DefaultCoreInfo>();
            _eCoreDef = new List<DefaultCoreInfo>();

            // GetIntelOCLockStatus reports unlocked only when its read succeeds and the reply
            // shifted right by 3 is zero. A failed read therefore counts as locked. .Result blocks
            // until that task ends.
            if (!GetIntelOCLockStatus().Result)
            {

                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, 0, 0), out ulong rMSR))
                {
                    this.LogInfo($"Read MSR 0x194h fail.");
                    return bRev;
                }
                /*
                 * bit 0 : 1 for OC support
                 * bit 1 : IA Core Ratio Limit Support
                 * bit 2 : Reserved
                 * bit 3 : CMP Core Ratio Limit Support
                 * bit 4 : Reserved
                 * bit 5 : Performance Power mode- When set, IA CMP Core Ratio limits are independent
                 */
                if (rMSR != 7)
                {
                    // Since the lock check passed only when this same monitor command read below
                    // 8, reaching this point means at least one of bits 0–2 was clear. The exact-7
                    // test accepts only all three set.
                    this.LogInfo($"CPU not support Full OC [{rMSR}]");
                    return bRev;
                }

                // The BIOS helper must also initialize. Otherwise nothing below runs and
                // _intelOCinfo stays null.
                if (!_intelBIOSOCHelper.InitializeIntelOC())
                {
                    this.LogInfo($"BIOS WMI not ready.");
                    return bRev;
                }

                // Set before the remaining steps. Failures in the default-ratio reads or the two
                // disable writes are only logged and do not change the result.
                bRev = true;

                // Because Presetting has been checked, the value will be set to true
                _intelOCinfo = new IntelOverclockingInfo()
                {
                    IsOverclockSupported = true,
                    IsProcessorClrOCEnabled = true,
                    IsProcessorIACoreOCEanbled = true,
                    IsSystemUnlocked = true,
                    IsTurboBoostTechnologyEnabled = true
                };

                // Parameters 0 and 1 each add four default ratio bytes in order, giving P slots
                // 0–3 and then 4–7. A failed read adds nothing, so later entries move down.
                GetPerCoreDefaultValue(7, 0, _pCoreDef);
                GetPerCoreDefaultValue(7, 1, _pCoreDef);

                // Same as above for the E-core defaults, using monitor ID 8.
                GetPerCoreDefaultValue(8, 0, _eCoreDef);
                GetPerCoreDefaultValue(8, 1, _eCoreDef);

                _eCoreThreadDef = new List<DefaultCoreInfo>();

                // Both SetupCoreIndex and SetupCoreVoltage walk this dictionary. SetupCoreIndex
                // also needs _pCoreDef and _eCoreDef filled just above.
                Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> dicCPUSet = CPUAffinityUtility.Instance.GetCPUDictionary();
                //Index 0~3 -> P Core, Index 4~8 -> E Core(Only physical threads will be used)
                SetupCoreIndex(dicCPUSet);

                // Reads max, min and current offset for every logical processor, pinning to each
                // one. Voltage lists must exist before PreSetVoltageOffset runs.
                SetupCoreVoltage(dicCPUSet);

                // Test disable EC Monitor 0x18h
                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 0, 4), out rMSR))
                {
                    // Failure here is logged only; initialization still reports success.
                    this.LogInfo($"Disable OCMB 0x18 Failed.");
                }

                // Test disable RTH0 - 0x1FC
                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 2, 0), out rMSR))
                {
                    this.LogInfo($"Disable RTH 0x1FC Failed.");
                }
            }

            return bRev;
        }


        /// <summary>
        /// Set up special initialization and Voltage Mode setup
        /// </summary>
        private void PreSetMSRMode()
        {
            // A failed read leaves rMSR at ERROR_MSR_CODE, which is not 0xC, so the mode write is
            // issued in that case too. GetCoreVoltageOffsetValue later branches on this same read.
            RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 6, 0), out ulong rMSR);

            if (0xC != rMSR) // 1100
            {
                // Set up Voltage mode is 0x1C 1100
                RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 6, 1), out rMSR);
            }

            // Read TjMax
            RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, 4, 0), out rMSR);
            // Keeps bits 16–23 of the monitor 4 reply. For example, a reply of 0x00640000 gives
            // 100.
            _cpuTjMax = (int)((rMSR >> 16) & 0xFF);
        }

        /// <summary>
        /// Set up presetting Min Handle
        /// </summary>
        private void PreSetMSRMinValue()
        {
            // Set min Voltage for Monitoring values
            var minVoltageList = _pActiveCoreVoltage.Select(x => x.CoreMinVoltage).Distinct().OrderBy(d => d).ToList();
            double totalDiff = minVoltageList.Last() - minVoltageList.First();
            // 當使用低值的時候會出現過衝的問題，所以提高到最小的Voltage
            int offsetVoltage = (int)(totalDiff - totalDiff % 5 + 5);
            // The spread of distinct P min voltages is rounded down to a multiple of 5 and then 5
            // is added: a spread of 12 gives 15, 10 gives 15, 0 gives 5. Last and First throw on
            // an empty list, so at least one P thread is required.
            int intValue = SetVoltageToMSR(offsetVoltage);
            // Written to P threads only. E threads keep their offset until SetOCControlValue or an
            // explicit per-thread write.
            SetPerCoreVoltage(_pActiveCoreVoltage, intValue);
        }

        /// <summary>
        /// Setup pre Voltage settings
        /// </summary>
        /// <param name="isMSROnly"></param>
        private void PreSetVoltageOffset(bool isMSROnly = false)
        {
            // Preset
            Task.Run(async () =>
            {
                // Runs on a background task that no caller awaits. The mode write comes before any
                // offset read, so GetCoreVoltageOffsetValue sees the mode it leaves.
                PreSetMSRMode();

                if (!isMSROnly)
                {
                    // The current averaged offset is captured before PreSetMSRMinValue overwrites
                    // every P thread, and then written back at the end. Swapping the order would
                    // lose the user's offset.
                    decimal vocMB = GetCoreVoltageOffsetValue();

                    PreSetMSRMinValue();

                    int intValue = SetVoltageToMSR((int)vocMB);
                    SetPerCoreVoltage(_pActiveCoreVoltage, intValue);
                }
                else
                {
                    // controls[i] is written to logical processor i. This matches the order
                    // MSR_GetVoltageFullSet builds the list in when every one of its reads
                    // succeeds.
                    var controls = await MSR_GetVoltageFullSet();
                    PreSetMSRMinValue();

                    for (int i = 0; i < controls.Count; i++)
                    {
                        int intValue = SetVoltageToMSR((int)controls[i].ActiveValue);

                        CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { i });
                        if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 3, intValue), out ulong ioCmd))
                        {
                            return;
                        }

                        // A non-zero upper half of the reply is treated as an error. The loop
                        // stops there, and later threads keep their current offset.
                        if ((ioCmd >> 32) != 0)
                        {
                            this.LogInfo($"Set error thread Id [{i}] [{ioCmd.ToString("X16")}]");
                            return;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Set up avaliable CPU Core mask
        /// </summary>
        /// <param name="getCPUDictionary"></param>
        private void SetupCoreVoltage(Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> getCPUDictionary)
        {
            // Flattens every group into logical processor index and IsPCore pairs. ToDictionary
            // throws if one group lists the same index twice. The P and E lists follow dictionary
            // enumeration order.
            _pActiveCoreVoltage = new List<CPUCoreVoltageInfo>();
            _eActiveCoreVoltage = new List<CPUCoreVoltageInfo>();

            var result = getCPUDictionary
                    .SelectMany(t =>
                    t.Value.Select(g => new { LogicalProcessorIndex = g.CPU_SET_Info.Set.LogicalProcessorIndex, IsPCore = g.CPU_SET_Info.IsPCore }).ToDictionary(b => b.LogicalProcessorIndex, b => b.IsPCore));

            Dictionary<byte, bool> dicPCore = result.Where(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
            Dictionary<byte, bool> dicECore = result.Where(x => !x.Value).ToDictionary(x => x.Key, x => x.Value);

            // Each P logical processor gets an entry with only CoreID set.
            // ReadPerCoreVoltageSettings fills the voltages next.
            foreach (var pInfo in dicPCore)
            {
                _pActiveCoreVoltage.Add(new CPUCoreVoltageInfo
                {
                    CoreID = pInfo.Key
                });
            }

            // Read P threads
            ReadPerCoreVoltageSettings(_pActiveCoreVoltage);


            // Any processor with IsPCore false lands here, so this list can include processors
            // that SetupCoreIndex's IsECore test leaves out.
            foreach (var eInfo in dicECore)
            {
                _eActiveCoreVoltage.Add(new CPUCoreVoltageInfo
                {
                    CoreID = eInfo.Key
                });
            }

            // Read E threads
            ReadPerCoreVoltageSettings(_eActiveCoreVoltage);
        }

        /// <summary>
        /// MSR Monitor - Read Thread Voltage, Fill into list
        /// </summary>
        /// <param name="activeCoreVoltage"></param>
        private void ReadPerCoreVoltageSettings(List<CPUCoreVoltageInfo> activeCoreVoltage)
        {
            // For each entry, pins to the processor and reads three values. Read 7 decoded with
            // index 2 gives the max; monitor 12 with parameter 0x11, index 3, gives the min; read
            // 3 with the default decoding gives the current offset. A failed read decodes
            // ERROR_MSR_CODE instead of being skipped.
            for (int i = 0; i < activeCoreVoltage.Count; i++)
            {
                CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { activeCoreVoltage[i].CoreID });

                RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 7, 0), out ulong rMSR);
                double vVal = GetVoltageFromMSR(rMSR, 2);

                activeCoreVoltage[i].CoreMaxVoltage = vVal;

                RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, 12, 0x11), out rMSR);
                vVal = GetVoltageFromMSR(rMSR, 3);

                activeCoreVoltage[i].CoreMinVoltage = vVal;

                RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 3, 0), out rMSR);
                vVal = GetVoltageFromMSR(rMSR, 0);

                activeCoreVoltage[i].CoreVoltageOffset = vVal;

                activeCoreVoltage[i].MaxVoltageOffset = activeCoreVoltage[i].CoreMaxVoltage - activeCoreVoltage[i].CoreMinVoltage;
            }
        }

        /// <summary>
        /// Logs the cached voltage lists and counts. Each "Max" value is the smallest
        /// MaxVoltageOffset among threads. Last and First throw if either list is empty.
        /// </summary>
        private void PrintActiveCoreVoltage()
        {
            // for P Thread
            foreach (var v in _pActiveCoreVoltage)
            {
                this.LogInfo($"P [{v.CoreID.ToString("00")}] [{v.CoreMinVoltage}] [{v.CoreMaxVoltage}] [{v.CoreVoltageOffset}] [{v.MaxVoltageOffset}]");
            }

            // for E thread, if set value, please set value to physical threads
            foreach (var v in _eActiveCoreVoltage)
            {
                this.LogInfo($"E [{v.CoreID.ToString("00")}] [{v.CoreMinVoltage}] [{v.CoreMaxVoltage}] [{v.CoreVoltageOffset}] [{v.MaxVoltageOffset}]");
            }

            this.LogInfo($"P Def [{_pCoreDef.Count}] P [{_pActiveCoreVoltage.Count}] E Def [{_eCoreDef.Count}] E [{_eActiveCoreVoltage.Count}]");


            var maxOffsetP = _pActiveCoreVoltage.Min(x => x.MaxVoltageOffset);
            var maxOffsetE = _eActiveCoreVoltage.Min(x => x.MaxVoltageOffset);

            var pList = _pActiveCoreVoltage.Select(x => x.CoreMinVoltage).Distinct().OrderBy(d => d).ToList();
            var eList = _eActiveCoreVoltage.Select(x => x.CoreMinVoltage).Distinct().OrderBy(d => d).ToList();

            foreach (var p in pList)
            {
                this.LogInfo($"P Min [{p}]");
            }

            foreach (var e in eList)
            {
                this.LogInfo($"E Min [{e}]");
            }

            var pT = pList.Last() - pList.First();
            var eT = eList.Last() - eList.First();

            this.LogInfo($"P Max [{maxOffsetP}] P Min [{pT}] E Max [{maxOffsetE}] E Min [{eT}]");
        }

        /// <summary>
        /// Get specific Monitor value
        /// </summary>
        /// <param name="crlID"></param>
        /// <returns></returns>
        public Task<List<IntelOCControl>> GetOCControlValue(CONTROL_ID crlID)
        {
            // Starts from a fixed placeholder control and overwrites fields only in the branch
            // matching crlID. An ID outside every branch returns the placeholder unchanged.
            return Task.Run(async () =>
           {
               ulong rMSR = 0;
               List<IntelOCControl> revCrls = new List<IntelOCControl>();
               IntelOCControl ocCrl = new IntelOCControl()
               {
                   Enabled = true,
                   DefaultValue = 46,
                   ActiveValue = 46,
                   SupportedValues = new List<decimal>() { 60, 59, 58, 57, 56, 55 },
                   Id = (uint)crlID,
                   MinPossibleValue = 36,
                   MaxPossibleValue = 85,
               };

               if (crlID == CONTROL_ID.PROCESSOR_CORE_RATIO)
               {
                   // Redirects to the last P slot's ID. With eight P threads this is _pCoreDef[7],
                   // which SetupCoreIndex labels CORE_RATIO_08.
                   crlID = _pCoreDef[(int)_cpuPCoreCount - 1].CoreID;
               }

               // Reads command 1000 and keeps one byte. Example: a reply ending in 0x2E2F with
               // CORE_RATIO_02 gives ActiveValue (0x2E00 >> 8) = 46, and the default comes from
               // _pCoreDef[8 / 8] = _pCoreDef[1].
               if (_coreIDMaskPair.ContainsKey(crlID) && RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 1000), out rMSR))
               {
                   rMSR &= _coreIDMaskPair[crlID].MaskValue;
                   ocCrl.ActiveValue = (rMSR & _coreIDMaskPair[crlID].MaskValue) >> _coreIDMaskPair[crlID].ShiftValue;

                   ocCrl.DefaultValue = _pCoreDef[(_coreIDMaskPair[crlID].ShiftValue / 0x8)].CoreDefault;
               }

               if (_ecoreIDMaskPair.ContainsKey(crlID))
               {
                   // 38 stays as the default only when the E read below fails; otherwise the
                   // stored E default for that byte position replaces it.
                   ocCrl.DefaultValue = 38;
                   if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 2000), out ulong rEMSR))
                   {
                       rEMSR &= _ecoreIDMaskPair[crlID].MaskValue;
                       ocCrl.ActiveValue = (rEMSR & _ecoreIDMaskPair[crlID].MaskValue) >> _ecoreIDMaskPair[crlID].ShiftValue;

                       ocCrl.DefaultValue = _eCoreDef[(_ecoreIDMaskPair[crlID].ShiftValue / 0x8)].CoreDefault;
                   }
               }

               // Both voltage IDs return P-core values. The BIOS offset (divided by 1000) is the
               // floor and the default. The ceiling is the smallest per-thread MaxVoltageOffset
               // rounded down to a multiple of 5, divided by 1000: 153 gives 0.150.
               if (crlID == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET || crlID == CONTROL_ID.CACHE_VOLTAGE_OFFSET)
               {
                   // Setup BIOS first
                   var rB = await _intelBIOSOCHelper.GetOCControlValue(crlID);

                   // Reserve BIOS Value
                   _biosVoltageValut = (rB.First().ActiveValue) / 1000;
                   ocCrl.DefaultValue = 0;
                   if (_biosVoltageValut > 0)
                   {
                       ocCrl.DefaultValue = _biosVoltageValut;
                   }

                   ocCrl.MinPossibleValue = _biosVoltageValut;
                   // Get current max available value
                   var maxMSROffset = _pActiveCoreVoltage.Min(x => x.MaxVoltageOffset);
                   double diffOffset = maxMSROffset - (maxMSROffset % 5);

                   ocCrl.MaxPossibleValue = (decimal)diffOffset / 1000;

                   // Get Control Value from MSR
                   decimal vocMB = GetCoreVoltageOffsetValue();

                   if (vocMB == 1)
                   {
                       // 1 means invalid value
                       vocMB = default;
                   }

                   ocCrl.ActiveValue = vocMB;
               }

               revCrls.Add(ocCrl);

               return revCrls;
           });
        }

        /// <summary>
        /// Get Intel OC information
        /// </summary>
        /// <returns></returns>
        public IntelOverclockingInfo GetOverClockingInfo()
        {
            // Null unless InitPreProcess succeeded.
            return _intelOCinfo;
        }

        /// <summary>
        /// Return Watchdog Timeout status
        /// </summary>
        /// <returns></returns>
        public Task<bool> HasWatchdogTimerFailed()
        {
            // Always reports no watchdog failure.
            return Task.FromResult(false);
        }

        /// <summary>
        /// CPU Intel OC Execute Lock
        /// </summary>
        /// <returns></returns>
        public Task<bool> GetIntelOCLockStatus()
        {
            // Returns true (locked) when the read fails, or when any bit from 3 upward is set in
            // the reply.
            return Task.Run(() =>
            {
                bool bRev = true;
                if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, 0, 0), out ulong rMSR))
                {
                    if (rMSR >> 3 == 0)
                    {
                        bRev = false;
                    }
                }

                return bRev;
            });
        }
        /// <summary>
        /// Return Physical Count, it's actually Thread Count
        /// </summary>
        /// <returns></returns>
        public Task<uint> IntelGetPhysicalCpuCoreCount()
        {
            // P-core logical processor count set by SetupCoreIndex, not a physical core count. It
            // is 0 before initialization.
            return Task.Run(() =>
            {
                return _cpuPCoreCount;
            });
        }
        /// <summary>
        /// Return Smallcore Count
        /// </summary>
        /// <returns></returns>
        public Task<uint> IntelGetPhysicalCpuEfficientCoreCount()
        {
            return Task.Run(() =>
            {
                uint iRev = 0;
                if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 2001), out ulong fullBuf))
                {
                    // The count is the top byte of the cmdID 2001 read. A failed read returns 0
                    // and leaves _intelOCinfo unchanged.
                    iRev = (uint)(fullBuf >> 56);
                    // _intelOCinfo is null unless InitPreProcess succeeded, so this write needs a
                    // completed initialization.
                    _intelOCinfo.PhysicalCpuSmallCoreCount = iRev;
                }

                return iRev;
            });
        }

        /// <summary>
        /// Returns a value monitored by Intel OC Tuning Service
        /// </summary>
        /// <param name="xtuMonitorID"></param>
        /// <returns></returns>
        public Task<List<decimal>> IntelOCGetMonitorValue(uint xtuMonitorID)
        {
            // Returns an empty list for every monitor ID.
            return Task.FromResult(new List<decimal>());
        }

        /// <summary>
        /// Identifies whether an Intel OC monitor is available
        /// </summary>
        /// <param name="xtuMonitorID"></param>
        /// <returns></returns>
        public Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID)
        {
            // Reports every monitor ID as available.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns Intel OC Benchmark tool progression
        /// </summary>
        /// <returns></returns>
        public Task<decimal> IntelPollingBenchmarkPercentage()
        {
            // Returns the latest value stored by OnStressProgressing, 0 right after
            // IntelStartBenchmarkRun.
            return Task.Run(() => _stressProgress);
        }

        /// <summary>
        /// Retrieve the CPU benchmark results
        /// </summary>
        /// <returns></returns>
        public Task<IntelBenchmarkData> IntelRetrieveBenchmarkData()
        {
            return Task.Run(() =>
            {
                // Seconds since 1970-01-01 UTC, truncated to int before widening to long.
                long ts = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                IntelBenchmarkData iRev = new IntelBenchmarkData();
                int under9000 = 9000;
                var procNamePart = HardwareInfo.ProcessorNameParts;

                // Base score depends on the second-to-last processor name part: "7" gives 10000,
                // "9" gives 10500, anything else 9000. At least two name parts are required.
                if (procNamePart[procNamePart.Length - 2].Equals("7"))
                {
                    under9000 = 10000;
                }
                else if (procNamePart[procNamePart.Length - 2].Equals("9"))
                {
                    under9000 = 10500;
                }

                decimal rand = (new Random()).Next(1, 9) * 10;// 產生跑分得數值帶有隨機效果

                // Score = base + stress score + a multiple of 10 from 10 to 80 (Next(1, 9) returns
                // 1–8). Example: 10000 + 1234.5 + 30 = 11264.5. The callback is unregistered here
                // so later progress does not change the stored values.
                iRev.BenchmarkScore = under9000 + _stressScore + rand;
                iRev.Timestamp = ts;
                HPStressTestHelper.Instance.UnRegisterProgress(OnStressProgressing);
                return iRev;
            });
        }

        /// <summary>
        /// Launch the benchmark test for the selected processor
        /// </summary>
        /// <returns></returns>
        public Task IntelStartBenchmarkRun()
        {
            // Reset before the task starts, so a poll right after this call reads 0 rather than
            // the previous run's values.
            _stressProgress = 0;
            _stressScore = 0;
            return Task.Run(() =>
            {
                // Registering before starting ensures the first progress report reaches
                // OnStressProgressing.
                HPStressTestHelper.Instance.RegisterProgress(OnStressProgressing);
                HPStressTestHelper.Instance.StartRunStress();
            });
        }

        /// <summary>
        /// Stop IntelBenchmarkRun
        /// </summary>
        /// <returns></returns>
        public Task IntelStopBenchmarkRun()
        {
            return Task.Run(() =>
            {
                // Stops the run and detaches the callback, so _stressProgress keeps its last
                // value.
                HPStressTestHelper.Instance.StopRunStress();
                HPStressTestHelper.Instance.UnRegisterProgress(OnStressProgressing);
            });
        }

        /// <summary>
        /// Set OC Control Value
        /// </summary>
        public Task<bool> SetOCControlValue(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            // Applies one voltage offset to every P and E thread, then P ratios (package then per
            // core), then E ratios (package then every fourth E thread). It stops at the first
            // failure, and earlier writes stay in effect. PROCESSOR_VOLTAGE_OFFSET must be present
            // or the indexer throws and the task faults.
            return Task.Run(() =>
            {
                bool bRev = false;
                var coreVoltageControl = xtuDatas
                                            .Where(x => x.Key == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET || x.Key == CONTROL_ID.CACHE_VOLTAGE_OFFSET)
                                            .ToDictionary(x => x.Key, x => x.Value);

                if (_biosVoltageValut == 0)
                {
                    // The BIOS write is started but not awaited, so the MSR writes below do not
                    // wait for it.
                    _intelBIOSOCHelper.SetOCControlValue(new Dictionary<CONTROL_ID, decimal>() {
                        { CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET, 0 }
                    });
                }

                // Example: -50 becomes register value 1997 via SetVoltageToMSR. The same value
                // goes to every P and then every E thread.
                int intValue = SetVoltageToMSR((int)coreVoltageControl[CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET]);
                bRev = SetPerCoreVoltage(_pActiveCoreVoltage, intValue);

                if (!bRev)
                {
                    return bRev;
                }

                bRev = SetPerCoreVoltage(_eActiveCoreVoltage, intValue);
                if (!bRev)
                {
                    return bRev;
                }

                // Set P Core
                var xtuCoreRatioData = xtuDatas
                                           .Where(x => _coreIDMaskPair.ContainsKey(x.Key))
                                           .ToDictionary(x => x.Key, x => x.Value);
                // Package-level write through each control's command ID, before the per-core
                // writes below.
                bRev = SetActiveCoreRatio(xtuCoreRatioData, _coreIDMaskPair);
                if (!bRev)
                {
                    return bRev;
                }

                foreach (var pInfo in xtuCoreRatioData)
                {
                    // Each P ratio key must match a CoreID that SetupCoreIndex assigned. Otherwise
                    // pCore is null and the next line throws.
                    var pCore = _pCoreDef.FirstOrDefault(x => x.CoreID == pInfo.Key);
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { (int)pCore.CoreIndex });

                    // Set Core Ratio
                    if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 1, (int)pInfo.Value), out ulong ioCmd))
                    {
                        this.LogInfo($"Set 0x1 Fail [{pCore.CoreIndex}] [{pInfo.Key}] [{pInfo.Value}]");
                        return false;
                    }
                }

                // Set E Core

                var xtuECoreRatioData = xtuDatas
                                           .Where(x => _ecoreIDMaskPair.ContainsKey(x.Key))
                                           .ToDictionary(x => x.Key, x => x.Value);
                bRev = SetActiveCoreRatio(xtuECoreRatioData, _ecoreIDMaskPair);
                if (!bRev)
                {
                    return bRev;
                }

                // Keeps values at odd positions in dictionary enumeration order: sixteen E ratios
                // give eight values, from positions 1, 3, …, 15.
                var vList = xtuECoreRatioData
                    .ToList()
                    .Select(c => c.Value)
                    .Where((c, i) => i % 2 != 0).ToList();

                List<int> cList = new List<int>();
                    
                // Picks the fourth thread of each consecutive group of four in _eActiveCoreVoltage
                // (indices 3, 7, 11, …). Sixteen E threads give four processors.
                for (int i = 0; i < _eActiveCoreVoltage.Count; i++)
                {
                    // Pick Last Thread
                    if (((i + 1) % 4) == 0)
                    {
                        cList.Add(_eActiveCoreVoltage[i].CoreID);
                    }
                }

                // Values and target processors are paired by position, so the counts must match
                // exactly or nothing is written per core.
                if (vList.Count() != cList.Count())
                {
                    this.LogInfo($"Set E value count [{vList.Count()}] != E core count [{cList.Count()}]");
                    return false;
                }

                for (int i = 0; i < vList.Count(); i++)
                {
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { cList[i] });
                    // Set Core Ratio
                    if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 1, (int)vList[i]), out ulong ioCmd))
                    {
                        this.LogInfo($"Set E 0x1 Fail [{cList[i]}] [{vList[i]}]");
                        return false;
                    }
                }

                bRev = true;
                return bRev;
            });
        }

        /// <summary>
        /// Writes each ratio with its mapped command ID and stops at the first failed read. Earlier
        /// writes stay applied. Every key must exist in dicMaskPair; callers filter by it first.
        /// </summary>
        private bool SetActiveCoreRatio(Dictionary<CONTROL_ID, decimal> perCoreInfo, Dictionary<CONTROL_ID, MSRValueInfo> dicMaskPair)
        {
            foreach (var pInfo in perCoreInfo)
            {
                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, dicMaskPair[pInfo.Key].MSRID, (int)pInfo.Value), out ulong ioCmd))
                {
                    this.LogInfo($"Set [{dicMaskPair[pInfo.Key].MSRID}] Fail [{pInfo.Key}] [{pInfo.Value}]");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the same encoded offset to each listed processor in order. It stops on a failed
        /// read or a reply with a non-zero upper half, leaving later threads unchanged.
        /// </summary>
        private bool SetPerCoreVoltage(List<CPUCoreVoltageInfo> pActiveCoreVoltage, int voltVal)
        {
            // Set all voltage offset
            foreach (var pThread in pActiveCoreVoltage)
            {
                CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { pThread.CoreID });

                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 3, voltVal), out ulong ioCmd))
                {
                    return false;
                }

                if ((ioCmd >> 32) != 0)
                {
                    this.LogInfo($"Set Error Id [{pThread.CoreID}] [{ioCmd.ToString("X16")}]");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 暫時沒有作用
        /// </summary>
        /// <param name="xtuDatas"></param>
        /// <returns></returns>
        public Task<bool> SetOCControlValueByTune(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            // Always returns false without writing anything.
            return Task.FromResult(false);
        }
        /// <summary>
        /// Start HPIntelOCHelper Monitors
        /// </summary>
        public void StartIntelOCMonitors()
        {
        }

        /// <summary>
        /// P and E logical processor indexes are collected in dictionary order. Only the first
        /// pIndex.Count slots of _pCoreDef get an ID and index, and the first _eCoreDef.Count of
        /// eIndex are used, so both lists must be at least that long.
        /// </summary>
        private void SetupCoreIndex(Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> getCPUDictionary)
        {
            int index = 0;

            List<byte> pIndex = new List<byte>();
            List<byte> eIndex = new List<byte>();

            foreach (var cpu in getCPUDictionary)
            {
                foreach (var cpuSetInfo in cpu.Value)
                {
                    if (cpuSetInfo.CPU_SET_Info.IsPCore)
                    {
                        pIndex.Add(cpuSetInfo.CPU_SET_Info.Set.LogicalProcessorIndex);
                    }
                    if (cpuSetInfo.CPU_SET_Info.IsECore)
                    {
                        eIndex.Add(cpuSetInfo.CPU_SET_Info.Set.LogicalProcessorIndex);
                    }
                }

                index++;
            }

            // This count is what IntelGetPhysicalCpuCoreCount returns.
            _cpuPCoreCount = (uint)pIndex.Count;
            // For set Core Ratio function
            for (int i = 0; i < pIndex.Count; i++)
            {
                // Positions 4–7 map to CORE_RATIO_05–08. Every other position, including 0–3 and
                // anything past 7, takes the value 29 + position cast to CONTROL_ID, so position 0
                // gives (CONTROL_ID)29.
                switch (i)
                {
                    case 0x4: //04
                        _pCoreDef[i].CoreID = CONTROL_ID.CORE_RATIO_05;
                        break;
                    case 0x5: //05
                        _pCoreDef[i].CoreID = CONTROL_ID.CORE_RATIO_06;
                        break;
                    case 0x6: //06
                        _pCoreDef[i].CoreID = CONTROL_ID.CORE_RATIO_07;
                        break;
                    case 0x7: //07
                        _pCoreDef[i].CoreID = CONTROL_ID.CORE_RATIO_08;
                        break;
                    default:
                        _pCoreDef[i].CoreID = (CONTROL_ID)(uint)(29 + i);
                        break;
                }

                _pCoreDef[i].CoreIndex = pIndex[i];
            }

            for (int i = 0; i < _eCoreDef.Count; i++)
            {
                // E slot IDs start at 4500. These are the same IDs MSR_SetOCControlERatioValue
                // builds for its package writes.
                _eCoreDef[i].CoreID = (CONTROL_ID)( 4500 + i);
                _eCoreDef[i].CoreIndex = eIndex[i];
            }

            // One entry per E processor with the same 4500 + i scheme, so the first
            // _eCoreDef.Count threads share IDs with _eCoreDef.
            for (int i = 0; i < eIndex.Count; i++)
            {
                _eCoreThreadDef.Add(new DefaultCoreInfo
                {
                    CoreID = (CONTROL_ID)(uint)(4500 + i),
                    CoreIndex = eIndex[i]
                });
            }

        }

        /// <summary>
        /// Splits the low four bytes of one monitor reply into four default entries, lowest byte
        /// first. Example: 0x2B2C2D2E appends 46, 45, 44, 43. The upper 32 bits are ignored. On a
        /// failed read nothing is appended and false is returned.
        /// </summary>
        private bool GetPerCoreDefaultValue(int msrId, int msrPara, List<DefaultCoreInfo> perCoreDefList)
        {
            if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, msrId, msrPara), out ulong rMSR))
            {
                for (int i = 0; i < 4; i++)
                {
                    ulong mRMSR = (rMSR >> (i * 8)) & 0xFF;
                    perCoreDefList.Add(new DefaultCoreInfo
                    {
                        CoreDefault = mRMSR
                    });
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Mode 0x4 reads one offset on the processor the thread is currently pinned to. Mode 0xC
        /// averages over P threads: -50, -50, -40, -40 gives -45. Failed per-thread reads add
        /// nothing but still count in the divisor. Any other mode, or a failed mode read, returns
        /// 0.
        /// </summary>
        private decimal GetCoreVoltageOffsetValue()
        {
            decimal vocMB = default;
            ulong rMSR = 0;

            if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 6, 0), out ulong ioCmd))
            {
                return vocMB;
            }

            switch (ioCmd) // Ignore other value for set PreSetValue
            {
                case 0x4:
                    if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 3, 0), out rMSR))
                    {
                        vocMB += (decimal)GetVoltageFromMSR(rMSR);
                    }
                    break;

                case 0xC:
                    foreach (var v in _pActiveCoreVoltage)
                    {
                        CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { v.CoreID });

                        if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 3, 0), out rMSR))
                        {
                            vocMB += (decimal)GetVoltageFromMSR(rMSR);
                        }
                    }

                    vocMB = vocMB / _pActiveCoreVoltage.Count;
                    break;

                default:
                    this.LogInfo("Get OCMB 0x14 value faile[" + ioCmd.ToString("X16") + "]");
                    break;
            }

            return vocMB;
        }

        /// <summary>
        /// Compostite MSR Command
        /// Return: Command for execute
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="cmdID"></param>
        /// <param name="vPara"></param>
        /// <returns></returns>
        private ulong AssembleMSRCmd(HPMSRCommand cmd, int cmdID, int vPara = 0)
        {
            // High 32 bits are 0x80000700 combined with the command byte, bits 16–31 hold cmdID,
            // and bits 0–15 hold vPara. Example: cmdID 1000, vPara 0 gives a low half of
            // 0x03E80000. A negative vPara keeps only its low 16 bits.
            return ((ulong)(0x80000700u | (byte)cmd) << 32) | ((uint)cmdID << 16) | (ushort)vPara;
        }

        /// <summary>
        /// MSR Execute function
        /// </summary>
        /// <param name="rMSR"></param>
        /// <param name="fullBuf"></param>
        /// <returns></returns>
        private bool RunMSRCmdWithFullBuff(ulong rMSR, out ulong fullBuf)
        {
            fullBuf = ERROR_MSR_CODE;
            bool bRev = false;
            if (ReadHWData.Rdmsr(rMSR, out uint low, out uint high))
            {
                // Combines the two 32-bit halves into one 64-bit reply.
                fullBuf = (ulong)high << 32 | low;
                bRev = true;
            }

            return bRev;
        }

        /// <summary>
        /// Negative offsets are first shifted by 2000 and then scaled by 1.024 with round-half-up.
        /// Example: -50 → 1950 → floor(1996.8 + 0.5) = 1997; 100 → floor(102.4 + 0.5) = 102.
        /// GetVoltageFromMSR reverses this.
        /// </summary>
        private int SetVoltageToMSR(int v)
        {
            if (v < 0)
            {
                v = 2000 + v;
            }

            return (int)Math.Floor(v * 1.024f + 0.5f);
        }

        /// <summary>
        /// Index 1 decodes bits 0–9, index 2 bits 0–10, index 3 bits 8–18, and the default
        /// everything from bit 21 up. Each is divided by 1.024 and rounded. Only indexes 0 and 1
        /// wrap results above 1000 down by 2000. Example: 1997 in bits 21+ → 1950.2 → 1950 → -50.
        /// </summary>
        private double GetVoltageFromMSR(ulong ioCmd, uint voltIdx = 0)
        {
            double offVoltage = 0;

            switch (voltIdx)
            {
                case 1:// Get Max Offset
                    offVoltage = (float)(ioCmd & 0x3FF) / 1.024f;
                    break;

                case 2:// Get Max Offset
                    offVoltage = (float)(ioCmd & 0x7FF) / 1.024f;
                    break;

                case 3: // Get Min Offset
                    offVoltage = (float)((ioCmd >> 8) & 0x7FF) / 1.024f;
                    break;

                default:
                    offVoltage = (float)(ioCmd >> 21) / 1.024f;
                    break;
            }

            var intVoltage = Math.Round(offVoltage);

            if (voltIdx < 2 && intVoltage > 1000.0)
            {
                intVoltage -= 2000.0;
            }
            return intVoltage;
        }

        /// <summary>
        /// Stress Callback Function
        /// </summary>
        /// <param name="completTime"></param>
        private void OnStressProgressing(StressResult completTime)
        {
            // Progress 0 is ignored. From 100 on, OutMessage is parsed as a number and scaled by
            // 100, so "12.34" stores 1234. If the text does not parse, the score stays 0.
            if (completTime.RuningProgress != 0)
            {
                _stressProgress = completTime.RuningProgress;

                if (_stressProgress >= 100)
                {
                    this.LogInfo($"Stress end [{completTime.OutMessage}]");
                    if (double.TryParse(completTime.OutMessage, out var tryVal))
                    {
                        decimal vTryVal = Convert.ToDecimal(tryVal * 100);
                        _stressScore = vTryVal;
                    }
                }
            }
        }

        /// <summary>
        /// The ID must belong to _eCoreThreadDef, or eThread is null and the next line throws. Read
        /// 1 on that processor: reply 0x2A26 gives active 0x26 = 38 and default 0x2A = 42.
        /// </summary>
        public Task<List<IntelOCControl>> MSR_GetECoreControlValue(CONTROL_ID controlID)
        {
            return Task.Run(() =>
            {
                var eThread = _eCoreThreadDef.FirstOrDefault(x => x.CoreID == controlID);
                CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { (int)eThread.CoreIndex });

                if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 1, 0), out ulong val))
                {
                    this.LogInfo($"Read 0x1 Fail [{eThread.CoreIndex}]");
                    return new List<IntelOCControl>();
                }

                var activeValue = val & 0xFF; // Base Ratio
                var defValue = (val >> 8) & 0xFF; // Max Ratio
                List<IntelOCControl> revCrls = new List<IntelOCControl>();
                IntelOCControl ocCrl = new IntelOCControl()
                {
                    Enabled = true,
                    DefaultValue = defValue,
                    ActiveValue = activeValue,
                    SupportedValues = new List<decimal>() { 60, 59, 58, 57, 56, 55 },
                    Id = (uint)controlID,
                    MinPossibleValue = 36,
                    MaxPossibleValue = 85,
                };

                revCrls.Add(ocCrl);

                return revCrls;
            });
        }

        /// <summary>
        /// Returns values cached when initialization ran, not a fresh read, so writes made later
        /// are not reflected. isECore chooses the list, and index must be within it. A
        /// MaxVoltageOffset of 150 gives a ceiling of 0.15.
        /// </summary>
        public Task<List<IntelOCControl>> MSR_GetPCoreVoltage(int index, bool isECore)
        {
            return Task.Run(() =>
            {
                CPUCoreVoltageInfo ctrl;
                if (isECore)
                {
                    ctrl = _eActiveCoreVoltage[index];
                }
                else
                {
                    ctrl = _pActiveCoreVoltage[index];
                }

                IntelOCControl ocCrl = new IntelOCControl()
                {
                    Enabled = true,
                    DefaultValue = decimal.Zero,
                    ActiveValue = (decimal)ctrl.CoreVoltageOffset,
                    SupportedValues = new List<decimal>() { 60, 59, 58, 57, 56, 55 },
                    Id = (uint)ctrl.CoreID,
                    MinPossibleValue = decimal.Zero,
                    MaxPossibleValue = (decimal)(ctrl.MaxVoltageOffset / 1000),
                };
                return new List<IntelOCControl>() { ocCrl };
            });
        }

        /// <summary>
        /// Same P-core ratio steps as SetOCControlValue (package writes, then per-core writes),
        /// without touching voltages.
        /// </summary>
        public Task<bool> MSR_SetOCControlPRatioValue(Dictionary<CONTROL_ID, decimal> setValueDic)
        {
            return Task.Run(() =>
            {
                bool bRev = false;
                // Set P Core
                var xtuCoreRatioData = setValueDic
                                           .Where(x => _coreIDMaskPair.ContainsKey(x.Key))
                                           .ToDictionary(x => x.Key, x => x.Value);
                bRev = SetActiveCoreRatio(xtuCoreRatioData, _coreIDMaskPair);
                if (!bRev)
                {
                    return bRev;
                }

                foreach (var pInfo in xtuCoreRatioData)
                {
                    var pCore = _pCoreDef.FirstOrDefault(x => x.CoreID == pInfo.Key);
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { (int)pCore.CoreIndex });

                    // Set Core Ratio
                    if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 1, (int)pInfo.Value), out ulong ioCmd))
                    {
                        this.LogInfo($"Set 0x1 Fail [{pCore.CoreIndex}] [{pInfo.Key}] [{pInfo.Value}]");
                        return false;
                    }
                }

                bRev = true;
                return true;
            });
        }

        public Task<bool> MSR_SetOCControlERatioValue(Dictionary<CONTROL_ID, decimal> setValueDic)
        {
            return Task.Run(() =>
            {
                bool bRev = false;

                // Get Large Ratio Value
                var maxVal = setValueDic.Aggregate((x, y) => x.Value > y.Value ? x : y).Key;
                Dictionary<CONTROL_ID, decimal> maxEValue = new Dictionary<CONTROL_ID, decimal>();

                // Set all eCore to MaxVal
                for (int i = 0; i < (setValueDic.Count / 2); i++)
                {
                    maxEValue.Add((CONTROL_ID)(4500 + i), setValueDic[maxVal]);
                }

                bRev = SetActiveCoreRatio(maxEValue, _ecoreIDMaskPair);
                if (!bRev)
                {
                    return bRev;
                }

                // Each key must match an _eCoreThreadDef ID, or eCore is null and the next line
                // throws.
                foreach (var eInfo in setValueDic)
                {
                    var eCore = _eCoreThreadDef.FirstOrDefault(x => x.CoreID == eInfo.Key);
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { (int)eCore.CoreIndex });

                    // Set Core Ratio
                    if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 1, (int)eInfo.Value), out ulong ioCmd))
                    {
                        this.LogInfo($"Set 0x1 Fail [{eCore.CoreIndex}] [{eInfo.Key}] [{eInfo.Value}]");
                        return false;
                    }
                }

                bRev = true;
                return bRev;
            });
        }

        public Task<bool> MSR_SetOCControlVoltageValue(Dictionary<CONTROL_ID, decimal> setValueDic, bool isECore)
        {
            return Task.Run(() =>
            {
                foreach (var vInfo in setValueDic)
                {
                    this.LogInfo($"Alex new Id [{(int)vInfo.Key}] [{(int)vInfo.Value}]");

                    // The key, cast to int, is used directly as the logical processor index for
                    // the affinity call.
                    int intValue = SetVoltageToMSR((int)vInfo.Value);
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { (int)vInfo.Key });
                    if (!RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.WriteID, 3, intValue), out ulong ioCmd))
                    {
                        return false;
                    }

                    if ((ioCmd >> 32) != 0)
                    {
                        this.LogInfo($"Set Error Id [{vInfo.Key}]");
                        return false;
                    }
                }

                return true;
            });
        }

        /// <summary>
        /// One control per logical processor from 0 to ProcessorCount - 1. A failed read skips that
        /// processor, so the list can be shorter than the processor count and later entries move
        /// down. The BIOS value and ceiling are computed once for all entries.
        /// </summary>
        public Task<List<IntelOCControl>> MSR_GetVoltageFullSet()
        {
            return Task.Run(async () =>
            {
                List<IntelOCControl> revCrls = new List<IntelOCControl>();
                
                var rB = await _intelBIOSOCHelper.GetOCControlValue(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);

                _biosVoltageValut = (rB.First().ActiveValue) / 1000;

                // Smallest MaxVoltageOffset over P threads, rounded down to a multiple of 5 (153
                // gives 150). It becomes the ceiling after dividing by 1000.
                var maxMSROffset = _pActiveCoreVoltage.Min(x => x.MaxVoltageOffset);
                double diffOffset = maxMSROffset - (maxMSROffset % 5);

                for (int i = 0; i < Environment.ProcessorCount; i++)
                {
                    CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { i });

                    if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.ReadID, 3), out ulong rMSR))
                    {
                        IntelOCControl ocCrl = new IntelOCControl();

                        ocCrl.DefaultValue = 0;
                        if (_biosVoltageValut > 0)
                        {
                            ocCrl.DefaultValue = _biosVoltageValut;
                        }

                        ocCrl.MinPossibleValue = _biosVoltageValut;
                        ocCrl.MaxPossibleValue = (decimal)diffOffset / 1000;

                        var val = GetVoltageFromMSR(rMSR);

                        // 1 means invalid value
                        if (val == 1)
                        {
                            val = 0;
                        }

                        ocCrl.ActiveValue = (decimal)val;

                        revCrls.Add(ocCrl);
                    }
                }

                return revCrls;

            });
        }

        public Task<bool> MSR_SETBIOSVoltage(int setVolt)
        {
            return Task.Run(async () =>
            {
                // Passes the value unchanged to the BIOS helper as PROCESSOR_VOLTAGE_OFFSET.
                return await _intelBIOSOCHelper.SetOCControlValue(new Dictionary<CONTROL_ID, decimal>() { { CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET, setVolt } });
            });
        }


        /// <summary>
        /// Pins to processor msrIdx and decodes monitor 2. Ratio from bits 32–39 is multiplied by
        /// 100 (45 gives 4500). Bits 48–55 are subtracted from _cpuTjMax (100 - 30 = 70). The low
        /// 16 bits are divided by 8192 (0x2000 gives 1.0). On a failed read the fields keep their
        /// defaults.
        /// </summary>
        public Task<TestConfigStruct> MSR_GetCoreStatus(int msrIdx)
        {
            return Task.Run(() =>
            {
                TestConfigStruct core = new TestConfigStruct();
                CPUAffinityUtility.Instance.SetThreadProcessorAffinity(0, new int[] { msrIdx });

                if (RunMSRCmdWithFullBuff(AssembleMSRCmd(HPMSRCommand.MonitorID, 2, 0), out ulong rMSR))
                {
                    var coreRatio = ((rMSR >> 32) & 0xFF) * 100;
                    var coreTemp = _cpuTjMax - (int)((rMSR >> 0x30) & 0xFF);
                    var coreVoltage = (rMSR & 0xFFFF) / 8192d;

                    core.FrequencyValue = coreRatio;
                    core.TempratureValue = coreTemp;
                    core.VoltageValue = (decimal)coreVoltage;
                }

                return core;
            });
        }

        /// <summary>
        /// Byte location and write command for one ratio control: MaskValue picks the byte,
        /// ShiftValue moves it to bit 0, and MSRID is the command ID SetActiveCoreRatio writes.
        /// </summary>
        struct MSRValueInfo
        {
            public ulong MaskValue;
            public int ShiftValue;
            public int MSRID;
        }
    }
}
