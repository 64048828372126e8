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
        // Senders of the lighting pages of 200 ArticunoLightingModule (values follow on).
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
