/*
 * Sends lighting commands to a chassis lighting controller over HID and reads back ARGB port and
 * firmware information. Each public method first waits on a shared mutex through MutexHelper; most
 * then build an IoCommand with a command type, mode and zone data, write it as a 64-byte MCU
 * report through HIDHelper, and release the mutex in a finally block. A failed wait returns false
 * or an empty result without sending anything. Colour show data larger than 58 bytes is split
 * across numbered packages, and all animation setters funnel into SendAnimationCommand, differing
 * in mode and in the optional direction, shift and LED-number bytes.
 */
using Ixvevo.Bridge.Client;
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Logging;
using TyphonChasisLightingSDK.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Text;
using System.Threading.Tasks;

namespace TyphonChasisLightingSDK
{
    public static partial class TyphonChasisLightingHelper
    {
        /// <summary>
        /// Size passed to every HID write and read here; the package logic subtracts 6 from it,
        /// leaving 58 bytes of colour data per package.
        /// </summary>
        private const int MCU_DATA_SIZE = 64;
        private const string HIDServiceName = "HIDService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        private static RpcClient client;
        private static RpcErrorHelper errorHelper = new RpcErrorHelper(TyphonChasisLightingErrors.ErrorMessages);
        private static OmenEventSource logger = OmenEventSource.Log;
        private static UtilHelper utilHelper = new UtilHelper(logger, TyphonChasisLightingErrors.ErrorMessages);

        /// <summary>
        /// Resolves the RPC client once, before the first use of any static member of this class.
        /// </summary>
        static TyphonChasisLightingHelper()
        {
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        // Turn off lighting - 0x5
        public async static Task<bool> SetLightingOff(int handleIndex, byte systemState = 0, byte targetZone = 0, byte subZone = 0)
        {
            // Waits on the shared mutex with a 3000 timeout; on failure the method returns false
            // before writing and before the finally block that would release the mutex.
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetLightingOff: WaitOneIfMutexExist failed");
                return false;
            }

            // Starts false so an exception during the write leaves the method returning false.
            bool ret = false;

            // Turning lights off carries no colour data, so ArraySizeUsed is 0 and ZoneInfoArray
            // is left unset.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.SET_ZONE_INFO,
                Mode = CommandMode.LIGHTING_OFF_MODE,
                SystemState = systemState,
                TargetZone = targetZone,
                NumOfTotalpackages = 1,
                ArraySizeUsed = 0,
                SubZone = subZone
            };

