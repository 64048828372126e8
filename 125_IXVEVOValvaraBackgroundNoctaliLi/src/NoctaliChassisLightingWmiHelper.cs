/*
 * Builds byte buffers for the chassis LED animation BIOS WMI command and sends them through one
 * shared static HSA client. Each effect method writes a 5-byte header and then 3 bytes of R, G, B
 * for each color. The header holds the zone, the mode (static 0, breathing 1, color cycle 2,
 * blinking 3), the time interval, the brightness and the color count. Each method logs the buffer
 * as hex and then awaits the send. The off command instead sends a bare 2-byte buffer. A speed is
 * turned into an interval through lookup tables, in which a slower speed gives a larger value.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.NoctaliLightingBg
{
    public class NoctaliChassisLightingWmiHelper
    {
        /// <summary>
        /// This one client instance is shared by every static method in the class.
        /// </summary>
        private static OmenHsaClient _hsaClient = new OmenHsaClient();
        /// <summary>
        /// Slow maps to 10, Medium to 5 and Fast to 2. The indexer throws KeyNotFoundException for
        /// any speed not listed here.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, byte> BreathingTimeInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, byte>()
        {
            { KeyboardLightingConsts.LedRunSpeed.Slow, 10 },
            { KeyboardLightingConsts.LedRunSpeed.Medium, 5 },
            { KeyboardLightingConsts.LedRunSpeed.Fast, 2 },
        };

        /// <summary>
        /// Used only by the color-cycle method. It holds the same values as BreathingTimeInterval.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, byte> ColorCycleTimeInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, byte>()
        {
            { KeyboardLightingConsts.LedRunSpeed.Slow, 10 },
            { KeyboardLightingConsts.LedRunSpeed.Medium, 5 },
            { KeyboardLightingConsts.LedRunSpeed.Fast, 2 },
        };

        /// <summary>
        /// Packs each brush in order as R, G, B and drops alpha. For example, red then blue gives
        /// FF-00-00-00-00-FF, which is 6 bytes.
        /// </summary>
        private static byte[] GetColorData(SolidColorBrush[] colorBrushs)
        {
            byte[] data = new byte[colorBrushs.Length * 3];
            int i = 0;

            foreach (var color in colorBrushs)
            {
                data[i++] = color.Color.R;
                data[i++] = color.Color.G;
                data[i++] = color.Color.B;
            }
            return data;
        }
        public static void Dispose()
        {
            
        }
        public static async Task SetOffColorAsync()
        {
            // The off buffer has no brightness, count or color bytes: zone 0 is followed by 0xFF
            // in the mode position.
            byte[] byteData = new byte[2];
            byteData[0] = 0;
            byteData[1] = 0xFF;
            OMENEventSource.Log.Info($"NoctaliBG: SetOffColorAsync() - byteData[{byteData.Length}]={BitConverter.ToString(byteData)}");
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
        }
        public static async Task SetStaticColorAsync(SolidColorBrush colorBrush, int brightness = 0)
        {
            // count starts at the 5-byte header length and then serves as the write cursor for the
            // color bytes. The buffer is the header plus exactly one color, so the count byte is
            // fixed at 1 and the interval is 0.
            int count = 5;
            byte[] byteData = new byte[count + 3];
            byteData[0] = 0x00; //zone
            byteData[2] = 0; //time Interval
            byteData[1] = 0;//mode
            byteData[4] = 1;
            // With the default brightness of 0 and red, the buffer is 00-00-00-00-01-FF-00-00.
            byteData[3] = (byte)brightness;
            var colorData = GetColorData(new SolidColorBrush[1] { colorBrush });
            foreach (var data in colorData)
            {
                byteData[count++] = data;
            }

            OMENEventSource.Log.Info($"NoctaliBG: SetStaticColorAsync() - byteData[{byteData.Length}]={BitConverter.ToString(byteData)}");
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
        }
        public static async Task SetBreathingEffectAsync(KeyboardLightingConsts.LedRunSpeed speed,
            List<SolidColorBrush> colors,
            byte brightness = 0,
            byte themeIndex = 0,
            byte systemState = 0)
        {
            int count = 5;
            // The length is 5 plus 3 per color; for example, two colors give an 11-byte buffer.
            // The themeIndex and systemState arguments are not written.
            byte[] byteData = new byte[count + colors.Count * 3];
            byteData[0] = 0x00;
            byteData[2] = BreathingTimeInterval[speed];
            byteData[1] = 1;
            byteData[3] = brightness;
            // The color count is cast to byte, so it holds the list size modulo 256.
            byteData[4] = (byte)colors.Count;

            var colorData = GetColorData(colors.ToArray());
            foreach (var data in colorData)
            {
                byteData[count++] = data;
            }

            OMENEventSource.Log.Info($"NoctaliBG: SetBreathingEffectAsync() - byteData[{byteData.Length}]={BitConverter.ToString(byteData)}");
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
        }
        public static async Task SetBlinkingEffectAsync(KeyboardLightingConsts.LedRunSpeed speed,
            List<SolidColorBrush> colors,
            byte brightness = 0,
            byte themeIndex = 0,
            byte systemState = 0)
        {
            int count = 5;
            byte[] byteData = new byte[count + colors.Count * 3];
            byteData[0] = 0x00;
            // Blinking looks up its interval in the breathing table, so Medium also gives 5 here,
            // and it writes mode 3.
            byteData[2] = BreathingTimeInterval[speed];
            byteData[1] = 3;
            byteData[3] = brightness;
            byteData[4] = (byte)colors.Count;

            var colorData = GetColorData(colors.ToArray());
            foreach (var data in colorData)
            {
                byteData[count++] = data;
            }

            OMENEventSource.Log.Info($"NoctaliBG: SetBlinkingEffectAsync() - byteData[{byteData.Length}]={BitConverter.ToString(byteData)}");
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
        }

        public static async Task SetColorcycleEffectAsync(KeyboardLightingConsts.LedRunSpeed speed,
            List<SolidColorBrush> colors, // 3 Byte * colorNum
             byte brightness = 0,
             byte themeIndex = 0,
             byte systemState = 0)
        {
            int count = 5;
            byte[] byteData = new byte[count + colors.Count * 3];
            byteData[0] = 0x00;
            // Color cycle uses its own interval table and writes mode 2. Otherwise its layout is
            // the same as breathing.
            byteData[2] = ColorCycleTimeInterval[speed];
            byteData[1] = 2;
            byteData[3] = brightness;
            byteData[4] = (byte)colors.Count;

            var colorData = GetColorData(colors.ToArray());
            foreach (var data in colorData)
            {
                byteData[count++] = data;
            }

            OMENEventSource.Log.Info($"NoctaliBG: SetColorcycleEffectAsync() - byteData[{byteData.Length}]={BitConverter.ToString(byteData)}");
            await _hsaClient.BiosWmiCmd_SetLedAnimation(byteData);
        }

      
    }
}
