/*
 * A static helper that talks to the AMD CPU overclocking client singleton
 * (OCAMDHSAClient.Instance). It loads limits from a JSON file in the executing assembly's folder,
 * reads and writes values under one fixed registry path, and reads or sets multiplier, voltage,
 * P-state and temperature. Every method catches exceptions, logs them through LogWriter and
 * returns a fallback instead: false, null, a caller-supplied default or partly filled lists. Saved
 * profiles are comma-separated "multiplier,voltage,timestamp" strings under keys AMDProf1,
 * AMDProf2 and so on. SaveUserOverclockingDataAsync writes them and GetHistoryDataAsync parses
 * them back. All numbers and dates go through en-US culture so the stored text round-trips on any
 * machine locale.
 */
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class OverClockingHelper
    {
        const string JsonFile = "AMDRyzenData.json";
        const string AMDOCREGPATH = @"SOFTWARE\IXVEVO\OMEN Ally\Over Clock AMD";
        const string regAMDDef = "AMDDef";
        const int errorTryCount = 3;
        /// <summary>
        /// Fixed culture for every Parse and ToString here. Under a locale such as de-DE, a voltage
        /// of 1.25 would format as "1,25", which would break the comma-split records and fail
        /// double.Parse on read-back.
        /// </summary>
        public static readonly CultureInfo ENUSCultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// Returns true only if every field parsed. On failure it returns false, and data keeps
        /// whatever fields were set before the exception, with the rest at their defaults.
        /// </summary>
        public static bool GetJsonData(out HARDCODEVOL data)
        {
            FileStream fileStream = null;
            TextReader txtreader = null;
            bool ret = false;
            // Assigned before the try so the out parameter is set on every path, including a
            // missing file.
            data = new HARDCODEVOL();
            // The JSON file is resolved next to the executing assembly's location, not the process
            // working directory.
            var location = Assembly.GetExecutingAssembly().Location;
            var directory = new FileInfo(location).DirectoryName;
            string path = Path.Combine(directory, JsonFile);
            try
            {
                fileStream = File.OpenRead(path);
                txtreader = new StreamReader(fileStream);
                // ExpandoObject deserialization turns JSON numbers into long. int.Parse on a
                // dynamic long fails at runtime binding and is caught, so each value must be
                // stored as a JSON string, e.g. "CPU_MULTIPLIER_MAX": "50".
                dynamic expandoObj = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(txtreader.ReadToEnd()); ;
                data.Multipler_Max = int.Parse(expandoObj.CPU_MULTIPLIER_MAX, ENUSCultureInfo);
                data.Multipler_Min = int.Parse(expandoObj.CPU_MULTIPLIER_MIN, ENUSCultureInfo);
                // The BIOS minimum starts as a copy of the file's minimum; the voltage minimum is
                // copied the same way below.
                data.Multipler_Min_BIOS = data.Multipler_Min;
                data.Voltage_Max = double.Parse(expandoObj.CPU_VOLTAGE_MAX, ENUSCultureInfo);
                data.Voltage_Min = double.Parse(expandoObj.CPU_VOLTAGE_MIN, ENUSCultureInfo);
                data.Voltage_Min_BIOS = data.Voltage_Min;
                data.SWDog_Time = int.Parse(expandoObj.SWDog_Time, ENUSCultureInfo);
                // Flags are stored as numeric strings. int.Parse then Convert.ToBoolean maps "0"
                // to false and any other integer, e.g. "1" or "2", to true.
                data.ShowMask = Convert.ToBoolean(int.Parse(expandoObj.ShowMask, ENUSCultureInfo));
                data.WireFrame = Convert.ToBoolean(int.Parse(expandoObj.WireFrame, ENUSCultureInfo));
                ret = true;
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetJsonData");
            }
            finally
            {
                // The reader is closed before the stream it wraps. Closing an already closed
                // FileStream is a no-op, so the second Close is harmless.
                if (txtreader != null)
                {
                    txtreader.Close();
                    txtreader = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the first five profile keys, AMDProf1 to AMDProf5. Missing keys are skipped, so
        /// the lists can hold fewer than five items, and index i of both lists comes from the same
        /// key. If any key throws, entries gathered so far are kept and the dictionary is still
        /// returned.
        /// </summary>
        public static async Task<Dictionary<UIType, List<BarChartDATA>>> GetHistoryDataAsync()
        {

            var cpuData = new List<BarChartDATA>();
            var voltageData = new List<BarChartDATA>();
            try
            {
                for (var i = 0; i < 5; i++)
                {
                    object tmpobj = null;
                    var regKeyName = "AMDProf" + (i + 1);
                    tmpobj = await OCAMDHSAClient.Instance.ReadRegValueAsync(AMDOCREGPATH, regKeyName);
                    if (tmpobj != null)
                    {
                        // For a stored value "45,1.3,<time>,", strAry[0] is "45", strAry[1] is
                        // "1.3" and strAry[2] is the timestamp. The empty field after the trailing
                        // comma is ignored.
                        var strAry = tmpobj.ToString().Split(',');
                        // The CPU and voltage entries share the same timestamp field, so the two
                        // charts stay aligned by time.
                        cpuData.Add(new BarChartDATA
                        {
                            Yvalue = int.Parse(strAry[0], ENUSCultureInfo),
                            YDT = DateTime.Parse(strAry[2], ENUSCultureInfo)
                        });
                        voltageData.Add(new BarChartDATA
                        {
                            Yvalue = double.Parse(strAry[1], ENUSCultureInfo),
                            YDT = DateTime.Parse(strAry[2], ENUSCultureInfo)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetHistoryDataAsync");
            }

            return new Dictionary<UIType, List<BarChartDATA>>
            {
                {UIType.CPU, cpuData},
                {UIType.Voltage, voltageData},
            };
        }

        /// <summary>
        /// 從Registy取OC key值
        /// </summary>
        /// <param name="keyName">Setting 名稱</param>
        /// <param name="defaultValue">null值的預設值</param>
        public static object GetRegValue(string keyName, object defaultValue)
        {
            // Falls back to defaultValue both when the key reads as null and when the read throws.
            object tmpobj = null;

            try
            {

                OCAMDHSAClient.Instance.ReadRegValue(AMDOCREGPATH, keyName, out tmpobj);

                if (tmpobj == null)
                {
                    tmpobj = defaultValue;
                }

            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetRegValue");
                tmpobj = defaultValue;
            }
            return tmpobj;
        }

        public static async Task<object> GetRegValueAsync(string keyName, object defaultValue)
        {
            object tmpobj = null;

            try
            {
                tmpobj = await OCAMDHSAClient.Instance.ReadRegValueAsync(AMDOCREGPATH, keyName);

                if (tmpobj == null)
                {
                    tmpobj = defaultValue;
                }

            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetRegValueAsync");
                tmpobj = defaultValue;
            }
            return tmpobj;
        }

        /// <summary>
        /// Without a default, both a missing key and a failed read yield null, so callers cannot
        /// tell them apart.
        /// </summary>
        public static async Task<object> GetRegValueAsync(string keyName)
        {
            object tmpobj = null;

            try
            {
                tmpobj = await OCAMDHSAClient.Instance.ReadRegValueAsync(AMDOCREGPATH, keyName);

            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetRegValueAsync");
            }
            return tmpobj;
        }

        /// <summary>
        /// Failures are only logged; the caller gets no signal that the write did not happen.
        /// </summary>
        public static void WriteRegIntValue(string keyName, int input)
        {
            try
            {
                OCAMDHSAClient.Instance.WriteRegIntValue(AMDOCREGPATH, keyName, input);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "WriteRegIntValue");
            }
        }

        /// <summary>
        /// async void cannot be awaited. A read issued right after this call may run before the
        /// write completes. Exceptions are caught inside, so none reach the caller's
        /// synchronization context.
        /// </summary>
        public static async void WriteRegIntValueAsync(string keyName, int input)
        {
            try
            {
                await OCAMDHSAClient.Instance.WriteRegIntValueAsync(AMDOCREGPATH, keyName, input);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "WriteRegIntValueAsync");
            }
        }

        public static void WriteRegStringValue(string keyName, string input)
        {
            try
            {
                OCAMDHSAClient.Instance.WriteRegStringValue(AMDOCREGPATH, keyName, input);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "WriteRegStringValue");
            }
        }

        /// <summary>
        /// Same fire-and-forget behaviour as WriteRegIntValueAsync, for string values.
        /// </summary>
        public static async void WriteRegStringValueAsync(string keyName, string input)
        {
            try
            {
                await OCAMDHSAClient.Instance.WriteRegStringValueAsync(AMDOCREGPATH, keyName, input);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "WriteRegStringValueAsync");
            }
        }

        /// <summary>
        /// 把user設定值寫到Registry
        /// </summary>
        public static async void SaveUserOverclockingDataAsync(
            TEMPVALUE tmpVal, ObservableCollection<BarChartDATA> cpuData, ObservableCollection<BarChartDATA> voltageData)
        {
            // async void like the write helpers. The caller cannot await completion and only
            // learns of failures through the log.
            try
            {
                // Writes one key per cpuData entry, in order, awaiting each write. voltageData is
                // indexed in lockstep, so it needs at least as many items. If it is shorter, the
                // index error is caught, and the remaining profile keys and AMDSet are not
                // written.
                for (var i = 0; i < cpuData.Count; i++)
                {
                    string regKeyName, regValue;
                    regKeyName = "AMDProf" + (i + 1);
                    // Records written here end with a comma. The reader ignores the extra empty
                    // field and uses only fields 0 to 2.
                    regValue = cpuData[i].Yvalue.ToString(ENUSCultureInfo) + ","
                                    + voltageData[i].Yvalue.ToString(ENUSCultureInfo) + ","
                                    + cpuData[i].YDT.ToString(ENUSCultureInfo) + ",";

                    await OCAMDHSAClient.Instance.WriteRegStringValueAsync(AMDOCREGPATH, regKeyName, regValue);
                }

                // The current applied setting takes the time of saving, not a chart timestamp, and
                // has no trailing comma.
                var regAMDSetValue = tmpVal.multiplier.ToString(ENUSCultureInfo) + ","
                                + tmpVal.voltage.ToString(ENUSCultureInfo) + ","
                                + DateTime.Now.ToString(ENUSCultureInfo);
                await OCAMDHSAClient.Instance.WriteRegStringValueAsync(AMDOCREGPATH, "AMDSet", regAMDSetValue);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "SaveUserOverclockingDataAsync");
            }
        }

        /// <summary>
        /// 讀硬體預設超頻值 異步
        /// </summary>
        public static async Task<TEMPVALUE?> GetHardwareDefaultClockingValueAsync()
        {
            // null means the AMDDef key is absent, or its text could not be split and parsed into
            // "multiplier,voltage". Any fields after the second are ignored.
            TEMPVALUE? val = null;
            object tmpobj = null;
            try
            {
                tmpobj = await OCAMDHSAClient.Instance.ReadRegValueAsync(AMDOCREGPATH, regAMDDef);
                if (tmpobj != null)
                {
                    var strAry = tmpobj.ToString().Split(',');
                    int tmpint = int.Parse(strAry[0], ENUSCultureInfo);
                    double tmpdoule = double.Parse(strAry[1], ENUSCultureInfo);
                    val = new TEMPVALUE { multiplier = tmpint, voltage = tmpdoule };
                }
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetHardwareDefaultClockingValueAsync");
            }
            return val;
        }

        /// <summary>
        /// 取得目前pstate index 異步
        /// </summary>
        public static async Task<uint?> GetCurrentPStateAsync(uint deviceIndex = 0)
        {
            // A nullable result lets callers tell a failed read from a real P-state 0.
            uint? result = null;
            try
            {
                uint pState = await OCAMDHSAClient.Instance.GetCurrentPstateAsync(deviceIndex);
                result = pState;
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetCurrentPStateAsync");
            }
            return result;
        }

        /// <summary>
        /// 設置當前目標超頻值 異步
        /// </summary>
        public static async Task<bool> SetCurrentFIDAsync(uint pState, uint value)
        {
            // false covers both the client reporting failure and an exception, and both look the
            // same to callers.
            bool res = false;
            try
            {
                res = await OCAMDHSAClient.Instance.SetCurrentFIDAsync(pState, value);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "SetCurrentFIDAsync");
            }
            return res;
        }

        /// <summary>
        /// 設置當前目標電壓 異步
        /// </summary>
        public static async Task<bool> SetVoltageAsync(uint pState, double value)
        {
            bool res = false;
            try
            {
                res = await OCAMDHSAClient.Instance.SetCurrentVoltageAsync(pState, value);
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "SetVoltageAsync");
            }
            return res;
        }

        /// <summary>
        /// 讀當前超頻值倍頻&電壓值 異步
        /// </summary>
        /// <param name="cpuType">cputpe</param>
        /// <param name="deviceIndex">deviceIndex 預設0</param>
        public static async Task<TEMPVALUE?> GetCurrentAsync(AMD_CPU_Type cpuType, uint deviceIndex = 0)
        {
            TEMPVALUE? res = null;
            // Unknown CPU types return null without calling the client at all.
            if (cpuType == AMD_CPU_Type.AMD_CPU_UNKNOWN)
            {
                return res;
            }
            int tmpint = 0;
            double tmpdouble = 0;
            try
            {
                // The P-state is read first because the 7040/8040 multiplier read and the voltage
                // read both depend on it.
                uint pState = await OCAMDHSAClient.Instance.GetCurrentPstateAsync(deviceIndex);
                // X3D parts read the hardware FID without a P-state. Other known types not listed
                // here leave the multiplier at 0 but still get a voltage, so a result with
                // multiplier 0 is possible.
                switch (cpuType)
                {
                    case AMD_CPU_Type.AMD_CPU_X3D:
                        uint tmpuint = await OCAMDHSAClient.Instance.GetCurrentHWFIDAsync();
                        tmpint = (int)tmpuint;
                        break;
                    case AMD_CPU_Type.AMD_CPU_7040:
                    case AMD_CPU_Type.AMD_CPU_8040:
                        tmpuint = await OCAMDHSAClient.Instance.GetCurrentFIDAsync(pState);
                        tmpint = (int)tmpuint;
                        break;
                }
                // The voltage is read for every supported type, always for the P-state read above.
                tmpdouble = await OCAMDHSAClient.Instance.GetCurrentVoltageAsync(pState);
                res = new TEMPVALUE
                {
                    multiplier = tmpint,
                    voltage = tmpdouble
                };
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetCurrentAsync");
            }
            return res;
        }

        /// <summary>
        /// 取得CPU溫度
        /// </summary>
        public static async Task<double?> GetCPUTemperatureAsync()
        {
            double? res = null;
            try
            {
                double tmp = await OCAMDHSAClient.Instance.GetCPUTemperatureAsync();
                res = tmp;
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetCPUTemperatureAsync");
            }
            return res;
        }

        /// <summary>
        /// 讀目前Sharedllb可超到最高超頻值
        /// </summary>
        public static TEMPVALUE? GetMaxLimitOverclockingValue()
        {
            // The synchronous counterpart of GetMaxLimitOverclockingValueAsync. A failure in
            // either read returns null rather than a half-filled value.
            TEMPVALUE? val = null;
            try
            {
                var maxMultipiler = OCAMDHSAClient.Instance.GetMaxMultipiler();
                var maxVoltage = OCAMDHSAClient.Instance.GetMaxVoltage();
                val = new TEMPVALUE
                {
                    multiplier = maxMultipiler,
                    voltage = maxVoltage
                };
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetMaxLimitOverclockingValue");
            }
            return val;
        }

        /// <summary>
        /// The two limits are awaited one after the other. If either throws, result stays null.
        /// </summary>
        public static async Task<TEMPVALUE?> GetMaxLimitOverclockingValueAsync()
        {
            TEMPVALUE? result = null;
            try
            {
                var maxMultipiler = await OCAMDHSAClient.Instance.GetMaxMultipilerAsync();
                var maxVoltage = await OCAMDHSAClient.Instance.GetMaxVoltageAsync();
                result = new TEMPVALUE
                {
                    multiplier = maxMultipiler,
                    voltage = maxVoltage
                };
            }
            catch (Exception ex)
            {
                LogWriter<OverClockingHelper>.log_error(ex, "GetMaxLimitOverclockingValueAsync");
            }
            return result;
        }
    }
}
