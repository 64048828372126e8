/*
 * Stores the auto-overclocking settings as named values under one writable registry key in
 * HKEY_LOCAL_MACHINE. The constructor opens the key once and the finalizer closes it. Argument
 * strings, the tuning result and an adjusted flag are written and read through that key, and
 * WriteResult also serializes the tuning result to a file. Each public method checks the key
 * first, so with a null key reads return null or default objects and writes do nothing. Writes
 * flush the key so values reach the registry without waiting for the key to close.
 */
using IXVEVO.Omen.CommonData;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.IO;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class AutoOcSettings
    {
        private const string RegNameArgs = "Args";
        private const string RegGpuThresholdHigh = "GpuThresholdHigh";
        private const string RegGpuThresholdLow = "GpuThresholdLow";
        private const string RegLongIntervalMs = "LongIntervalMs";
        private const string RegShortIntervalMs = "ShortIntervalMs";
        private const string RegNumOfRound = "NumOfRound";
        private const string RegNumOfNotch = "NumOfNotch";
        /// <summary>
        /// Shared by every method; the null checks elsewhere cover the case where it holds no key.
        /// </summary>
        private RegistryKey _regKey;

        public AutoOcSettings()
        {
            // Creates the key if it is absent and opens it for writing, so later SetValue and
            // DeleteValue calls can go through it.
            _regKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\AutoOC", true);
        }
        /// <summary>
        /// Closes the key handle when the object is collected, since the class has no Dispose
        /// method.
        /// </summary>
        ~AutoOcSettings()
        {
            if (_regKey != null)
            {
                _regKey.Close();
            }
        }

        public string[] ReadArgs()
        {
            string args = null;
            if (_regKey != null)
            {
                // GetValue returns the null default when Args is missing, and the cast throws if
                // Args holds a non-string value such as a DWORD.
                args = (string) _regKey.GetValue(RegNameArgs, null);
                this.LogInfo("ReadArgs(), value = " + args);
            }
            if (args == null)
            {
                return null;
            }
            // Splits on single spaces and drops empty pieces, so "a  b " gives ["a", "b"], and a
            // value of only spaces gives an empty array rather than null.
            return args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void WriteArgs(string args)
        {
            if (_regKey != null)
            {
                this.LogInfo("WriteArgs(), args = " + args);
                // Stored as REG_SZ, which ReadArgs later splits on spaces.
                _regKey.SetValue(RegNameArgs, args, RegistryValueKind.String);
                _regKey.Flush();
                // Also flushes the HKEY_LOCAL_MACHINE root, which the other writers do not do.
                Registry.LocalMachine.Flush();
            }
        }

        public void DeleteArgs()
        {
            if (_regKey != null)
            {
                this.LogInfo("DeleteArgs()");
                // Passing false makes deleting an absent value a no-op instead of an exception,
                // and IsAdjusted, set by WriteFlagIsAdjusted, is cleared together with Args.
                _regKey.DeleteValue(RegNameArgs, false);
                _regKey.DeleteValue("IsAdjusted", false);
                _regKey.Flush();
            }
        }

        public DynamicAdjustObject ReadDynamicAdjustObject()
        {
            // Each field is overwritten only when its value exists, and a missing value leaves the
            // default from DynamicAdjustObject's constructor.
            DynamicAdjustObject obj = new DynamicAdjustObject();
            if (_regKey != null)
            {
                // A missing name gives null, which unboxes to an empty int?, while a value stored
                // as anything other than a DWORD makes the cast throw.
                int? nullable = (int?) _regKey.GetValue(RegGpuThresholdHigh);
                if (nullable.HasValue)
                {
                    obj.GpuThresholdHigh = nullable.Value;
                }
                nullable = (int?) _regKey.GetValue(RegGpuThresholdLow);
                if (nullable.HasValue)
                {
                    obj.GpuThresholdLow = nullable.Value;
                }
                nullable = (int?) _regKey.GetValue(RegLongIntervalMs);
                if (nullable.HasValue)
                {
                    obj.LongIntervalMs = nullable.Value;
                }
                nullable = (int?) _regKey.GetValue(RegShortIntervalMs);
                if (nullable.HasValue)
                {
                    obj.ShortIntervalMs = nullable.Value;
                }
                nullable = (int?) _regKey.GetValue(RegNumOfRound);
                if (nullable.HasValue)
                {
                    obj.NumOfRound = nullable.Value;
                }
                nullable = (int?) _regKey.GetValue(RegNumOfNotch);
                if (nullable.HasValue)
                {
                    obj.NumOfNotch = nullable.Value;
                }
            }
            return obj;
        }

        public OcObject ReadOcObject()
        {
            OcObject obj = new OcObject();
            if (_regKey != null)
            {
                // Values are read as DWORD integers and widened to decimal, so a stored 45 becomes
                // 45m. OcCoreVoltageOffset, written by WriteOcObject, is not read here, so
                // CoreVoltageOffset keeps its default.
                int? nullable = (int?) _regKey.GetValue("OcCoreRatio");
                if (nullable.HasValue)
                {
                    obj.CpuAcoresRatio = (decimal) nullable.Value;
                }
                nullable = (int?) _regKey.GetValue("OcCacheRatio");
                if (nullable.HasValue)
                {
                    obj.CacheCoreRatio = (decimal) nullable.Value;
                }
                nullable = (int?) _regKey.GetValue("OcBenchmarkScore");
                if (nullable.HasValue)
                {
                    obj.BenchmarkScore = (decimal) nullable.Value;
                }
            }
            return obj;
        }

        public void WriteOcObject(OcObject data)
        {
            if ((_regKey != null) && (data != null))
            {
                // Each decimal is converted to a 32-bit integer to be stored as a DWORD.
                _regKey.SetValue("OcCoreRatio", data.CpuAcoresRatio, RegistryValueKind.DWord);
                _regKey.SetValue("OcCacheRatio", data.CacheCoreRatio, RegistryValueKind.DWord);
                _regKey.SetValue("OcCoreVoltageOffset", data.CoreVoltageOffset, RegistryValueKind.DWord);
                _regKey.SetValue("OcBenchmarkScore", data.BenchmarkScore, RegistryValueKind.DWord);
                _regKey.Flush();
                // Mirrors the same four values to the result file.
                this.WriteResult(data.CpuAcoresRatio, data.CacheCoreRatio, data.CoreVoltageOffset, data.BenchmarkScore);
            }
        }

        public void WriteResult(decimal coreRatio, decimal cacheRatio, decimal coreVoltageOffset, decimal benchmarkScore)
        {
            try
            {
                OcObject data = new OcObject
                {
                    CpuAcoresRatio = coreRatio,
                    CacheCoreRatio = cacheRatio,
                    CoreVoltageOffset = coreVoltageOffset,
                    BenchmarkScore = benchmarkScore
                };
                string fileName = Path.Combine(CommonConsts.SystemSaveDir, "Intelligent.result");
                // The write is done by Utility.WriteToBinaryFile, and the file's read-only
                // attribute is then cleared.
                Utility.WriteToBinaryFile<OcObject>(fileName, data);
                FileInfo fileInfo = new FileInfo(fileName);
                fileInfo.IsReadOnly = false;
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so a failed file write leaves the registry
                // values from WriteOcObject in place and never reaches the caller.
                this.LogError("Exception: " + e.Message);
            }
        }

        public void WriteFlagIsAdjusted(bool flag)
        {
            if (_regKey != null)
            {
                // Stored as DWORD 1 for true and 0 for false.
                _regKey.SetValue("IsAdjusted", Convert.ToInt32(flag), RegistryValueKind.DWord);
                _regKey.Flush();
            }
        }

        public void Write(string key, object value)
        {
            if (_regKey != null)
            {
                // Without an explicit kind, the registry kind follows the value's .NET type, for
                // example an int becomes a DWORD and a string becomes REG_SZ.
                _regKey.SetValue(key, value);
                _regKey.Flush();
            }
        }

        public object Read(string key)
        {
            object obj2 = null;
            if (_regKey != null)
            {
                // Returns the raw stored object, or null when either the key or the value is
                // missing.
                obj2 = _regKey.GetValue(key);
            }
            return obj2;
        }

        public void Delete(string key)
        {
            if (_regKey != null)
            {
                // A missing value is ignored rather than raising an error.
                _regKey.DeleteValue(key, false);
                _regKey.Flush();
            }
        }
    }
}