            // Any exception from the write is logged and becomes a false result; the finally
            // releases the mutex on every path after a successful wait.
            try
            {
                ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        // Audio Monitoring - 0x4
        public async static Task<bool> SetAudioMode(
            int handleIndex,
            LedAudioZoneColorInfo zoneInfo,
            byte systemState = 0,
            byte targetZone = 0,
            byte subZone = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetAudioMode: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // The eight struct bytes, treble then bass, go out in one package with ArraySizeUsed 8
            // to match.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.SET_ZONE_INFO,
                Mode = CommandMode.AUDIO_MONITOR_MODE,
                SystemState = systemState,
                TargetZone = targetZone,
                NumOfTotalpackages = 1,
                ArraySizeUsed = 8,
                PackageIndex = 0,
                ZoneInfoArray = zoneInfo.GetBytes(),
                SubZone = subZone
            };

            try
            {
                ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        // Audio Monitoring V2 - 0x4
        // Supports: RGB and Brightness
        // Brightness ranges from 0 to 100 (%)
        public async static Task<bool> SetAudioMode(
           int handleIndex,
           LedAudioZoneColorInfoV2[] zoneInfo,
           byte systemState = 0,
           byte targetZone = 0,
           byte brightness = 100,
           byte subZone = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetAudioMode: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // ArraySizeUsed stays 8 whatever the array length, while the converted payload is four
            // bytes per entry: two entries give exactly 8 bytes, one entry only 4.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.SET_ZONE_INFO,
                Mode = CommandMode.AUDIO_MONITOR_MODE,
                SystemState = systemState,
                TargetZone = targetZone,
                NumOfTotalpackages = 1,
                ArraySizeUsed = 8,
                PackageIndex = 0,
                ZoneInfoArray = ConvertLedAudioArrayToBytes(zoneInfo),
                SubZone = subZone,
                Brightness = brightness
            };

            try
            {
                ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        /// <summary>
        /// Flattens the V2 audio entries into a packed byte array, four bytes each; a null or empty
        /// array yields an empty array rather than null.
        /// </summary>
        private static byte[] ConvertLedAudioArrayToBytes(LedAudioZoneColorInfoV2[] ledInfoArray)
        {
            if (ledInfoArray == null || ledInfoArray.Length == 0)
            {
                return new byte[0];
            }

            // Example: two entries give an 8-byte array, the second entry occupying offsets 4 to
            // 7.
            byte[] result = new byte[ledInfoArray.Length * 4];
            for (int i = 0; i < ledInfoArray.Length; i++)
            {
                result[i * 4] = ledInfoArray[i].ColorR;
                result[i * 4 + 1] = ledInfoArray[i].ColorG;
                result[i * 4 + 2] = ledInfoArray[i].ColorB;
                result[i * 4 + 3] = ledInfoArray[i].Volume;
            }

            return result;
        }

        // Color Show - 0x2
        public async static Task<bool> SetColorShowMode(
            int handleIndex,
            LedZoneColorInfo[,] zone,
            int stageSize,
            int duration,
            byte brightness,
            byte systemState = 0,
            byte targetZone = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetColorShowMode: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // Each colour entry is three bytes, so a stage of 10 colours needs 30 bytes and a
            // stage of 30 needs 90.
            int size_in_bytes = stageSize * 3;
            // 58 / 3 = 19 colour entries fit in the first package; Split takes them as 19 * 3
            // bytes in the single-package branch.
            int first_package_size = (MCU_DATA_SIZE - 6) / 3;

            // 30 bytes is within the 58-byte limit and goes out as one package; 90 bytes is not
            // and takes the multi-package branch.
            if (size_in_bytes <= (MCU_DATA_SIZE - 6)) // if that the array fit all in one package
            {
                // Duration is narrowed to short and stageSize to byte, so values beyond those
                // types wrap rather than fail.
                IoCommand zone_info = new IoCommand
                {
                    Type = CommandType.SET_ZONE_INFO,
                    Mode = CommandMode.COLOR_SHOW_MODE,
                    Brightness = brightness,
                    Duration = (short)duration,
                    SystemState = systemState,
                    TargetZone = targetZone,
                    NumOfTotalpackages = 1,
                    ArraySizeUsed = (byte)stageSize,
                    PackageIndex = 0,
                    ZoneInfoArray = Split(zone, 0, first_package_size * 3)
                };

                try
                {
                    ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
                }
                catch (Exception e)
                {
                    logger.Write(e.ToString());
                }
                finally
                {
                    MutexHelper.ReleaseIfMutexExist();
                }

                return ret;
            }
            else
            {
                // The mutex is held for the whole loop and released once after it, so the packages
                // of one stage go out without another mutex holder's command between them.
                try
                {
                    // Package count is ceil(bytes / 58): 90 bytes gives 2 packages. The count is
                    // recomputed on each pass and cast to byte.
                    for (byte i = 0; i < (byte)Math.Ceiling((double)size_in_bytes / (double)(MCU_DATA_SIZE - 6)); i++)
                    {
                        // Every package repeats the same header fields, differing only in
                        // PackageIndex, and each carries the full stageSize in ArraySizeUsed.
                        IoCommand zone_info = new IoCommand
                        {
                            Type = CommandType.SET_ZONE_INFO,
                            Mode = CommandMode.COLOR_SHOW_MODE,
                            Brightness = brightness,
                            Duration = (short)duration,
                            SystemState = systemState,
                            TargetZone = targetZone,
                            NumOfTotalpackages = Convert.ToByte(Math.Ceiling((double)size_in_bytes / (double)(MCU_DATA_SIZE - 6))),
                            PackageIndex = i,
                            ArraySizeUsed = (byte)stageSize
                        };

                        // Package i carries the 58 bytes from i * 58 on: 0 for i = 0, 58 for i = 1.
                        int start_index = i * (MCU_DATA_SIZE - 6);
                        // zone.Length counts all elements of the two-dimensional array, so
                        // zone.Length * 3 is its total byte size. With 30 entries (90 bytes):
                        // package 0 has 0 + 58 < 90 and takes 58 bytes; package 1 has 58 + 58 =
                        // 116, not below 90, so it takes the remaining 90 - 58 = 32.
                        if (start_index + (MCU_DATA_SIZE - 6) < zone.Length * 3)
                            zone_info.ZoneInfoArray = Split(zone, start_index, MCU_DATA_SIZE - 6);
                        else
                            zone_info.ZoneInfoArray = Split(zone, start_index, zone.Length * 3 - start_index);

                        // ret is overwritten on each pass, so the returned value reflects the last
                        // completed write; an exception ends the loop, skips the remaining
                        // packages and leaves ret at the previous package's result.
                        ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
                    }
                }
                catch (Exception e)
                {
                    logger.Write(e.ToString());
                }
                finally
                {
                    MutexHelper.ReleaseIfMutexExist();
                }

                return ret;
            }
        }

        // Static Color Mode - 0x1
        public async static Task<bool> SetStaticColorMode(
            int handleIndex,
            LedZoneColorInfo[] zone,
            byte brightness,
            byte systemState = 0,
            byte targetZone = 0,
            byte subZone = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetStaticColorMode: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // A null zone leaves ZoneInfoArray null; ArraySizeUsed is 0 here even when colours are
            // supplied, and all entries go into a single package.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.SET_ZONE_INFO,
                Mode = CommandMode.STATIC_COLOR_MODE,
                Brightness = brightness,
                SystemState = systemState,
                TargetZone = targetZone,
                NumOfTotalpackages = 1,
                ArraySizeUsed = 0,
                PackageIndex = 0,
                ZoneInfoArray = zone == null ? null : Split(zone),
                SubZone = subZone
            };

            try
            {
                ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        // Performance mode
        public async static Task<bool> SetPerformanceMode(
           int handleIndex,
           LedPerformanceZoneColorInfo[] zone,
           byte brightness,
           byte systemState = 0,
           byte targetZone = 0,
           byte subZone = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetPerformanceMode: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // Same single-package shape as the static colour request, but with mode FAN_DUTY_CYCLE
            // and the performance entries as zone data; a null zone again sends no array.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.SET_ZONE_INFO,
                Mode = CommandMode.FAN_DUTY_CYCLE,
                Brightness = brightness,
                SystemState = systemState,
                TargetZone = targetZone,
                NumOfTotalpackages = 1,
                ArraySizeUsed = 0,
                PackageIndex = 0,
                ZoneInfoArray = zone == null ? null : Split(zone),
                SubZone = subZone,
            };

            try
            {
                ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        /// <summary>
        /// Passes 0 for direction and shift and leaves the LED number at its default, as the
        /// breathing and blinking wrappers also do.
        /// </summary>
        public async static Task<bool> SetAnimationColorCycleMode(
          int handleIndex,
          byte targetZone,
          byte speed,
          LedZoneColorInfo[,] zone,
          byte brightness,
          byte themeIndex = 0,
          byte systemState = 0,
          byte subZone = 0)
        {
            // The caller's themeIndex and systemState are passed in the callee's parameter order,
            // systemState first, so keep that order if the signature changes.
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.ANIMATION_COLOR_CYCLE_MODE,
                systemState,
                themeIndex,
                0, 0,
                subZone);
        }

        /// <summary>
        /// Breathing differs from colour cycle only in the mode byte passed on.
        /// </summary>
        public async static Task<bool> SetAnimationBreathingMode(
            int handleIndex,
            byte targetZone,
            byte speed,
            LedZoneColorInfo[,] zone,
            byte brightness,
            byte themeIndex = 0,
            byte systemState = 0,
            byte subZone = 0)
        {
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.ANIMATION_BREATHING_MODE,
                systemState,
                themeIndex,
                0, 0,
                subZone);
        }

        /// <summary>
        /// Blinking differs from colour cycle only in the mode byte passed on.
        /// </summary>
        public async static Task<bool> SetAnimationBlinkingMode(
           int handleIndex,
           byte targetZone,
           byte speed,
           LedZoneColorInfo[,] zone,
           byte brightness,
           byte themeIndex = 0,
           byte systemState = 0,
           byte subZone = 0)
        {
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.ANIMATION_BLINKING_MODE,
                systemState,
                themeIndex,
                0, 0,
                subZone);
        }

        /// <summary>
        /// Wave and spiral also forward direction, shiftIndex and ledNumber, which become
        /// AnimationDirection, ShiftIndex and SetARGBGen1Num in the request.
        /// </summary>
        public async static Task<bool> SetAnimationWaveMode(
            int handleIndex,
            byte targetZone,
            byte speed,
            LedZoneColorInfo[,] zone,
            byte brightness,
            byte themeIndex = 0,
            byte systemState = 0,
            byte direction = 0,
            byte shiftIndex = 0,
            byte subZone = 0,
            byte ledNumber = 0)
        {
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.ANIMATION_WAVE_MODE,
                systemState,
                themeIndex,
                direction,
                shiftIndex,
                subZone,
                ledNumber);
        }

        public async static Task<bool> SetAnimationSpiralMode(
            int handleIndex,
            byte targetZone,
            byte speed,
            LedZoneColorInfo[,] zone,
            byte brightness,
            byte themeIndex = 0,
            byte systemState = 0,
            byte direction = 0,
            byte shiftIndex = 0,
            byte subZone = 0,
            byte ledNumber = 0)
        {
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.ANIMATION_SPIRAL_MODE,
                systemState,
                themeIndex,
                direction,
                shiftIndex,
                subZone,
                ledNumber);
        }

