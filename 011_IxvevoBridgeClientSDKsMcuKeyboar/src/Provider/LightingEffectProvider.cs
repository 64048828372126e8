/*
 * Builds LightingEffectSetting values for the keyboard's numbered effects. GetLightingEffect
 * switches on the effect index and calls one helper per effect. Each helper passes through only
 * the parameters its effect uses and fixes the rest to defaults, then calls MakeData to fill the
 * struct. MakeData sets only the effect, assignment, show mode, speed, intensity and direction.
 * The color count, all fifteen RGB bytes and the raindrop frequency stay zero unless the caller
 * sets them on the returned copy. Because LightingEffectSetting is a struct, those changes must be
 * made to the caller's own variable before GetBytes is called.
 */
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Provider
{
    public static class LightingEffectProvider
    {
        /// <summary>
        /// Arguments the chosen effect does not use are silently dropped. For example, _dir is read
        /// only for WAVE, _intensity only for RIPPLE, and _assignColor only for STATIC_SHUFFLE and
        /// BREATHING.
        /// </summary>
        public static LightingEffectSetting GetLightingEffect(IndexLightingEffect index,AssigningColors _assignColor,ShowMode _showMode,LedRunSpeed _speed,Intensities _intensity,Directions _dir)
        {
            switch (index)
            {
                case IndexLightingEffect.LIGHTING_EFFECT_01_STATIC_SHUFFLE:
                    return LightingEffectProvider.StaticShuffle(_assignColor,_showMode,_speed);
                case IndexLightingEffect.LIGHTING_EFFECT_02_SPARKLE:
                    return LightingEffectProvider.Sparkle(_showMode,_speed);
                case IndexLightingEffect.LIGHTING_EFFECT_03_BREATHING:
                    return LightingEffectProvider.Breathing(_assignColor,_showMode,_speed);
                case IndexLightingEffect.LIGHTING_EFFECT_04_GHOSTING:
                    return LightingEffectProvider.Ghosting(_showMode,_speed);
                case IndexLightingEffect.LIGHTING_EFFECT_05_RIPPLE:
                    return LightingEffectProvider.Ripple(_showMode,_speed,_intensity);
                case IndexLightingEffect.LIGHTING_EFFECT_06_WAVE:
                    return LightingEffectProvider.Wave(_showMode,_speed,_dir);
                case IndexLightingEffect.LIGHTING_EFFECT_07_X_SHAPE:
                    return LightingEffectProvider.XShape(_showMode,_speed);
                case IndexLightingEffect.LIGHTING_EFFECT_08_RAINDROP:
                    return LightingEffectProvider.RainDrop(_showMode,_speed);
            }
            // Any index not matched above falls through to here, including STATIC_MODE itself,
            // 09_HP_ANIMATION and undefined byte values. All caller arguments are ignored, and the
            // result is static mode with every default, which serializes as 0A followed by
            // twenty-two zero bytes.
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_STATIC_MODE, AssigningColors.ASSIGNING_COLORS_ALL_KEY, ShowMode.SHOW_MODE_SINGLE_COLOR, LedRunSpeed.LED_RUN_SPEED_SLOW, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// Keeps the caller's key assignment, show mode and speed, and fixes intensity to SMALL and
        /// direction to INWARD.
        /// </summary>
        public static LightingEffectSetting StaticShuffle(AssigningColors _assignColor, ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_01_STATIC_SHUFFLE,
                 _assignColor, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// Forces all-key assignment and keeps only the show mode and speed.
        /// </summary>
        public static LightingEffectSetting Sparkle(ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_02_SPARKLE,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// Same shape as StaticShuffle: the assignment, show mode and speed are passed through.
        /// </summary>
        public static LightingEffectSetting Breathing(AssigningColors _assignColor, ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_03_BREATHING,
                 _assignColor, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        public static LightingEffectSetting Ghosting(ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_04_GHOSTING,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// The only effect that passes intensity through; direction stays INWARD.
        /// </summary>
        public static LightingEffectSetting Ripple(ShowMode _showMode, LedRunSpeed _speed, Intensities _intensity)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_05_RIPPLE,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, _intensity, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// The only effect that passes direction through; intensity stays SMALL.
        /// </summary>
        public static LightingEffectSetting Wave(ShowMode _showMode, LedRunSpeed _speed, Directions _dir)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_06_WAVE,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, Intensities.INTENSITY_SMALL, _dir);
        }

        public static LightingEffectSetting XShape(ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_07_X_SHAPE,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }

        /// <summary>
        /// Sets the effect code to 0x08 but leaves RaindropFrequency at zero, which is the SLOW
        /// value.
        /// </summary>
        public static LightingEffectSetting RainDrop(ShowMode _showMode, LedRunSpeed _speed)
        {
            return LightingEffectProvider.MakeData(IndexLightingEffect.LIGHTING_EFFECT_08_RAINDROP,
                 AssigningColors.ASSIGNING_COLORS_ALL_KEY, _showMode, _speed, Intensities.INTENSITY_SMALL, Directions.DIRECTION_INWARD);
        }
        /// <summary>
        /// Every default equals the zero or static value of its enum except _effect, which defaults
        /// to 0x0A. Calling MakeData() with no arguments therefore matches the fallback in
        /// GetLightingEffect.
        /// </summary>
        public static LightingEffectSetting MakeData(IndexLightingEffect _effect = IndexLightingEffect.LIGHTING_EFFECT_STATIC_MODE,
                       AssigningColors _assignColor = AssigningColors.ASSIGNING_COLORS_ALL_KEY,
                       ShowMode _showMode = ShowMode.SHOW_MODE_SINGLE_COLOR, LedRunSpeed _speed = LedRunSpeed.LED_RUN_SPEED_SLOW, Intensities _intensity = Intensities.INTENSITY_SMALL, Directions _direction = Directions.DIRECTION_INWARD)
        {
            // new gives an all-zero struct, which is why ColorNumber reads as SINGLE_COLOR and
            // every RGB byte as 0 until assigned.
            LightingEffectSetting setting = new LightingEffectSetting();
            setting.Effect = _effect;
            setting.AssigningColor = _assignColor;
            setting.ShowMode = _showMode;
            setting.LedRunSpeed = _speed;
            setting.Intensity = _intensity;
            setting.Direction = _direction;
            return setting;
        }
    }
}
