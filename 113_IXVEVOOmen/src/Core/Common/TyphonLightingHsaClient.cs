/*
 * Drives the lighting of a HID device through fixed 64-byte reports, in static, color-loop,
 * system-monitor, audio and off modes. A caller first gets a handle from GetTyphonHidHandler,
 * passes it to each Set method, and releases it with CloseTyphonHidHandler. Every Set method
 * builds a zero-filled header through GetBytes, then writes its payload from byte 7 and sends the
 * report with HIDHelper.WriteMCUData. Exceptions are logged, sent as "RpcCallEvent" events, and
 * turned into a false or 0 result.
 */
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media;
namespace IXVEVO.Omen.Core.Common
{
    public class TyphonLightingHsaClient
    {
        /// <summary>
        /// Every report is this long, whatever its payload size.
        /// </summary>
        private const int CommandLength = 64;
        private const int InfoByteOffset = 7;
        private const byte NotUsed = 0;

        /// <summary>
        /// Written at byte 2 of the report.
        /// </summary>
        private enum CommandMode : byte
        {
            STATIC_COLOR_MODE = 0x01,
            COLOR_SHOW_MODE = 0x02,
            SYSTEM_MONITOR_MODE = 0x03,
            AUDIO_MONITOR_MODE = 0x04,
            LIGHTING_OFF_MODE = 0x05,
        }

        /// <summary>
        /// Written at byte 1 of the report.
        /// </summary>
        private enum CommandType : byte
        {
            GET_ZONE_INFO = 0x11,
            SET_ZONE_INFO = 0x12,
        }

        /// <summary>
        /// Written at byte 48 of the report. SetStaticColor passes COLOR_SHOW_MODE, which has the
        /// same value as STATIC_COLOR_MODE.
        /// </summary>
        private enum CommandArraySizeUsed : byte
        {
            STATIC_COLOR_MODE = 0x0A,
            COLOR_SHOW_MODE = 0x0A,
            SYSTEM_MONITOR_MODE = 0x04,
            AUDIO_MONITOR_MODE = 0x03,
            LIGHTING_OFF_MODE = 0x00,
        }

        public async Task<int> GetTyphonHidHandler()
        {
            try
            {
                // If this first open throws, the second argument pair is tried.
                return await HIDHelper.OpenDeviceAsync(57356, 1046);
            }
            catch (Exception ex)
            {
                // Any exception from the second attempt is swallowed. Only the first attempt's
                // message is logged and sent.
                try
                {
                    return await HIDHelper.OpenDeviceAsync(34045, 4156);
                }
                catch
                {
                }

                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"GetTyphonHidHandler: {ex.Message}"));
            }

