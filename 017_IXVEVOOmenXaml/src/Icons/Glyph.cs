using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Icons
{
    /// <summary>
    /// Represents an instance of Glyph
    /// </summary>
    public class Glyph
    {
        /// <summary>
        /// Initializes a new Glyph with the specified data, IsFilled, and IsOutlined properties.
        /// </summary>
        /// <param name="data">The geometry data of the glyph.</param>
        /// <param name="isFilled">A value indicating whether the glyph should be filled.</param>
        /// <param name="isOutlined">A value indicating whether the glyph should be outlined.</param>
        public Glyph(Geometry data, bool isFilled = true, bool isOutlined = false)
        {
            // Data is stored as given, with no null check, so a Glyph can hold no geometry and
            // callers drawing it must allow for that.
            Data = data;
            IsFilled = isFilled;
            // Color is not set here, so it stays the default Color value (all channels zero, fully
            // transparent) until a caller assigns it.
            IsOutlined = isOutlined;
        }

        /// <summary>
        /// Gets the geometry data of the glyph.
        /// </summary>
        public Geometry Data { get; }

        /// <summary>
        /// Gets or sets the color of the glyph.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets a value indicating whether the glyph should be filled.
        /// </summary>
        public bool IsFilled { get; }

        /// <summary>
        /// Gets a value indicating whether the glyph should be outlined.
        /// </summary>
        public bool IsOutlined { get; }
    }
}
