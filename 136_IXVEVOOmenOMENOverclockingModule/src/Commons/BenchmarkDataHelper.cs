/*
 * A lazily created singleton that keeps the benchmark score history as one JSON string in a
 * registry value. It reads the value with Newtonsoft.Json and writes it with System.Text.Json;
 * both sides use the same list type.
 */
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons
{
    public class BenchmarkDataHelper
    {
        #region Constants
        const string OMENOCRootGlobalFullPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\OMENOverclocking";
        const string BenchmarkRoot = "Benchmark";
        const string BenchmarkScoreList = "BenchmarkScoreList";
        #endregion

        private IStorage _benchmarkStorage;
        private IStorage BenchmarkStorage
        {
            get
            {
                if (_benchmarkStorage == null)
                {
                    // Created on first use, pointing at the Benchmark subkey under the
                    // overclocking root path.
                    _benchmarkStorage = new RegistryStorage($@"{OMENOCRootGlobalFullPath}\{BenchmarkRoot}");
                }
                return _benchmarkStorage;
            }
        }

        private static BenchmarkDataHelper _instance;
        public static BenchmarkDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BenchmarkDataHelper();
                }
                return _instance;
            }
        }

        private BenchmarkDataHelper()
        {

        }

        public List<BenchmarkResult> GetBenchmarkHistory()
        {
            List<BenchmarkResult> result = new List<BenchmarkResult>();
            var val = BenchmarkStorage.GetValue(BenchmarkScoreList);
            // When the value is missing, an empty list is written first, so later reads find it,
            // and an empty list is returned.
            if (val == null)
            {
                SetBenchmarkHistory(result);
                return result;
            }
            // An empty string also yields an empty list, but nothing is written back.
            if (!string.IsNullOrEmpty(val.ToString()))
            {
                result = JsonConvert.DeserializeObject<List<BenchmarkResult>>(val.ToString());
            }
            return result;
        }

        public bool SetBenchmarkHistory(List<BenchmarkResult> data)
        {
            bool isWrite = false;
            try
            {
                var jsonSetting = new System.Text.Json.JsonSerializerOptions
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                var jsonStr = System.Text.Json.JsonSerializer.Serialize(data, jsonSetting);
                isWrite = BenchmarkStorage.SetValue(BenchmarkScoreList, jsonStr);
            }
            catch (Exception ex)
            {
                // Serialization or storage errors are logged, and the method returns false instead
                // of throwing.
                IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions.LogException(this, ex, $"[OMEN OC] BenchmarkDataHelper SetBenchmarkHistory.");
            }
            return isWrite;
        }
    }
}