            // This 0 is reached only when both open attempts throw.
            return 0;
        }

        public async Task<bool> CloseTyphonHidHandler(int handleIndex)
        {
            try
            {
                return await HIDHelper.CloseDeviceAsync(handleIndex);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"CloseTyphonHidHandler: {ex.Message}"));
            }

            return false;
        }

        public async Task<bool> SetStaticColor(int handleIndex, byte brightness, SolidColorBrush[] brushList)
        {
            try
            {
                // Sends one package (total 1, index 1) with zero duration. Each brush takes 3
                // bytes from byte 7, so four brushes fill bytes 7–18. A list long enough to run
                // past byte 63 throws, and the method returns false.
                var commandBytes = GetBytes(CommandType.SET_ZONE_INFO, CommandMode.STATIC_COLOR_MODE, 0x01, 0x01, brightness, 0, CommandArraySizeUsed.COLOR_SHOW_MODE, brushList);
                return await HIDHelper.WriteMCUData(handleIndex, commandBytes, commandBytes.Length);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"SetStaticColor: {ex.Message}"));
            }

            return false;
        }

        public async Task<bool> SetColorLoop(int handleIndex, byte brightness, short duration, List<SolidColorBrush[]> phaseColors)
        {
            try
            {
                // Each phase goes out as its own report, tagged with the phase count and a 1-based
                // index. Three phases send (3,1), (3,2) and (3,3). An empty list sends nothing and
                // returns true.
                for (var idx = 0; idx < phaseColors.Count; idx++)
                {
                    SolidColorBrush[] brushes = phaseColors[idx];
                    var commandBytes = GetBytes(
                        CommandType.SET_ZONE_INFO,
                        CommandMode.COLOR_SHOW_MODE,
                        (byte)phaseColors.Count,
                        (byte)(idx + 1),
                        brightness,
                        duration,
                        CommandArraySizeUsed.COLOR_SHOW_MODE,
                        brushes);

                    // The write result is ignored. Only an exception makes the method return
                    // false.
                    await HIDHelper.WriteMCUData(handleIndex, commandBytes, commandBytes.Length);
                    // Waits 20 ms between successive phase reports.
                    await Task.Delay(20);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"SetColorLoop: {ex.Message}"));
            }

            return false;
        }

        public async Task<bool> SetSystemVitalsColor(int handleIndex, byte brightness, List<SystemVitalsCommandPackage> commandPackages)
        {
            try
            {
                var commandBytes = GetBytes(CommandType.SET_ZONE_INFO, CommandMode.SYSTEM_MONITOR_MODE, 0x01, 0x01, brightness, 0, CommandArraySizeUsed.SYSTEM_MONITOR_MODE);
                var headerSize = 7;

                // Each package takes three bytes, in the order preset, percentage, monitor. Two
                // packages fill bytes 7–14.
                foreach (var package in commandPackages)
                {
                    commandBytes[headerSize++] = package.Preset;
                    commandBytes[headerSize++] = package.Percentage;
                    commandBytes[headerSize++] = package.Monitor;
                }

                return await HIDHelper.WriteMCUData(handleIndex, commandBytes, commandBytes.Length);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"SetSystemVitalsColor: {ex.Message}"));
            }

            return false;
        }

        public async Task<bool> SetAudioPulseColor(int handleIndex, byte brightness, byte trebleValue, Color trebleBrush, byte bassValue, Color bassBrush)
        {
            try
            {
                var commandBytes = GetBytes(CommandType.SET_ZONE_INFO, CommandMode.AUDIO_MONITOR_MODE, 0x01, 0x01, brightness, 0, CommandArraySizeUsed.AUDIO_MONITOR_MODE);
                var headerSize = 7;

                // Treble RGB and level fill bytes 7–10, and bass fills bytes 11–14.
                commandBytes[headerSize++] = trebleBrush.R;
                commandBytes[headerSize++] = trebleBrush.G;
                commandBytes[headerSize++] = trebleBrush.B;
                commandBytes[headerSize++] = trebleValue;

                commandBytes[headerSize++] = bassBrush.R;
                commandBytes[headerSize++] = bassBrush.G;
                commandBytes[headerSize++] = bassBrush.B;
                commandBytes[headerSize++] = bassValue;

                return await HIDHelper.WriteMCUData(handleIndex, commandBytes, commandBytes.Length);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"SetAudioPulseColor: {ex.Message}"));
            }

            return false;
        }

        public async Task<bool> SetLightingOff(int handleIndex)
        {
            try
            {
                // Brightness and array size are both 0, and no payload follows the header.
                var commandBytes = GetBytes(CommandType.SET_ZONE_INFO, CommandMode.LIGHTING_OFF_MODE, 0x01, 0x01, 0, 0, CommandArraySizeUsed.LIGHTING_OFF_MODE);
                // The write result is ignored, so the method returns true unless an exception
                // occurs.
                await HIDHelper.WriteMCUData(handleIndex, commandBytes, commandBytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", ($"SetLightingOff: {ex.Message}"));
            }

            return false;
        }

        private byte[] GetBytes(
            CommandType cmdType,
            CommandMode cmdMode,
            byte numOfTotalpackages,
            byte packageIndex,
            byte brightness,
            short duration,
            CommandArraySizeUsed arraySizeUsed)
        {
            // Byte 0 is never written and stays 0.
            var cmdBytes = Enumerable.Repeat<byte>(NotUsed, CommandLength).ToArray();

            // Each short conversion yields two bytes, and both are copied. The copies run in
            // rising offset order, so each later copy overwrites the zero high byte of the one
            // before. The final layout is type at 1, mode at 2, total at 3 and index at 4.
            BitConverter.GetBytes((short)cmdType).CopyTo(cmdBytes, 1);
            BitConverter.GetBytes((short)cmdMode).CopyTo(cmdBytes, 2);
            BitConverter.GetBytes((short)numOfTotalpackages).CopyTo(cmdBytes, 3);
            BitConverter.GetBytes((short)packageIndex).CopyTo(cmdBytes, 4);
            // The duration keeps both bytes, 5 and 6, in machine byte order. On little-endian
            // hardware, 300 (0x012C) gives 0x2C at byte 5 and 0x01 at byte 6.
            BitConverter.GetBytes(duration).CopyTo(cmdBytes, 5);
            // The brightness high byte lands at 48 and is overwritten by the array size. That
            // value's high byte goes to 49.
            BitConverter.GetBytes((short)brightness).CopyTo(cmdBytes, 47);
            BitConverter.GetBytes((short)arraySizeUsed).CopyTo(cmdBytes, 48);

            return cmdBytes;
        }

        private byte[] GetBytes(
            CommandType cmdType,
            CommandMode cmdMode,
            byte numOfTotalpackages,
            byte packageIndex,
            byte brightness,
            short duration,
            CommandArraySizeUsed arraySizeUsed,
            SolidColorBrush[] brushList)
        {
            // The header is built first, then the brush colors are copied in from byte 7.
            var cmdBytes = GetBytes(cmdType, cmdMode, numOfTotalpackages, packageIndex, brightness, duration, arraySizeUsed);
            var headerSize = 7;

            foreach (var brush in brushList)
            {
                // Thirteen brushes fill bytes 7–45. Fourteen or more reach the brightness and size
                // bytes at 47–48.
                cmdBytes[headerSize++] = brush.Color.R;
                cmdBytes[headerSize++] = brush.Color.G;
                cmdBytes[headerSize++] = brush.Color.B;
            }

            return cmdBytes;
        }

        /// <summary>
        /// CallerMemberName fills in the calling method's name, so each entry is tagged
        /// Class&lt;Method&gt;.
        /// </summary>
        private void LogError(string message, [CallerMemberName] string callerName = "")
        {
            OMENEventSource.Log.Error($"{this.GetType().Name}<{callerName}> : {message}");
        }
    }
}
