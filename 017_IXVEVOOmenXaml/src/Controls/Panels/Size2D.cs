namespace IXVEVO.Omen.Xaml.Controls.Panels
{
    /// <summary>
    /// A size measured along (<see cref="X" />) and across (<see cref="Y" />) a panel line, whatever the panel's orientation.
    /// </summary>
    internal struct Size2D
    {
        internal Size2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        internal double X;

        internal double Y;
    }
}
