/*
 * Data carriers for performance monitor readings, each a serializable struct whose private
 * nullable fields record whether a value was ever set. The getters turn an unset value into a
 * fixed fallback: "--" for text, -1 for integer and raw readings, and the type default otherwise.
 * A reader therefore cannot tell an unset field from one set to that fallback. Because these are
 * structs, they are copied on assignment.
 */
using IXVEVO.Omen.Core.Common.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    public struct PerformanceMonitorData_Simple
    {
        bool? _bInactive;
        string _usageString;
        int? _usageInt;
        string _temperatureString;
        int? _temperatureInt;
        double? _temperatureRawDouble;
        TemperatureState? _temperatureState;

        public bool BInactive { get => _bInactive.GetValueOrDefault(); set => _bInactive = value; }

        /// <summary>
        /// An empty string also counts as unset, so setting "" reads back as "--".
        /// </summary>
        public string UsageString { get => !string.IsNullOrEmpty(_usageString) ? _usageString : "--"; set => _usageString = value; }
        public int UsageInt { get => _usageInt ?? -1; set => _usageInt = value; }

        public string TemperatureString { get => !string.IsNullOrEmpty(_temperatureString) ? _temperatureString : "--"; set => _temperatureString = value; }
        public int TemperatureInt { get => _temperatureInt ?? -1; set => _temperatureInt = value; }
        public double TemperatureRawDouble { get => _temperatureRawDouble ?? -1; set => _temperatureRawDouble = value; }
        /// <summary>
        /// When unset, this returns the TemperatureState value numbered 0.
        /// </summary>
        public TemperatureState TemperatureState { get => _temperatureState.GetValueOrDefault(); set => _temperatureState = value; }
    }

    [Serializable]
    public struct PerformanceMonitorData_Detail
    {
        /// <summary>
        /// No fallback here, so Data is null until it is assigned.
        /// </summary>
        public List<Dictionary<string, double>> Data { get; set; }
    }
    [Serializable]
    public struct PerformanceMonitorData_Fan
    {
        byte? _fanSpeed;
        /// <summary>
        /// An unset speed reads as 0.
        /// </summary>
        public byte FanSpeed { get => _fanSpeed.GetValueOrDefault(); set => _fanSpeed = value; }

        List<int> _fanSpeedList;
        /// <summary>
        /// Unlike the other properties, this has no fallback: unset returns null, so check for null
        /// before iterating.
        /// </summary>
        public List<int> FanSpeedList { get => _fanSpeedList; set => _fanSpeedList = value; }
    }

    /// <summary>
    /// The class of Temperature data for Performance monitor client
    /// </summary>
    [Serializable]
    public struct PerformanceMonitorData_Temp
    {
        string _temperatureString;
        int? _temperatureInt;

        public string TemperatureString { get => !string.IsNullOrEmpty(_temperatureString) ? _temperatureString : "--"; set => _temperatureString = value; }
        public int TemperatureInt { get => _temperatureInt ?? -1; set => _temperatureInt = value; }
    }

    [Serializable]
    public struct PerformanceMonitorData_Net
    {
        double? _uploadDouble;
        /// <summary>
        /// Unset upload or download reads as 0.0.
        /// </summary>
        public double UploadDouble { get => _uploadDouble.GetValueOrDefault(); set => _uploadDouble = value; }

        double? _downloadDouble;
        public double DownloadDouble { get => _downloadDouble.GetValueOrDefault(); set => _downloadDouble = value; }
    }
}
