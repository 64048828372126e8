/*
 * Restores the chassis lighting from the current user's stored settings and sends brightness and
 * colour commands to the firmware through one shared client. InitArr reads the stored mode: static
 * mode reads phase 0's brightness and eight zone colours, loop mode reads brightness, duration and
 * up to four phase colour sets, and off mode sends zero brightness. Each phase's colours become a
 * 24-byte array of eight RGB triples, which is wrapped into a 128-byte command whose first byte is
 * 3. Loop mode runs on a background thread that steps through the phases and waits on a
 * ManualResetEvent between them. StopColorLoop signals that event, and both SetColor and
 * SetColorLoop call it first, so a new static colour or a new loop ends the running loop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;

using System.IO;
using System;

namespace IXVEVO.Omen.Background.DragonChassisLighting;

public class ChassisLightingControl
{ 
    /// <summary>
    ///     Chassis's Mode
    /// </summary>
    private const int staticMode = 0x0;
    private const int loopMode = 0x1;
    private const int offMode = 0x2;
    private const int offBrightness = 0x0;

    //Phase
    private const int staticPhaseIndex = 0;
    /// <summary>
    /// Loop mode reads phases 1 through totalPhase, while phase 0 holds only the static settings.
    /// </summary>
    private const int totalPhase = 4;
    /// <summary>
    /// This sets only the initial length: InitArr replaces StaticColorInfo with ReadZoneColor's
    /// 24-byte array, or with null when the phase 0 key is absent.
    /// </summary>
    private const int phaseSize = 15;

    /// <summary>
    /// One client instance is shared by every static method and by the loop thread.
    /// </summary>
    private static OmenHsaClient _hsaClient = new OmenHsaClient();

    /// <summary>
    ///     Regsitry
    /// </summary>
    private const string KeyChassisRootPath = @"HKEY_CURRENT_USER\Software\IXVEVO\VALVARA Ally\DragonLighting\Chassis";
    private const string KeyModeName = "Mode";
    private const string KeyBrightnessName = "Brightness";
    private const string KeyDurationName = "Duration";
    /// <summary>
    /// Key names are built by appending an index, so phase keys run from P0 to P4 and zone values
    /// from Z0 to Z7.
    /// </summary>
    public const string KeyZoneName = "Z";
    public const string KeyPhaseName = "P";


    public struct ChassisLightingDefaultData
    {
        public int Mode;
        public int BrightnessStaticColorMode;
        public int BrightnessColorLoopMode;
        public int Duration;
        public SolidColorBrush[] StaticColorInfo;
        public List<byte[]> ColorLoopColorInfo;
    }

    //Chassis's Mode
    private static int Mode;
    private static byte StaticBrightness;
    static byte[] StaticColorInfo = new byte[phaseSize];

    /// <summary>
    /// InitArr fills only the loop-mode fields of this struct.
    /// </summary>
    private static ChassisLightingDefaultData lightingDefaultData = new ChassisLightingDefaultData();

    /// <summary>
    ///  LED 灯光色条调色板信息
    /// </summary>
    public static async void InitArr()
    {
        Nullable<long> modeReadWrite = await _hsaClient.ReadRegistryValue<long?>(KeyChassisRootPath, KeyModeName);
        // When the Mode read yields null, nothing is sent and the lighting is left as it is.
        if (modeReadWrite != null)
        {
            Mode = (int)(long)modeReadWrite;
            switch (Mode)
            {
                case 0:
                    string regPath = Path.Combine(KeyChassisRootPath, KeyPhaseName + staticPhaseIndex);
                    // Static brightness comes from the phase 0 key, while loop brightness and
                    // duration come from the root key.
                    StaticBrightness = (byte)await _hsaClient.ReadRegistryValue<long>(regPath, KeyBrightnessName);
                    // A missing phase 0 key gives null here, and SetColor then sends a command
                    // that carries only the leading 3.
                    StaticColorInfo = await ReadZoneColor(staticPhaseIndex);
                    SetBrightness(StaticBrightness);
                    SetColor(StaticColorInfo);
                    break;

                case 1:
                    long tempReadWrite = await _hsaClient.ReadRegistryValue<long>(KeyChassisRootPath, KeyBrightnessName);
                    int brightness = (int)tempReadWrite;
                    lightingDefaultData.BrightnessColorLoopMode = brightness;
                    tempReadWrite = await _hsaClient.ReadRegistryValue<long>(KeyChassisRootPath, KeyDurationName);

                    int durationValue = (int)tempReadWrite;
                    lightingDefaultData.Duration = durationValue;

                    lightingDefaultData.ColorLoopColorInfo = new List<byte[]>();
                    // Missing phases are skipped, so the list can hold fewer than four entries; if
                    // only P1 and P3 exist, the loop cycles two entries.
                    for (int phaseIndex = 1; phaseIndex <= totalPhase; phaseIndex++)
                    {
                        byte[] phaseData = await ReadZoneColor(phaseIndex);
                        if (phaseData != null)
                        {
                            // Loop phases are wrapped into commands here, while the static path is
                            // wrapped inside SetColor.
                            lightingDefaultData.ColorLoopColorInfo.Add(GetColorCmd(phaseData));
                        }
                    }

                    // SetBrightness is async void, so this call is not awaited before the loop
                    // thread starts.
                    SetBrightness((byte)lightingDefaultData.BrightnessColorLoopMode);
                    SetColorLoop(lightingDefaultData.ColorLoopColorInfo, lightingDefaultData.Duration);
                    break;

                case 2:
                    SetBrightness(offBrightness);
                    break;
                default:
                    break;
            }
        }
    }

    private static async Task<byte[]> ReadZoneColor(int phaseIndex)
    {
        // For example, phaseIndex 2 gives the root path joined with P2.
        string regPath = Path.Combine(KeyChassisRootPath, KeyPhaseName + phaseIndex);
        if (!await _hsaClient.IsKeyPathExist(regPath))
        {
            return null;
        }

        // The array holds eight zones of three bytes each.
        byte[] colorData = new byte[24];
        for (int zoneIndex = 0; zoneIndex < 8; zoneIndex++)
        {
            
                long readWrite = await _hsaClient.ReadRegistryValue<long>(regPath, KeyZoneName + zoneIndex);
                // The stored number's decimal text is parsed by ColorTranslator.FromHtml, and only
                // the R, G and B parts are kept.
                System.Drawing.Color ZoneTempColor = System.Drawing.ColorTranslator.FromHtml(readWrite.ToString());
                byte R = ZoneTempColor.R;
                byte G = ZoneTempColor.G;
                byte B = ZoneTempColor.B; 
          
            // For example, zone 5 fills bytes 15, 16 and 17.
            int baseIndex = zoneIndex * 3;
            int offsetG = baseIndex + 1;
            int offsetB = baseIndex + 2;
            colorData[baseIndex] = R;
            colorData[offsetG] = G;
            colorData[offsetB] = B;
        }
        
        return colorData;
    }

    /// <summary>
    ///     Output color cmd
    /// </summary>
    private static byte[] GetColorCmd(byte[] colorArr)
    {
        // Byte 0 is 3 and the colour bytes start at index 1, so a 24-byte array fills indices 1 to
        // 24 and the rest stay zero.
        byte[] sendData = new byte[128];
        sendData[0] = 3;
        if (colorArr != null)
        {
            for (int idx = 0; idx < colorArr.Length; idx++)
            {
                sendData[idx + 1] = colorArr[idx];
            }
        }

        return sendData;
    }

    /// <summary>
    ///     Brightness
    /// </summary>
    /// <param name="brightnessValue"></param>
    public static async void SetBrightness(byte brightnessValue)
    {
        // The brightness goes in byte 0 of a zeroed 128-byte buffer.
        byte[] data = new byte[128];
        data[0] = brightnessValue;
        await _hsaClient.BiosWmiCmd_SetBrightness(data);
    }

    /// <summary>
    ///     SetColor
    /// </summary>
    /// <param name="inColorData"></param>
    public static async void SetColor(byte[] inColorData)
    {
        
        byte[] Data = GetColorCmd(inColorData);
        if (Data != null)
        {
            // A running loop is stopped first so that its thread does not overwrite the static
            // colour on its next phase.
            StopColorLoop();
            await _hsaClient.BiosWmiCmd_SetColor(Data);
        }
    }

    private static Thread colorLoopThread = null;
    private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

    public static void SetColorLoop(List<byte[]> InColorDataList, int duration)
    {
        StopColorLoop();
        manualResetEvent = new ManualResetEvent(false);
        // The local copy ties this thread to this event, so replacing the field for a later loop
        // does not release this thread.
        ManualResetEvent stopEvent = manualResetEvent;
        colorLoopThread = new Thread(o =>
        {
            int iPhase = 0;
            bool loop = true;
            // Each cycle waits on its own event, created before the thread starts, so a Set
            // issued before the thread runs is kept.
            while (loop)
            {
                try
                {
                    // An empty list throws here; the catch logs the exception and the thread ends.
                    byte[] data = InColorDataList[iPhase];
                    // GetResult blocks the loop thread until the call finishes, and any non-zero
                    // result ends the loop.
                    if (_hsaClient.BiosWmiCmd_SetColor(data).GetAwaiter().GetResult() != 0)
                    {
                        break;
                    }

                    // WaitOne returns true once the event is set, which ends the loop, or false
                    // after the timeout; with a duration of 2, each phase stays for 2 seconds.
                    loop = !stopEvent.WaitOne(TimeSpan.FromSeconds(duration));
                    iPhase++;
                    if (iPhase >= InColorDataList.Count)
                    {
                        iPhase = 0;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Info($"DragonChassisLighting: color loop exception, {ex.Message}");
                    break;
                }
            }
        });
        // As a background thread, it does not keep the process alive.
        colorLoopThread.IsBackground = true;
        colorLoopThread.Priority = ThreadPriority.Lowest;
        colorLoopThread.Start();
    }

    public static void StopColorLoop()
    {
        // When no loop is running there is nothing to signal.
        if (colorLoopThread == null) return;
        // Setting the event lets the thread exit after its current wait ends, and this method does
        // not wait for that thread to finish.
        manualResetEvent.Set();
        colorLoopThread = null;
    }


}
