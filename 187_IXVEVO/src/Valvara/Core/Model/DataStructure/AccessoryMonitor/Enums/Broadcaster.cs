namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum Broadcaster
    {
        /// <summary>
        /// Parent and Child are the only values.
        /// </summary>
        Parent,
        Child,
        All_Broadcaster = 2,
        None,
        // Senders named by the monitor lighting module (003).
        V,
        VM,
        Software,
        Module,
        LightingControl,
        AccessoryMonitor,
        // Senders named by the lighting pages of 200 ArticunoLightingModule (in-process tags only).
        Unknown,
        Default,
        Device,
        Driver,
        MainWindow,
        Memory,
        Orisa,
        OrisaChassis,
        Presentation,
        Snowball2,
        Article2,
        LightingFeature,
        LightingTabChanged,
        ArticunoLightingControl,
        ArticunoLightingService,
    }
}
