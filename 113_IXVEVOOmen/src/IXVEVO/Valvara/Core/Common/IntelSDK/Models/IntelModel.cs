namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using System.Text.Json.Serialization;

    /// <summary>
    /// Overclocking Control
    /// </summary>
    public struct IntelOCControl
    {
        /// <summary>
        /// Control Id
        /// </summary>
        public uint Id { get; set; }
        
        /// <summary>
        /// Default
        /// </summary>
        public decimal DefaultValue { get; set; }

        /// <summary>
        /// Current Active Value
        /// </summary>
        public decimal ActiveValue { get; set; }

        /// <summary>
        /// Requirement Reboot?
        /// </summary>
        public bool RequiresReboot { get; set; }

        /// <summary>
        /// Is ReadOnly ?
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Is Enabled
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Min Possible Value
        /// </summary>
        public decimal MinPossibleValue { get; set; }

        /// <summary>
        /// Max Possible Value
        /// </summary>
        public decimal MaxPossibleValue { get; set; }

        /// <summary>
        /// List of supported values, optional items: (CORE_RATIO_LIMIT, CLR_MAX_OC_RATIO)
        /// </summary>
        public IList<decimal> SupportedValues { get; set; }
    }

    /// <summary>
    /// Intel Benchmark Data
    /// </summary>
    public struct IntelBenchmarkData
    {
        /// <summary>
        /// The benchmark score recorded when the session ended.
        /// </summary>
        public decimal BenchmarkScore { get; set; }

        /// <summary>
        /// The highest CPU temperature recorded while during the session.
        /// </summary>
        public decimal HighestCpuTemperature { get; set; }

        /// <summary>
        /// The max CPU clock speed recorded in MHz while during the session.
        /// </summary>
        public decimal MaxCpuFrequency { get; set; }

        /// <summary>
        /// The result of the session. Negative for "successful completion" codes; positive for "incomplete" codes.
        /// <para>Mapping to JSON strings is dependent on the consuming program.\nAPI encodes these error codes before reporting:</para>
        /// <list type="bullet">
        /// <item><description>0: Success - Normal Termination due to session being run all the way through.</description></item>
        /// <item><description>0: Success - Normal Termination due to frequency constraints.</description></item>
        /// <item><description>0: Success - Normal Termination due to PUNIT throttling and associated settings.</description></item>
        /// <item><description>0: Success - Normal Termination due to user exiting an interactive benchmark. E.g. IVT Undervolting.</description></item>
        /// <item><description>1: Incomplete - A valid termination could not be identified. Unknown error occured during the test. A possible scenario: Benchmark not updating result file.</description></item>
        /// <item><description>2: Incomplete - Benchmark Timeout. If trying to reduce userwait times, check this value. Recommended usage: 7.</description></item>
        /// <item><description>3: Incomplete - User Cancel. User cancelled benchmark before test could be completed.</description></item>
        /// <item><description>4: Incomplete - Benchmark Crash. Unhandled exception raised while trying to run the benchmark</description></item>
        /// <item><description>5: Incomplete - Unable to parse benchmark results</description></item>
        /// <item><description>6: Incomplete - App crashed while running the test</description></item>
        /// <item><description>7: Incomplete - Settings changed while running the test</description></item>
        /// <item><description>8: Incomplete - System Error please try again</description></item>
        /// </list>
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Gets the Session End Timestamp
        /// </summary>
        public long Timestamp { get; set; }
    }

    /// <summary>
    /// Overclocking Information
    /// </summary>
    public struct IntelOverclockingInfo
    {
        /// <summary>
        /// Is overclocking supported?
        /// </summary>
        public bool IsOverclockSupported { get; set; }

        /// <summary>
        /// Is overclocking unlocked?
        /// </summary>
        public bool IsSystemUnlocked { get; set; }

        /// <summary>
        /// Is Turbo Boost Technology Enabled?
        /// </summary>
        public bool IsTurboBoostTechnologyEnabled { get; set; }

        /// <summary>
        /// Processor IA Core overclocking enabled.
        /// </summary>
        public bool IsProcessorIACoreOCEanbled { get; set; }

        /// <summary>
        /// Processor CLR overclocking enabled.
        /// </summary>
        public bool IsProcessorClrOCEnabled { get; set; }

        /// <summary>
        /// Watchdog Timer Present
        /// </summary>
        public bool IsWatchdogTimerPresent { get; set; }

        /// <summary>
        /// Watchdog Timer Failed
        /// </summary>
        public bool IsWatchdogTimerFailed { get; set; }

        /// <summary>
        /// Service SW Version
        /// </summary>
        public string ServiceVersion { get; set; }

        /// <summary>
        /// Number of Physical Cores
        /// </summary>
        public uint PhysicalCpuCoreCount { get; set; }

        /// <summary>
        /// Processor Family
        /// </summary>
        public string CPUFamily { get; set; }

        /// <summary>
        /// Number of Physical Small Cores
        /// </summary>
        public uint PhysicalCpuSmallCoreCount { get; set; }
    }

    /// <summary>
    /// botton panel benchmark score result.
    /// </summary>
    public class BenchmarkResult
    {
        /// <summary>
        /// Init class.
        /// </summary>
        /// <param name="score">Display in botton panel.</param>
        public BenchmarkResult(double score, long timestamp)
        {
            // Zero, negative and NaN scores all show "---", because none of them compare greater
            // than 0.
            if (score > 0)
            {
                // Formatted with the current culture, so the decimal separator follows the user's
                // locale.
                BenchmarkScoreDisplay = score.ToString();
            }
            else
            {
                BenchmarkScoreDisplay = "---";
            }

            // Keeps the raw value even when the display shows the placeholder, so callers
            // comparing scores must not rely on BenchmarkScoreDisplay.
            BenchmarkScore = score;
            // Must be set before ConvertResultTime runs below, because that method reads it.
            TimeStamp = timestamp;

            // Runs in the constructor so a new result has its date and time text ready. Changing
            // TimeStamp later does not refresh them unless this is called again.
            ConvertResultTime();
        }

        /// <summary>
        /// Convert Timestamp to ResultDate and ResultTime
        /// </summary>
        public void ConvertResultTime()
        {
            // A zero timestamp leaves ResultDate and ResultTime unset. Both are JsonIgnore, so
            // after deserialization they stay empty until this method is called.
            if (TimeStamp != 0)
            {
                // TimeStamp is read as seconds since the Unix epoch and then shifted to local
                // time; for example, 3600 is one hour after the epoch in UTC before the shift.
                // Values outside the range DateTimeOffset supports throw
                // ArgumentOutOfRangeException.
                var dateTimeOffsetTionary = DateTimeOffset.FromUnixTimeSeconds(TimeStamp).ToLocalTime();
                // "MMM" takes the month abbreviation from the current culture, so the date text
                // differs by locale.
                ResultDate = dateTimeOffsetTionary.ToString("MMM d yyyy", CultureInfo.CurrentCulture);
                // "hh" is a 12-hour clock with no AM/PM marker, so 13:05:09 and 01:05:09 both
                // print as 01:05:09.
                ResultTime = dateTimeOffsetTionary.ToString("hh:mm:ss", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// BenchmarkScore.
        /// </summary>
        public double BenchmarkScore { get; set; }

        /// <summary>
        /// BenchmarkScore of Display.
        /// </summary>
        public string BenchmarkScoreDisplay { get; set; }

        /// <summary>
        /// Timestamp.
        /// </summary>
        public long TimeStamp { get; set; }

        /// <summary>
        /// Timestamp of Date.
        /// </summary>
        [JsonIgnore]
        public string ResultDate { get; set; }

        /// <summary>
        /// Timestamp of Time.
        /// </summary>
        [JsonIgnore]
        public string ResultTime { get; set; }
    }

    /// <summary>
    /// botton panel test config struct
    /// </summary>
    public struct TestConfigStruct
    {
        /// <summary>
        /// Voltage
        /// </summary>
        public decimal VoltageValue { get; set; }

        /// <summary>
        /// Tempreture
        /// </summary>
        public decimal TempratureValue { get; set; }

        /// <summary>
        /// Frequency
        /// </summary>
        public decimal FrequencyValue { get; set; }
    }
}
