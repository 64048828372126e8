/*
 * Fixed RGB palettes that the overlay can offer for text colour, with each entry a ColorRGB.
 * TextBasicColorDefinition has 18 entries: white, pure red, then colours whose channels step
 * between 15 and 250. The V2 list has 9 entries: white followed by eight common colours, including
 * black. The Dark and Light lists hold a single colour each, white for Dark and black for Light.
 * Order matters wherever an index into these lists is stored or shown.
 */
using System.Collections.Generic;

namespace OMENOverlay.Models
{
    public class TextColor
    {
        public static readonly List<ColorRGB> TextBasicColorDefinition = new List<ColorRGB>()
        {
            new ColorRGB { R = 255, G = 255, B = 255 },
            new ColorRGB { R = 255, G = 000, B = 000 },
            new ColorRGB { R = 249, G = 053, B = 015 },
            new ColorRGB { R = 250, G = 113, B = 015 },
            new ColorRGB { R = 250, G = 172, B = 015 },
            new ColorRGB { R = 250, G = 211, B = 015 },
            new ColorRGB { R = 250, G = 250, B = 015 },
            new ColorRGB { R = 132, G = 250, B = 015 },
            new ColorRGB { R = 015, G = 250, B = 054 },
            new ColorRGB { R = 015, G = 250, B = 132 },
            new ColorRGB { R = 015, G = 250, B = 211 },
            new ColorRGB { R = 015, G = 211, B = 250 },
            new ColorRGB { R = 015, G = 132, B = 250 },
            new ColorRGB { R = 015, G = 054, B = 250 },
            new ColorRGB { R = 113, G = 015, B = 250 },
            new ColorRGB { R = 191, G = 015, B = 250 },
            new ColorRGB { R = 250, G = 015, B = 231 },
            new ColorRGB { R = 250, G = 015, B = 132 }
        };

        public static readonly List<ColorRGB> TextBasicColorDefinition_V2 = new List<ColorRGB>()
        {
            new ColorRGB { R = 255, G = 255, B = 255 },

            //Common Colors
            new ColorRGB { R = 000, G = 000, B = 000 },
            new ColorRGB { R = 255, G = 000, B = 000 },
            new ColorRGB { R = 015, G = 132, B = 250 },
            new ColorRGB { R = 015, G = 250, B = 132 },
            new ColorRGB { R = 250, G = 172, B = 015 },
            new ColorRGB { R = 132, G = 056, B = 255 },
            new ColorRGB { R = 250, G = 015, B = 231 },
            new ColorRGB { R = 015, G = 054, B = 250 },
        };

        public static readonly List<ColorRGB> TextBasicColorDefinition_V2_Dark = new List<ColorRGB>()
        {
            //White Color
            new ColorRGB { R = 255, G = 255, B = 255 }
        };

        public static readonly List<ColorRGB> TextBasicColorDefinition_V2_Light = new List<ColorRGB>()
        {
            //Black Color
            new ColorRGB { R = 000, G = 000, B = 000 }
        };
    }

    /// <summary>
    /// The channels are plain int fields with no range check. Every value listed above stays within
    /// 0 to 255, but nothing here enforces that.
    /// </summary>
    public class ColorRGB
    {
        public int R;
        public int G;
        public int B;
    }
}
