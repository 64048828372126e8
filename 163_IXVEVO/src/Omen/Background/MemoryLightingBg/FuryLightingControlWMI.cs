/*
 * Writes memory-module lighting through BIOS WMI calls, each carrying a two-byte command pair.
 * SendCommand sleeps, runs the WMI call synchronously and throws on a nonzero return code.
 * ResetLighting reads the profile mode and brightness and sends a static, animated or off
 * sequence; animated sequences come from GetCommandTable, built from effect, speed, theme,
 * direction and the first custom colour. Every sequence opens with (225,1) and closes with (225,2)
 * then (225,3). A failed command ends the rest of its sequence, and the error is caught and
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System.Collections.Concurrent;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.WMI;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    public class FuryLightingControlWMI : MemoryLightingControl
    {
        /// <summary>
        /// The sleep comes before each call, so n commands take at least n × sleepTime ms; example:
        /// the nine static commands at the default 50 ms take at least 450 ms. The async WMI call
        /// is blocked on, so the calling thread waits for each result.
        /// </summary>
        protected override void SendCommand(byte[] inputData, int sleepTime = 50)
        {
            Thread.Sleep(sleepTime);
            var response = Task.Run(() => OmenHsaClient.ExecuteBiosWmiCommandAsync(131081, 10, 2, inputData, 4)).ConfigureAwait(false).GetAwaiter().GetResult();
            // The throw propagates to the caller's try block, so the remaining pairs, including
            // the closing ones, are not sent.
            if (response["returnCode"].ToObject<int>() != 0)
            {
                throw new InvalidOperationException($"ExecuteBiosWmiCommandAsync fail, return code : {response["returnCode"].ToObject<int>()}");
            }
        }

        public override void ResetLighting()
        {
            var brightness = GetBrightnessByte();
            var mode = GetLightingMode();
            switch (mode)
            {
                case LightingMode.Static:

                    // The colour's R, G and B are sent as three separate pairs, with first bytes
                    // 236, 237 and 238.
                    SolidColorBrush StaticColor = GetStaticData().Color;

                    try
                    {
                        SendCommand(new byte[] { 225, 1 });

                        SendCommand(new byte[] { 228, 9 });

                        // First byte 221 is sent twice, first with 100 and then with the profile
                        // brightness.
                        SendCommand(new byte[] { 221, 100 });

                        SendCommand(new byte[] { 221, brightness });

                        SendCommand(new byte[] { 236, StaticColor.Color.R });

                        SendCommand(new byte[] { 237, StaticColor.Color.G });

                        SendCommand(new byte[] { 238, StaticColor.Color.B });

                        SendCommand(new byte[] { 225, 2 });

                        SendCommand(new byte[] { 225, 3 });
                    }
                    catch (Exception ex)
                    {
                        this.LogError("Memory lighting ExecuteBiosWmiCommandAsync error " + ex.Message, "ResetLighting");
                    }
                    break;
                case LightingMode.Animation:
                    {
                        LightingAnimationData animationData = GetAnimationEffect();

                        // Brightness is read a second time here rather than reusing the earlier
                        // value.
                        Dictionary<byte, byte> commandArray = GetCommandTable(animationData, GetBrightnessByte());

                        try
                        {
                            SendCommand(new byte[] { 225, 1 });

                            // Each table entry becomes one (key, value) command; an empty table,
                            // from an unknown effect, still sends the opening and closing pairs.
                            foreach (var item in commandArray)
                            {
                                SendCommand(new byte[] { item.Key, item.Value });
                            }

                            SendCommand(new byte[] { 225, 2 });

                            SendCommand(new byte[] { 225, 3 });
                        }
                        catch (Exception ex)
                        {
                            this.LogError("Memory lighting ExecuteBiosWmiCommandAsync error " + ex.Message, "ResetLighting");
                        }
                    }
                    break;
                case LightingMode.Off:
                    // Mode values not listed here send nothing.
                    SetLightingOffAsync();
                    break;
            }
        }

        /// <summary>
        /// Effect selects the command keys, and Speed selects the timing values. Each timing is
        /// split into a high byte (value &gt;&gt; 8) and a low byte (the byte cast keeps the lowest
        /// 8 bits). An unknown speed leaves timings at 0, and an unknown effect returns an empty
        /// table. Keys must stay unique within a branch, because Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private Dictionary<byte, byte> GetCommandTable(LightingAnimationData data, byte brightness)
        {
            int colorCount;
            int time;

            byte bytesHigh;
            byte bytesLow;

            Dictionary<byte, byte> commandArray = new Dictionary<byte, byte>();

            // Example: Slow gives 1312, so high = 5 and low = 1312 − 1280 = 32; the same pair is
            // written under both 211/212 and 213/214.
            if (data.Effect == 3)
            {
                int outTime = 0;
                switch (data.Speed)
                {
                    case LedRunSpeed.Slow:
                        outTime = 1312;
                        break;
                    case LedRunSpeed.Medium:
                        outTime = 857;
                        break;
                    case LedRunSpeed.Fast:
                        outTime = 437;
                        break;
                }
                bytesHigh = (byte)(outTime >> 8);
                bytesLow = (byte)outTime;
                commandArray.Add(227, 4);
                commandArray.Add(211, bytesHigh);
                commandArray.Add(212, bytesLow);
                commandArray.Add(213, bytesHigh);
                commandArray.Add(214, bytesLow);
                commandArray.Add(221, brightness);
            }
            else if (data.Effect == 1)
            {
                // Two timings: example Slow gives 6516 → high 25, low 116, written under 215–218,
                // and 450 → high 1, low 194, under 219/220.
                int time1 = 0;
                int time2 = 0;
                switch (data.Speed)
                {
                    case LedRunSpeed.Slow:
                        time1 = 6516;
                        time2 = 450;
                        break;
                    case LedRunSpeed.Medium:
                        time1 = 4344;
                        time2 = 300;
                        break;
                    case LedRunSpeed.Fast:
                        time1 = 2172;
                        time2 = 150;
                        break;
                }
                bytesHigh = (byte)(time1 >> 8);
                bytesLow = (byte)time1;
                commandArray.Add(228, 3);
                commandArray.Add(215, bytesHigh);
                commandArray.Add(216, bytesLow);
                commandArray.Add(217, bytesHigh);
                commandArray.Add(218, bytesLow);

                bytesHigh = (byte)(time2 >> 8);
                bytesLow = (byte)time2;

                commandArray.Add(219, bytesHigh);
                commandArray.Add(220, bytesLow);
                commandArray.Add(222, brightness);
                commandArray.Add(223, (byte)0);

                // Only the first custom colour is sent; with no colours, the colour keys are left
                // out.
                if (data.CustomColors != null && data.CustomColors.Count > 0)
                {
                    commandArray.Add(236, data.CustomColors[0].Color.R);
                    commandArray.Add(237, data.CustomColors[0].Color.G);
                    commandArray.Add(238, data.CustomColors[0].Color.B);
                }
            }
            else if (data.Effect == 2)
            {
                // One timing goes under both 219/220 and 211/212; example: Medium gives 500 → high
                // 1, low 244.
                int time1 = 0;
                switch (data.Speed)
                {
                    case LedRunSpeed.Slow:
                        time1 = 750;
                        break;
                    case LedRunSpeed.Medium:
                        time1 = 500;
                        break;
                    case LedRunSpeed.Fast:
                        time1 = 250;
                        break;
                }
                bytesHigh = (byte)(time1 >> 8);
                bytesLow = (byte)time1;
                commandArray.Add(228, 6);
                commandArray.Add(219, bytesHigh);
                commandArray.Add(220, bytesLow);
                commandArray.Add(211, bytesHigh);
                commandArray.Add(212, bytesLow);
                commandArray.Add(221, brightness);
                if (data.CustomColors != null && data.CustomColors.Count > 0)
                {
                    commandArray.Add(236, data.CustomColors[0].Color.R);
                    commandArray.Add(237, data.CustomColors[0].Color.G);
                    commandArray.Add(238, data.CustomColors[0].Color.B);
                }
            }
            else if (data.Effect == 0)
            {
                colorCount = 0;
                time = 0;
                switch (data.Speed)
                {
                    case LedRunSpeed.Slow:
                        colorCount = 315;
                        time = 76;
                        break;
                    case LedRunSpeed.Medium:
                        colorCount = 212;
                        time = 51;
                        break;
                    case LedRunSpeed.Fast:
                        colorCount = 107;
                        time = 25;
                        break;
                }
                // A Static theme sends `time`, which fits in the low byte, e.g. 76 → 0, 76. Other
                // themes send colorCount, e.g. Slow 315 → 1, 59.
                if (data.Theme == CommonAnimationTheme.Static)
                {
                    bytesHigh = (byte)(time >> 8);
                    bytesLow = (byte)time;

                    commandArray.Add(227, 5);
                    commandArray.Add(209, bytesHigh);
                    commandArray.Add(210, bytesLow);
                    commandArray.Add(221, brightness);
                }
                else
                {
                    bytesHigh = (byte)(colorCount >> 8);
                    bytesLow = (byte)colorCount;

                    // Clockwise sends brightness once under 221; any other direction uses (228,8)
                    // and repeats brightness under 221, 222 and 223.
                    if (data.Direction == LedDirections.Clockwise)
                    {
                        commandArray.Add(228, 2);
                        commandArray.Add(209, bytesHigh);
                        commandArray.Add(210, bytesLow);
                        commandArray.Add(221, brightness);
                    }
                    else
                    {
                        commandArray.Add(228, 8);
                        commandArray.Add(209, bytesHigh);
                        commandArray.Add(210, bytesLow);
                        commandArray.Add(221, brightness);
                        commandArray.Add(222, brightness);
                        commandArray.Add(223, brightness);
                    }

                    // In effect 0 the colour is sent only for non-Static themes.
                    if (data.CustomColors != null && data.CustomColors.Count > 0)
                    {
                        commandArray.Add(236, data.CustomColors[0].Color.R);
                        commandArray.Add(237, data.CustomColors[0].Color.G);
                        commandArray.Add(238, data.CustomColors[0].Color.B);
                    }
                }
            }

            return commandArray;
        }

        /// <summary>
        /// Blocks until all four commands are sent, at least 200 ms at the default sleep. Errors
        /// from SendCommand are caught and logged here, so callers such as ResetLighting do not
        /// receive them.
        /// </summary>
        public override void SetLightingOffAsync()
        {
            try
            {
                SendCommand(new byte[] { 225, 1 });

                SendCommand(new byte[] { 226, 1 });

                SendCommand(new byte[] { 225, 2 });

                SendCommand(new byte[] { 225, 3 });
            }
            catch (Exception ex)
            {
                this.LogError("Memory lighting ExecuteBiosWmiCommandAsync error " + ex.Message, "SetLightingOffAsync");
            }
        }
    }
}
