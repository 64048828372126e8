/*
 * Applies lighting through the shared LightControl's software tasks. The parameterless
 * RestartLighting reloads the user's saved setting, falling back to the embedded defaults. It
 * passes that setting to the three-argument overload, which cancels the current task and then
 * starts a static colour, an animation task or black. Creating an instance applies the saved
 * setting immediately. Both overloads are virtual, and the Ducati/Triumph subclass overrides the
 * three-argument one to write hardware records.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Background.TuringBg.NvApi;
using IXVEVO.Omen.Background.TuringBg.RegistryOperator;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.Background.TuringBg
{
    public class TuringLightingControl
    {
        /// <summary>
        /// The value handed to StartColorCycleTask for each speed setting. These three are the only
        /// keys, so any other speed makes the lookup throw, and the dispatcher logs the exception.
        /// </summary>
        private readonly Dictionary<LedRunSpeed, long> _colorCycleSpeedDic = new Dictionary<LedRunSpeed, long>
        {
            { LedRunSpeed.Flashly, 1000 },
            { LedRunSpeed.Lightningly, 2000 },
            { LedRunSpeed.None, 4000 }
        };
        /// <summary>
        /// The same mapping for StartBreathingTask, with a larger value for each setting than the
        /// colour-cycle table uses.
        /// </summary>
        private readonly Dictionary<LedRunSpeed, long> _breathingSpeedDic = new Dictionary<LedRunSpeed, long>
        {
            { LedRunSpeed.Flashly, 2000 },
            { LedRunSpeed.Lightningly, 5000 },
            { LedRunSpeed.None, 10000 }
        };

        /// <summary>
        /// RestartLighting is virtual, so in a subclass this call already reaches the subclass's
        /// override before the subclass constructor body runs.
        /// </summary>
        public TuringLightingControl()
        {
            RestartLighting();
        }

        public virtual void RestartLighting()
        {
            try
            {
                // Creating a new helper on every call means each restart rereads the registry.
                // When values are missing or unreadable, the helper also writes the defaults back.
                var settingHelper = new TuringUserSetttingLoadingHelper(new TuringDefaultSettingLoadingHelper());
                this.RestartLighting(settingHelper.LightingMode, settingHelper.StaticColorBrush, settingHelper.AnimationData);
            }
            catch (System.Exception e)
            {
                this.LogError("TuringBg.RestartLighting : " + e.ToString());
            }
        }

        public virtual void RestartLighting(TuringLightingModeEnum mode, System.Windows.Media.SolidColorBrush staticColor,
                                    TuringLightingAnimationInfo animationData)
        {
            try
            {
                NvApiWrapper.LightControl.CancelLightingTask();

                switch (mode)
                {
                    case TuringLightingModeEnum.Static:
                        {
                            // Static colours are sent at brightness 100; Off below sends black at
                            // brightness 0.
                            NvApiWrapper.LightControl.SetStaticColor(staticColor, 100);

                        }
                        break;
                    case TuringLightingModeEnum.Animation:
                        {
                            AnimationLightingTaskDispatcher(animationData);
                        }
                        break;
                    case TuringLightingModeEnum.Off:
                        {
                            NvApiWrapper.LightControl.SetStaticColor(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0)), 0);
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                this.LogError("TuringBg.RestartLighting2 : " + e.ToString());
            }
        }

        /// <summary>
        /// Takes the BasicAnimation at index (int)Type and starts the matching task with either the
        /// custom brushes or the theme, plus the speed value from the table. Returns false only for
        /// types with no case, such as Wave and Blinking, which this class does not animate; after
        /// a logged exception it still returns true.
        /// </summary>
        private bool AnimationLightingTaskDispatcher(TuringLightingAnimationInfo animationInfo)
        {
            try
            {
                switch (animationInfo.Type)
                {
                    case AnimationType.Breathing:
                        {
                            if (animationInfo.Animations[(int)animationInfo.Type].Theme == AnimationTheme.Custom)
                            {
                                BasicAnimation basicAnimation = animationInfo.Animations[(int)animationInfo.Type];
                                NvApiWrapper.LightControl.StartBreathingTask(basicAnimation.CustomColor.ToArray(),
                                    _breathingSpeedDic[basicAnimation.Speed]);
                            }
                            else
                            {
                                BasicAnimation basicAnimation = animationInfo.Animations[(int)animationInfo.Type];
                                NvApiWrapper.LightControl.StartBreathingTask(basicAnimation.Theme,
                                    _breathingSpeedDic[basicAnimation.Speed]);
                            }
                        }
                        break;
                    case AnimationType.ColorCycle:
                        {
                            if (animationInfo.Animations[(int)animationInfo.Type].Theme == AnimationTheme.Custom)
                            {
                                BasicAnimation basicAnimation = animationInfo.Animations[(int)animationInfo.Type];
                                NvApiWrapper.LightControl.StartColorCycleTask(basicAnimation.CustomColor.ToArray(),
                                    _colorCycleSpeedDic[basicAnimation.Speed]);
                            }
                            else
                            {
                                BasicAnimation basicAnimation = animationInfo.Animations[(int)animationInfo.Type];
                                NvApiWrapper.LightControl.StartColorCycleTask(basicAnimation.Theme,
                                    _colorCycleSpeedDic[basicAnimation.Speed]);
                            }
                        }
                        break;
                    // Audio pulse and system vitals take their options from their own objects, not
                    // from Animations.
                    case AnimationType.AudioPulse:
                        {
                            NvApiWrapper.LightControl.StartAudioPulseTask(animationInfo.AudioPulse.ColorBrush, animationInfo.AudioPulse.AudioPulse);
                        }
                        break;
                    case AnimationType.SystemVitals:
                        {
                            NvApiWrapper.LightControl.StartSystemVitalTask(animationInfo.SystemVital.Preset, animationInfo.SystemVital.Mode);
                        }
                        break;
                    default:
                        {
                            return false;
                        }
                }
            }
            catch (System.Exception e)
            {
                this.LogError("TuringBg.AnimationLightingTaskDispatcher : " + e.ToString());
            }
            return true;
        }

        /// <summary>
        /// Only cancels the running LightControl task and writes no colour itself.
        /// </summary>
        public void StopLighting()
        {
            NvApiWrapper.LightControl.CancelLightingTask();
        }

        /// <summary>
        /// Disposes the LightControl reached through the static NvApiWrapper, which every control
        /// here shares, rather than state of this instance.
        /// </summary>
        public void Dispose()
        {
            NvApiWrapper.LightControl.Dispose();
        }
    }
}
