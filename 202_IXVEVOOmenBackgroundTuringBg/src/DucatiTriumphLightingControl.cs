/*
 * Drives lighting on the Ducati and Triumph boards by writing one I2C lighting record per change,
 * where the base class runs software tasks for most effects. Settings arrive through the inherited
 * parameterless RestartLighting or from Entry. This override turns the mode, theme colours and
 * speed into the record's LED mode, up to four colour slots, a speed byte and a monochrome byte.
 * Audio-pulse and system-vitals animations are still handed to the shared LightControl tasks.
 * Static colours reported through LightControl's OnStaticColor event are forwarded to the hardware
 * as well.
 */
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Background.TuringBg.NvApi;
using IXVEVO.Omen.Background.TuringBg.RegistryOperator;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;

namespace IXVEVO.Omen.Background.TuringBg
{
    public class DucatiTriumphLightingControl : TuringLightingControl
    {
        /// <summary>
        /// The base constructor runs first and already calls the inherited RestartLighting, which
        /// reaches this class's override, so the saved setting is written before the handler below
        /// is subscribed.
        /// </summary>
        public DucatiTriumphLightingControl()
        {
            NvApiWrapper.LightControl.OnStaticColor += LightControl_OnStaticColor;
        }

        /// <summary>
        /// Writes one colour to slot 0 in the same LED mode the Static case below uses. Brightness
        /// is multiplied by 2.55 and the byte cast drops the fraction, so 50 becomes 127.
        /// </summary>
        private void LightControl_OnStaticColor(System.Windows.Media.Color color, byte brightness)
        {
            try
            {
                // The fully qualified name is needed because the imported NvApi namespace has its
                // own NvApiWrapper, the one whose LightControl is used elsewhere in this class.
                IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.SetNvidiaI2CLighting(new Rtxi2CLightingData
                {
                    LedMode = (Byte)0x04,
                    Brightness = (Byte)(brightness * 2.55),
                    Speed = (Byte)0x00,
                    Monochrome = (Byte)0x00,
                    LedEnable0 = (Byte)0x01,
                    Red0 = color.R,
                    Green0 = color.G,
                    Blue0 = color.B
                });
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so a failed write does not propagate
                // into whoever raised the event.
                this.LogError("DucatiTriumphLightingControl.LightControl_OnStaticColor : " + e.ToString());
            }
        }

