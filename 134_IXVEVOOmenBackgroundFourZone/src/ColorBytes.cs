/*
 * Copies a brush's red, green and blue bytes into plain fields for writing into the zone color
 * buffer.
 */
using System.Windows.Media;

namespace IXVEVO.Omen.Background.FourZone
{
    public class ColorBytes
    {
        public byte R;
        public byte G;
        public byte B;
        public ColorBytes(SolidColorBrush brush)
        {
            this.R = brush.Color.R;
            this.G = brush.Color.G;
            this.B = brush.Color.B;
        }
    }
}
