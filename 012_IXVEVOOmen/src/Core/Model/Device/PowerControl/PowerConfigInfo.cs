namespace IXVEVO.Omen.Core.Model.Device.PowerControl
{
    /// <summary>
    /// One entry of the cloud power control config table: "platform_sku" and its config version.
    /// </summary>
    public class PowerConfigInfo
    {
        public string Name { get; set; }

        public int Version { get; set; }
    }
}
