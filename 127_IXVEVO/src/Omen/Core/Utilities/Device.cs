using Newtonsoft.Json.Linq;
using System.Linq;

namespace IXVEVO.Omen.Core.Utilities
{
    public class Device
    {
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the devices ssid.
        /// </summary>
        /// <value>
        /// The devices ssid.
        /// </value>
        public string[] DevicesSSID { get; set; }

        /// <summary>
        /// Parses the specified json.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public static Device Parse(JToken json)
        {
            // Throws when SSID is missing, because Values on a null array fails, so every device
            // entry needs an SSID array.
            return new Device()
            {
                DeviceName = json.Value<string>("NAME"),
                DevicesSSID = ((JArray)json.Value<JArray>("SSID")).Values<string>().ToArray()
            };
        }
    }
}
