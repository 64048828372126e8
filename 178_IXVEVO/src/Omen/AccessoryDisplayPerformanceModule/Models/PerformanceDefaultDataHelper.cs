/*
 * Builds a table of per-model default PerformanceData on first access, from a JSON array embedded
 * in the assembly. Later calls return the same cached dictionary. Entries are keyed from 1 upward
 * in array order, and GetDefaultData looks them up with the display's mode value.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Reflection;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    /// <summary>
    /// 默认值Helper
    /// </summary>
    public class PerformanceDefaultDataHelper
    {
        //各个机型的数据表
        private const string _defaultPerformanceJSONFilePath = "IXVEVO.Omen.AccessoryDisplayPerformanceModule.JSON.DefaultPerformanceData.json";

        private static Dictionary<uint, PerformanceData> _defaultDataTable;

        public static Dictionary<uint, PerformanceData> DefaultDataTable
        {
            get
            {
                if (_defaultDataTable == null)
                {
                    _defaultDataTable = new Dictionary<uint, PerformanceData>();
                    // A resource name that does not match gives a null stream, and the
                    // StreamReader constructor then throws.
                    using (var flowStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(_defaultPerformanceJSONFilePath))
                    {
                        var jsonString = new StreamReader(flowStream).ReadToEnd();
                        List<PerformanceData> datas = JsonConvert.DeserializeObject<List<PerformanceData>>(jsonString);
                        // Keys follow JSON order, so three entries become keys 1, 2 and 3.
                        uint startCode = 0x01;
                        foreach (var item in datas)
                        {
                            _defaultDataTable.Add(startCode, item);
                            startCode++;
                        }
                    }
                }
                return _defaultDataTable;
            }
        }
    }
}