        /// <summary>
        /// Goes through the animation path with COLOR_SHOW_MODE, so the request gets the rescaled
        /// animation speed and the fixed five-entry size instead of SetColorShowMode's stage
        /// splitting.
        /// </summary>
        public async static Task<bool> SetAnimationOmenMode(
           int handleIndex,
           byte targetZone,
           byte speed,
           LedZoneColorInfo[,] zone,
           byte brightness,
           byte themeIndex = 0,
           byte systemState = 0,
           byte direction = 0,
           byte shiftIndex = 0,
           byte subZone = 0,
           byte ledNumber = 0)
        {
            return await SendAnimationCommand(
                handleIndex,
                targetZone,
                speed,
                zone,
                brightness,
                CommandMode.COLOR_SHOW_MODE,
                systemState,
                themeIndex,
                direction,
                shiftIndex,
                subZone,
                ledNumber);
        }

        /// <summary>
        /// Builds the request shared by every animation setter: the mode comes from the caller,
        /// speed is rescaled, ArraySizeUsed is fixed at 5, and themeIndex goes to
        /// AnimationThemeIndex.
        /// </summary>
        private async static Task<bool> SendAnimationCommand(
            int handleIndex,
            byte targetZone,
            byte speed,
            LedZoneColorInfo[,] zone,
            byte brightness,
            CommandMode mode,
            byte systemState = 0,
            byte themeIndex = 0,
            byte direction = 0,
            byte shiftIndex = 0,
            byte subZone = 0,
            byte ledNumber = 0)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SendAnimationCommand: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            // Fixed at five colour entries of three bytes, 15 bytes, which is below the 58-byte
            // limit tested next.
            int size_in_bytes = 5 * 3;
            int first_package_size = (MCU_DATA_SIZE - 6) / 3;

