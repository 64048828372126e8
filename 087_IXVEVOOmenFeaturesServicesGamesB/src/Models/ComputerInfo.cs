/*
 * Describes the machine for reporting: model, platform, OS build, last boot time, and optional
 * identifiers and device lists. Six fields are gated: each is kept only when
 * GamePerfDataHelper.CanCollect allows its GamePerfDataDoNoCollect key and is otherwise null, and
 * a null value of these six is left out of the JSON. The provider constructor gathers values from
 * ISystemInfoProvider, the JSON constructor receives them ready-made, and both apply the same
 * gate.
 */
using IXVEVO.Omen.Features.Services.Games.Background;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    public class ComputerInfo
    {
        private const string NOT_AVAILABLE = "N/A";
        /// <summary>
        /// The ungated fields have no NullValueHandling setting, so a null in one of them is
        /// written as JSON null instead of being omitted.
        /// </summary>
        [JsonProperty("model")]
        public string Model { get; private set; }
        [JsonProperty("platform")]
        public string Platform { get; private set; }
        [JsonProperty("systemid", NullValueHandling = NullValueHandling.Ignore)]
        public string SystemId { get; private set; }
        [JsonProperty("sku", NullValueHandling = NullValueHandling.Ignore)]
        public string Sku { get; private set; }
        [JsonProperty("serialNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string SerialNumber { get; private set; }
        [JsonProperty("osVersion")]
        public string OsVersion { get; private set; }
        [JsonProperty("lastBoot")]
        public string LastBoot { get; private set; }
        [JsonProperty("attachedDevices", NullValueHandling = NullValueHandling.Ignore)]
        public string AttachedDevices { get; private set; }
        [JsonProperty("thirdPartyDevices", NullValueHandling = NullValueHandling.Ignore)]
        public string ThirdPartyDevices { get; private set; }
        [JsonProperty("btDevices", NullValueHandling = NullValueHandling.Ignore)]
        public string BtDevices { get; private set; }

        [JsonConstructor]
        public ComputerInfo(string model, string platform, string systemId, string
            sku, string serialNumber, string osVersion, string lastBoot, string attachedDevices, string thirdPartyDevices, string bluetoothDevices)
        {
            Model = model;
            Platform = platform;
            // The gate runs again when JSON is read, so a stored value is dropped if collection is
            // not allowed at load time.
            SystemId = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SYSTEM_ID) ? systemId : null;
            Sku = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SKU) ? sku : null;
            SerialNumber = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SERIAL_NUMBER) ? serialNumber : null;
            OsVersion = osVersion;
            LastBoot = lastBoot;
            AttachedDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_ATTACHED_DEVICES) ? attachedDevices : null;
            ThirdPartyDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_THIRD_PARTY_DEVICES) ? thirdPartyDevices : null;
            BtDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_BT_DEVICES) ? bluetoothDevices : null;
        }

        /// <summary>
        /// The gated provider calls sit inside the conditional, so GetSystemId, GetSku and
        /// QuerySerialNumberInfo run only when collection is allowed. The three device strings
        /// arrive already built and are only gated here.
        /// </summary>
        public ComputerInfo(ISystemInfoProvider systemInfoProvider, string devices, string thirdPartyDevices, string bluetoothDevices)
        {
            // Platform, model, OS build and last boot are always queried, whatever the collection
            // settings.
            Platform = systemInfoProvider.GetPlatformName();
            SystemId = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SYSTEM_ID) ? systemInfoProvider.GetSystemId() : null;
            Model = systemInfoProvider.GetPlatformModel();
            Sku = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SKU) ? systemInfoProvider.GetSku() : null;
            SerialNumber = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_SERIAL_NUMBER) ? systemInfoProvider.QuerySerialNumberInfo() : null;
            OsVersion = systemInfoProvider.GetOsBuildVersion();
            LastBoot = systemInfoProvider.GetLastBootTime();
            AttachedDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_ATTACHED_DEVICES) ? devices : null;
            ThirdPartyDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_THIRD_PARTY_DEVICES) ? thirdPartyDevices : null;
            BtDevices = GamePerfDataHelper.CanCollect(GamePerfDataDoNoCollect.COMPUTER_BT_DEVICES) ? bluetoothDevices : null;
        }
    }
}
