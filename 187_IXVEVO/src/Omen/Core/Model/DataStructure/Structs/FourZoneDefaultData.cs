namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
    using System.Windows.Media;

    /// <summary>
    /// Four-zone keyboard defaults read from the embedded default setting file: the lighting mode
    /// and the static colour of each zone.
    /// </summary>
    public class FourZoneDefaultData
    {
        public int Mode { get; set; }

        public SolidColorBrush[] StaticModeColorInfo { get; set; }
    }
}
