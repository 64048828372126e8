namespace IXVEVO.Omen.Xaml.Icons
{
    /// <summary>
    /// Resource keys of the geometries that <see cref="Icon" /> draws.
    /// </summary>
    public static class GeometryKeys
    {
        public static readonly string FpsPossibleKey = "FpsPossibleGeometry";

        public static readonly string FpsYourKey = "FpsYourGeometry";
    }
}
