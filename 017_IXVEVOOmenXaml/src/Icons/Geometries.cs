using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Icons
{
    /// <summary>
    /// Shared, frozen icon geometries.
    /// </summary>
    public static class Geometries
    {
        /// <summary>
        /// A caret pointing down, 10 wide and 6 high.
        /// </summary>
        public static Geometry CaretDown { get; } = Freeze(Geometry.Parse("M0,0 L10,0 L5,6 Z"));

        private static Geometry Freeze(Geometry geometry)
        {
            geometry.Freeze();
            return geometry;
        }
    }
}
