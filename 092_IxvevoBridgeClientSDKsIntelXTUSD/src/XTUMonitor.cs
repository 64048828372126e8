using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK

{
    /// <summary>
    /// Request payload naming one monitor by id; serializes as {"Id": n}.
    /// </summary>
    public struct XTUClientGetValue
    {
        public XTUClientGetValue(uint id)
        {
            Id = id;
        }
        public uint Id { get; set; }
    }

    /// <summary>
    /// The service returns monitors under the "array" key, so the list is unwrapped from this
    /// object.
    /// </summary>
    public struct XTUClientMonitorJson
    {
        [JsonProperty("array")]
        public IList<XTUClientMonitor> monitors { get; set; }
    }

    /// <summary>
    /// One sensor description with its current value and valid range.
    /// </summary>
    public struct XTUClientMonitor
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public string FormatString { get; set; }
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
    }

    /// <summary>
    /// Sensor monitoring; start the monitors before reading values so the service has samples to
    /// report.
    /// </summary>
    public static class XTUMonitor
    {
        /// <summary>
        /// Function to call service to Start internal monitors continous polling for measurements. In XTU service, it is the
        /// API of XTULib ->XTUStartMonitors API.
        ///     Command 516
        /// </summary>
        public static async Task XTUStartMointors()
        {
            await IntelXTUHelper.XTUFunctionAsync<object>("XTUStartMointors()",
                (uint)CommandMonitoring.CMD_START_MONITORING  );

        }

        /// <summary>
        /// Function to call service to Retrieved the available monitors from system 
        /// In XTU service, it is the API of XTULib ->XTUGetAvailableMonitors API.
        ///     Command 513
        /// </summary>
        /// <returns> jsonDictionary of available monitors. Refer for details of the structure XTUClientMonitorJson. </returns>
        public static async Task<IList<XTUClientMonitor>> XTUGetAvailableMonitors()
        {

            string monitorsData = await IntelXTUHelper.XTUFunctionAsync<string>("XTUGetAvailableMonitors()",
                (uint)CommandMonitoring.CMD_GET_AVAILABLE_MONITORS);

            // Returns the list as sent; a reply without "array" yields null rather than an empty
            // list.
            return JsonConvert.DeserializeObject<XTUClientMonitorJson>(monitorsData).monitors;
        }

        /// <summary>
        /// Function to call service to Verify is a specific monitor available in system 
        /// In XTU service, it is the API of XTULib ->XTUIsMonitorAvailable API.
        ///     Command 515
        /// </summary>
        /// <param name="id"> monitor id to query</param>
        /// <returns> if monitor id is  available </returns>
        public static async Task<bool> XTUIsMonitorAvailable(uint id)
        {

            // The monitor id is sent as JSON in the message itself, not as a separate argument.
            string message = JsonConvert.SerializeObject(new XTUClientGetValue(id));

            return await IntelXTUHelper.XTUFunctionAsync<bool>(message,
                (uint)CommandMonitoring.CMD_IS_MONITOR_AVAILABLE);
        }

        /// <summary>
        /// Function to call service to Retrieve measurement value of a Monitor 
        /// In XTU service, it is the API of XTULib ->XTUGetValue API. Unqueriable monitor values are
        /// returned as "Null" type.
        ///     Command 514
        /// </summary>
        /// <param name="id"> monitor id to query</param>
        /// <returns> current measurment value </returns>
        public static async Task<decimal> XTUGetValue(uint id)
        {

            string message = JsonConvert.SerializeObject(new XTUClientGetValue(id));

            // A monitor the service cannot query comes back as JSON null, so decimal conversion
            // depends on how the RPC layer handles null.
            return await IntelXTUHelper.XTUFunctionAsync<decimal>(message,
                (uint)CommandMonitoring.CMD_GET_VALUE);
        }
    }
}
