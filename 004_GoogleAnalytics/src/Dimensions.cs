namespace GoogleAnalytics
{
    /// <summary>
    /// Represents screen's dimensions.
    /// </summary>
    public struct Dimensions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Dimensions"/> struct.
        /// </summary>
        /// <param name="width">The screen width.</param>
        /// <param name="height">The screen height.</param>
        public Dimensions(int width, int height) : this()
        {
            // Values are stored as given; a negative or zero width or height is never checked or
            // rejected here.
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets the screen width.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Gets the screen height.
        /// </summary>
        public int Height { get; private set; }
    }
}
