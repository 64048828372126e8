/*
 * Drives memory-module lighting through four native cdecl functions in HyperXRgbDDR.dll: an init
 * call, then for every change a start call, one set-parameter call per byte key/value pair, and a
 * run call. SetStaticColor, SetLightingOff and SetAnimationEffect each build or pick their pairs
 * and run that start-set-run sequence on a thread-pool task. They return false as soon as any
 * native call returns a nonzero code. GetCommandTable turns AnimationData into pairs, splitting
 * each timing constant into high and low bytes. Initialize is the only method that catches
 * exceptions and the only writer of ErrorMessage.
 */
using Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Common;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK
{
    public class KingstonFuryLightingHelper : IMemoryLightingHelper
    {
        /// <summary>
        /// Every native call reports success as 0; any other code counts as failure and is not
        /// inspected further.
        /// </summary>
        private const int RETURN_SUCCESS = 0;

        /// <summary>
        /// Stays empty unless Initialize catches an exception; a nonzero init code returns false
        /// and leaves it unchanged.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// P/Invoke resolves these by name at first call, so a missing DLL or entry point throws
        /// rather than returning a code.
        /// </summary>
        [DllImport("HyperXRgbDDR.dll", EntryPoint = "OTiRGbDDrDll_Init", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OTiRGbDDr_Init();
        [DllImport("HyperXRgbDDR.dll", EntryPoint = "OTiRGbDDrDll_SBusStart", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OTiRGbDDr_SBusStart();
        [DllImport("HyperXRgbDDR.dll", EntryPoint = "OTiRGbDDrDll_SBusSetParam", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OTiRGbDDr_SBusSetParam(byte byCmd, byte byValue);
        [DllImport("HyperXRgbDDR.dll", EntryPoint = "OTiRGbDDrDll_SBusCmdRun", CallingConvention = CallingConvention.Cdecl)]
        private static extern int OTiRGbDDr_SBusCmdRun();

        /// <summary>
        /// Returns true only when native init returns 0; load or call exceptions are caught and
        /// their message is kept in ErrorMessage.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                return OTiRGbDDr_Init() == RETURN_SUCCESS ? true : false;
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Brightness goes under key 0xDD and the channels under 0xEC, 0xED and 0xEE, the same keys
        /// the animation tables use; the pair 0xE4/0x09 leads the table.
        /// </summary>
        public Task<bool> SetStaticColor(Color color, byte brightness)
        {
            // Native calls inside the task are not wrapped in try/catch, so a thrown exception
            // faults the returned task instead of yielding false.
            return Task.Run(() =>
            {
                var commands = new Dictionary<byte, byte>()
                {
                    {0xE4, 0x09 },
                    {0xDD, brightness },
                    {0xEC, color.Red },
                    {0xED, color.Green },
                    {0xEE, color.Blue }
                };

                // Start must succeed before any parameter is sent; the first failing set call ends
                // the task with false and skips the run call.
                if (!StartCMD())
                    return false;

                foreach (var command in commands)
                    if (OTiRGbDDr_SBusSetParam(command.Key, command.Value) != RETURN_SUCCESS)
                        return false;

                return StartRun();
            });
        }

        public Task<bool> SetLightingOff()
        {
            return Task.Run(() =>
            {
                if (!StartCMD())
                    return false;

                // Only one pair, 0xE2 with 0x01, is sent between start and run.
                if (OTiRGbDDr_SBusSetParam(0xE2, 0x01) != RETURN_SUCCESS)
                    return false;

                return StartRun();
            });
        }

        public Task<bool> SetAnimationEffect(AnimationData data)
        {
            return Task.Run(() =>
            {
                // An Effect value outside the enum yields an empty table, so start and run are
                // still called with nothing sent between them.
                var commands = GetCommandTable(data);
                if (commands == null)
                    return false;

                if (!StartCMD())
                    return false;

                foreach (var command in commands)
                    if (OTiRGbDDr_SBusSetParam(command.Key, command.Value) != RETURN_SUCCESS)
                        return false;

                return StartRun();
            });
        }

        /// <summary>
        /// Builds the key/value pairs for one effect. Each branch adds distinct keys, so
        /// Dictionary.Add does not throw. A Speed outside the enum leaves the timing at 0, which is
        /// sent as two zero bytes.
        /// </summary>
        private Dictionary<byte, byte> GetCommandTable(AnimationData data)
        {
            var commands = new Dictionary<byte, byte>();
            byte periodHigh, periodLow;
            switch (data.Effect)
            {
                case Enums.AnimationEffect.ColorCycle:
                    int period = 0;
                    switch (data.Speed)
                    {
                        case Enums.AnimationSpeed.Fast: period = Constants.ColorCyclePeriod_Fast; break;
                        case Enums.AnimationSpeed.Medium: period = Constants.ColorCyclePeriod_Medium; break;
                        case Enums.AnimationSpeed.Slow: period = Constants.ColorCyclePeriod_Slow; break;
                    }

                    // Fast gives 437 = 0x01B5, so high is 0x01 and low is 0xB5; the same pair is
                    // written under D3/D4 and again under D5/D6.
                    periodHigh = (byte)(period >> 8);
                    periodLow = (byte)period;
                    // Color cycle, like Galaxy, leads with key 0xE3 rather than 0xE4.
                    commands.Add(0xE3, 0x04);
                    commands.Add(0xD3, periodHigh);
                    commands.Add(0xD4, periodLow);
                    commands.Add(0xD5, periodHigh);
                    commands.Add(0xD6, periodLow);
                    // Color cycle sends brightness only, with no RGB values.
                    commands.Add(0xDD, data.Brightness);
                    break;
                case Enums.AnimationEffect.Breathing:
                    int breathing = 0, breathPause = 0;
                    switch (data.Speed)
                    {
                        case Enums.AnimationSpeed.Fast: breathing = Constants.BreathingTime_Fast; breathPause = Constants.BreathPause_Fast; break;
                        case Enums.AnimationSpeed.Medium: breathing = Constants.BreathingTime_Medium; breathPause = Constants.BreathPause_Medium; break;
                        case Enums.AnimationSpeed.Slow: breathing = Constants.BreathingTime_Slow; breathPause = Constants.BreathPause_Slow; break;
                    }

                    // Medium gives 4344 = 0x10F8, sent as 0x10 and 0xF8 under D7/D8 and again
                    // under D9/DA.
                    periodHigh = (byte)(breathing >> 8);
                    periodLow = (byte)breathing;
                    commands.Add(0xE4, 0x03);
                    commands.Add(0xD7, periodHigh);
                    commands.Add(0xD8, periodLow);
                    commands.Add(0xD9, periodHigh);
                    commands.Add(0xDA, periodLow);
                    // The pause reuses the same two variables; Medium 300 = 0x012C gives 0x01 and
                    // 0x2C under DB/DC.
                    periodHigh = (byte)(breathPause >> 8);
                    periodLow = (byte)breathPause;
                    commands.Add(0xDB, periodHigh);
                    commands.Add(0xDC, periodLow);
                    // Breathing puts brightness under 0xDE rather than 0xDD and writes 0 under
                    // 0xDF.
                    commands.Add(0xDE, data.Brightness);
                    commands.Add(0xDF, 0x00);
                    commands.Add(0xEC, data.Color.Red);
                    commands.Add(0xED, data.Color.Green);
                    commands.Add(0xEE, data.Color.Blue);
                    break;
                case Enums.AnimationEffect.Blinking:
                    int blinking = 0;
                    switch (data.Speed)
                    {
                        case Enums.AnimationSpeed.Fast: blinking = Constants.BlinkingTime_Fast; break;
                        case Enums.AnimationSpeed.Medium: blinking = Constants.BlinkingTime_Medium; break;
                        case Enums.AnimationSpeed.Slow: blinking = Constants.BlinkingTime_Slow; break;
                    }

                    // Slow gives 750 = 0x02EE, sent as 0x02 and 0xEE under DB/DC and again under
                    // D3/D4.
                    periodHigh = (byte)(blinking >> 8);
                    periodLow = (byte)blinking;
                    commands.Add(0xE4, 0x06);
                    commands.Add(0xDB, periodHigh);
                    commands.Add(0xDC, periodLow);
                    commands.Add(0xD3, periodHigh);
                    commands.Add(0xD4, periodLow);
                    commands.Add(0xDD, data.Brightness);
                    commands.Add(0xEC, data.Color.Red);
                    commands.Add(0xED, data.Color.Green);
                    commands.Add(0xEE, data.Color.Blue);
                    break;
                case Enums.AnimationEffect.Wave:
                    // Both timings are chosen up front; only the one matching Themes is sent.
                    int waveTime = 0;
                    int galaxyTime = 0;
                    switch (data.Speed)
                    {
                        case Enums.AnimationSpeed.Fast: waveTime = Constants.WaveTime_Fast; galaxyTime = Constants.Galaxy_Fast; break;
                        case Enums.AnimationSpeed.Medium: waveTime = Constants.WaveTime_Medium; galaxyTime = Constants.Galaxy_Medium; break;
                        case Enums.AnimationSpeed.Slow: waveTime = Constants.WaveTime_Slow; galaxyTime = Constants.Galaxy_Slow; break;
                    }

                    // A Themes value other than None or Galaxy adds nothing, leaving an empty
                    // table.
                    switch (data.Themes)
                    {
                        case Enums.AnimationThemes.None:
                            periodHigh = (byte)(waveTime >> 8);
                            periodLow = (byte)waveTime;
                            // Direction None reaches the default label and is sent the same as
                            // LeftToRight.
                            switch (data.Direction)
                            {
                                case Enums.Direction.SpreadFromMiddle:
                                    commands.Add(0xE4, 0x02);
                                    commands.Add(0xD1, periodHigh);
                                    commands.Add(0xD2, periodLow);
                                    commands.Add(0xDD, data.Brightness);
                                    break;
                                // Left-to-right writes brightness under DD, DE and DF, while
                                // spread-from-middle writes only DD.
                                case Enums.Direction.LeftToRight:
                                default:
                                    commands.Add(0xE4, 0x08);
                                    commands.Add(0xD1, periodHigh);
                                    commands.Add(0xD2, periodLow);
                                    commands.Add(0xDD, data.Brightness);
                                    commands.Add(0xDE, data.Brightness);
                                    commands.Add(0xDF, data.Brightness);
                                    break;
                            }
                            // Both plain directions send the RGB color; the Galaxy branch below
                            // does not.
                            commands.Add(0xEC, data.Color.Red);
                            commands.Add(0xED, data.Color.Green);
                            commands.Add(0xEE, data.Color.Blue);
                            break;
                        case Enums.AnimationThemes.Galaxy:
                            // Galaxy Fast 25 is 0x0019, sent as 0x00 and 0x19 under the same D1/D2
                            // keys that plain Wave uses.
                            periodHigh = (byte)(galaxyTime >> 8);
                            periodLow = (byte)galaxyTime;
                            commands.Add(0xE3, 0x05);
                            commands.Add(0xD1, periodHigh);
                            commands.Add(0xD2, periodLow);
                            commands.Add(0xDD, data.Brightness);
                            break;
                    }

                    break;
            }


            return commands;
        }

        /// <summary>
        /// Wraps the native start call, which every setter makes before sending any parameter.
        /// </summary>
        private bool StartCMD()
        {
            if (OTiRGbDDr_SBusStart() != RETURN_SUCCESS)
                return false;

            return true;
        }

        /// <summary>
        /// Wraps the native run call; each setter makes it last and returns its outcome.
        /// </summary>
        private bool StartRun()
        {
            if (OTiRGbDDr_SBusCmdRun() != RETURN_SUCCESS)
                return false;

            return true;
        }
    }
}
