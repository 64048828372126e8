using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK

{
    /// <summary>
    /// Wrapper matching the service's reply, which puts benchmark results under the "array" key.
    /// </summary>
    public struct XTUBenchmarkDataJson
    {
        [JsonProperty("array")]
        public IList<XTUBenchmarkData> Data { get; set; }
    }

    public struct XTUBenchmarkData
    {
        /// <summary>
        /// Decimal keeps the values the service sends without binary rounding.
        /// </summary>
        public decimal BenchmarkScore { get; set; }
        public decimal HighestCpuTemperature { get; set; }
        public decimal MaxCpuFrequency { get; set; }
        public int Status { get; set; }
        public long Timestamp { get; set; }
    }



    /// <summary>
    /// Benchmark control; start, poll progress or running state, then read the data once the run
    /// completes.
    /// </summary>
    public static class XTUBenchmark
    {

        /// <summary>
        /// Function call service to start internal benchmark test
        /// Command 1028
        /// </summary>
        public static async Task XTUStartBenchmarkRun()
        {
            await IntelXTUHelper.XTUFunctionAsync<object>("XTUStartBenchmarkRun()", (uint)CommandBenchmark.CMD_START_BENCHMARK);
        }

        /// <summary>
        /// Function call service to stop internal benchmark test
        /// Command 1029
        /// </summary>
        public static async Task XTUStopBenchmarkRun()
        {
            await IntelXTUHelper.XTUFunctionAsync<object>("XTUStopBenchmarkRun()", (uint)CommandBenchmark.CMD_STOP_BENCHMARK);
        }

        /// <summary>
        /// Function to retrieve if benchmark is running
        /// Command 1027
        /// </summary>
        /// <returns> true if benchmark is running</returns>
        public static async Task<bool> XTUIsBenchmarkRunning()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsBenchmarkRunning()", (uint)CommandBenchmark.CMD_IS_BENCHMARK_RUNNING);
        }

        /// <summary>
        /// Function to retrieve benchmark percentage
        /// Command 1025
        /// </summary>
        public static async Task<decimal> XTUPollingBenchmarkPercentage()
        {
            // Progress of the current run as reported by the service.
            return await IntelXTUHelper.XTUFunctionAsync<decimal>("XTUPollingBenchmarkPercentage()", (uint)CommandBenchmark.CMD_GET_PERCENTAGE);
        }

        /// <summary>
        /// Function to retrieve Benchmark data once benchmark is considered complete. 
        /// 
        /// Command 1026
        /// </summary>
        public static async Task<XTUBenchmarkData> XTURetrieveBenchmarkData()
        {

            // Opcode is RetrieveBenchmarkScore although the method returns the full data record.
            string benchmarkData =await IntelXTUHelper.XTUFunctionAsync<string>("XTURetrieveBenchmarkScore()", (uint)CommandBenchmark.CMD_GET_RESULT_DATA);
            // Only the first entry is used; an empty array throws, and a null reply fails during
            // deserialization or indexing.
            return JsonConvert.DeserializeObject<XTUBenchmarkDataJson>(benchmarkData).Data[0];
        }
    }
}
