/*
 * Defines shared, read-only System.Drawing.Size values as width-by-height pixel sizes for four
 * common monitor resolutions, from 1920x1080 to 3840x2160.
 */
using System.Drawing;

namespace IXVEVO.Omen.Core.Common.Monitor
{
    public class MonitorResolution
    {
        public static readonly Size FullHighDefinition = new Size(1920, 1080);
        public static readonly Size WideQuadHighDefinition = new Size(2560, 1440);
        public static readonly Size UltraWideQuadHighDefinition = new Size(3440, 1440);
        public static readonly Size Resolution_4K = new Size(3840, 2160);
    }
}