            if (size_in_bytes <= (MCU_DATA_SIZE - 6)) // if that the array fit all in one package
            {
                // AnimationSpeed maps speed 0 to 5 onto 1 to 254 as speed * 253 / 5 + 1,
                // truncated: 0 gives 1, 2 gives 102 (from 102.2), 5 gives 254; speeds above 5
                // produce values past the byte range.
                IoCommand zone_info = new IoCommand
                {
                    Type = CommandType.SET_ZONE_INFO,
                    Mode = mode,
                    AnimationSpeed = (byte)((double)speed * (double)(0xFE - 1) / 5 + 1),
                    Brightness = brightness,
                    SystemState = systemState,
                    TargetZone = targetZone,
                    NumOfTotalpackages = 1,
                    ArraySizeUsed = 5,
                    PackageIndex = 0,
                    ZoneInfoArray = Split(zone, 0, first_package_size),
                    AnimationThemeIndex = themeIndex,

                    AnimationDirection = direction,
                    ShiftIndex = shiftIndex,
                    SubZone = subZone,
                    SetARGBGen1Num = ledNumber
                };


                try
                {
                    ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
                }
                catch (Exception e)
                {
                    logger.Write(e.ToString());
                }
                finally
                {
                    MutexHelper.ReleaseIfMutexExist();
                }
            }
            else   // consider step size ignored
            {
                try
                {

                    for (byte i = 0; i < (byte)Math.Ceiling((double)size_in_bytes / (double)(MCU_DATA_SIZE - 6)); i++)
                    {
                        IoCommand zone_info = new IoCommand
                        {
                            Type = CommandType.SET_ZONE_INFO,
                            Mode = mode,
                            Brightness = brightness,
                            AnimationSpeed = speed,
                            SystemState = systemState,
                            TargetZone = targetZone,
                            NumOfTotalpackages = Convert.ToByte(Math.Ceiling((double)size_in_bytes / (double)(MCU_DATA_SIZE - 6))),
                            PackageIndex = i,
                            ArraySizeUsed = 5,

                            AnimationDirection = direction,
                            ShiftIndex = shiftIndex,
                            SubZone = subZone,
                            SetARGBGen1Num = ledNumber
                        };

                        int start_index = first_package_size + (i - 1) * (MCU_DATA_SIZE - 6);

                        if (start_index + (MCU_DATA_SIZE - 6) < zone.Length * 3)
                            zone_info.ZoneInfoArray = Split(zone, start_index, MCU_DATA_SIZE - 6);
                        else
                            zone_info.ZoneInfoArray = Split(zone, start_index, zone.Length * 3 - start_index);

                        ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
                    }
                }
                catch (Exception e)
                {
                    logger.Write(e.ToString());
                }
                finally
                {
                    MutexHelper.ReleaseIfMutexExist();
                }
            }