        /// <summary>
        /// Builds a complete Rtxi2CLightingData record from the mode and writes it in a single call
        /// at the end. Fields a branch does not set keep the values of the new instance. Exceptions
        /// are logged rather than thrown, so callers such as Entry's power handlers keep running.
        /// </summary>
        public override void RestartLighting(TuringLightingModeEnum mode, System.Windows.Media.SolidColorBrush staticColor, TuringLightingAnimationInfo animationData)
        {
            try
            {
                // Stops any LightControl task started earlier, such as an audio-pulse or
                // system-vitals task, before the new record or task takes over.
                NvApiWrapper.LightControl.CancelLightingTask();
                Rtxi2CLightingData data = new Rtxi2CLightingData();
                switch (mode)
                {
                    case TuringLightingModeEnum.Static:
                        {
                            // Static uses full brightness, no speed and slot 0 only, carrying the
                            // brush colour.
                            data.LedMode = (Byte)0x04;
                            data.Brightness = (Byte)0xff;
                            data.Speed = (Byte)0x00;
                            data.Monochrome = (Byte)0x00;
                            data.LedEnable0 = (Byte)0x01;
                            data.Red0 = staticColor.Color.R;
                            data.Green0 = staticColor.Color.G;
                            data.Blue0 = staticColor.Color.B;
                        }
                        break;
                    case TuringLightingModeEnum.Animation:
                        {
                            // Each hardware effect maps to its own LED mode byte. The two cases
                            // below start software tasks instead and return early, so no I2C
                            // record is written for them.
                            switch (animationData.Type)
                            {
                                case AnimationType.Breathing:
                                    {
                                        data.LedMode = (Byte)0x03;
                                    }
                                    break;
                                case AnimationType.ColorCycle:
                                    {
                                        data.LedMode = (Byte)0x00;
                                    }
                                    break;
                                case AnimationType.Wave:
                                    {
                                        data.LedMode = (Byte)0x01;
                                    }
                                    break;
                                case AnimationType.Blinking:
                                    {
                                        data.LedMode = (Byte)0x02;
                                    }
                                    break;
                                case AnimationType.AudioPulse:
                                    {
                                        NvApiWrapper.LightControl.StartAudioPulseTask(animationData.AudioPulse.ColorBrush, animationData.AudioPulse.AudioPulse);
                                        return;
                                    }
                                case AnimationType.SystemVitals:
                                    {
                                        NvApiWrapper.LightControl.StartSystemVitalTask(animationData.SystemVital.Preset, animationData.SystemVital.Mode);
                                        return;
                                    }
                            }
                            // Animations is indexed by the numeric AnimationType value, so the
                            // list must have an entry at the selected type's index. The
                            // user-settings helper pads short saved lists from the defaults.
                            BasicAnimation animationInfo = animationData.Animations[(int)animationData.Type];
                            System.Collections.Generic.List<System.Windows.Media.Color> themeColorList = null;
                            // Custom themes take the colours of the user's brushes; any other
                            // theme takes its preset list from LightControl's theme table.
                            if (animationInfo.Theme == AnimationTheme.Custom)
                            {
                                themeColorList = new System.Collections.Generic.List<System.Windows.Media.Color>();
                                foreach (var item in animationInfo.CustomColor)
                                {
                                    themeColorList.Add(item.Color);
                                }
                            }
                            else
                            {
                                themeColorList = NvApiWrapper.LightControl._animationThemesDictionary[animationInfo.Theme];
                            }
                            // Colours fill slots 0 to 3 in order and set each slot's enable byte.
                            // A list of two colours enables slots 0 and 1 only, and colours past
                            // the fourth are ignored because the switch has no case for them.
                            for (int i = 0; i < themeColorList.Count; i++)
                            {
                                switch (i)
                                {
                                    case 0:
                                        {
                                            data.LedEnable0 = (Byte)0x01;
                                            data.Red0 = themeColorList[i].R;
                                            data.Green0 = themeColorList[i].G;
                                            data.Blue0 = themeColorList[i].B;
                                        }
                                        break;
                                    case 1:
                                        {
                                            data.LedEnable1 = (Byte)0x01;
                                            data.Red1 = themeColorList[i].R;
                                            data.Green1 = themeColorList[i].G;
                                            data.Blue1 = themeColorList[i].B;
                                        }
                                        break;
                                    case 2:
                                        {
                                            data.LedEnable2 = (Byte)0x01;
                                            data.Red2 = themeColorList[i].R;
                                            data.Green2 = themeColorList[i].G;
                                            data.Blue2 = themeColorList[i].B;
                                        }
                                        break;
                                    case 3:
                                        {
                                            data.LedEnable3 = (Byte)0x01;
                                            data.Red3 = themeColorList[i].R;
                                            data.Green3 = themeColorList[i].G;
                                            data.Blue3 = themeColorList[i].B;
                                        }
                                        break;
                                }
                            }
                            // The three speed settings map to 0x01, 0x03 and 0x07; any other value
                            // leaves Speed as the new record had it.
                            switch (animationInfo.Speed)
                            {
                                case KeyboardLightingConsts.LedRunSpeed.None:
                                    {
                                        data.Speed = (Byte)0x01;
                                    }
                                    break;
                                case KeyboardLightingConsts.LedRunSpeed.Lightningly:
                                    {
                                        data.Speed = (Byte)0x03;
                                    }
                                    break;
                                case KeyboardLightingConsts.LedRunSpeed.Flashly:
                                    {
                                        data.Speed = (Byte)0x07;
                                    }
                                    break;
                            }
                            data.Brightness = (Byte)0xff;
                            // Animations run monochrome except for a Wave with theme None, the
                            // only combination that clears the flag.
                            data.Monochrome = (Byte)0x01;
                            if (animationInfo.Theme == AnimationTheme.None && animationData.Type == AnimationType.Wave)
                            {
                                data.Monochrome = (Byte)0x00;
                            }
                        }
                        break;
                    case TuringLightingModeEnum.Off:
                        {
                            // Off sets only LED mode 0x05; the colour and enable fields stay as
                            // the new record had them.
                            data.LedMode = (Byte)0x05;
                        }
                        break;
                }
                // Reached by Static, Off and the four hardware animation types. A mode outside the
                // switch writes the record without setting any field.
                IXVEVO.Omen.Core.Common.NVidiaApi.NvApiWrapper.SetNvidiaI2CLighting(data);
            }
            catch (Exception e)
            {
                this.LogError("DucatiTriumphLightingControl.RestartLighting2 : " + e.ToString());
            }
        }
    }
}
