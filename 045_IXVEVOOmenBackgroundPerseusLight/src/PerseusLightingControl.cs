/*
 * Restores and drives chassis lighting through an OmenHsaClient. It reads the saved mode,
 * brightness, duration and per-phase zone colours from a registry key, then sends brightness and
 * colour buffers through BIOS WMI calls on that client. A colour array holds 15 bytes (5 zones ×
 * RGB), and it is wrapped into a 128-byte command whose first byte is 3. Loop mode starts a
 * background thread that cycles through these commands with a pause between them. Static colour
 * writes and new loops first signal the running loop to stop through the shared event.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
namespace IXVEVO.Omen.Background.PerseusLighting
{
    public class PerseusLightingControl
    {
        private const int staticMode = 0;
        private const int loopMode = 1;
        private const int offMode = 2;

        private const int offBrightness = 0;

        private const int staticPhaseIndex = 0;
        /// <summary>
        /// Phase 0 under the root key holds the static colours, and phases 1 to 4 hold the loop
        /// colours.
        /// </summary>
        private const int totalPhase = 4;
        private const int phaseSize = 15;

        private static OmenHsaClient _hsaClient = new OmenHsaClient();

        private const string KeyPerseusRootPath = @"HKEY_CURRENT_USER\Software\IXVEVO\OMEN Ally\PerseusLighting\Chassis";
        private const string KeyModeName = "Mode";
        private const string KeyBrightnessName = "Brightness";
        private const string KeyDurationName = "Duration";
        public const string KeyZoneName = "Z";
        public const string KeyPhaseName = "P";

        private static Thread colorLoopThread = null;
        /// <summary>
        /// Replaced with a new event each time a loop starts, so StopColorLoop signals only the
        /// most recent loop.
        /// </summary>
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        private static int Mode;
        private static byte StaticBrightness;
        private static byte[] StaticColorInfo = new byte[phaseSize];
        private static ChassisLightingDefaultData lightingDefaultData;

        public struct ChassisLightingDefaultData
        {
            public int Mode;
            public int BrightnessStaticColorMode;
            public int BrightnessColorLoopMode;
            public int Duration;
            public SolidColorBrush[] StaticColorInfo;
            public List<byte[]> ColorLoopColorInfo;
        }
        /// <summary>
        /// If no Mode value exists, nothing is sent, and an unrecognised mode is ignored. Static
        /// mode reads its brightness from the P0 subkey, while loop mode reads brightness and
        /// duration from the root key.
        /// </summary>
        public static async void InitArr()
        {
            var modeVal = await _hsaClient.ReadRegistryValue<long?>(KeyPerseusRootPath, KeyModeName);
            if (modeVal != null)
            {
                Mode = (int)modeVal.Value;
                switch (Mode)
                {
                    case staticMode:
                        string staticPath = Path.Combine(KeyPerseusRootPath, $"{KeyPhaseName}{0}");
                        StaticBrightness = (byte)await _hsaClient.ReadRegistryValue<long>(staticPath, KeyBrightnessName);
                        StaticColorInfo = await ReadZoneColor(0);
                        SetBrightness(StaticBrightness);
                        SetColor(StaticColorInfo);
                        break;
                    case loopMode:
                        var val = await _hsaClient.ReadRegistryValue<long>(KeyPerseusRootPath, KeyBrightnessName);
                        lightingDefaultData.BrightnessColorLoopMode = (int)val;

                        val = await _hsaClient.ReadRegistryValue<long>(KeyPerseusRootPath, KeyDurationName);
                        lightingDefaultData.Duration = (int)val;

                        lightingDefaultData.ColorLoopColorInfo = new List<byte[]>();
                        for (int phaseIndex = 1; phaseIndex <= totalPhase; phaseIndex++)
                        {
                            // Missing phase keys return null and are skipped, so the loop may hold
                            // fewer than four entries.
                            var colorCmd = await ReadZoneColor(phaseIndex);
                            if (colorCmd != null)
                            {
                                lightingDefaultData.ColorLoopColorInfo.Add(GetColorCmd(colorCmd));
                            }
                        }
                        SetBrightness((byte)lightingDefaultData.BrightnessColorLoopMode);
                        // These buffers are already wrapped by GetColorCmd, and SetColorLoop sends
                        // them unchanged.
                        SetColorLoop(lightingDefaultData.ColorLoopColorInfo, lightingDefaultData.Duration);
                        break;
                    case offMode:
                        // Off mode sends 15 zero bytes, which turns every zone to black.
                        SetColor(new byte[phaseSize]);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null when the phase subkey does not exist. Otherwise it returns 15 bytes, with
        /// zone n stored at offset 3n; for example, zone 2 fills bytes 6, 7 and 8.
        /// </summary>
        private static async Task<byte[]> ReadZoneColor(int phaseIndex)
        {
            var regPath = Path.Combine(KeyPerseusRootPath, $"{KeyPhaseName}{phaseIndex}");
            if (!await _hsaClient.IsKeyPathExist(regPath))
            {
                return null;
            }

            var colorData = new byte[phaseSize];
            for (int zone = 0; zone < 5; zone++)
            {
                var val = await _hsaClient.ReadRegistryValue<long>(regPath, $"{KeyZoneName}{zone}");
                // The stored number is turned into its decimal string and parsed by
                // ColorTranslator.FromHtml. Only the R, G and B parts of the result are kept.
                var colorObj = System.Drawing.ColorTranslator.FromHtml(val.ToString());
                byte colorR = colorObj.R;
                byte colorG = colorObj.G;
                byte colorB = colorObj.B;

                int tempIndex = zone * 3;
                int rIndex = tempIndex + 0;
                int gIndex = tempIndex + 1;
                int bIndex = tempIndex + 2;

                colorData[rIndex] = colorR;
                colorData[gIndex] = colorG;
                colorData[bIndex] = colorB;
            }
            return colorData;
        }
        /// <summary>
        /// Byte 0 is set to 3 and the colours are copied from byte 1 onward, so 15 colour bytes
        /// fill bytes 1 to 15 and the rest stay zero. A null input gives a buffer holding only the
        /// header byte.
        /// </summary>
        private static byte[] GetColorCmd(byte[] colorArr)
        {
            var colorData = new byte[128];
            colorData[0] = 3;
            if (colorArr != null)
            {
                for (int i = 0; i < colorArr.Length; i++)
                {
                    colorData[i + 1] = colorArr[i];
                }
            }
            return colorData;
        }

        public static async void SetBrightness(byte brightnessValue)
        {
            var data = new byte[128];
            // The brightness goes into the last byte (index 127), and every other byte is zero.
            data[128 - 1] = brightnessValue;
            await _hsaClient.BiosWmiCmd_SetBrightness(data);
        }
        public static async void SetColor(byte[] inColorData)
        {
            byte[] cmdData = GetColorCmd(inColorData);
            if (cmdData != null)
            {
                // Stopping first keeps a running loop from overwriting this static colour on its
                // next step.
                StopColorLoop();
                await _hsaClient.BiosWmiCmd_SetColor(cmdData);
            }
        }

        public static void SetColorLoop(List<byte[]> InColorDataList, int duration)
        {
            // Copies the list so that later changes to the caller's list do not reach the thread.
            // The byte arrays themselves are shared.
            var colorDataList = new List<byte[]>();
            foreach (var color in InColorDataList)
            {
                colorDataList.Add(color);
            }

            // Signals the previous loop before the shared event field is replaced, so the old
            // thread still sees its own event set.
            StopColorLoop();

            var stopEvent = new ManualResetEvent(false);
            manualResetEvent = stopEvent;

            // The thread sends the entry at index and ends on a nonzero return. It then waits
            // duration seconds, ends if the event was set, and otherwise moves to the next entry.
            // With three entries the order is 0, 1, 2, 0, and so on. An empty list throws on the
            // first index, and the catch below logs the error and ends the loop.
            colorLoopThread = new System.Threading.Thread(async (o) =>
            {
                int index = 0;
                bool isLoop = true;
                // Each loop waits on its own event, created unset before the thread starts.
                while (isLoop)
                {
                    try
                    {
                        byte[] colorData = colorDataList[index];

                        var ret = await _hsaClient.BiosWmiCmd_SetColor(colorData);
                        if (ret != 0)
                        {
                            break;
                        }

                        // A duration of 0 means the wait only checks the event and does not pause.
                        isLoop = !stopEvent.WaitOne(TimeSpan.FromSeconds(duration));
                        index++;
                        if (index >= colorDataList.Count)
                        {
                            index = 0;
                        }
                    }
                    catch (Exception e)
                    {
                        OMENEventSource.Log.Info("PerseusChassisLighting: color loop exception, " + e.Message);
                        break;
                    }
                }
            });
            // A background thread does not keep the process alive.
            colorLoopThread.IsBackground = true;
            colorLoopThread.Priority = ThreadPriority.Lowest;
            colorLoopThread.Start();
        }
        /// <summary>
        /// Does nothing when no loop thread is stored. It does not wait for the thread to exit, so
        /// a send already in progress can still finish.
        /// </summary>
        public static void StopColorLoop()
        {
            if (colorLoopThread == null)
                return;
            manualResetEvent.Set();
            colorLoopThread = null;
        }
    }
}
