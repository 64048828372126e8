/*
 * Reads and writes per-zone chassis lighting settings, and the fan-device and lighting setup for
 * the Snowball device family, through two storages. Each change is then announced to a background
 * lighting process over a named pipe. Zone settings live in profile storage under keys such as
 * Wake\Logo, and the GetSingleLightingZoneData and SetLightingZoneData pair read and write the
 * same value names. Port and fan layout is kept in a separate registry storage, and on Snowball
 * devices the model also receives events back from the background side. The constructor must build
 * the default zone list before the pipes are set up, because one device branch changes that list
 * in place.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using ILegacyProfileHandler = IXVEVO.Omen.Features.Services.Profiles.Common.Storage.ILegacyProfileHandler;
using LightingDeviceType = IXVEVO.Omen.ArticunoLightingModule.Enums.LightingDeviceType;

namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    /// <summary>
    /// Keeps per-zone chassis lighting settings in storage and tells the background lighting
    /// process when they change.
    /// </summary>
    public class ArticunoLightingControlModel : Core.Model.DataStructure.Modules.ArticunoLighting.SettingDataModel,  IArticunoLightingControlModel
    {
        /// <summary>
        /// Sends commands to the background lighting process; every device branch of
        /// InitializePipeAndStorage creates one.
        /// </summary>
        protected PipeClientV2 pipeclient;
        /// <summary>
        /// Receives events from the background process; it is created only for Snowball devices and
        /// stays null on all others.
        /// </summary>
        protected PipeServerV2 pipeserver;
        /// <summary>
        /// Profile storage for zone settings, easy-mode data and custom lighting, keyed by
        /// wake/sleep mode and zone or by a fixed key name.
        /// </summary>
        protected IStorage artiStorage;
        /// <summary>
        /// Registry storage for the fan layout on each port (Port1..Port6), shared with the
        /// background side, which the Snowball methods read and update.
        /// </summary>
        protected IStorage _globalStorage;
        /// <summary>
        /// Template zone data that GetSingleLightingZoneData clones before applying stored values,
        /// so the templates themselves are never changed by a read.
        /// </summary>
        protected List<LightingZoneData> defaultLightZoneDataList = new();

        /// <summary>
        /// Argb Gen2 fan device minimum port number
        /// </summary>
        protected virtual int Min_Port { get; } = 1;

        /// <summary>
        /// Argb Gen2 fan device maximum port number
        /// </summary>
        protected virtual int Max_Port { get; } = 6;

        /// <summary>
        /// Builds the default zones first, because the Noctali branch of InitializePipeAndStorage
        /// indexes the first element of that list.
        /// </summary>
        public ArticunoLightingControlModel()
        {
            defaultLightZoneDataList = GetLightingZoneData();
            InitializePipeAndStorage();
        }

        /// <summary>
        /// Overridable so a subclass can choose other storage or pipes; the base version picks pipe
        /// names by device type, each with the current process's session ID appended.
        /// </summary>
        protected virtual void
            InitializePipeAndStorage()
        {
            artiStorage = ProfileFactory.CreateProfileStorage("ArticunoLighting");
            _globalStorage =
                new RegistryStorage(
                    "SOFTWARE\\IXVEVO\\OMEN Ally\\SnowballLighting");
            // Each branch connects to its own background pipe; adding the session ID keeps
            // separate Windows sessions from sharing a pipe.
            switch (Core.Model.Device.Models.DeviceModel.DeviceType)
            {
                case Core.Model.Device.Models.DeviceEnums.DeviceType.Noctali:
                case Core.Model.Device.Models.DeviceEnums.DeviceType.NoctaliRMT:
                case Core.Model.Device.Models.DeviceEnums.DeviceType.TygerShark:
                case Core.Model.Device.Models.DeviceEnums.DeviceType.TygerSharkRMT:
                    pipeclient =
                        new PipeClientV2("IXVEVO.Omen.Background.NoctaliLightingBg" + Process.GetCurrentProcess().SessionId);

                    // On these devices the first default zone starts in Static mode with effect 0,
                    // and a clone of default effect 0 is placed in its EffectList under key 0.
                    var zoneData = 0;
                    var effectIndex = 0;
                    var effect = defaultLightZoneDataList[zoneData].DefaultEffectList[effectIndex].Clone();

                    defaultLightZoneDataList[zoneData].Mode = Core.Model.DataStructure.Enums.LightingMode.Static;
                    defaultLightZoneDataList[zoneData].Effect = effectIndex;

                    defaultLightZoneDataList[zoneData].EffectList.Add(effectIndex, effect);
                    break;
                // Snowball needs two-way traffic: a server to receive events through ReceiveMsg,
                // plus a client for outgoing commands.
                case Core.Model.Device.Models.DeviceEnums.DeviceType.Snowball:
                case Core.Model.Device.Models.DeviceEnums.DeviceType.SnowballRMT:
                    pipeserver =
                        new PipeServerV2(
                            "IXVEVO.Omen.Background.SnowballLighting" + Process.GetCurrentProcess().SessionId,
                            ReceiveMsg);
                    pipeserver.StartServer();
                    pipeclient =
                        new PipeClientV2(
                            "IXVEVO.Omen.Background.SnowballLightingBg" + Process.GetCurrentProcess().SessionId);
                    break;

                default:
                    pipeclient =
                        new PipeClientV2("IXVEVO.Omen.Background.ArticunoLightingBg" + Process.GetCurrentProcess().SessionId);
                    break;
            }
        }

        /// <summary>
        /// Saves only the brightness for the zone under its wake/sleep key (for example
        /// Sleep\Logo), then tells the background process to reload that mode.
        /// </summary>
        public void SetLEDBrightness(LightingZoneData data, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
        {
            var zone = Path.Combine(wakeSleepMode.ToString(), data.Zone.ToString());
            artiStorage.SetValue(zone,
                nameof(LightingZoneData.Brightness), (int)data.Brightness);
            SendPipeToBg(wakeSleepMode);
        }

        /// <summary>
        /// Builds a zone's settings in layers: a clone of the default template, then sleep-mode
        /// defaults, then any values saved in storage, which override both.
        /// </summary>
        private LightingZoneData GetSingleLightingZoneData(
            LightingZone zone,
            WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
        {
            var data = defaultLightZoneDataList.Find(x => x.Zone == zone).Clone();

            // Sleep defaults: the Logo shows effect 0 as an animation with a single white custom
            // color, and every other zone is turned off and shown gray.
            if (wakeSleepMode == WakeSleepMode.Sleep)
            {
                if (data.Zone == LightingZone.Logo)
                {
                    data.Mode = Core.Model.DataStructure.Enums.LightingMode.Animation;
                    data.Effect = 0;
                    var info = data.DefaultEffectList.First(i => i.Effect == 0);
                    info.Theme = Core.Model.DataStructure.Enums.CommonAnimationTheme.Custom;
                    info.SchemeTheme = Core.Model.DataStructure.Enums.CommonAnimationTheme.Custom;
                    info.CustomColors = new List<SolidColorBrush> { Brushes.White };
                }
                else
                {
                    data.Color = data.DefaultColor = Brushes.Gray;
                    data.Mode = Core.Model.DataStructure.Enums.LightingMode.Off;
                }
            }

            // Any failure while reading storage is logged, and the data filled in so far is
            // returned, so callers may receive partially loaded settings.
            try
            {
                var zoneKey = Path.Combine(wakeSleepMode.ToString(), data.Zone.ToString());

                var mode = artiStorage.GetValue(zoneKey, nameof(LightingZoneData.Mode));
                if (mode != null) data.Mode = (Core.Model.DataStructure.Enums.LightingMode)mode;

                // The Install flag is worked out from hardware only when no saved value exists;
                // once SetLightingZoneData has stored it, the saved value wins.
                var install = artiStorage.GetValue(zoneKey, "Install");
                if (install == null)
                {
                    // Zones not named here keep the IsInstall value from the template. For
                    // example, a CpuFan on a liquid-cooler system with an LCD CPU cap resolves to
                    // false.
                    switch (data.Zone)
                    {
                        case LightingZone.Logo:
                        case LightingZone.InternalBar:
                            data.IsInstall = true;
                            break;
                        case LightingZone.FrontFan:
                            data.IsInstall = Core.Model.Device.Models.ArticunoLightingHelper.IsARGBDevice
                                ? Core.Model.Device.Models.ArticunoLightingHelper.IsRGB
                                : Core.Model.Device.Models.OrisaLightingHelper.IsSupportFrontFan;
                            break;
                        case LightingZone.CpuFan:
                            data.IsInstall = (Core.Model.Device.Models.OrisaLightingHelper.IsSupportCPUFan ||
                                              Core.Model.Device.Models.OrisaLightingHelper.IsSupportLiquidCooler) &&
                                             !Core.Model.Device.Models.ArticunoLightingHelper.IsLcdCpuCap;
                            break;
                        case LightingZone.ARGB_1:
                        case LightingZone.ARGB_2:
                            data.IsInstall = Core.Model.Device.Models.ArticunoLightingHelper.IsTwoFansARGB ||
                                             Core.Model.Device.Models.ArticunoLightingHelper.IsThreeFansARGB;
                            break;
                        case LightingZone.ARGB_3:
                            data.IsInstall = Core.Model.Device.Models.ArticunoLightingHelper.IsThreeFansARGB;
                            break;
                    }

                    // On chassis-lighting systems every zone counts as installed, whatever the
                    // hardware checks above returned.
                    if (Core.Model.Device.Models.DeviceModel.IsArticunoChassisLighting)
                    {
                        data.IsInstall = true;
                    }
                }
                else
                    data.IsInstall = Convert.ToBoolean(install);

                var brightness =
                    artiStorage.GetValue(zoneKey, nameof(LightingZoneData.Brightness));
                if (brightness != null) data.Brightness = (Core.Model.DataStructure.Enums.LEDBrightnessLevel)brightness;

                // The color is stored as text written by SetLightingZoneData and turned back into
                // a brush by the shared converter.
                var color = artiStorage.GetValue(zoneKey,
                    Core.Model.DataStructure.Modules.ArticunoLighting.Const.RegistryConst.StaticColor);
                if (color != null)
                    data.Color = (SolidColorBrush)Core.UI.Common.Converter.KBAdvColorConverter.conv
                        .ConvertFromString(color as string);

                var effect = artiStorage.GetValue(zoneKey,
                    nameof(LightingZoneData.Effect));
                if (effect != null) data.Effect = (int)effect;

                // Each subkey under the zone key is named after an AnimationEffect, for example
                // Sleep\Logo\Wave. A name that is not a member of the enum makes Enum.Parse throw,
                // which the outer catch logs.
                var animationKeys = artiStorage.GetSubKeyNames(zoneKey);
                foreach (var animationKey in animationKeys)
                {
                    var animationEffect = (AnimationEffect)Enum.Parse(typeof(AnimationEffect), animationKey);
                    // This indexes DefaultEffectList by the enum's numeric value, so it relies on
                    // that list being ordered by effect number.
                    var animationData = data.DefaultEffectList[(int)animationEffect].Clone();

                    var animationZoneKey = Path.Combine(zoneKey, animationKey);
                    switch (animationEffect)
                    {
                        case AnimationEffect.AudioPulse:
                            var audioPulseMode =
                                artiStorage.GetValue(animationZoneKey, nameof(animationData.AudioPulseMode));
                            if (audioPulseMode != null)
                                animationData.AudioPulseMode = (Core.Model.DataStructure.Enums.AudioPulse)audioPulseMode;
                            break;
                        case AnimationEffect.SystemVitals:
                            var systemVitals =
                                artiStorage.GetValue(animationZoneKey, nameof(animationData.SystemVitalsMode));
                            if (systemVitals != null)
                                animationData.SystemVitalsMode =
                                    (Core.Model.DataStructure.Enums.SystemVitals)systemVitals;
                            var systemVitalsPreset = artiStorage.GetValue(animationZoneKey,
                                nameof(animationData.SystemVitalsPresetMode));
                            if (systemVitalsPreset != null)
                                animationData.SystemVitalsPresetMode =
                                    (Core.Model.DataStructure.Enums.SystemVitalsPreset)systemVitalsPreset;
                            break;
                        case AnimationEffect.Breathing:
                        case AnimationEffect.Blinking:
                        case AnimationEffect.Wave:
                        case AnimationEffect.Spiral:
                        case AnimationEffect.ColorCycle:
                            var preShemeTheme =
                                artiStorage.GetValue(animationZoneKey, nameof(animationData.SchemeTheme));
                            if (preShemeTheme != null)
                                animationData.SchemeTheme =
                                    (Core.Model.DataStructure.Enums.CommonAnimationTheme)preShemeTheme;

                            var animationTheme =
                                artiStorage.GetValue(animationZoneKey, nameof(animationData.Theme));
                            if (animationTheme != null)
                                animationData.Theme = (Core.Model.DataStructure.Enums.CommonAnimationTheme)animationTheme;
                            var speedLevel = artiStorage.GetValue(animationZoneKey,
                                nameof(animationData.Speed));
                            if (speedLevel != null)
                                animationData.Speed = (Core.Model.DataStructure.Enums.LedRunSpeed)speedLevel;
                            var direction = artiStorage.GetValue(animationZoneKey,
                                nameof(animationData.Direction));
                            if (direction != null)
                                animationData.Direction = (Core.Model.DataStructure.Enums.LedDirections)direction;
                            break;
                    }

                    // Custom colors are stored as a JSON list of brushes and apply to every effect
                    // type, not just those in the switch above.
                    if (artiStorage.IsExist(animationZoneKey, nameof(animationData.CustomColors)))
                    {
                        var customColors =
                            artiStorage.GetValue(animationZoneKey, nameof(animationData.CustomColors));
                        if (customColors != null)
                            animationData.CustomColors =
                                JsonConvert.DeserializeObject<List<SolidColorBrush>>(customColors as string);
                    }

                    // The entry is keyed by the clone's Effect, so each saved animation subkey
                    // replaces or adds one entry in the zone's EffectList.
                    data.EffectList[animationData.Effect] = animationData;
                }

                // With no saved animations, this makes sure the current effect still has an entry,
                // so SetLightingZoneData can look it up later.
                if (data.EffectList.Count == 0)
                {
                    data.EffectList.Add(data.Effect, data.DefaultEffectList[data.Effect].Clone());
                }

            }
            catch (Exception ex)
            {
                this.LogError($"ArticunoLightingModel GetSingleLightingZoneData(Zone = {data.Zone.ToString()}), message: {ex.ToString()}");
            }

            return data;
        }

        /// <summary>
        /// Picks the zones that apply to the current device and lighting type, then loads each
        /// zone's saved settings for the given wake/sleep mode.
        /// </summary>
        public Dictionary<LightingZone, LightingZoneData> GetLightingDataSet(Core.Model.DataStructure.Enums.LightingType type, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
        {
            var dataSet = new Dictionary<LightingZone, LightingZoneData>();
            var includeZone = new List<LightingZone>();

            // The chassis-lighting flag takes precedence over the device type. Device types not
            // listed below give an empty dictionary.
            if (Core.Model.Device.Models.DeviceModel.IsArticunoChassisLighting)
            {
                AddArticunoLightingZone(type, ref includeZone);
            }
            else
            {
                switch (Core.Model.Device.Models.DeviceModel.DeviceType)
                {
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.Oriole:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.OrioleRMT:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.Snowball:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.SnowballRMT:
                        AddArticunoLightingZone(type, ref includeZone);
                        break;
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.PericoSH:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.PericoSV:
                        if (type == Core.Model.DataStructure.Enums.LightingType.Chassis)
                        {
                            includeZone.Add(LightingZone.Logo);
                            includeZone.Add(LightingZone.CpuFan);
                        }

                        break;
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.Noctali:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.NoctaliRMT:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.TygerShark:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.TygerSharkRMT:
                        if (type == Core.Model.DataStructure.Enums.LightingType.Chassis)
                        {
                            includeZone.Add(LightingZone.Logo);
                        }

                        break;
                    // These device types add all four zones for any lighting type; for example, a
                    // Reaper asked for CustomARGB still gets Logo, InternalBar, FrontFan and
                    // CpuFan.
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.Reaper:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.ReaperRMT:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.RSaolaSH:
                    case Core.Model.Device.Models.DeviceEnums.DeviceType.RSaolaSV:
                        includeZone.Add(LightingZone.Logo);
                        includeZone.Add(LightingZone.InternalBar);
                        includeZone.Add(LightingZone.FrontFan);
                        includeZone.Add(LightingZone.CpuFan);
                        break;
                    default:
                        break;
                }
            }

            foreach (var zone in includeZone)
            {
                dataSet.Add(zone, GetSingleLightingZoneData(zone, wakeSleepMode));
            }

            return dataSet;
        }

        /// <summary>
        /// Adds the zones for one lighting type to the caller's list: chassis adds Logo and
        /// InternalBar, custom RGB adds the two fan zones, custom ARGB adds the three ARGB zones,
        /// and any other type adds nothing.
        /// </summary>
        private void AddArticunoLightingZone(Core.Model.DataStructure.Enums.LightingType lighting, ref List<LightingZone> includeZone)
        {
            switch (lighting)
            {
                case Core.Model.DataStructure.Enums.LightingType.Chassis:
                    includeZone.Add(LightingZone.Logo);
                    includeZone.Add(LightingZone.InternalBar);
                    break;
                case Core.Model.DataStructure.Enums.LightingType.CustomRGB:
                    includeZone.Add(LightingZone.CpuFan);
                    includeZone.Add(LightingZone.FrontFan);
                    break;
                case Core.Model.DataStructure.Enums.LightingType.CustomARGB:
                    includeZone.Add(LightingZone.ARGB_1);
                    includeZone.Add(LightingZone.ARGB_2);
                    includeZone.Add(LightingZone.ARGB_3);
                    break;
            }
        }

        /// <summary>
        /// Saves each zone's mode and Install flag, plus only the values its mode needs. Values
        /// from an earlier mode are left in storage, so they reappear if that mode is chosen again.
        /// </summary>
        public void SetLightingZoneData(List<LightingZoneData> dataList, WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
        {
            foreach (var lightingZoneData in dataList)
            {
                var zoneKey = Path.Combine(wakeSleepMode.ToString(), lightingZoneData.Zone.ToString());
                artiStorage.SetValue(zoneKey, nameof(LightingZoneData.Mode),
                    (int)lightingZoneData.Mode);
                artiStorage.SetValue(zoneKey, "Install",
                    lightingZoneData.IsInstall);
                // Off writes nothing more; the stored Mode alone turns the zone off the next time
                // it is read.
                switch (lightingZoneData.Mode)
                {
                    case Core.Model.DataStructure.Enums.LightingMode.Static:
                        artiStorage.SetValue(zoneKey, Core.Model.DataStructure.Modules.ArticunoLighting.Const.RegistryConst.StaticColor,
                            lightingZoneData.Color.ToString()!);
                        this.LogInfo(
                            $"SetLightingZoneData Zone = {lightingZoneData.Zone}, Mode = {Core.Model.DataStructure.Enums.LightingMode.Static}, Color: R = {lightingZoneData.Color.Color.R}, G = {lightingZoneData.Color.Color.G}, B = {lightingZoneData.Color.Color.B}");
                        break;
                    case Core.Model.DataStructure.Enums.LightingMode.Animation:
                    {
                        artiStorage.SetValue(zoneKey, nameof(LightingZoneData.Effect),
                            lightingZoneData.Effect);
                        // The current effect must already be in EffectList, or this lookup throws.
                        // GetSingleLightingZoneData makes sure one entry exists.
                        var effect = lightingZoneData.EffectList[lightingZoneData.Effect];
                        // The subkey is the effect's enum name, the same key that
                        // GetSingleLightingZoneData parses back into an AnimationEffect.
                        var animationZoneKey = Path.Combine(zoneKey, ((AnimationEffect)effect.Effect).ToString());
                        switch ((AnimationEffect)effect.Effect)
                        {
                            case AnimationEffect.Breathing:
                            case AnimationEffect.Blinking:
                            case AnimationEffect.Wave:
                            case AnimationEffect.Spiral:
                            case AnimationEffect.ColorCycle:
                                // SchemeTheme is nullable and is written only when set, so an
                                // earlier stored value remains when it is null.
                                if (effect.SchemeTheme.HasValue)
                                    artiStorage.SetValue(animationZoneKey, nameof(effect.SchemeTheme),
                                        (int)effect.SchemeTheme.Value);
                                artiStorage.SetValue(animationZoneKey, nameof(effect.Theme), (int)effect.Theme);
                                artiStorage.SetValue(animationZoneKey, nameof(effect.Speed), (int)effect.Speed);
                                artiStorage.SetValue(animationZoneKey, nameof(effect.Direction),
                                    (int)effect.Direction);
                                break;
                            case AnimationEffect.AudioPulse:
                                artiStorage.SetValue(animationZoneKey, nameof(effect.AudioPulseMode),
                                    (int)effect.AudioPulseMode);
                                break;
                            case AnimationEffect.SystemVitals:
                                artiStorage.SetValue(animationZoneKey, nameof(effect.SystemVitalsMode),
                                    (int)effect.SystemVitalsMode);
                                artiStorage.SetValue(animationZoneKey, nameof(effect.SystemVitalsPresetMode),
                                    (int)effect.SystemVitalsPresetMode);
                                break;
                        }

                        if (effect.CustomColors != null)
                        {
                            var colorsString = JsonConvert.SerializeObject(effect.CustomColors);
                            artiStorage.SetValue(animationZoneKey, nameof(effect.CustomColors),
                                colorsString);
                        }

                        this.LogInfo(
                            $"SetLightingZoneData Zone = {lightingZoneData.Zone}, Mode = {Core.Model.DataStructure.Enums.LightingMode.Animation}, Theme = {effect!.Theme}");
                        break;
                    }
                    case Core.Model.DataStructure.Enums.LightingMode.Off:
                        break;
                }
            }

            // One notification is sent after all zones are written, so the background process
            // reloads the whole set once.
            SendPipeToBg(wakeSleepMode);
        }

        /// <summary>
        /// Sends a reload request for the given mode without waiting: FuncType holds the wake/sleep
        /// mode and the parameter holds the device type, both as integers.
        /// </summary>
        private void SendPipeToBg(WakeSleepMode wakeSleepMode = WakeSleepMode.Wake)
        {
            _ = Task.Run(async () =>
            {
                var msgData = new PerseusRevMsg
                {
                    FuncType = (int)wakeSleepMode,
                    SendParameter = (int)Core.Model.Device.Models.DeviceModel.DeviceType
                };

                await pipeclient.SendMsgAsync(msgData);
            });
        }

        #region Snowball

        /// <summary>
        /// Reads the devices on one port from the registry. A port with fewer than three stored
        /// values is treated as empty. For example, FanCount 2 reads ZoneNumber0/1, LedCount0/1,
        /// DeviceType0/1 and Rotate0/1.
        /// </summary>
        public List<LightingDeviceDataContext> GetPortDevice(int portNumber)
        {
            var port = string.Format("Port{0}", portNumber);

            if (_globalStorage.GetValueNames(port).Length < 3)
            {
                this.LogInfo("GetPortDevice " + port + " no device connected");
                return new List<LightingDeviceDataContext>();
            }

            var result = new List<LightingDeviceDataContext>();
            // FanCount is converted to a byte, so the loop covers indexes 0 to FanCount-1. A
            // missing per-index value converts to 0, because Convert.ToInt32 turns null into 0.
            var fanCount = Convert.ToByte(_globalStorage.GetValue(port, "FanCount"));
            for (byte i = 0; i < fanCount; i++)
            {

                var zoneNumber = string.Format("ZoneNumber{0}", i);
                var ledCount = string.Format("LedCount{0}", i);
                var deviceType = string.Format("DeviceType{0}", i);
                var rotate = string.Format("Rotate{0}", i);
                var id = Convert.ToInt32(_globalStorage.GetValue(port, zoneNumber));
                var ledNumber = Convert.ToInt32(_globalStorage.GetValue(port, ledCount));
                var type = Convert.ToInt32(_globalStorage.GetValue(port, deviceType));
                var rotation = Convert.ToInt32(_globalStorage.GetValue(port, rotate));
                var deviceData = new LightingDeviceDataContext(portNumber, id, ledNumber, rotation, (LightingDeviceType)type);
                result.Add(deviceData);
                this.LogInfo(string.Format("GetLocalDeviceConfig {0} index = {1}, zone number = {2}, LED number = {3}", port, i, deviceData.DeviceID, deviceData.LEDNumber));
            }
            return result;
        }

        /// <summary>
        /// The top-level FanCount acts only as a gate: when it is missing or zero, no ports are
        /// scanned. Otherwise ports Min_Port to Max_Port are read in order and their devices are
        /// joined into one list.
        /// </summary>
        public List<LightingDeviceDataContext> GetArgbGen2Device()
        {
            var result = new List<LightingDeviceDataContext>();
            var totalFan = 0;
            if (_globalStorage.IsExist("FanCount"))
            {
                totalFan = Convert.ToInt32(_globalStorage.GetValue("FanCount"));
            }

            if (totalFan != 0)
            {
                for (var portNumber = Min_Port; portNumber <= Max_Port; portNumber++)
                {
                    result.AddRange(GetPortDevice(portNumber));
                }
            }
            else
            {
                this.LogInfo("GetArgbGen2Device No fan found");
            }

            return result;
        }

        /// <summary>
        /// Finds the index N whose ZoneNumberN value equals the device ID, then stores the type as
        /// DeviceTypeN. If no index matches, N stays 0 and DeviceType0 is written.
        /// </summary>
        public void SetDeviceType(SnowballDeviceConfigData data)
        {
            try
            {
                var port = string.Format("Port{0}", data.PortNumber);
                var keyList = _globalStorage.GetValueNames(port).ToList().FindAll(i => i.Contains("ZoneNumber"));
                var zoneNumber = 0;
                foreach (var key in keyList)
                {
                    if (Convert.ToInt32(_globalStorage.GetValue(port, key)) == data.DeviceID)
                    {
                        // Trim removes the letters of ZoneNumber from both ends, leaving the
                        // digits, so ZoneNumber3 becomes 3.
                        zoneNumber = Convert.ToInt32(key.Trim("ZoneNumber".ToCharArray()));
                        break;
                    }
                }
                var deviceType = string.Format("DeviceType{0}", zoneNumber);
                _globalStorage.SetValue(port, deviceType, data.DeviceType);
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("Port: {0}, DeviceID: {1}, DeviceType: {2}. Error: {3}", data.PortNumber, data.DeviceID, data.DeviceType, ex.Message));
            }
            // The command is sent even when the storage update above failed and was logged; the
            // payload carries only the ID, port and type.
            SendSnowballCommand(SnowballEvent.SetDeviceType, JsonConvert.SerializeObject(new SnowballDeviceConfigData() { DeviceID = data.DeviceID, PortNumber = data.PortNumber, DeviceType = data.DeviceType }));
        }

        /// <summary>
        /// Runs on a worker thread. Non-direct modes are saved as JSON under EasyMode, while
        /// DirectMode is only announced to the background process and never saved.
        /// </summary>
        public void SetSnowballLighting(SnowballLightingData lightingData)
        {
            Task.Run(() =>
            {
                if (lightingData.LightingMode != ArgbGen2ChassisLightingMode.DirectMode)
                {
                    var key = "EasyMode";
                    var subKey = JsonConvert.SerializeObject(lightingData);
                    artiStorage.SetValue(key, "LightingData", subKey);
                }


                SendSnowballCommand(SnowballEvent.SetEasyModeLighting, null);
            });
        }

        /// <summary>
        /// Saves each device's data as JSON under CustomLighting\&lt;device ID&gt;, the layout that
        /// GetSnowballCustomLighting reads back. Passing false for sendCommand saves without
        /// notifying the background process.
        /// </summary>
        public void SetSnowballCustomLighting(Dictionary<int, SnowballLightingData> lightingDatas, bool sendCommand = true)
        {
            var key = "CustomLighting";
            Task.Run(() =>
            {
                foreach (var lightingData in lightingDatas?.ToList())
                {
                    var parent = Path.Combine(key, lightingData.Key.ToString());
                    var subKey = JsonConvert.SerializeObject(lightingData.Value);
                    artiStorage.SetValue(parent, "LightingData", subKey);
                }
                if (sendCommand)
                {
                    SendSnowballCommand(SnowballEvent.SetCustomLighting, null);
                }
            });
        }

        /// <summary>
        /// Settings: JSON nulls leave the new object's existing values in place, unknown members
        /// are skipped, and collections are replaced instead of added to.
        /// </summary>
        protected T DeserializeData<T>(string jsonString)
        {
            var jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };

            return JsonConvert.DeserializeObject<T>(jsonString, jsonSettings);
        }

        /// <summary>
        /// Returns the stored data for keyName, or a fresh default, which on Arcane hardware is a
        /// slow color cycle. keyName may be a nested path such as CustomLighting\5.
        /// </summary>
        public virtual SnowballLightingData GetSnowballLightingData(string keyName = "EasyMode")
        {
            var isArcane = Core.Model.Device.Models.SnowballLightingHelper.IsArcane;
            var subKeyData = new SnowballLightingData(isArcane);
            if (isArcane)
            {
                subKeyData.LightingMode = ArgbGen2ChassisLightingMode.COLOR_CYCLE;
                subKeyData.Speed = Core.Model.DataStructure.Enums.LedRunSpeed.Slow;
            }
            var subkey = artiStorage.GetValue(keyName, "LightingData");

            // Stored data replaces the default object completely; the Arcane defaults set above
            // affect only the case where nothing is stored.
            if (subkey != null)
            {
                subKeyData = DeserializeData<SnowballLightingData>(subkey.ToString());
            }
            return subKeyData;
        }

        /// <summary>
        /// Returns stored per-device custom lighting only when it still matches the connected
        /// devices: same count and every device ID present as a subkey. In every other case it
        /// returns defaults, which also deletes the stored data.
        /// </summary>
        public virtual Dictionary<int, SnowballLightingData> GetSnowballCustomLighting(bool getDefaultData = false)
        {
            var data = new Dictionary<int, SnowballLightingData>();
            var key = "CustomLighting";
            var subKeyNames = artiStorage.GetSubKeyNames(key);
            // The single | evaluates both sides, which does not change the result here: no stored
            // devices, or an explicit request, means defaults.
            if (subKeyNames.Length == 0 | getDefaultData)
            {
                return GetDefaultCustomLighting();
            }

            var devices = GetArgbGen2Device();
            if (devices.Count != subKeyNames.Length)
            {
                this.LogInfo("Device count changed. Return default settings", nameof(GetSnowballCustomLighting));
                return GetDefaultCustomLighting();
            }

            foreach (var device in devices)
            {
                if (!subKeyNames.Contains(device.DeviceID.ToString()))
                {
                    this.LogInfo("Device id changed. Return default settings", nameof(GetSnowballCustomLighting));
                    return GetDefaultCustomLighting();
                }
            }

            // Subkey names are device IDs, so with devices 1 and 2 this loads CustomLighting\1 and
            // CustomLighting\2 into keys 1 and 2.
            foreach (var item in subKeyNames)
            {
                var subKeyData = Path.Combine(key, item);
                data.Add(Int32.Parse(item), GetSnowballLightingData(subKeyData));
            }

            return data;
        }

        /// <summary>
        /// Builds one default entry per connected device, keyed by DeviceID (Dictionary.Add throws
        /// if two devices report the same ID), then deletes the stored custom lighting so old
        /// entries cannot come back.
        /// </summary>
        protected virtual Dictionary<int, SnowballLightingData> GetDefaultCustomLighting()
        {
            var devices = GetArgbGen2Device().ToList();
            var data = new Dictionary<int, SnowballLightingData>();
            var isArcane = Core.Model.Device.Models.SnowballLightingHelper.IsArcane;
            foreach (var item in devices)
            {
                var subKeyData = new SnowballLightingData(isArcane);
                if (isArcane)
                {
                    subKeyData.LightingMode = ArgbGen2ChassisLightingMode.COLOR_CYCLE;
                    subKeyData.Speed = Core.Model.DataStructure.Enums.LedRunSpeed.Slow;
                }
                data.Add(item.DeviceID, subKeyData);
            }
            ResetCustomLightingData();
            return data;
        }

        /// <summary>
        /// With no stored value, easy mode counts as on.
        /// </summary>
        public bool IsEasyMode()
        {
            var value = artiStorage.GetValue("IsEasyMode");
            if (value == null)
            {
                return true;
            }
            return Convert.ToBoolean(value);
        }

        public void SetEasyMode(bool value)
        {
            artiStorage.SetValue("IsEasyMode", value);
        }

        /// <summary>
        /// Port 0 means scan every port; any other value scans only that port.
        /// </summary>
        public void ScanLightingDevice(int port = 0)
        {
            if (port == 0)
            {
                SendSnowballCommand(SnowballEvent.ScanDevice, null);
            }
            else
            {
                SendSnowballCommand(SnowballEvent.ScanPortDevice, port);
            }
        }

        public void DeleteLightingDevice(int port)
        {
            SendSnowballCommand(SnowballEvent.DeleteLegacyDevice, port);
        }

        public void ResetCustomLightingData()
        {
            artiStorage.DeleteSubKey("CustomLighting");
        }

        /// <summary>
        /// Replaces everything stored for the port with a single legacy fan. Its zone number is set
        /// to the port number, so the device ID equals the port. The per-port FanCount is 1, and
        /// with four values written the port passes GetPortDevice's three-value check.
        /// </summary>
        public void AddLegacyDevice(SnowballDeviceConfigData deviceData)
        {
            var portKey = string.Format("Port{0}", deviceData.PortNumber);
            _globalStorage.DeleteSubKey(portKey);

            var deviceIndex = 0;
            var zoneNumberKey = string.Format("ZoneNumber{0}", deviceIndex);
            var ledCountKey = string.Format("LedCount{0}", deviceIndex);
            var deviceTypeKey = string.Format("DeviceType{0}", deviceIndex);
            var totalFanKey = "FanCount";

            _globalStorage.SetValue(portKey, zoneNumberKey, deviceData.PortNumber);
            _globalStorage.SetValue(portKey, ledCountKey, deviceData.LEDNumber);
            _globalStorage.SetValue(portKey, deviceTypeKey, (int)LightingDeviceType.Legacy_Fan);
            _globalStorage.SetValue(portKey, totalFanKey, deviceIndex + 1);
            SendSnowballCommand(SnowballEvent.AddLegacyDevice, deviceData.PortNumber);
        }

        /// <summary>
        /// Waits on a worker thread for the background pipe server, checking once a second up to
        /// 100 times, which is roughly 100 seconds. The message is then sent whether or not the
        /// server appeared.
        /// </summary>
        public void SendSnowballCommand(SnowballEvent command, object parameter)
        {
            var retry = 100;
            Task.Run(async () =>
            {
                var msgData = new PerseusRevMsg
                {
                    FuncType = (int)command,
                    SendParameter = parameter
                };
                while (!pipeclient.IsServerExist() && retry > 0)
                {
                    retry--;
                    await Task.Delay(1000);
                    this.LogInfo($"Command: {command}, retry no {retry}");
                }
                await pipeclient.SendMsgAsync(msgData);
            });
        }

        public void IdentifyDevice(int deviceId)
        {
            SendSnowballCommand(SnowballEvent.IdentifyDevice, deviceId);
        }

        /// <summary>
        /// Uses the same ZoneNumber lookup as SetDeviceType to write RotateN, falling back to index
        /// 0 when no ID matches. The command payload carries only the ID and rotation.
        /// </summary>
        public void SetRotate(SnowballDeviceConfigData data)
        {
            try
            {
                var port = string.Format("Port{0}", data.PortNumber);
                var keyList = _globalStorage.GetValueNames(port).ToList().FindAll(i => i.Contains("ZoneNumber"));
                var zoneNumber = 0;
                foreach (var key in keyList)
                {
                    if (Convert.ToInt32(_globalStorage.GetValue(port, key)) == data.DeviceID)
                    {
                        zoneNumber = Convert.ToInt32(key.Trim("ZoneNumber".ToCharArray()));
                        break;
                    }
                }
                var rotate = string.Format("Rotate{0}", zoneNumber);
                _globalStorage.SetValue(port, rotate, data.Rotate);
            }
            catch (Exception ex)
            {
                this.LogError(string.Format("Port: {0}, DeviceID: {1}, Rotate: {2}. Error: {3}", data.PortNumber, data.DeviceID, data.Rotate, ex.Message));
            }
            SendSnowballCommand(SnowballEvent.SetRotate, JsonConvert.SerializeObject(new SnowballDeviceConfigData() { DeviceID = data.DeviceID, Rotate = data.Rotate }));
        }

        /// <summary>
        /// Callback for the Snowball pipe server. It turns incoming commands into published events,
        /// and any command not listed here is logged and ignored.
        /// </summary>
        protected void ReceiveMsg(object Msg)
        {
            var msgContent = (Msg as PerseusRevMsg);
            var command = (SnowballEvent)msgContent.FuncType;
            this.LogInfo(string.Format("Command: {0}", command));
            switch (command)
            {
                // When the background side echoes back scan or delete commands, listeners are
                // asked to show a waiting state.
                case SnowballEvent.ScanDevice:
                case SnowballEvent.ScanPortDevice:
                case SnowballEvent.DeleteLegacyDevice:
                    SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(new SnowballDeviceConfigData { SnowballEvent = SnowballEvent.ShowWaiting });
                    break;
                case SnowballEvent.DeviceConfigGeneric:
                    // This message carries a JSON list of integer pairs, which is passed on to
                    // subscribers unchanged.
                    var data = JsonConvert.DeserializeObject<List<Tuple<int, int>>>((msgContent.SendParameter).ToString()!);
                    SnowballLightingDataEvent<List<Tuple<int,int>>>.Instance.Publish(data);
                    break;
                case SnowballEvent.LightingDeviceAdded:
                case SnowballEvent.LightingDeviceRemoved:
                    // For added or removed devices, the parameter is the device ID, which is
                    // published along with the event type.
                    var id = Convert.ToInt32(msgContent.SendParameter);
                    var device = new SnowballDeviceConfigData { SnowballEvent = command, DeviceID = id };
                    SnowballLightingDataEvent<SnowballDeviceConfigData>.Instance.Publish(device);
                    break;
            }
        }

        #endregion
    }
}
