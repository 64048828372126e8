using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TyphonChasisLightingSDK;

namespace IXVEVO.Omen.Background.ArticunoLightingBg;
public partial class ArticunoLightingControl
{
    /// <summary>
    /// Writes the stored settings of one wake/sleep state to every installed zone, in the way of
    /// the Orisa chassis control (203): each zone is switched off first, then its static colour or
    /// animation is sent; audio-pulse and system-vitals zones are handed to the worker threads
    /// after the handle is closed. The state is sent as the command's system-state byte, as the
    /// Tracer control (031) does.
    /// </summary>
    public async Task ResetLighting(bool onlyLogoLightsOn = false, WakeSleepMode mode = WakeSleepMode.Wake)
    {
        await CloseHandle();
        StopSystemVitalsThread();
        StopAudioPulseThread();

        // While the light studio owns the device only the own effects are stopped.
        if (_lightStudioHelper == null || _lightStudioHelper.IsLightStudioItem)
        {
            return;
        }

        var systemState = (byte)mode;
        var audioPulseLists = new List<Tuple<LightingZoneData, LightingAnimationData>>();
        var systemVitalLists = new List<Tuple<LightingZoneData, LightingAnimationData>>();
        var lightingZoneDatas = GetLightingZoneData(mode);
        await OpenHandle();
        foreach (var lightingZoneData in lightingZoneDatas)
        {
            if (!lightingZoneData.IsInstall)
            {
                continue;
            }

            bool setResult = false;
            try
            {
                var zoneIndex = GetZoneIndexCmd(lightingZoneData.Zone);
                await TyphonChasisLightingHelper.SetLightingOff(handleIndex, systemState, zoneIndex, (byte)0);

                if (onlyLogoLightsOn && lightingZoneData.Zone != LightingZone.Logo)
                {
                    continue;
                }

                switch (lightingZoneData.Mode)
                {
                    case LightingMode.Static:
                        {
                            var zoneColorList = new LedZoneColorInfo[zoneIndex];
                            for (int i = 0; i < zoneColorList.Length; i++)
                            {
                                zoneColorList[i].Red = lightingZoneData.Color.Color.R;
                                zoneColorList[i].Green = lightingZoneData.Color.Color.G;
                                zoneColorList[i].Blue = lightingZoneData.Color.Color.B;
                            }
                            setResult = await TyphonChasisLightingHelper.SetStaticColorMode(handleIndex, zoneColorList, (byte)lightingZoneData.Brightness, systemState, zoneIndex, (byte)0);
                            break;
                        }
                    case LightingMode.Animation:
                        {
                            var lightingAnimationData = lightingZoneData.EffectList.ContainsKey(lightingZoneData.Effect)
                                ? lightingZoneData.EffectList[lightingZoneData.Effect]
                                : lightingZoneData.DefaultEffectList[lightingZoneData.Effect];
                            // Themes reach the MCU by name, as in the Orisa control.
                            var mcuThemeCmd = (McuThemeCmd)Enum.Parse(typeof(McuThemeCmd), lightingAnimationData.Theme.ToString());
                            var speedCmd = (byte)(lightingAnimationData.Speed + 1);

                            LedZoneColorInfo[,] colorArray;
                            if (lightingAnimationData.Theme == CommonAnimationTheme.Custom && lightingAnimationData.CustomColors != null)
                            {
                                var zoneColumnNumber = zoneIndex - 1;
                                colorArray = new LedZoneColorInfo[lightingAnimationData.CustomColors.Count, TotalZoneCount];
                                for (var index = 0; index < lightingAnimationData.CustomColors.Count; index++)
                                {
                                    colorArray[index, zoneColumnNumber].Red = lightingAnimationData.CustomColors[index].Color.R;
                                    colorArray[index, zoneColumnNumber].Green = lightingAnimationData.CustomColors[index].Color.G;
                                    colorArray[index, zoneColumnNumber].Blue = lightingAnimationData.CustomColors[index].Color.B;
                                }
                            }
                            else
                            {
                                colorArray = new LedZoneColorInfo[1, TotalZoneCount];
                            }

                            // Direction counted from clockwise, as the ARGB fan control (099) sends it.
                            var directionCmd = (byte)(lightingAnimationData.Direction - LedDirections.DIRECTION_CLOCKWISE);
                            var brightness = (byte)lightingZoneData.Brightness;
                            switch ((AnimationEffect)lightingZoneData.Effect)
                            {
                                case AnimationEffect.Breathing:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationBreathingMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, (byte)0);
                                    break;
                                case AnimationEffect.ColorCycle:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationColorCycleMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, (byte)0);
                                    break;
                                case AnimationEffect.Blinking:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationBlinkingMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, (byte)0);
                                    break;
                                case AnimationEffect.Wave:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationWaveMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, directionCmd);
                                    break;
                                case AnimationEffect.Spiral:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationSpiralMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, directionCmd);
                                    break;
                                case AnimationEffect.VALVARA:
                                    setResult = await TyphonChasisLightingHelper.SetAnimationOmenMode(handleIndex, zoneIndex, speedCmd, colorArray, brightness, (byte)mcuThemeCmd, systemState, directionCmd);
                                    break;
                                case AnimationEffect.AudioPulse:
                                    audioPulseLists.Add(Tuple.Create(lightingZoneData, lightingAnimationData));
                                    setResult = true;
                                    break;
                                case AnimationEffect.SystemVitals:
                                    systemVitalLists.Add(Tuple.Create(lightingZoneData, lightingAnimationData));
                                    setResult = true;
                                    break;
                            }
                            break;
                        }
                    case LightingMode.Off:
                        setResult = await TyphonChasisLightingHelper.SetLightingOff(handleIndex, systemState, zoneIndex, (byte)0);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"ArticunoLightingControl ResetLighting(Zone: {lightingZoneData.Zone}, Mode: {lightingZoneData.Mode}): {ex}");
            }

            if (!setResult)
            {
                this.LogWarn($"ArticunoLightingControl ResetLighting Fail (Zone: {lightingZoneData.Zone}, Mode: {lightingZoneData.Mode})");
            }
        }
        await CloseHandle();

        if (audioPulseLists.Count != 0)
        {
            ResetAudioPulseForMultiZone(audioPulseLists);
        }
        if (systemVitalLists.Count != 0)
        {
            ResetSystemVitalForMultiZone(systemVitalLists);
        }
    }
}
