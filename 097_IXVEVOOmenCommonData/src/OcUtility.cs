/*
 * Loads per-platform default overclocking settings from a JSON array embedded in this assembly. It
 * picks the entry whose Platform matches the device type reported by the device model. It then
 * overrides the core ratio, cache ratio and active cores according to the CPU model string. A
 * non-null result is cached in a static field, so parsing and adjustment happen once per process.
 * A null result (no matching entry, or an exception) is not cached, so the next call tries again.
 * Errors are logged and swallowed, so callers must handle a null return.
 */
namespace IXVEVO.Omen.CommonData
{
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    public class OcUtility
    {
        /// <summary>
        /// The manifest resource name is derived from the namespace, folder and file name. If the
        /// JSON file is renamed or moved, GetManifestResourceStream returns null, the StreamReader
        /// constructor then throws, and the catch below logs the error.
        /// </summary>
        private const string XTUDefaultSettingJsonFile = "IXVEVO.Omen.CommonData.JSON.XTUDefaultSetting.json";

        private static XTUDefaultSetting _currentSetting;

        public static XTUDefaultSetting GetXTUDefaultSetting()
        {
            if (_currentSetting == null)
            {
                try
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(XTUDefaultSettingJsonFile))
                    {
                        TextReader reader = new StreamReader(stream);
                        // Find returns the first entry whose Platform equals the detected device
                        // type, or null when none matches. If the JSON contains duplicate
                        // platforms, the later entries are ignored.
                        _currentSetting = JsonConvert.DeserializeObject<List<XTUDefaultSetting>>(reader.ReadToEnd()).Find(x => x.Platform == DeviceModel.Instance.GetDeviceByWmi());

                        // Device detection is queried again here to drive the switch. For a device
                        // type with no case below, the JSON entry is returned unchanged.
                        DeviceEnums.DeviceType theType = DeviceModel.Instance.GetDeviceByWmi();
                        switch (theType)
                        {
                            case DeviceEnums.DeviceType.HP_OMEN_MODEL_42263:

                                // CoreRatio is replaced only when the CPU model contains "9700"
                                // and the alternative ratio is positive. A field absent from the
                                // JSON deserialises to 0 and keeps the default; for example, with
                                // CoreRatio 47 and CoreRatio_h 49 the result is 49.
                                if (HardwareInfo.CpuModel.Contains("9700") && _currentSetting.CoreRatio_h > 0)
                                {
                                    _currentSetting.CoreRatio = _currentSetting.CoreRatio_h;
                                }
                                break;

                            case DeviceEnums.DeviceType.OmenBetaStation:

                                if (HardwareInfo.CpuModel.StartsWith("I9") && _currentSetting.CoreRatioI9 > 0)
                                {
                                    _currentSetting.CoreRatio = _currentSetting.CoreRatioI9;
                                }
                                break;

                            case DeviceEnums.DeviceType.OMEN_x360:
                            case DeviceEnums.DeviceType.OMEN_X2:

                                // CPU model prefixes are matched case-sensitively, and any model
                                // matching neither prefix falls through to the i5k values. Unlike
                                // the cases above, the ratios are copied without a positive check,
                                // so a missing JSON field sets them to 0. Active-core lists, by
                                // contrast, are copied only when they are non-empty.
                                if (HardwareInfo.CpuModel.StartsWith("I7"))
                                {
                                    _currentSetting.CoreRatio = _currentSetting.CoreRatio_i7k;
                                    _currentSetting.CacheRatio = _currentSetting.CacheRatio_i7k;

                                    if (_currentSetting.ActiveCores_i7k != null && _currentSetting.ActiveCores_i7k.Count > 0)
                                    {
                                        _currentSetting.ActiveCores = _currentSetting.ActiveCores_i7k;
                                    }
                                }
                                else if (HardwareInfo.CpuModel.StartsWith("I9"))
                                {
                                    _currentSetting.CoreRatio = _currentSetting.CoreRatio_i9k;
                                    _currentSetting.CacheRatio = _currentSetting.CacheRatio_i9k;

                                    if (_currentSetting.ActiveCores_i9k != null && _currentSetting.ActiveCores_i9k.Count > 0)
                                    {
                                        _currentSetting.ActiveCores = _currentSetting.ActiveCores_i9k;
                                    }
                                }
                                else
                                {
                                    _currentSetting.CoreRatio = _currentSetting.CoreRatio_i5k;
                                    _currentSetting.CacheRatio = _currentSetting.CacheRatio_i5k;

                                    if (_currentSetting.ActiveCores_i5k != null && _currentSetting.ActiveCores_i5k.Count > 0)
                                    {
                                        _currentSetting.ActiveCores = _currentSetting.ActiveCores_i5k;
                                    }
                                }
                                break;
                        }

                        reader.Close();
                    }

                    if (_currentSetting != null)
                    {
                        OMENEventSource.Log.Info("GetXTUDefaultSetting(), _currentSetting.CoreRatio = " + _currentSetting.CoreRatio);
                        OMENEventSource.Log.Info("GetXTUDefaultSetting(), _currentSetting.CacheRatio = " + _currentSetting.CacheRatio);
                    }
                }
                catch (Exception theException) { OMENEventSource.Log.Error("GetXTUDefaultSetting(), error = " + theException.Message); }
            }

            return _currentSetting;
        }
    }
}