            // Stays false if the write threw or the mutex path never reached a write.
            return ret;
        }

        // Test Feature - 0x13
        public async static Task<bool> SetPerLedCommand(int handleIndex, byte targetFan, byte[] colorData)
        {
            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("SetPerLedCommand: WaitOneIfMutexExist failed");
                return false;
            }

            bool ret = false;

            try
            {
                // A 61-byte raw request built without an IoCommand: byte 0 is 0, byte 1 the
                // SET_PER_LED_INFO code, byte 2 the target fan, and colour data from byte 3,
                // leaving room for 58 bytes.
                byte[] dataArray = new byte[MCU_DATA_SIZE - 3];
                dataArray[0] = (byte)0x00;
                dataArray[1] = (byte)CommandType.SET_PER_LED_INFO;
                dataArray[2] = targetFan;
                // A colorData longer than 58 bytes makes CopyTo throw ArgumentException, and a
                // null one throws as well; either is logged and the method returns false without
                // writing.
                colorData.CopyTo(dataArray, 3);
                ret = await HIDHelper.WriteMCUData(handleIndex, dataArray, MCU_DATA_SIZE);
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }

            return ret;
        }

        // Test Feature - 0x14
        public async static Task<List<LEDFanInfo>> GetArgbPortInfo(int handleIndex, byte targetPort)
        {
            // Created before the mutex wait so every failure path, including a failed wait,
            // returns an empty list rather than null.
            List<LEDFanInfo> fanInfoList = new List<LEDFanInfo>();

            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("GetArgbPortInfo: WaitOneIfMutexExist failed");
                return fanInfoList;
            }

            // Only the command type and port number are set for this query; no zone data is
            // attached.
            IoCommand zone_info = new IoCommand
            {
                Type = CommandType.GET_ARGB_PORT_INFO,
                TargetZone = targetPort,
                NumOfTotalpackages = 1,
                PackageIndex = 0,
                ArraySizeUsed = 0
            };

            try
            {
                bool ret = await HIDHelper.WriteMCUData(handleIndex, zone_info.GetBytes(), MCU_DATA_SIZE);
                // The reply is read only after a successful write; a false write result leaves the
                // list empty.
                if (ret)
                {
                    byte[] rBuffer = new byte[MCU_DATA_SIZE];
                    rBuffer = await HIDHelper.ReadMCUData(handleIndex, rBuffer, MCU_DATA_SIZE);
                    // The reply is parsed from offset 1 as pairs of zone number and LedNumber at
                    // offsets 1 to 2, 3 to 4 and so on, stopping at the first pair whose zone byte
                    // is 0. At most 31 pairs fit: i runs 1, 3, up to 61, and at i = 63 the i + 1
                    // check ends the loop.
                    for (int i = 1;i < MCU_DATA_SIZE;i += 2)
                    {   
                        if ((i + 1) >= MCU_DATA_SIZE || rBuffer[i] == 0)
                        {
                            break;
                        }
                        // LEDFanInfo is a struct, so assigning both fields fully initializes fan
                        // before it is added to the list by value.
                        LEDFanInfo fan;
                        fan.ZoneNumber = rBuffer[i];
                        fan.LedNumber = rBuffer[i + 1];
                        fanInfoList.Add(fan);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Write(e.ToString());
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }
            return fanInfoList;
        }

        // Test Feature - 0x20
        // Get Fan FW Version from MCU
        public async static Task<byte[]> GetFWVersionCommand(int handleIndex)
        {
            // Returned as is, all zeros, when the mutex wait fails.
            byte[] retBytes = new byte[MCU_DATA_SIZE - 2];

            if (!MutexHelper.WaitOneIfMutexExist(3000))
            {
                logger.Error("GetFWVersionCommand: WaitOneIfMutexExist failed");
                return retBytes;
            }

            // A 62-byte request with only byte 1 set, to the GET_FWID_INFO code; byte 0 stays 0 as
            // in SetPerLedCommand.
            byte[] wBytes = new byte[MCU_DATA_SIZE - 2];
            wBytes[1] = (byte)CommandType.GET_FWID_INFO;

            // An exception here propagates to the caller; the mutex is released either way.
            try
            {
                // The read follows the write whatever the write returned, and the array the read
                // returns replaces retBytes.
                await HIDHelper.WriteMCUData(handleIndex, wBytes, MCU_DATA_SIZE);
                retBytes = await HIDHelper.ReadMCUData(handleIndex, retBytes, MCU_DATA_SIZE);
            }
            finally
            {
                MutexHelper.ReleaseIfMutexExist();
            }
            return retBytes;
        }
    }
}
