/*
 * Fixed string names for the OrisaLighting module and for each of its stored settings: mode,
 * static color, effect, brightness, scheme theme, theme, audio pulse and system vitals modes,
 * custom colors and speed.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Const
{
   public class RegistryConst
   {
      public const string ModuleName = "OrisaLighting";
      public const string ModeName = "Mode";
      public const string StaticColor = "StaticColor";
      public const string Effect = "Effect";
      public const string Brightness = "Brightness";
      public const string SchemeTheme = "SchemeTheme";
      public const string Theme = "Theme";
      public const string AudioPulseMode = "AudioPulseMode";
      public const string SystemVitalsMode = "SystemVitalsMode";
      public const string SystemVitalsPresetMode = "SystemVitalsPresetMode";
      public const string CustomColors = "CustomColors";
      public const string Speed = "Speed";
   }
}
