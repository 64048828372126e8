/*
 * Reads and writes processor tuning values through firmware WMI calls, and is used as one lazily
 * created instance. Every firmware exchange goes through UtilitySingleton.ExcuteWMICommand with a
 * request type of monitor, get or set. Each request puts the two ID bytes from GetOCIDToWMI at its
 * start, carries its payload from index 2, and its reply is read from index 2. Reads turn reply
 * bytes into control lists, and mark a failure with a single control whose Id is 9999. Writes
 * split a control dictionary into basic tunings, efficient-core ratios and the remaining per-core
 * ratios, and send each group as its own set request. Several interface members return fixed
 * values without calling the firmware.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    /// <summary>
    /// Intel OC Helper : BIOS WMI
    /// </summary>
    public class HPIntelOCHelperBIOS : IIntelOCHelper
    {
        /// <summary>
        /// Command number passed with every firmware request in this class except the first call of
        /// the monitor-value method, which uses its own command and type.
        /// </summary>
        private const int OC_WMI_CMD = 131080;

        /// <summary>
        /// Request type for read-only queries: the support check, the core counts and the monitor
        /// readings.
        /// </summary>
        private const int OC_WMI_TYPE_MONITOR = 53;

        /// <summary>
        /// BIOS 054 : OC_Peek
        /// </summary>
        private const int OC_WMI_TYPE_GET = 54;

        /// <summary>
        /// BIOS 055 : OC_Poke
        /// </summary>
        private const int OC_WMI_TYPE_SET = 55;

        /// <summary>
        /// Created on first access of Instance and kept for the rest of the process.
        /// </summary>
        private static HPIntelOCHelperBIOS _instance = null;
        /// <summary>
        /// Request length for monitor and get calls; only the two ID bytes are filled and the rest
        /// stay zero.
        /// </summary>
        private const int OC_WMI_INPUT_SIZE = 4;
        /// <summary>
        /// Request length for set calls: two ID bytes followed by room for 126 payload bytes.
        /// </summary>
        private const int OC_WMI_INPUT_SIZE_SET = 128;
        /// <summary>
        /// Reply length for set calls, whose replies are only checked for a zero return code.
        /// </summary>
        private const int OC_WMI_OUTPUT_SIZE_GET = 4;
        /// <summary>
        /// Reply length for monitor and get calls, large enough for the per-core tables read from
        /// index 2 onward.
        /// </summary>
        private const int OC_WMI_OUTPUT_SIZE_MONITOR = 128;

        /// <summary>
        /// Singleton
        /// </summary>
        public static HPIntelOCHelperBIOS Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new HPIntelOCHelperBIOS();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private so that callers go through Instance.
        /// </summary>
        private HPIntelOCHelperBIOS() { }

        /// <inheritdoc/>
        public bool InitializeIntelOC()
        {
            bool rev = false;

            // Runs the async WMI call on the thread pool and blocks on Result, so this method
            // returns only after the firmware replies; an exception in the call comes back wrapped
            // in an AggregateException.
            WMIReturnData wmiResultFuseInfo = Task.Run(async () =>
            {
                byte[] ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(0);

                byte[] pBytes = new byte[OC_WMI_INPUT_SIZE];
                pBytes[0] = ocIDBytes[0];
                pBytes[1] = ocIDBytes[1];

                return await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_MONITOR, OC_WMI_INPUT_SIZE, pBytes, OC_WMI_OUTPUT_SIZE_MONITOR, true);
            }).Result;

            if (wmiResultFuseInfo.ReturnCode != 0)
            {
                return rev;
            }
            else
            {
                // Byte 2 is the first payload byte of the ID 0 monitor reply; values 1 and 2 both
                // count as support, and any other value, or a nonzero return code, yields false.
                switch (wmiResultFuseInfo.ReturnData[2])
                {
                    case 1:
                        rev = true;
                        break;
                    case 2:
                        rev = true;
                        break;
                }
            }

            return rev;
        }

        /// <inheritdoc/>
        public Task<List<IntelOCControl>> GetOCControlValue(CONTROL_ID crlID)
        {
            // The whole read runs on the thread pool, and a 10 ms delay comes before any firmware
            // request.
            return Task.Run(async () =>
            {
                List<IntelOCControl> rev = new List<IntelOCControl>();
                await Task.Delay(10);
                // The two _01 IDs stand for whole per-core tables, so the result then holds one
                // control per core rather than one control for crlID.
                if (crlID == CONTROL_ID.EFFICIENT_CORE_RATIO_01 || crlID == CONTROL_ID.CORE_RATIO_01)
                {
                    rev = await GetPerCoreOCControls(crlID);
                }
                else
                {
                    IntelOCControl xtuCrl = new IntelOCControl();
                    byte[] pBytes = new byte[OC_WMI_INPUT_SIZE];
                    byte[] ocIDBytes = null;
                    WMIReturnData ocResult = new WMIReturnData();
                    // Maps the control to its firmware ID; both voltage offsets map to ID 3 and so
                    // read the same reply.
                    uint bios_id = GetBasicBIOSIDByXTUID(crlID);
                    ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(bios_id);
                    pBytes[0] = ocIDBytes[0];
                    pBytes[1] = ocIDBytes[1];
                    ocResult = await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_GET, OC_WMI_INPUT_SIZE, pBytes, OC_WMI_OUTPUT_SIZE_MONITOR, true);
                    // A failed get returns a one-item list whose control has Id 9999, so callers
                    // can tell it apart from a real control ID.
                    if (ocResult.ReturnCode != 0)
                    {
                        xtuCrl.Id = 9999;
                        rev.Add(xtuCrl);
                        return rev;
                    }

                    switch (crlID)
                    {
                        // Ratio reply layout: byte 2 holds the default, byte 3 the active value,
                        // byte 4 the minimum and byte 5 the maximum, each a single unsigned byte.
                        case CONTROL_ID.PROCESSOR_CORE_RATIO:
                        case CONTROL_ID.PROCESSOR_CACHE_RATIO:
                            xtuCrl.Id = (uint)crlID;
                            xtuCrl.DefaultValue = ocResult.ReturnData[2];
                            xtuCrl.ActiveValue = ocResult.ReturnData[3];
                            xtuCrl.MinPossibleValue = ocResult.ReturnData[4];
                            xtuCrl.MaxPossibleValue = ocResult.ReturnData[5];
                            rev.Add(xtuCrl);
                            break;

                        // Voltage offset layout: byte 2 is a sign flag where 0 means negative,
                        // bytes 3-4 hold the active magnitude, bytes 5-6 the minimum magnitude and
                        // bytes 7-8 the maximum; the default is fixed at 0.
                        case CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET:
                        case CONTROL_ID.CACHE_VOLTAGE_OFFSET:
                            xtuCrl.Id = (uint)crlID;
                            xtuCrl.DefaultValue = 0;
                            byte[] curBytes = new byte[2];
                            int cValue = 0;
                            Array.Copy(ocResult.ReturnData, 3, curBytes, 0, 2);
                            cValue = UtilitySingleton.Instance.GetWMIByteArrayToIntger(curBytes);
                            xtuCrl.ActiveValue = cValue;
                            if (ocResult.ReturnData[2] == 0)
                            {
                                // Example: a sign byte of 0 and a magnitude of 50 give an active
                                // value of -50, while any other sign byte keeps +50.
                                xtuCrl.ActiveValue = -cValue;
                            }

                            Array.Copy(ocResult.ReturnData, 5, curBytes, 0, 2);
                            cValue = UtilitySingleton.Instance.GetWMIByteArrayToIntger(curBytes);
                            // The minimum is stored as a magnitude and is always negated here, so
                            // a stored 200 becomes -200.
                            xtuCrl.MinPossibleValue = -cValue;

                            Array.Copy(ocResult.ReturnData, 7, curBytes, 0, 2);
                            cValue = UtilitySingleton.Instance.GetWMIByteArrayToIntger(curBytes);
                            xtuCrl.MaxPossibleValue = cValue;
                            rev.Add(xtuCrl);
                            break;
                    }
                }
                // If the get succeeds but crlID matches none of the cases above, the list returned
                // and logged here is empty.
                this.LogInfo($"{crlID} {rev.Count}");
                return rev;
            });
        }

        /// <inheritdoc/>
        public Task<uint> IntelGetPhysicalCpuCoreCount()
        {
            return Task.Run(async () =>
            {
                // Reads firmware ID 2 through GetBIOSPerCoresCount; a failed call yields 0.
                return await GetBIOSPerCoresCount(2);
            });
        }

        /// <inheritdoc/>
        public Task<uint> IntelGetPhysicalCpuEfficientCoreCount()
        {
            return Task.Run(async () =>
            {
                // Same query with firmware ID 3, the ID that GetPerCoreOCControls also uses to
                // size the efficient-core tables.
                return await GetBIOSPerCoresCount(3);
            });
        }

        /// <inheritdoc/>
        public Task<List<decimal>> IntelOCGetMonitorValue(uint xtuMonitorID)
        {
            return Task.Run(async () =>
            {
                // The result always has four entries in fixed order: the value from the first
                // call, then ratio, frequency and percentage from the monitor reply. Any entry
                // whose call failed stays -1, so callers can rely on the positions.
                List<decimal> revValues = new List<decimal>();
                // This first call uses its own command (1) and type (40) with a zeroed request,
                // and reads only reply byte 1.
                WMIReturnData ocResultTmp = await UtilitySingleton.Instance.ExcuteWMICommand(1, 40, 4, new byte[OC_WMI_INPUT_SIZE], OC_WMI_OUTPUT_SIZE_MONITOR, false);
                decimal tempratureValue = -1;
                if (ocResultTmp.ReturnCode == 0)
                {
                    tempratureValue = ocResultTmp.ReturnData[1];
                }

                byte[] ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(xtuMonitorID);
                byte[] pBytes = new byte[OC_WMI_INPUT_SIZE];
                pBytes[0] = ocIDBytes[0];
                pBytes[1] = ocIDBytes[1];
                ocResultTmp = await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_MONITOR, OC_WMI_INPUT_SIZE, pBytes, OC_WMI_OUTPUT_SIZE_MONITOR, false);

                decimal ratio = -1;
                decimal rvrFrequency = -1;
                decimal rotPercent = -1;
                if (ocResultTmp.ReturnCode == 0)
                {
                    // Ratio and percentage are two-byte fields and frequency is a four-byte field;
                    // they lie back to back in bytes 2-9 and are converted by
                    // GetWMIByteArrayToIntger.
                    ratio = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { ocResultTmp.ReturnData[2], ocResultTmp.ReturnData[3] });
                    rvrFrequency = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { ocResultTmp.ReturnData[4], ocResultTmp.ReturnData[5], ocResultTmp.ReturnData[6], ocResultTmp.ReturnData[7] });
                    rotPercent = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { ocResultTmp.ReturnData[8], ocResultTmp.ReturnData[9] });
                }

                revValues.Add(tempratureValue);
                revValues.Add(ratio);
                revValues.Add(rvrFrequency);
                revValues.Add(rotPercent);
                return revValues;
            });
        }

        /// <inheritdoc/>
        public Task<bool> SetOCControlValue(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            return Task.Run(async () =>
            {
                // The result is true only when every stage that ran succeeded.
                bool rev = false;
                bool failed = false;
                // First stage: ratio and processor voltage offset controls go through
                // SetBasicTunings, with one set request for each control.
                var baseTuning = xtuDatas.Where(x => x.Key == CONTROL_ID.PROCESSOR_CORE_RATIO ||
                x.Key == CONTROL_ID.PROCESSOR_CACHE_RATIO ||
                x.Key == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);

                if (baseTuning.Count() > 0)
                {
                    rev = await SetBasicTunings(baseTuning);
                    failed |= !rev;
                }

                // Second stage: efficient-core ratios are packed into one request for firmware ID
                // 10. The range test relies on the _01 to _16 IDs being consecutive enum values.
                var efficientCoreRatioTuning = xtuDatas.Where(x => x.Key >= CONTROL_ID.EFFICIENT_CORE_RATIO_01 &&
                x.Key <= CONTROL_ID.EFFICIENT_CORE_RATIO_16);
                if (efficientCoreRatioTuning.Count() > 0)
                {
                    rev = await SetPerCoreRatios(10, efficientCoreRatioTuning);
                    failed |= !rev;
                }

                // Drops the keys of the first two stages, plus CACHE_VOLTAGE_OFFSET, from the
                // caller's own dictionary, so the caller sees it shrunk after this call.
                xtuDatas.Remove(CONTROL_ID.PROCESSOR_CORE_RATIO);
                xtuDatas.Remove(CONTROL_ID.PROCESSOR_CACHE_RATIO);
                xtuDatas.Remove(CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET);
                xtuDatas.Remove(CONTROL_ID.CACHE_VOLTAGE_OFFSET);
                for (var x = CONTROL_ID.EFFICIENT_CORE_RATIO_01; x <= CONTROL_ID.EFFICIENT_CORE_RATIO_16; x++)
                {
                    xtuDatas.Remove(x);
                }

                // Third stage: every remaining entry becomes one ratio byte for firmware ID 5, in
                // enumeration order.
                if (xtuDatas.Count() > 0)
                {
                    rev = await SetPerCoreRatios(5, xtuDatas);
                    failed |= !rev;
                }

                // rev holds the result of the last stage that ran, and failed records any earlier
                // failure. If no stage ran, rev stays false, so an empty input returns false.
                return rev && !failed;
            });
        }

        /// <inheritdoc/>
        public Task<bool> SetOCControlValueByTune(Dictionary<CONTROL_ID, decimal> xtuDatas)
        {
            // Accepts the data and ignores it, reporting success without any firmware call.
            return Task.FromResult<bool>(true);
        }

        /// <inheritdoc/>
        public void StartIntelOCMonitors()
        {
        }

        /// <inheritdoc/>
        public IntelOverclockingInfo GetOverClockingInfo()
        {
            IntelOverclockingInfo revInfo = new IntelOverclockingInfo();
            // The returned info has only CPUFamily set, to an empty string.
            revInfo.CPUFamily = string.Empty;
            return revInfo;
        }

        /// <inheritdoc/>
        public Task<bool> HasWatchdogTimerFailed()
        {
            // Reports true without querying firmware; the monitor, benchmark and lock members
            // below likewise return fixed results.
            return Task.FromResult(true);
        }

        /// <inheritdoc/>
        public Task<bool> IntelOCIsMonitorAvailable(uint xtuMonitorID)
        {
            return Task.FromResult(true);
        }

        /// <inheritdoc/>
        public Task<decimal> IntelPollingBenchmarkPercentage()
        {
            return Task.FromResult<decimal>(0);
        }

        /// <inheritdoc/>
        public Task<IntelBenchmarkData> IntelRetrieveBenchmarkData()
        {
            return Task.FromResult<IntelBenchmarkData>(default(IntelBenchmarkData));
        }

        /// <inheritdoc/>
        public Task IntelStartBenchmarkRun()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task IntelStopBenchmarkRun()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task<bool> GetIntelOCLockStatus()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Get BIOS 051 Control ID
        /// </summary>
        /// <param name="crlID">XTU Control ID</param>
        /// <returns>BIOS 051 ID</returns>
        private uint GetBasicBIOSIDByXTUID(CONTROL_ID crlID)
        {
            // 9999 comes back for any control that has no firmware ID, the same value the read
            // methods use as their failure Id.
            uint rev = 9999;
            switch (crlID)
            {
                case CONTROL_ID.PROCESSOR_CORE_RATIO:
                    rev = 0x0000;
                    break;
                case CONTROL_ID.PROCESSOR_CACHE_RATIO:
                    rev = 0x0001;
                    break;
                case CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET:
                case CONTROL_ID.CACHE_VOLTAGE_OFFSET:
                    rev = 0x0003;
                    break;
            }
            return rev;
        }

        /// <summary>
        /// Get the number of cores
        /// </summary>
        /// <param name="biosID">BIOS id</param>
        /// <returns>number of cores</returns>
        private async Task<uint> GetBIOSPerCoresCount(uint biosID)
        {
            // Returns 0 when the monitor request fails, so callers cannot tell a failure from a
            // count of zero.
            uint rev = 0;
            byte[] pBytes = new byte[OC_WMI_INPUT_SIZE];
            byte[] ocIDBytes = null;
            ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(biosID);
            pBytes[0] = ocIDBytes[0];
            pBytes[1] = ocIDBytes[1];
            WMIReturnData ocData = await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_MONITOR, OC_WMI_INPUT_SIZE, pBytes, OC_WMI_OUTPUT_SIZE_MONITOR, true);
            if (ocData.ReturnCode == 0)
            {
                // The count is a single byte, so it is at most 255.
                rev = ocData.ReturnData[2];
            }

            return rev;
        }

        /// <summary>
        /// Get the per core datas
        /// </summary>
        /// <param name="biosID">bios id</param>
        /// <returns>The per core datas</returns>
        private async Task<WMIReturnData> GetBIOSPerCoresData(uint biosID)
        {
            // Issues a get request for a per-core table; callers must check ReturnCode before they
            // read ReturnData.
            byte[] pBytes = new byte[OC_WMI_INPUT_SIZE];
            byte[] ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(biosID);
            pBytes[0] = ocIDBytes[0];
            pBytes[1] = ocIDBytes[1];
            return await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_GET, OC_WMI_INPUT_SIZE, pBytes, OC_WMI_OUTPUT_SIZE_MONITOR, true);
        }

        /// <summary>
        /// Get the per core controls
        /// </summary>
        /// <returns>per core controls</returns>
        private async Task<List<IntelOCControl>> GetPerCoreOCControls(CONTROL_ID crlID)
        {
            // The defaults select the performance-core tables: ID 2 for the count and IDs 4 to 7
            // for default, active, minimum and maximum. The efficient-core branch switches these
            // to ID 3 and IDs 9 to 12.
            uint coreCountBIOSID = 2;
            uint coreInitDataBIOSID = 4;
            uint effCnt = 0;
            List<CONTROL_ID> pCoreKeyList = IntelOCUtility.Instance.ActiveCoreDictionary.Keys.ToList();
            List<IntelOCControl> tmpLst = new List<IntelOCControl>();
            // Any control at or above EFFICIENT_CORE_RATIO_01 in enum order picks the
            // efficient-core tables and keys.
            if (crlID >= CONTROL_ID.EFFICIENT_CORE_RATIO_01)
            {
                coreCountBIOSID = 3;
                coreInitDataBIOSID = 9;
                pCoreKeyList = IntelOCUtility.Instance.EfficientCoreDictionary.Keys.ToList();
            }

            effCnt = await GetBIOSPerCoresCount(coreCountBIOSID);
            this.LogInfo($"{effCnt} {crlID} {coreCountBIOSID} {coreInitDataBIOSID}");
            // A zero count, including a failed count query, returns the 9999 failure marker
            // instead of an empty list.
            if (effCnt == 0)
            {
                tmpLst.Add(new IntelOCControl { Id = 9999 });
                return tmpLst;
            }

            // The four tables are fetched in order, and the first failure returns the 9999 marker
            // without fetching the rest.
            WMIReturnData ocResultDefVal = await GetBIOSPerCoresData(coreInitDataBIOSID);
            if (ocResultDefVal.ReturnCode != 0)
            {
                tmpLst.Add(new IntelOCControl { Id = 9999 });
                return tmpLst;
            }

            WMIReturnData ocResultActVal = await GetBIOSPerCoresData(coreInitDataBIOSID + 1);
            if (ocResultActVal.ReturnCode != 0)
            {
                tmpLst.Add(new IntelOCControl { Id = 9999 });
                return tmpLst;
            }

            WMIReturnData ocResultMinVal = await GetBIOSPerCoresData(coreInitDataBIOSID + 2);
            if (ocResultMinVal.ReturnCode != 0)
            {
                tmpLst.Add(new IntelOCControl { Id = 9999 });
                return tmpLst;
            }

            WMIReturnData ocResultMaxVal = await GetBIOSPerCoresData(coreInitDataBIOSID + 3);
            if (ocResultMaxVal.ReturnCode != 0)
            {
                tmpLst.Add(new IntelOCControl { Id = 9999 });
                return tmpLst;
            }

            // Clamps the loop to the number of known keys so that every control built has an ID.
            // Example: 8 cores reported and 6 keys give 6 controls.
            int minIndex = (int)effCnt;
            if (effCnt > pCoreKeyList.Count)
            {
                minIndex = (int)pCoreKeyList.Count;
            }

            // The byte for core n sits at index n+2 of each table; with 6 controls, bytes 2 to 7
            // map to keys 0 to 5.
            for (int i = 2; i < minIndex + 2; i++)
            {
                tmpLst.Add(new IntelOCControl
                {
                    Id = (uint)pCoreKeyList[i - 2],
                    DefaultValue = ocResultDefVal.ReturnData[i],
                    ActiveValue = ocResultActVal.ReturnData[i],
                    MinPossibleValue = ocResultMinVal.ReturnData[i],
                    MaxPossibleValue = ocResultMaxVal.ReturnData[i],
                });
            }

            return tmpLst;
        }

        /// <summary>
        /// Set per core ratios.
        /// </summary>
        /// <param name="biosID">the BIOS id</param>
        /// <param name="perCoreRatios">the ratios</param>
        /// <returns>true or false</returns>
        private async Task<bool> SetPerCoreRatios(uint biosID, IEnumerable<KeyValuePair<CONTROL_ID, decimal>> perCoreRatios)
        {
            bool rev = false;
            byte[] ocIDBytes = null;
            byte[] setBytes = new byte[OC_WMI_INPUT_SIZE_SET];
            ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(biosID);
            setBytes[0] = ocIDBytes[0];
            setBytes[1] = ocIDBytes[1];

            // Each value fills the next byte from index 2 in enumeration order, and no key is
            // written, so only its position tells which core a value belongs to. More than 126
            // values would run past the buffer, and a value outside 0-255 throws OverflowException
            // in the cast from decimal.
            int index = 2;
            foreach (KeyValuePair<CONTROL_ID, decimal> pair in perCoreRatios)
            {
                setBytes[index] = (byte)pair.Value;
                index++;
            }

            // Waits 10 ms, then sends a single set request whose return code alone decides the
            // result.
            await Task.Delay(10);
            WMIReturnData ocResult = await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_SET, OC_WMI_INPUT_SIZE_SET, setBytes, OC_WMI_OUTPUT_SIZE_GET, true);

            if (ocResult.ReturnCode != 0)
            {
                return rev;
            }

            rev = true;
            return rev;
        }

        /// <summary>
        /// Set Basic Tunings
        /// </summary>
        /// <param name="baseTuning">under voltage,etc</param>
        /// <returns>true or false</returns>
        private async Task<bool> SetBasicTunings(IEnumerable<KeyValuePair<CONTROL_ID, decimal>> baseTuning)
        {
            bool rev = false;
            byte[] ocIDBytes = null;
            byte[] setBytes;

            // Each control is sent in its own set request, and the loop stops at the first failed
            // one. The result is that of the last request sent, or false when no request is sent.
            foreach (KeyValuePair<CONTROL_ID, decimal> pair in baseTuning)
            {
                setBytes = new byte[OC_WMI_INPUT_SIZE_SET];
                switch (pair.Key)
                {
                    // Ratio requests put the ratio in byte 3 and leave byte 2 at zero.
                    case CONTROL_ID.PROCESSOR_CORE_RATIO:
                        ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(0x0000);
                        setBytes[0] = ocIDBytes[0];
                        setBytes[1] = ocIDBytes[1];
                        setBytes[3] = (byte)pair.Value;
                        break;

                    case CONTROL_ID.PROCESSOR_CACHE_RATIO:
                        ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(0x0001);
                        setBytes[0] = ocIDBytes[0];
                        setBytes[1] = ocIDBytes[1];
                        setBytes[3] = (byte)pair.Value;
                        break;

                    // Offset requests match the read layout: byte 2 is 1 for zero or positive
                    // values and 0 for negative ones, and bytes 3-4 hold the magnitude. Example:
                    // -50 gives sign 0 and magnitude 50.
                    case CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET:
                        ocIDBytes = UtilitySingleton.Instance.GetOCIDToWMI(0x0003);
                        setBytes[0] = ocIDBytes[0];
                        setBytes[1] = ocIDBytes[1];
                        setBytes[2] = 1;
                        if (pair.Value < 0)
                        {
                            setBytes[2] = 0;
                        }

                        // The uint cast truncates the magnitude to a whole number, so -50.7 sends
                        // 50.
                        decimal abPairValue = Math.Abs(pair.Value);
                        byte[] voltageBytes = GetVoltageToWMI((uint)abPairValue, true);
                        setBytes[3] = voltageBytes[0];
                        setBytes[4] = voltageBytes[1];
                        break;

                    // Any other key is skipped without a request.
                    default:
                        setBytes = null;
                        break;
                }

                if (setBytes != null)
                {
                    await Task.Delay(10);
                    WMIReturnData ocResult = await UtilitySingleton.Instance.ExcuteWMICommand(OC_WMI_CMD, OC_WMI_TYPE_SET, OC_WMI_INPUT_SIZE_SET, setBytes, OC_WMI_OUTPUT_SIZE_GET, true);

                    if (ocResult.ReturnCode != 0)
                    {
                        rev = false;
                        this.LogInfo($"Set WMI fail [{pair.Key}] [{pair.Value}]");
                        break;
                    }
                    else
                    {
                        rev = true;
                    }
                }
            }

            return rev;
        }

        /// <summary>
        /// Get voltage value for WMI
        /// </summary>
        /// <param name="voltageValue">Voltage value</param>
        /// <param name="isVoltageOffset">Is it voltage offset?</param>
        /// <returns>WMI Voltage value</returns>
        private byte[] GetVoltageToWMI(uint voltageValue, bool isVoltageOffset)
        {
            byte[] rev = null;
            byte[] biosAdjVolBytes = UtilitySingleton.Instance.GetUintToByteArrayBigEndiant(voltageValue);

            // Offsets keep bytes 2 and 3 of the four bytes from GetUintToByteArrayBigEndiant,
            // which in big-endian order are the low 16 bits, so magnitudes above 65535 lose their
            // high part; other values copy all four bytes.
            if (isVoltageOffset)
            {
                rev = new byte[2];
                rev[0] = biosAdjVolBytes[2];
                rev[1] = biosAdjVolBytes[3];
            }
            else
            {
                rev = new byte[4];
                rev[0] = biosAdjVolBytes[0];
                rev[1] = biosAdjVolBytes[1];
                rev[2] = biosAdjVolBytes[2];
                rev[3] = biosAdjVolBytes[3];
            }

            return rev;
        }
    }
}
