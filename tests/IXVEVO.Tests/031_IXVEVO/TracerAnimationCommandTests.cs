using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Background.TracerLightingBg;
using IXVEVO.Omen.Core.UI.Common.Models;
using Xunit;

namespace IXVEVO.Tests.TracerLightingBg
{
    // 031: a saved animation's speed and theme become the controller's speed byte and theme command.
    public class TracerAnimationCommandTests
    {
        private static readonly object Control = RuntimeHelpers.GetUninitializedObject(typeof(TracerLightingControl));

        private static byte Call(string name, object arg)
        {
            try
            {
                return (byte)typeof(TracerLightingControl).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Control, new[] { arg });
            }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        [Fact]
        public void SpeedBecomesOneToThreeAndThemeItsCommand()
        {
            Assert.Equal(1, Call("ConvertkbLedSpeedToAnimationSpeed", KeyboardLightingConsts.LedRunSpeed.Slow));
            Assert.Equal(2, Call("ConvertkbLedSpeedToAnimationSpeed", KeyboardLightingConsts.LedRunSpeed.Medium));
            Assert.Equal(3, Call("ConvertkbLedSpeedToAnimationSpeed", KeyboardLightingConsts.LedRunSpeed.Fast));
            Assert.Throws<Exception>(() => Call("ConvertkbLedSpeedToAnimationSpeed", (KeyboardLightingConsts.LedRunSpeed)9));

            Assert.Equal((byte)McuThemeCmd.Volcano, Call("ConvertKbThemesToMcuThemeCmd", KeyboardLightingConsts.KbThemes.Volcano));
            Assert.Equal((byte)McuThemeCmd.Galaxy, Call("ConvertKbThemesToMcuThemeCmd", KeyboardLightingConsts.KbThemes.Galaxy));
            Assert.Equal((byte)McuThemeCmd.Jungle, Call("ConvertKbThemesToMcuThemeCmd", KeyboardLightingConsts.KbThemes.Jungle));
            Assert.Equal((byte)McuThemeCmd.Ocean, Call("ConvertKbThemesToMcuThemeCmd", KeyboardLightingConsts.KbThemes.Ocean));
            Assert.Equal((byte)McuThemeCmd.Custom, Call("ConvertKbThemesToMcuThemeCmd", (KeyboardLightingConsts.KbThemes)99));
        }
    }
}
