/*
 * Drives the lighting on DDR5 memory modules by sending three-byte commands (register, value,
 * module address) through a BIOS WMI call. The constructor reads slot names from SMBIOS and turns
 * them into a list of module addresses, chosen by device type and system ID; every later write
 * loops over that list. ResetLighting builds the register values for the saved mode (a static
 * colour, one of the animation effects 0 to 3, or off) and places them between StartCMD and
 * DoneCMD, all under a lock shared by every instance. Brightness, colours, mode and effect come
 * from the profile-backed getters, and SendCommand logs a failed write instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json.Linq;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    /// <summary>
    /// Supplies the DDR5 write sequence and overrides SendCommand, ResetLighting and
    /// SetLightingOffAsync. The settings getters and GetBrightnessByte used below come from its
    /// base classes.
    /// </summary>
    public class FuryLightingControlWMI_DDR5 : FuryLightingControlWMI
    {
        /// <summary>
        /// Module addresses in the order their slot names were reported; each entry becomes the
        /// third byte of a command. An empty list turns every send loop into a no-op, so nothing
        /// reaches the hardware.
        /// </summary>
        private readonly List<byte> _slaveAddrList = new List<byte>();
        #region DDR5
        public FuryLightingControlWMI_DDR5()
        {
            // Runs the async SMBIOS read on the thread pool and blocks the constructor until it
            // finishes. A null result means the read threw or returned nothing.
            var result = Task.Run(async () => await SMBiosCmd_GetLocalizationCodeAsync()).Result;
            if (result == null)
            {
                // With no slot names, the list falls back to all four addresses in ascending
                // order, so writes still go to four modules.
                _slaveAddrList = new List<byte> { 0xC0, 0xC2, 0xC4, 0xC6 };
                this.LogWarn("Memory Lighting FuryLightingControlWMI_DDR5, _slaveAddrList is null, so set a default value.");
                return;
            }
            this.LogInfo("Memory Lighting FuryLightingControlWMI_DDR5 " +
                "Current device name = " + DeviceModel.DeviceType.ToString() + ", SSID = " + DeviceModel.ThisSystemID);

            // Two-slot boards use their own slot-to-address table. For the first four device types
            // only the listed system IDs count as two-slot. RavenRidge, WildberryPie, KUMA and
            // Dillon are two-slot for every ID, and every other type is not.
            bool isTwoSlot = DeviceModel.DeviceType switch
            {
                DeviceEnums.DeviceType.DragonFlyCanyon or DeviceEnums.DeviceType.DragonFlyCanyonUMA or
                DeviceEnums.DeviceType.Svengali or DeviceEnums.DeviceType.SvengaliElevation
                    => DeviceModel.ThisSystemID switch
                    {
                        "8917" or "8918" or "8A96" or "8A97" or "8949" or "8A98" or "8CF1" => true,
                        _ => false,
                    },
                DeviceEnums.DeviceType.RavenRidge or DeviceEnums.DeviceType.WildberryPie
                or DeviceEnums.DeviceType.KUMA or DeviceEnums.DeviceType.Dillon => true,
                _ => false,
            };

            // Addresses are appended in the order the names arrive, and that order later sets the
            // index byte in AddMasterRoleCommand. Names that match no case add nothing, so a
            // non-empty result can still leave the list empty.
            foreach (var deviceName in result)
            {
                this.LogInfo("Memory lighting FuryLightingControlWMI_DDR5 DIMM: " + deviceName);
                if (string.IsNullOrEmpty(deviceName))
                {
                    continue;
                }

                // On a two-slot board other than KUMA or Dillon the table runs in reverse, DIMM 1
                // at 0xC6 down to DIMM 4 at 0xC0. For example, names DIMM 1 and DIMM 2 give [0xC6,
                // 0xC4].
                if (isTwoSlot)//two slot
                {
                    switch (DeviceModel.DeviceType)
                    {
                        // KUMA and Dillon map only two names: DIMM 1 to 0xC4 and DIMM 2 to 0xC0.
                        // DIMM 3 and DIMM 4 are ignored.
                        case DeviceEnums.DeviceType.KUMA:
                        case DeviceEnums.DeviceType.Dillon:
                            switch (deviceName)
                            {
                                case "DIMM 1":
                                    _slaveAddrList.Add(0xC4);
                                    break;
                                case "DIMM 2":
                                    _slaveAddrList.Add(0xC0);
                                    break;
                            }
                            break;
                        default:
                            switch (deviceName)
                            {
                                case "DIMM 1":
                                    _slaveAddrList.Add(0xC6);
                                    break;
                                case "DIMM 2":
                                    _slaveAddrList.Add(0xC4);
                                    break;
                                case "DIMM 3":
                                    _slaveAddrList.Add(0xC2);
                                    break;
                                case "DIMM 4":
                                    _slaveAddrList.Add(0xC0);
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    // Outside the two-slot table the mapping runs upward, DIMM 1 at 0xC0 through
                    // DIMM 4 at 0xC6. For KUMA and Dillon it skips 0xC2 and puts DIMM 2 at 0xC4.
                    switch (DeviceModel.DeviceType)
                    {
                        case DeviceEnums.DeviceType.KUMA:
                        case DeviceEnums.DeviceType.Dillon:
                            switch (deviceName)
                            {
                                case "DIMM 1":
                                    _slaveAddrList.Add(0xC0);
                                    break;
                                case "DIMM 2":
                                    _slaveAddrList.Add(0xC4);
                                    break;
                            }
                            break;
                        default:
                            switch (deviceName)
                            {
                                case "DIMM 1":
                                    _slaveAddrList.Add(0xC0);
                                    break;
                                case "DIMM 2":
                                    _slaveAddrList.Add(0xC2);
                                    break;
                                case "DIMM 3":
                                    _slaveAddrList.Add(0xC4);
                                    break;
                                case "DIMM 4":
                                    _slaveAddrList.Add(0xC6);
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Full reset. It reads the saved mode and animation from the profile and resends every
        /// register, including the per-module index commands, because simpleReset keeps its default
        /// of false.
        /// </summary>
        public override void ResetLighting()
        {
            ResetLighting(GetLightingMode(), GetAnimationEffect());
        }

        /// <summary>
        /// Lighter path that rewrites only brightness through SetLightingOnAsync. It leaves the
        /// type, colour and animation registers as they are, and does nothing when the saved mode
        /// is Off.
        /// </summary>
        public void ResetLightingSimple()
        {
            if (GetLightingMode() == LightingMode.Off)
            {
                return;
            }
            SetLightingOnAsync();
        }

        /// <summary>
        /// Holds the shared static lock for the whole sequence, so writes from another thread or
        /// instance cannot fall between StartCMD and DoneCMD. When simpleReset is true the
        /// animation path still sends the register values but skips the per-module index commands.
        /// </summary>
        private void ResetLighting(LightingMode mode, LightingAnimationData userData, bool simpleReset = false)
        {
            lock (_lock)
            {
                this.LogInfo($"MemoryLightingBg ResetLighting start********, simpleReset = {simpleReset}");
                // Read once, so every register that carries brightness in this reset gets the same
                // value.
                byte ledBrightnessByte = GetBrightnessByte();

                switch (mode)
                {
                    // Static colour: type 0, then brightness, then a single colour in registers
                    // 0x30 to 0x33. This is the same layout AddCustomColorCommand builds for a
                    // one-entry list.
                    case LightingMode.Static:
                        {
                            // Read before the try, so an exception while loading the stored colour
                            // leaves this method instead of reaching the handler below.
                            var _color = GetStaticData().Color;
                            try
                            {
                                this.LogInfo("MemoryLightingBg ResetLighting send start static command");
                                // The register writes must sit between StartCMD and DoneCMD.
                                // SendCommand already catches failed writes, so DoneCMD is skipped
                                // only when something else inside this try throws.
                                StartCMD();

                                this.LogInfo("MemoryLightingBg ResetLighting send static color");
                                // Register 0x09 selects the effect type. Static uses 0, and the
                                // animation branches below use 1, 3, 4 and 6.
                                SendAllDIMMCommand(0x09, (byte)0x00, 5); //TYPE
                                SendAllDIMMCommand(0x20, ledBrightnessByte, 5); //BRIGHT

                                SendAllDIMMCommand(0x30, (byte)1, 5);//LED1为1个颜色

                                SendAllDIMMCommand(0x31, _color.Color.R, 5);//R
                                SendAllDIMMCommand(0x32, _color.Color.G, 5);//G
                                SendAllDIMMCommand(0x33, _color.Color.B, 5);//B

                                this.LogInfo("MemoryLightingBg ResetLighting send done done command");
                                DoneCMD();
                            }
                            catch (Exception e)
                            {
                                this.LogError("MemoryLightingBg lighting ResetLighting(Static) error " + e.Message);
                            }
                            break;
                        }

                    case LightingMode.Animation:
                        {
                            this.LogInfo("MemoryLightingBg ResetLighting Get in animation");

                            // Holds register/value pairs for the chosen effect, and each pair is
                            // later written to every module. The index commands go in a separate
                            // list because each one targets a single address.
                            var animationCmdDictionary = new Dictionary<byte, byte>();
                            var masterRoleCommandList = new List<byte[]>();
                            int interval;
                            int decayRate;
                            int featureIntervalBase;
                            int ringbackInterval;
                            int waveSpeedInterval;
                            byte HIGH;
                            byte LOW;
                            // Effect numbers map as 0 Blink, 1 Ripple, 2 Wave and 3 Galaxy. Any
                            // other value leaves both collections empty, so only StartCMD and
                            // DoneCMD are sent.
                            switch (userData.Effect)
                            {
                                // Galaxy: type 4, with the speed interval split into high and low
                                // bytes.
                                case 3://Galaxy
                                    interval = 0;
                                    // A speed outside the three cases leaves interval at 0, so all
                                    // four timing registers get 0.
                                    switch (userData.Speed)
                                    {
                                        case LedRunSpeed.Fast:
                                            interval = 0x01B5;//F:437ms
                                            break;
                                        case LedRunSpeed.Medium:
                                            interval = 0x0359;//M:857ms
                                            break;
                                        case LedRunSpeed.Slow:
                                            interval = 0x0520;//S:1312ms
                                            break;
                                    }
                                    // Example: Fast gives 0x01B5 (437), so HIGH is 0x01 and LOW is
                                    // 0xB5. Slow gives 0x0520, which splits into 0x05 and 0x20.
                                    HIGH = (byte)(interval >> 8);
                                    LOW = (byte)(interval);
                                    if(animationCmdDictionary.ContainsKey(0x09))
                                    {
                                        animationCmdDictionary[0x09] = 0x04;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x09, 0x04);
                                    }
                                    // The same high/low pair is written to both 0x12/0x13 and
                                    // 0x14/0x15.
                                    if (animationCmdDictionary.ContainsKey(0x12))
                                    {
                                        animationCmdDictionary[0x12] = HIGH;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x12, HIGH);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x13))
                                    {
                                        animationCmdDictionary[0x13] = LOW;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x13, LOW);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x14))
                                    {
                                        animationCmdDictionary[0x14] = HIGH;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x14, HIGH);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x15))
                                    {
                                        animationCmdDictionary[0x15] = LOW;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x15, LOW);
                                    }
                                    // Every animation branch writes brightness to 0x20 and 0 to
                                    // 0x0D.
                                    if (animationCmdDictionary.ContainsKey(0x20))
                                    {
                                        animationCmdDictionary[0x20] = ledBrightnessByte;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x20, ledBrightnessByte);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x0D))
                                    {
                                        animationCmdDictionary[0x0D] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x0D, 0x00);
                                    }
                                    // Index commands are built from the address list as it stands
                                    // at this point.
                                    AddMasterRoleCommand(masterRoleCommandList);
                                    //add no theme color
                                    if (userData.Theme == CommonAnimationTheme.NoThemeColor)
                                    {
                                        // With no theme, Galaxy takes its colours from the list
                                        // loaded from the embedded JSON rather than from the theme
                                        // table.
                                        AddCustomColorCommand(ColorCycleGalaxyColors, animationCmdDictionary);
                                    }
                                    else
                                    {
                                        AddCustomColorCommand(userData.Theme, userData.CustomColors, animationCmdDictionary);//add custom color buff
                                    }
                                    break;
                                // Ripple: type 3, a decay pair whose low byte is half the high
                                // byte, and a ringback interval in 0x1A.
                                case 1://Ripple
                                    decayRate = 0;
                                    ringbackInterval = 0;
                                    switch (userData.Speed)
                                    {
                                        case LedRunSpeed.Fast:
                                            decayRate = 10;
                                            ringbackInterval = 1;
                                            break;
                                        case LedRunSpeed.Medium:
                                            decayRate = 26;
                                            ringbackInterval = 3;
                                            break;
                                        case LedRunSpeed.Slow:
                                            decayRate = 42;
                                            ringbackInterval = 5;
                                            break;
                                    }
                                    // Example: Medium gives decayRate 26, so HIGH is 26, LOW is 13
                                    // and ringback is 3. Slow gives 42, 21 and 5; Fast gives 10, 5
                                    // and 1.
                                    HIGH = (byte)decayRate;
                                    LOW = (byte)(decayRate / 2);
                                    if (animationCmdDictionary.ContainsKey(0x09))
                                    {
                                        animationCmdDictionary[0x09] = 0x03;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x09, 0x03);
                                    }
                                    // The decay pair goes to both 0x16/0x17 and 0x18/0x19.
                                    if (animationCmdDictionary.ContainsKey(0x16))
                                    {
                                        animationCmdDictionary[0x16] = HIGH;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x16, HIGH);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x17))
                                    {
                                        animationCmdDictionary[0x17] = LOW;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x17, LOW);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x18))
                                    {
                                        animationCmdDictionary[0x18] = HIGH;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x18, HIGH);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x19))
                                    {
                                        animationCmdDictionary[0x19] = LOW;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x19, LOW);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1A))
                                    {
                                        animationCmdDictionary[0x1A] = (byte)ringbackInterval;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1A, (byte)ringbackInterval);
                                    }
                                    // 0x1B, 0x1C and 0x1D take fixed values that do not change
                                    // with speed. Wave writes the same 0x1B and 0x1D but a
                                    // different 0x1C.
                                    if (animationCmdDictionary.ContainsKey(0x1B))
                                    {
                                        animationCmdDictionary[0x1B] = 0x64;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1B, 0x64);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1C))
                                    {
                                        animationCmdDictionary[0x1C] = 0x32;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1C, 0x32);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1D))
                                    {
                                        animationCmdDictionary[0x1D] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1D, 0x00);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x20))
                                    {
                                        animationCmdDictionary[0x20] = ledBrightnessByte;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x20, ledBrightnessByte);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x0D))
                                    {
                                        animationCmdDictionary[0x0D] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x0D, 0x00);
                                    }
                                    // 0x0E is 0 for Ripple and Wave. Only Blink puts a timing
                                    // value there.
                                    if (animationCmdDictionary.ContainsKey(0x0E))
                                    {
                                        animationCmdDictionary[0x0E] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x0E, 0x00);
                                    }
                                    AddMasterRoleCommand(masterRoleCommandList);
                                    //add normal color
                                    AddCustomColorCommand(userData.Theme, userData.CustomColors, animationCmdDictionary);
                                    break;
                                // Wave uses Ripple's type 3 and the same register block. It clears
                                // 0x16, 0x18 and 0x19 and puts the speed value in 0x17 and half of
                                // it in 0x1A.
                                case 2://Wave
                                    waveSpeedInterval = 0;
                                    switch (userData.Speed)
                                    {
                                        case LedRunSpeed.Fast:
                                            waveSpeedInterval = 6;
                                            break;
                                        case LedRunSpeed.Medium:
                                            waveSpeedInterval = 10;
                                            break;
                                        case LedRunSpeed.Slow:
                                            waveSpeedInterval = 16;
                                            break;
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x09))
                                    {
                                        animationCmdDictionary[0x09] = 0x03;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x09, 0x03);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x16))
                                    {
                                        animationCmdDictionary[0x16] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x16, 0x00);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x17))
                                    {
                                        animationCmdDictionary[0x17] = (byte)waveSpeedInterval;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x17, (byte)waveSpeedInterval);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x18))
                                    {
                                        animationCmdDictionary[0x18] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x18, 0x00);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x19))
                                    {
                                        animationCmdDictionary[0x19] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x19, 0x00);
                                    }
                                    // Example: Slow gives waveSpeedInterval 16, so 0x17 gets 16
                                    // and 0x1A gets 8. Medium gives 10 and 5, and Fast gives 6 and
                                    // 3.
                                    if (animationCmdDictionary.ContainsKey(0x1A))
                                    {
                                        animationCmdDictionary[0x1A] = (byte)(waveSpeedInterval / 2);
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1A, (byte)(waveSpeedInterval / 2));
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1B))
                                    {
                                        animationCmdDictionary[0x1B] = 0x64;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1B, 0x64);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1C))
                                    {
                                        animationCmdDictionary[0x1C] = 0x40;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1C, 0x40);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x1D))
                                    {
                                        animationCmdDictionary[0x1D] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x1D, 0x00);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x20))
                                    {
                                        animationCmdDictionary[0x20] = ledBrightnessByte;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x20, ledBrightnessByte);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x0D))
                                    {
                                        animationCmdDictionary[0x0D] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x0D, 0x00);
                                    }
                                    if (animationCmdDictionary.ContainsKey(0x0E))
                                    {
                                        animationCmdDictionary[0x0E] = 0x00;
                                    }
                                    else
                                    {
                                        animationCmdDictionary.Add(0x0E, 0x00);
                                    }
                                    AddMasterRoleCommand(masterRoleCommandList);
                                    //add normal color
                                    AddCustomColorCommand(userData.Theme, userData.CustomColors, animationCmdDictionary);
                                    break;
                                // Blink has two variants chosen by theme. Both write 0 to 0x0D,
                                // write brightness, and put a timing value in 0x0E.
                                case 0://Blink
                                    interval = 0;
                                    featureIntervalBase = 0;
                                    switch (userData.Speed)
                                    {
                                        case LedRunSpeed.Fast:
                                            interval = 50;
                                            featureIntervalBase = 15;
                                            break;
                                        case LedRunSpeed.Medium:
                                            interval = 100;
                                            featureIntervalBase = 51;
                                            break;
                                        case LedRunSpeed.Slow:
                                            interval = 150;
                                            featureIntervalBase = 100;
                                            break;
                                    }
                                    // With no theme: type 1 with featureIntervalBase in 0x0E and
                                    // no colour registers. With a theme: type 6 with interval in
                                    // 0x0E, 0x26 set to 7, plus the theme colours. For example,
                                    // Medium sends 51 in the first case and 100 in the second.
                                    if (userData.Theme == CommonAnimationTheme.NoThemeColor)
                                    {
                                        if (animationCmdDictionary.ContainsKey(0x09))
                                        {
                                            animationCmdDictionary[0x09] = 0x01;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x09, 0x01);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x0D))
                                        {
                                            animationCmdDictionary[0x0D] = 0x00;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x0D, 0x00);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x0E))
                                        {
                                            animationCmdDictionary[0x0E] = (byte)featureIntervalBase;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x0E, (byte)featureIntervalBase);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x20))
                                        {
                                            animationCmdDictionary[0x20] = ledBrightnessByte;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x20, ledBrightnessByte);
                                        }
                                    }
                                    else
                                    {
                                        if (animationCmdDictionary.ContainsKey(0x09))
                                        {
                                            animationCmdDictionary[0x09] = 0x06;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x09, 0x06);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x0D))
                                        {
                                            animationCmdDictionary[0x0D] = 0x00;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x0D, 0x00);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x0E))
                                        {
                                            animationCmdDictionary[0x0E] = (byte)interval;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x0E, (byte)interval);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x20))
                                        {
                                            animationCmdDictionary[0x20] = ledBrightnessByte;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x20, ledBrightnessByte);
                                        }
                                        if (animationCmdDictionary.ContainsKey(0x26))
                                        {
                                            animationCmdDictionary[0x26] = 0x07;
                                        }
                                        else
                                        {
                                            animationCmdDictionary.Add(0x26, 0x07);
                                        }
                                        AddCustomColorCommand(userData.Theme, userData.CustomColors, animationCmdDictionary);//add custom color buff
                                    }
                                    // Only Up and Down write 0x0C; any other direction leaves it
                                    // unsent. Blink is the only effect here that reads the
                                    // direction.
                                    switch (userData.Direction)//direction
                                    {
                                        case LedDirections.Down:
                                            if (animationCmdDictionary.ContainsKey(0x0C))
                                            {
                                                animationCmdDictionary[0x0C] = 0x02;
                                            }
                                            else
                                            {
                                                animationCmdDictionary.Add(0x0C, 0x02);
                                            }
                                            break;
                                        case LedDirections.Up:
                                            if (animationCmdDictionary.ContainsKey(0x0C))
                                            {
                                                animationCmdDictionary[0x0C] = 0x01;
                                            }
                                            else
                                            {
                                                animationCmdDictionary.Add(0x0C, 0x01);
                                            }
                                            break;
                                    }
                                    AddMasterRoleCommand(masterRoleCommandList);
                                    break;
                            }
                            this.LogInfo("MemoryLightingBg ResetLighting get all animation command");
                            //send all commands
                            try
                            {
                                this.LogInfo("MemoryLightingBg ResetLighting send start animation command");
                                StartCMD();

                                this.LogInfo("MemoryLightingBg ResetLighting send all animation color command");
                                // Each collected pair goes to every module with 5 ms after each
                                // write. A Galaxy reset on four modules therefore makes 28 writes
                                // for its seven fixed registers, before any colour registers.
                                foreach (var cmd in animationCmdDictionary)
                                {
                                    SendAllDIMMCommand(cmd.Key, cmd.Value, 5);
                                }
                                // Index commands go after the shared registers and before DoneCMD.
                                if (!simpleReset)
                                {
                                    foreach (var cmd in masterRoleCommandList)
                                    {
                                        SendCommand(cmd, 5);
                                    }
                                }
                                this.LogInfo("MemoryLightingBg ResetLighting send done animation command");
                                DoneCMD();
                            }
                            catch (Exception e)
                            {
                                this.LogError($"MemoryLightingBg lighting ResetLighting(Animation: {userData.Effect}) error {e.Message}");
                            }
                            break;
                        }

                    case LightingMode.Off:
                        {
                            // Off writes only brightness 0. SetLightingOffAsync takes the same
                            // lock again, which is allowed because a thread may re-enter a lock it
                            // already holds.
                            SetLightingOffAsync();
                            break;
                        }
                }
                this.LogInfo($"MemoryLightingBg ResetLighting Done-------, simpleReset = {simpleReset}");
            }
        }

        /// <summary>
        /// Resolves the colour list for a theme. Five named themes read the shared theme table,
        /// Custom copies each brush's colour in order, and any other theme gives null, which adds
        /// no colour registers.
        /// </summary>
        private void AddCustomColorCommand(CommonAnimationTheme theme, List<System.Windows.Media.SolidColorBrush> customColors, Dictionary<byte, byte> commandTable)
        {
            List<System.Windows.Media.Color> finalColor = null;
            switch (theme)
            {
                case CommonAnimationTheme.NoThemeColor:
                case CommonAnimationTheme.CoolBlues:
                case CommonAnimationTheme.AirOfFury:
                case CommonAnimationTheme.BlueRose:
                case CommonAnimationTheme.Arcane:
                    finalColor = IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.LightingAniColorSpeedHelper.ThemeColorTable[theme];
                    break;
                case CommonAnimationTheme.Custom:
                    finalColor = new List<System.Windows.Media.Color>();
                    foreach (System.Windows.Media.SolidColorBrush color in customColors)
                    {
                        finalColor.Add(color.Color);
                    }
                    break;
            }
            AddCustomColorCommand(finalColor, commandTable);
        }
        /// <summary>
        /// Writes the colour count to 0x30, then R, G and B for each colour into consecutive
        /// registers from 0x31. Example: two colours give 0x30=2, with the first colour in
        /// 0x31–0x33 and the second in 0x34–0x36. Dictionary.Add is used, so the table must not
        /// already hold any of these keys.
        /// </summary>
        private void AddCustomColorCommand(List<System.Windows.Media.Color> customColors, Dictionary<byte, byte> commandTable)
        {
            if (customColors != null && customColors.Count > 0)
            {
                byte color = 0x30;
                commandTable.Add(0x30, (byte)customColors.Count);//LED 1
                for (int i = 0; i < customColors.Count; i++)
                {
                    // The prefix increment moves color before each Add, so the first key written
                    // here is 0x31, not 0x30.
                    commandTable.Add(color += 1, customColors[i].R);
                    commandTable.Add(color += 1, customColors[i].G);
                    commandTable.Add(color += 1, customColors[i].B);
                }
            }
        }
        /// <summary>
        /// Builds one command per module: register 0x0B, an index counting down from Count-1 to 0,
        /// and the module address. Example: [0xC6, 0xC4] gives {0x0B,1,0xC6} and {0x0B,0,0xC4}, so
        /// each module's index follows the SMBIOS order kept in the list.
        /// </summary>
        private void AddMasterRoleCommand(List<byte[]> independentDimmCommand)
        {
            for (int i = 0; i < _slaveAddrList.Count; i++)
            {
                independentDimmCommand.Add(new byte[] { 0x0B, (byte)(_slaveAddrList.Count - i - 1), _slaveAddrList[i] });
            }
        }
        #endregion DDR5

        #region Light off
        /// <summary>
        /// Writes 0 to the brightness register on every module inside a Start/Done pair. It runs
        /// synchronously and holds the shared lock throughout; a failure is logged, not thrown.
        /// </summary>
        public override void SetLightingOffAsync()
        {
            try
            {
                lock (_lock)
                {
                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync Start command {DateTime.Now}");
                    StartCMD();
                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync Set command {DateTime.Now}");
                    SendAllDIMMCommand(0x20, 0, 5);
                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync Set Done command {DateTime.Now}");
                    DoneCMD();
                    this.LogInfo($"MemoryLightingBg SetLightingOffAsync All done command {DateTime.Now}");
                }
            }
            catch (Exception e)
            {
                this.LogError("MemoryLightingBg lighting SetLightingOffAsync error " + e.Message);
            }
        }

        /// <summary>
        /// Writes the saved brightness level. It skips everything when the
        /// saved brightness is 0, so it never turns on lighting the user has dimmed to zero.
        /// </summary>
        private void SetLightingOnAsync()
        {
            try
            {
                lock (_lock)
                {
                    this.LogInfo($"MemoryLightingBg SetLightingOnAsync Start commnad {DateTime.Now}");
                    byte ledBrightnessByte = GetBrightnessByte();
                    this.LogInfo($"MemoryLightingBg SetLightingOnAsync brightness: {ledBrightnessByte}, {DateTime.Now}");
                    if (ledBrightnessByte == 0)
                    {
                        return;
                    }
                    // Same Start, brightness write and Done sequence as the off path, using the
                    // saved level instead of 0.
                    StartCMD();
                    this.LogInfo($"MemoryLightingBg SetLightingOnAsync Set commnad {DateTime.Now}");
                    SendAllDIMMCommand(0x20, ledBrightnessByte, 5);
                    this.LogInfo($"MemoryLightingBg SetLightingOnAsync Set Done commnad {DateTime.Now}");
                    DoneCMD();
                    this.LogInfo($"MemoryLightingBg SetLightingOnAsync All done commnad {DateTime.Now}");
                }
            }
            catch (Exception e)
            {
                this.LogError("MemoryLightingBg lighting SetLightingOnAsync error " + e.Message);
            }
        }
        #endregion Light off

        #region private function
        /// <summary>
        /// 開始設定 命令
        /// </summary>
        private void StartCMD()
        {
            // Sent to each module in reverse list order with a 50 ms pause after each write. With
            // four modules this adds about 200 ms before the first register write.
            SendAllDIMMCommand(0x08, 0x53, 50);
        }

        /// <summary>
        /// 結束設定 命令
        /// </summary>
        private void DoneCMD()
        {
            // Unlike SendAllDIMMCommand, this walks the list forward and then waits another 50 ms.
            // With four modules that comes to about 250 ms.
            foreach (byte addr in _slaveAddrList)
            {
                SendCommand(new byte[] { 0x08, 0x44, addr }, 50);
            }
            Thread.Sleep(50);
        }

        private void SendAllDIMMCommand(byte crAddr, byte crData, int sleepTime = 5)
        {
            // Walks the list from last to first, so with [0xC0, 0xC2] the 0xC2 module is written
            // before 0xC0. Each command is register, value, address.
            for (int i = _slaveAddrList.Count - 1; i >= 0; i--)
            {
                SendCommand(new byte[] { crAddr, crData, _slaveAddrList[i] }, sleepTime);
            }
        }

        protected override void SendCommand(byte[] inputData, int sleepTime = 50)
        {
            try
            {
                // Runs the async WMI call on the thread pool and blocks for its result, so every
                // caller here stays synchronous. The numeric arguments are passed through to the
                // client unchanged.
                var response = Task.Run(() => OmenHsaClient.ExecuteBiosWmiCommandAsync(0x20009, 10, inputData.Length, inputData, 4)).ConfigureAwait(false).GetAwaiter().GetResult();
                // A non-zero returnCode becomes an exception so that it reaches the log below. On
                // any failure the pause is skipped, and the caller moves on to its next command.
                if (response["returnCode"].ToObject<int>() != 0)
                    throw new InvalidOperationException($"ExecuteBiosWmiCommandAsync fail, return code : {response["returnCode"].ToObject<int>()}");
                Thread.Sleep(sleepTime);
            }
            catch (Exception e)
            {
                this.LogError("MemoryLightingBg lighting DDR5 SendCommand: " + e.Message);
            }
        }
        #endregion private function

        /// <summary>
        /// Static, so one lock serializes lighting writes across every instance of this class.
        /// </summary>
        internal static object _lock = new object();

        /// <summary>
        /// 這是測試入口，用反射呼叫這個函式，用以驗證輸出指令是否正確。
        /// </summary>
        public void RunResetLightingUnitTest()
        {
            // Reuses one object and sets its Effect to 0, 1, 2 and 3 in turn, so every effect is
            // sent with the same speed, theme, colours and direction. A static reset and an off
            // reset follow.
            LightingAnimationData userData = GetAnimationEffect();
            for (int i = 0; i < 4; i++)
            {
                userData.Effect = i;
                ResetLighting(LightingMode.Animation, userData);
            }
            ResetLighting(LightingMode.Static, userData);
            ResetLighting(LightingMode.Off, userData);
        }

    }
}
