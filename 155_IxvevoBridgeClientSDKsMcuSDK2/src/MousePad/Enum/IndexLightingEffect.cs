using System;
using System.Linq;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum
{
    /// <summary>
    /// The numbers are sent as the effect index, and 0 is kept for clearing a profile.
    /// </summary>
    public enum IndexLightingEffect : byte
    {
        //Reserved for clearing profile from NVM
        LIGHTING_EFFECT_OFF = 0,

        //LightingEffectParam_01
        //Steady
        LIGHTING_EFFECT_01_STEADY = 1,

        //LightingEffectParam_02
        //Breathing
        LIGHTING_EFFECT_02_BREATHING = 2,

        //LightingEffectParam_03
        //Blinking
        LIGHTING_EFFECT_03_BLINKING = 3,

        //LightingEffectParam_04
        //Color Loop
        LIGHTING_EFFECT_04_COLOR_LOOP = 4,

        //LightingEffectParam_05
        //Wave
        LIGHTING_EFFECT_05_WAVE = 5,
    }
}
